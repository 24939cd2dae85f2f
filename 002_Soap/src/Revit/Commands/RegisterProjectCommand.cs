namespace Soap.Revit.Commands
{
    using System;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Soap.Extensions;
    using Soap.Revit.Applications;
    using Soap.Utils;

    /// <summary>
    /// Registers the project open in the active document; the projects view model runs the registration.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class RegisterProjectCommand : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            if (!SoapApplication.LicenseInfo_IsAuthorized)
            {
                DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(RegisterProjectCommand) + "." + nameof(Execute) + "()", ot);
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
                ProjectRegistrationOrSettingsHelper.RegisterNewProject(document, app.Application, null);
            }
            catch (Exception ex)
            {
                StringUtils.ShowGuardianExceptionDialog(ex, document);
            }
            return Result.Succeeded;
        }
    }
}
