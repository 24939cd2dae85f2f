namespace Soap.Revit.Commands
{
    using System;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Soap.Extensions;
    using Soap.Revit.Applications;
    using Soap.Utils;
    using Soap.ProjectConfigs;

    /// <summary>
    /// Opens the project configurations.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ProjectConfigCommand : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            if (!SoapApplication.LicenseInfo_IsAuthorized)
            {
                DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(ProjectConfigCommand) + "." + nameof(Execute) + "()", ot);
                return Result.Cancelled;
            }
            var app = commandData?.Application;
            Document document = app?.ActiveUIDocument_safe()?.Document;
            if (document == null)
            {
                return Result.Cancelled;
            }
            try
            {
                ShowProjectConfigView(document);
            }
            catch (Exception ex)
            {
                StringUtils.ShowGuardianExceptionDialog(ex, document);
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Shows the project configurations for the document's project.
        /// </summary>
        public static void ShowProjectConfigView(Document document)
        {
            var view = new ProjectConfigView(null);
            using (var viewModel = ProjectConfigViewModel.Create(document, view))
            {
                viewModel.AssociatedWindow = view;
                view.DataContext = viewModel;
                view.ShowDialog();
                view.DataContext = null;
            }
        }
    }
}
