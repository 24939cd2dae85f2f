namespace Soap.Revit.Commands
{
    using System;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Soap.Extensions;
    using Soap.Revit.Applications;
    using Soap.Utils;
    using Soap.ProjectProperties;

    /// <summary>
    /// Opens the project system family types for the active document; nothing opens without a licence or an active document.
    /// </summary>
    public class ProjectSystemFamilyTypeCommand
    {
        public static void ExecuteProjectSystemFamilyTypeCommand(UIApplication app)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            if (!SoapApplication.LicenseInfo_IsAuthorized)
            {
                DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(ProjectSystemFamilyTypeCommand) + "." + nameof(ExecuteProjectSystemFamilyTypeCommand) + "()", ot);
                return;
            }
            Document document = app?.ActiveUIDocument_safe()?.Document;
            if (document == null)
            {
                return;
            }
            try
            {
                var view = new ProjectSystemFamilyTypesView(null);
                using (var viewModel = ProjectSystemFamilyTypeViewModel.Create(document, view))
                {
                    viewModel.AssociatedWindow = view;
                    view.DataContext = viewModel;
                    view.ShowDialog();
                    view.DataContext = null;
                }
            }
            catch (Exception ex)
            {
                StringUtils.ShowGuardianExceptionDialog(ex, document);
            }
        }
    }
}
