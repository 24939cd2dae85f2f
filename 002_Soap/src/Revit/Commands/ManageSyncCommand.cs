namespace Soap.Revit.Commands
{
    using System;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Soap.Extensions;
    using Soap.Revit.Applications;
    using Soap.Utils;
    using Soap.GuardianProperties;

    /// <summary>
    /// Opens the sync management of the company properties; nothing opens without a licence or an active document.
    /// </summary>
    public class ManageSyncCommand
    {
        public static void ExecuteCompanyPropertiesCommand(UIApplication app)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            if (!SoapApplication.LicenseInfo_IsAuthorized)
            {
                DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(ManageSyncCommand) + "." + nameof(ExecuteCompanyPropertiesCommand) + "()", ot);
                return;
            }
            Document document = app?.ActiveUIDocument_safe()?.Document;
            if (document == null)
            {
                return;
            }
            try
            {
                var view = new ManageSyncPropertiesView(null);
                using (var viewModel = new ManageSyncPropertiesViewModel())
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
