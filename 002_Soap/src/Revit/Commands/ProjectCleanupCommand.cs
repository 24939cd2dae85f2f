namespace Soap.Revit.Commands
{
    using System;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Soap.Extensions;
    using Soap.Revit.Applications;
    using Soap.Utils;
    using Soap.ProjectCleanup;

    /// <summary>
    /// Opens the project properties (project cleanup) for the active document; nothing opens without a licence or an active document.
    /// </summary>
    public class ProjectCleanupCommand
    {
        public static void ExecuteProjectCleanupCommand(UIApplication app)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            if (!SoapApplication.LicenseInfo_IsAuthorized)
            {
                DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(ProjectCleanupCommand) + "." + nameof(ExecuteProjectCleanupCommand) + "()", ot);
                return;
            }
            Document document = app?.ActiveUIDocument_safe()?.Document;
            if (document == null)
            {
                return;
            }
            try
            {
                var view = new ProjectCleanupView(null);
                using (var viewModel = new ProjectCleanupViewModel(document))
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
