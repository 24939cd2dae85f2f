namespace Soap.Revit.Commands
{
    using System;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Soap.Extensions;
    using Soap.Revit.Applications;
    using Soap.Utils;
    using Soap.ProjectCleanup;
    using Soap.Models;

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
            ShowProjectCleanup(document, null);
        }

        /// <summary>
        /// Opens the project cleanup with the given changeset preselected in its history; a null
        /// document opens nothing. The licence is checked by the caller that raised the event.
        /// </summary>
        public static void ExecuteProjectCleanupCommand(Document document, ChangesetV2 changeset, OperationTracker ot)
        {
            if (document == null)
            {
                return;
            }
            DiagnosticLogging.Instance.LogIfEnabled(() => $"{nameof(ProjectCleanupCommand)}: changeset {changeset?.ChangesetCustomGuid}", () => ot);
            ShowProjectCleanup(document, changeset);
        }

        private static void ShowProjectCleanup(Document document, ChangesetV2 changesetToPreselect)
        {
            try
            {
                var view = new ProjectCleanupView(null);
                using (var viewModel = new ProjectCleanupViewModel(document))
                {
                    viewModel.AssociatedWindow = view;
                    view.DataContext = viewModel;
                    viewModel.Init(view, changesetToPreselect);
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
