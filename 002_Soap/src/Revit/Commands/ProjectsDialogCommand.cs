namespace Soap.Revit.Commands
{
    using System;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Soap.Extensions;
    using Soap.Revit.Applications;
    using Soap.Utils;
    using Soap.CompanySettings;

    /// <summary>
    /// Opens the projects window.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ProjectsDialogCommand : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            if (!SoapApplication.LicenseInfo_IsAuthorized)
            {
                DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(ProjectsDialogCommand) + "." + nameof(Execute) + "()", ot);
                return Result.Cancelled;
            }
            var app = commandData?.Application;
            Document document = app?.ActiveUIDocument_safe()?.Document;
            try
            {
                var view = new ProjectsView1(null);
                using (var viewModel = new ProjectsViewModel(app?.Application, document))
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
            return Result.Succeeded;
        }
    }
}
