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
    /// Opens the project fill patterns for the active document; nothing opens without a licence or an active document.
    /// </summary>
    public class ProjectFillPatternsCommand
    {
        public static void ExecuteProjectFillPatternsCommand(UIApplication app)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            if (!SoapApplication.LicenseInfo_IsAuthorized)
            {
                DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(ProjectFillPatternsCommand) + "." + nameof(ExecuteProjectFillPatternsCommand) + "()", ot);
                return;
            }
            Document document = app?.ActiveUIDocument_safe()?.Document;
            if (document == null)
            {
                return;
            }
            try
            {
                var view = new ProjectFillPatternView(null);
                using (var viewModel = ProjectFillPatternViewModel.Create_forAllFillPatterns(document, view))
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
