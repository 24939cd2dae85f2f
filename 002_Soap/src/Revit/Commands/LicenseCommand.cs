namespace Soap.Revit.Commands
{
    using System;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Soap.License;
    using Soap.License.Login;
    using Soap.Revit.Applications;
    using Soap.Utils;

    /// <summary>
    /// Opens the sign-in window of the licence; signing in there is the only way the licence
    /// becomes authorized.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class LicenseCommand : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            ExecuteLicenseCommand(commandData?.Application);
            return Result.Succeeded;
        }

        public static void ExecuteLicenseCommand(UIApplication app)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            try
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - LicenseCommand.ExecuteLicenseCommand()", () => ot);
                var licenseInfo = SoapApplication.LicenseInfo;
                var userInfo = new UserInfo
                {
                    Machine = Environment.MachineName,
                    MotherboardId = licenseInfo?.MotherboardId,
                    RevitLoginUserId = licenseInfo?.RevitUserName,
                    RevitVersionName = app?.Application?.VersionName,
                    RevitVersionBuid = app?.Application?.VersionBuild,
                    AppVersion = licenseInfo?.AppVersion
                };
                var loginView = new LoginView(licenseInfo, userInfo, new LicenseViewModel(licenseInfo));
                loginView.ShowDialog();
            }
            catch (Exception ex)
            {
                StringUtils.ShowGuardianExceptionDialog(ex);
            }
            finally
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - LicenseCommand.ExecuteLicenseCommand()", () => ot);
            }
        }
    }
}
