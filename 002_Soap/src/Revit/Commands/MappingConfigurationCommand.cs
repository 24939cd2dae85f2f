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
    /// Lets the user choose the mapping configuration of the project open in the active document.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class MappingConfigurationCommand : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            if (!SoapApplication.LicenseInfo_IsAuthorized)
            {
                DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(MappingConfigurationCommand) + "." + nameof(Execute) + "()", ot);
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
                using (var viewModel = new ProjectsViewModel(app.Application, document))
                {
                    viewModel.SelectCurrentOpenProjectMapsetCommand.Execute(null);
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
