/*
 * Handles Revit's document-saved event for files that carry a project cookie. After license,
 * scanning and event checks, it refreshes cached project info, may update the last-saved date,
 * marks analytics data as saved locally, and then either may start sync management (workshared) or
 * logs a sync end (non-workshared). Unregistered files instead reset project-dependent command
 * monitoring. One operation tracker entry ties the entry, error and exit logs of a single save
 * together.
 */
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Soap.Analytics;
using Soap.Extensions;
using Soap.Mapping;
using Soap.SessionCaching;
using Soap.SyncTrafficManager.Managers;
using Soap.Utils;
using System;

namespace Soap.Revit.Applications
{
    public partial class SoapApplication : IExternalApplication
    {
        /// <summary>
        /// Because the handler is async void, Revit regains control at the first await; anything
        /// thrown afterwards is handled only by the catch below.
        /// </summary>
        private async void DocumentSaved(object sender, DocumentSavedEventArgs e)
        {
            var ot = OperationTracker.NewEntry();
            try
            {
                // An unauthorized license returns here, and the finally block checks the same
                // flag, so no exit log is written either.
                if (!LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogLicenseNotAuthorized("DocumentSaved()", ot);
                    return;
                }

                DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(DocumentSaved)}", () => ot);

                if (Global.IS_GUARDIAN_PROCESSING_OR_SCANNING)
                    return;

                // Only a successful save of a valid document goes further; a failed or cancelled
                // save changes nothing.
                if (!e.IsValidObject || e.Document?.IsValidObject != true || e.Status != RevitAPIEventStatus.Succeeded)
                    return;

                var projectCsi = MappingHelper.GetSoapDocumentCookie(e.Document);
                // A null or empty cookie means the file is not registered and takes the else
                // branch.
                if (!String.IsNullOrEmpty(projectCsi))
                {
                    CommandMonitor.Instance.IsProjectRegistered = true;
                    UpdateCachedProjectInfo(e.Document, projectCsi);

                    // The && binds first: a non-workshared file, a detached workshared file, or a
                    // central model updates the date. An attached local copy of a central model
                    // does not.
                    if (e.Document.IsWorkshared == false || (e.Document.IsWorkshared && e.Document.IsDetached || RevitUtils.IsCentralModel(e.Document)))
                        UpdateLastSavedDate(e.Document, true);

                    AnalyticsStorageHelper.MarkAllAsSavedLocally(projectCsi);

                    // Command completion is captured only when that exact command code is active.
                    if (String.Equals(CommandMonitor.Instance.GetActiveCommandsCode(), "Guardian_SaveOverEarlierFileVersionProtection"))
                        CommandMonitor.Instance.CaptureAfterDataAndLogCompletedCommand(e.Document);

                    if (e.Document.IsWorkshared == true)
                    {
                        ClientSyncManager.Instance.AddLog(ot, nameof(DocumentSaved), $"isWorkshared: {e.Document.IsWorkshared}");

                        var psm = ClientSyncManager.Instance.GetProjectSyncManager(projectCsi);
                        // A project that already has a sync manager needs nothing more here.
                        if (psm == null)
                        {
                            var userSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(projectCsi);
                            ClientSyncManager.Instance.AddLog(ot, nameof(DocumentSaved), $"PSM is null, EnableSyncManagement: {userSettings?.EnableSyncManagement ?? false}");

                            // Missing user settings count as sync management disabled.
                            if (userSettings?.EnableSyncManagement == true)
                            {
                                var projectInfo = SessionLightCache.Instance.GetProjectInfo(projectCsi);
                                ClientSyncManager.Instance.AddLog(ot, nameof(DocumentSaved), $"ProjectGuid: {projectCsi}, starting WorksharedSession");
                                // The continuation resumes on the captured Revit context, so the
                                // catch and finally blocks below stay on the Revit thread.
                                await ClientSyncManager.Instance.WorksharedSessionStarted(ot.Forward(), e.Document, projectInfo);
                            }
                        }
                    }
                    else
                    {
                        // Without a user session, no sync end is logged.
                        var usr1 = RevitSessionLocal.Instance.UserSession;
                        if (usr1 != null)
                            usr1.LogSyncEnded(LicenseInfo.CompanyId, projectCsi);
                    }
                }
                else
                {
                    // The watch is reset only when the command reset reports that it did
                    // something.
                    if (CommandMonitor.Instance.ResetProjectDependentCompanyLevelCommandIfFileIsNotRegistered())
                        CommandMonitor.Instance.ResetWatch();
                }
            }
            catch (Exception ex)
            {
                // The title falls back to "-", and the normalized path is logged with the
                // exception.
                DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create(new[] { "param: e.Document.Title", RevitUtils.GetProjectNameWithExtension(e?.Document, "-"), "param: e.Document.PathName", e?.Document?.PathName_normalized() }).CollectDocumentProperties(e.Document));
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Handled Error: {ex.AllDetails()}", () => ot);
            }
            finally
            {
                if (LicenseInfo_IsAuthorized)
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(DocumentSaved)}", () => ot);
            }
        }

    }
}
