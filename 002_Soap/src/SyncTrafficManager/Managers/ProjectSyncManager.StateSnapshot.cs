/*
 * Reconciles this project's local sync state with server snapshots and signals.
 * BringCurrentStateUpToTheSpeed marks local sessions that the snapshot lacks for deletion. It then
 * replays every other snapshot session as a type 102 message through the shared SignalR handler,
 * and finally applies the snapshot's current operation. Health-check signals copy an incoming
 * intent priority onto the matching local intent. processSyncOperationFinished and
 * OnDisableReminder hold priorityOperationSemaphoreSlim for their work and release it in finally.
 * Simulated calls skip the semaphore entirely.
 */
using MelreNix.Model;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Xaml;
using Soap.MVVM;
using Soap.Models;
using Soap.SignalR;
using Soap.Utils;
using Soap.Windows;
using Newtonsoft.Json;
using Soap;
using System.Windows.Controls;
using ProjectSyncState = Soap.SyncTrafficManager.Managers.ProjectSyncState;
using SyncOperation = Soap.Models.SyncOperation;
using SyncIntent = Soap.Models.SyncIntent;
using Soap.SyncTrafficManager;
using Soap.SyncTrafficManager.Managers;


namespace Soap.SyncTrafficManager.Managers
{
    public partial class ProjectSyncManager : NotifyPropertyBase, IDisposable
    {
        async Task BringCurrentStateUpToTheSpeed(ProjectSyncStateSnapshot result, OperationTracker ot)
        {
            // A null snapshot is logged and ignored, so no session or operation state changes.
            if (result == null)
            {
                ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened, $"Exiting - BringCurrentStateUpToTheSpeed");
                return;
            }

            ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened, $"Entering - BringCurrentStateUpToTheSpeed");

            // The whole snapshot is serialized only so it can be written into the log.
            var jsonResult = SoapCommonUtils.JsonSerialize(result);            
            ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", $"BringCurrentStateUpToTheSpeed(), ProjectSyncStateSnapshot: {jsonResult}");

            #region project sessions            
            // Session reconciliation runs only when the snapshot has at least one session, so a
            // null or empty list never marks local sessions for deletion.
            if (result.ActiveProjectSessions?.Any() == true)
            {
                // Only this project's sessions that are not already marked are candidates, so
                // sessions are not marked twice.
                var currentProjectSessionsBeforeDeleted = ProjectSyncState.AllActiveProjectSession?
                           .Where(x => x.IsMarkedForDelete == false && string.Equals(x.ProjectGuid, ProjectGuid))
                           .ToList();

                // A local session survives only if its ProjectSessionGuid appears in the snapshot.
                // For example, local {A, B} against snapshot {B, C} marks only A.
                var matchingCurrentProjectSessionsToDelete = currentProjectSessionsBeforeDeleted
                    ?.Where(x => result.ActiveProjectSessions.Any(y => string.Equals(x.ProjectSessionGuid, y.ProjectSessionGuid)) == false)
                    ?.ToList();

                matchingCurrentProjectSessionsToDelete?.ForEach(x => x.MarkForDelete());

                #region
                ClientSyncManager.Instance.AddLog(ot: ot, $"{ProjectGuidShortened ?? ""}", $"Entering block - BringCurrentStateUpToTheSpeed - send signalR for ActiveProjectSessions");

                foreach (var pss in result.ActiveProjectSessions)
                {
                    // Each snapshot session is wrapped as a type 102 message so it goes through
                    // the same handler as live SignalR data.
                    var sim = new SignalRMessageInfo
                    {
                        MessageType = 102,
                        Data = pss
                    };

                    // For the current session the snapshot copy is not dispatched; the existing
                    // local object is passed back to SetCurrentProjectSession instead.
                    if (pss.ProjectSessionGuid == ProjectSyncState?.CurrentProjectSession?.ProjectSessionGuid)
                    {
                        ProjectSyncState.SetCurrentProjectSession(ProjectSyncState.CurrentProjectSession);
                    }
                    else
                    {
                        // Each call gets its own forwarded tracker, which keeps the logged
                        // operation chain linked.
                        ClientSyncManager.Instance.SyncTrafficListener_SignalRDataReceived(sim, ot.Forward(), true);
                    }
                }

                ClientSyncManager.Instance.AddLog(ot, $"{ProjectGuidShortened ?? ""}", $"Existing block - BringCurrentStateUpToTheSpeed - send signalR for ActiveProjectSessions");
                #endregion
            }
            #endregion

