namespace Soap.Revit.Commands
{
    using System;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Soap.Extensions;
    using Soap.Revit.Applications;
    using Soap.Utils;
    using Soap.CompanySettings;

    /// <summary>
    /// Opens the settings of the project open in the active document, through the projects view model that also saves them; nothing opens without a licence or an active document.
    /// </summary>
    public class CurrentProjectSettingsCommand
    {
        public static void ExecuteCurrentProjectSettingsCommandCommand(UIApplication app)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            if (!SoapApplication.LicenseInfo_IsAuthorized)
            {
                DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(CurrentProjectSettingsCommand) + "." + nameof(ExecuteCurrentProjectSettingsCommandCommand) + "()", ot);
                return;
            }
            Document document = app?.ActiveUIDocument_safe()?.Document;
            if (document == null)
            {
                return;
            }
            try
            {
                using (var viewModel = new ProjectsViewModel(app.Application, document))
                {
                    viewModel.OpenCurrentProjectSettingsCommand.Execute(null);
                }
            }
            catch (Exception ex)
            {
                StringUtils.ShowGuardianExceptionDialog(ex, document);
            }
        }
    }
}
