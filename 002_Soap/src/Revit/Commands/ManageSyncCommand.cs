namespace Soap.Revit.Commands
{
    using System;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Soap.Extensions;
    using Soap.Revit.Applications;
    using Soap.Utils;
    using Soap.GuardianProperties;
    using Soap.NewDocLoader.Explorer;

    /// <summary>
    /// Opens the sync management of the active document's properties; nothing opens without a licence or an active document.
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
                // The project's property tree with its sync data, as the sync after opening
                // builds it; the manage-sync dialog lists its syncable properties.
                using (var context = PropertyExplorerContextFactory.Create_ForMultiplePropertyType(document, GlobalSync.SyncablePropertyTypes, true))
                {
                    var projectGPM = context.GuardianPropertyManager;
                    ManageSyncPropertiesViewModel.ShowManageSync(document, RevitSessionLocal.Instance.FetchWorkspaceInfo()?.WorkspaceGuid,
                        projectGPM, projectGPM?.SyncDataProvider, null, true);
                }
            }
            catch (Exception ex)
            {
                StringUtils.ShowGuardianExceptionDialog(ex, document);
            }
        }
    }
}