            #region sync operations
            // This is awaited so that PostSyncOperationChanged runs after the local operation and
            // intent are updated. It also runs when the snapshot had no sessions.
            await this.UpdateLocalSyncOperationAndIntentOnChange(result.CurrentOperation, ot).ConfigureAwait(false);
            this.PostSyncOperationChanged();                                          
            #endregion

            ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened, $"Exiting - BringCurrentStateUpToTheSpeed");
        }

        /// <summary>
        /// Only the sync intent priority is taken from the health-check message. An intent with no
        /// local match by Id is ignored.
        /// </summary>
        async Task processHealthCheckSignal(SyncTrafficSignalRMessage message, OperationTracker ot1)
        {
            ClientSyncManager.Instance.AddLog(ot1, ProjectGuidShortened ?? "", $"processHealthCheckSignal(): {LastHealthCheckTrail?.ToString() ?? "-"}");

            #region 1. sync intent
            // sync intent change priority
            var currentSi = ProjectSyncState?.AllSyncIntents?.FirstOrDefault(x => string.Equals(x.Id, message.SyncIntent.Id));
            if (currentSi != null)
            {
                ClientSyncManager.Instance.AddLog(ot1, ProjectGuidShortened ?? "", $"processintentsPriorityUpdate(): ProjectGuid: {ProjectGuid}, local inten prioroty : {currentSi.Priority}, incoming intents priority : {message.SyncIntent.Priority}");

                currentSi.Priority = message.SyncIntent.Priority;

                // Priority is set directly on the existing object, so the property refresh is
                // raised explicitly afterwards.
                currentSi.RefreshProperty(nameof(SyncIntent.Priority));
            } 
            #endregion
        }

        /// <summary>
        /// The work is started on the thread pool and a completed task is returned at once. Callers
        /// therefore do not wait for the semaphore or the reset, and they never see exceptions
        /// thrown inside.
        /// </summary>
        Task processSyncOperationFinished(SyncOperation so, SyncOperation currentSO, bool isBeingKilledByAdmin, bool isSimulated, OperationTracker ot, OperationTracker ot1)
        {
            Task.Run(async () =>
            {
                if (isSimulated == false)
                {
                    ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened, $"processSyncOperationFinished{{5A8DE0B6-6A5E-4EE5-B0DA-532D4CA36AEA}}, priorityOperationSemaphoreSlim.WaitAsync CurrentCount: {priorityOperationSemaphoreSlim.CurrentCount}");
                    await priorityOperationSemaphoreSlim.WaitAsync().ConfigureAwait(false);
                }

                try
                {
                    // Double verification: Check if currentSO exists, if isBeingKilledByAdmin and the current ongoing operation is the same as matching one.
                    if (isBeingKilledByAdmin && currentSO != null && string.Equals(currentSO.Id, so.Id))
                    {
                        ClientSyncManager.Instance.AddLog(ot1, ProjectGuidShortened ?? "", $"processSyncOperationFinished(): so {so?.ShortId}'s si {so?.SyncIntentGuid}, ps {so?.ProjectSessionGuid}");

                        // The reset runs only while an intent is still current. If the admin kill
                        // is for another operation, or arrives after the intent was cleared,
                        // nothing changes.
                        if (CurrentSyncIntent != null)
                        {
                            var forwardedOT1 = ot1.Forward();
                            resetIntentAndRemindersAndResumeFlow(forwardedOT1, so).ConfigureAwait(false);
                        };
                    }
                }
                finally
                {
                    // Release mirrors the conditional wait, so the semaphore count stays balanced
                    // for simulated and real calls alike.
                    if (isSimulated == false) {
                        priorityOperationSemaphoreSlim.Release();
                        ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened, $"processSyncOperationFinished{{5A8DE0B6-6A5E-4EE5-B0DA-532D4CA36AEA}}, priorityOperationSemaphoreSlim Released");
                    }
                }
            });

            return Task.CompletedTask;
        }


        async Task OnDisableReminder(OperationTracker ot, bool isSimulated)
        {
            if (isSimulated == false)
            {
                ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened, $"OnDisableReminder, priorityOperationSemaphoreSlim.WaitAsync CurrentCount: {priorityOperationSemaphoreSlim.CurrentCount}");
                await priorityOperationSemaphoreSlim.WaitAsync().ConfigureAwait(false);
            }
            try
            {
                // User-initiated intents are left alone while
                // IsSyncWithCentralTrafficControlActive is on. Any other current intent is
                // cancelled.
                if (CurrentSyncIntent != null && (CurrentSyncIntent?.IsUserInitiated != true || !GuardianPausedFeatureFlags.IsSyncWithCentralTrafficControlActive))
                {
                    // A list entry with the same Id and project but a different object is removed
                    // from the state. The CurrentSyncIntent instance itself is left for
                    // cancelSyncIntent to handle.
                    var matchingSi = ProjectSyncState.AllSyncIntents.FirstOrDefault(x => x.Id == CurrentSyncIntent.Id && x.ProjectGuid == CurrentSyncIntent.ProjectGuid);

                    if (matchingSi != null && matchingSi != CurrentSyncIntent)
                    {
                        ProjectSyncState.RemoveSyncIntent(ot.Forward(), matchingSi);
                    }

                    // A fresh tracker is used when none was passed, so the calls below always get
                    // one to forward.
                    ot = ot ?? OperationTracker.NewEntry();
                    ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", $"OnDisableReminder()");
                    // The pending delayed approval is cancelled before the intent, so it cannot
                    // fire against an intent that is being torn down.
                    CancelApprovalAfterDelay_Cancel(ot.Forward());
                    await cancelSyncIntent(ot.Forward(), false).ConfigureAwait(false);

                    // Both the current and the next reminder settings are cleared, so no reminder
                    // is scheduled after this point.
                    SetCurrentSyncReminderSetting(null, false);
                    NextSyncReminderSettings = null;
                }
            }
            finally
            {
                // The semaphore is released only when it was acquired, which means only for
                // non-simulated calls.
                if (isSimulated == false) {
                    priorityOperationSemaphoreSlim.Release();
                    ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened, $"OnDisableReminder, priorityOperationSemaphoreSlim Released");
                }
            }
        }
    }
}
