using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MelreNix.Model;
using Soap.Mapping;
using Soap.Models;
using Soap.Utils;

namespace Soap.SyncTrafficManager.Managers
{
    /// <summary>
    /// This client's intent (register, cancel, take the server's copy) and the local mirror of
    /// the project's intents and operations.
    /// </summary>
    public partial class ProjectSyncManager
    {
        /// <summary>
        /// Raised for others' signals and simulations, which the health check of this client does
        /// not handle.
        /// </summary>
        public event EventHandler<SyncTrafficSignalRMessage> OthersSignalOrSimulation;

        private CancellationTokenSource cancelApprovalAfterDelayCts;

        #region Local mirror

        private void removeSyncOperation(SyncOperation syncOperation) =>
            ProjectSyncState?.RemoveSyncOperation(OperationTracker.NewEntry(), syncOperation);

        private void replaceSyncOperation(SyncOperation syncOperation) =>
            ProjectSyncState?.AddOrUpdateSyncOperation(OperationTracker.NewEntry(), syncOperation);

        /// <summary>
        /// A local intent the server no longer lists is dropped, unless it is this client's
        /// current one.
        /// </summary>
        private void processAddsOnly(SyncIntent syncIntent)
        {
            if (syncIntent != null && !DoesMatchCurrentById(syncIntent))
            {
                ProjectSyncState?.RemoveSyncIntent(OperationTracker.NewEntry(), syncIntent);
            }
        }

        private void registerReceivedWithStatus(OperationTracker ot, SyncIntent syncIntent, bool notify)
        {
            ProjectSyncState?.AddOrUpdateSyncIntent(ot, syncIntent);
            if (notify)
            {
                publishSyncTrafficChanged();
            }
        }

        private void processIntentAdded(SyncIntent syncIntent) =>
            ProjectSyncState?.AddOrUpdateSyncIntent(OperationTracker.NewEntry(), syncIntent);

        /// <summary>
        /// The server's copy of one of this user's intents: the mirror takes it, and the current
        /// intent takes its values when it is the same one.
        /// </summary>
        private void processMyProjectPositionSignal(SyncIntent syncIntent)
        {
            ProjectSyncState?.AddOrUpdateSyncIntent(OperationTracker.NewEntry(), syncIntent);
            if (DoesMatchCurrentById(syncIntent) && !ReferenceEquals(CurrentSyncIntent, syncIntent))
            {
                CurrentSyncIntent.AcquireAllValues(syncIntent);
                CurrentSyncIntent.RefreshStatusProperties();
            }
        }

        internal void processCurrentQueryIntentResult(SyncIntent winner)
        {
            if (winner == null || CurrentSyncIntent == null) return;
            if (!ReferenceEquals(winner, CurrentSyncIntent))
            {
                CurrentSyncIntent.AcquireAllValues(winner);
            }
            CurrentSyncIntent.RefreshStatusProperties();
        }

        /// <summary>
        /// The snapshot's current operation: mirrored, and this session's one becomes the current
        /// operation and the related operation of the intent it names.
        /// </summary>
        internal Task UpdateLocalSyncOperationAndIntentOnChange(SyncOperation syncOperation, OperationTracker ot)
        {
            if (syncOperation != null)
            {
                ProjectSyncState?.AddOrUpdateSyncOperation(ot.Forward(), syncOperation);
                if (isSignalRMessageForThisSession(syncOperation))
                {
                    CurrentSyncOperation = syncOperation;
                }
                if (DoesMatchCurrentById(syncOperation))
                {
                    CurrentSyncIntent.RelatedSyncOperation = syncOperation;
                }
            }

            return Task.CompletedTask;
        }

        internal void PostSyncOperationChanged()
        {
            OnPropertyChanged(nameof(CurrentSyncOperation));
            CurrentSyncIntent?.RefreshProperty(nameof(SyncIntent.RelatedSyncOperation));
        }

        private void publishSyncTrafficChanged()
        {
            OnPropertyChanged(nameof(ProjectSyncState));
            OnPropertyChanged(nameof(CurrentSyncIntent));
        }

        #endregion

        #region Reminder settings

        /// <summary>
        /// Settings of a signal replace the project's; a null leaves them.
        /// </summary>
        private void updateSyncReminderSettings(OperationTracker ot, SyncManagementSettings syncManagementSettings, bool notify)
        {
            if (syncManagementSettings == null) return;
            SyncManagementSettings = syncManagementSettings;
            if (notify)
            {
                OnPropertyChanged(nameof(SyncManagementSettings));
            }
        }

        /// <summary>
        /// The first reminder of the project's list, by order number.
        /// </summary>
        private SyncReminderSettings GetCurrentSyncReminderSettings() =>
            SyncManagementSettings?.SyncReminderSettingsList?.OrderBy(x => x.OrderNo ?? int.MaxValue).FirstOrDefault();

        /// <summary>
        /// A reminder interval is kept in milliseconds.
        /// </summary>
        private static TimeSpan GetSyncReminderInterval(int intervalMs) => TimeSpan.FromMilliseconds(intervalMs);

        #endregion

        #region Register and cancel

        /// <summary>
        /// Registers a new intent of this client on the back end, due after remaining, and makes
        /// it the current one.
        /// </summary>
        private async Task<SyncIntent> registerIntent(OperationTracker ot, TimeSpan remaining, bool isUserInitiated, bool notify)
        {
            var projectSession = ProjectSyncState?.CurrentProjectSession;
            if (projectSession == null) return null;

            var syncIntent = new SyncIntent
            {
                ProjectGuid = ProjectGuid,
                ProjectSessionGuid = projectSession.ProjectSessionGuid,
                UserSessionGuid = projectSession.UserSessionGuid,
                Username = MelreNixAppHelper.Instance.Username,
                WhenUtc = LocalClock.Instance.GetAdjustedUtcNow() + remaining,
                IsUserInitiated = isUserInitiated,
            };
            ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", $"registerIntent(), due {syncIntent.WhenUtc}, userInitiated: {isUserInitiated}");

            var result = await MelreNixAppHelper.Instance.RegisterIntentAsync(syncIntent).ConfigureAwait(false);
            if (result != null)
            {
                ProjectSyncState.AddOrUpdateSyncIntent(ot.Forward(), result);
                CurrentSyncIntent = result;
                if (notify)
                {
                    publishSyncTrafficChanged();
                }
            }

            return result;
        }

        /// <summary>
        /// Cancels the current intent on the back end, blocking, and forgets it.
        /// </summary>
        internal void cancelIntentSYNCCALL(OperationTracker ot)
        {
            var syncIntent = CurrentSyncIntent;
            if (syncIntent == null) return;

            ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", $"cancelIntentSYNCCALL(), {syncIntent.ShortId}");
            MelreNixAppHelper.Instance.UserCancelledIntent(syncIntent);
            forgetIntent(ot, syncIntent);
        }

        /// <summary>
        /// Cancels the current intent on the back end and forgets it.
        /// </summary>
        private async Task cancelSyncIntent(OperationTracker ot, bool notify)
        {
            var syncIntent = CurrentSyncIntent;
            if (syncIntent == null) return;

            await CancelSyncIntent(ot, syncIntent).ConfigureAwait(false);
            if (notify)
            {
                publishSyncTrafficChanged();
            }
        }

        /// <summary>
        /// Cancels the given intent on the back end and drops it locally.
        /// </summary>
        private async Task CancelSyncIntent(OperationTracker ot, SyncIntent syncIntent)
        {
            if (syncIntent == null) return;

            ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", $"CancelSyncIntent(), {syncIntent.ShortId}");
            await MelreNixAppHelper.Instance.UserCancelledIntentAsync(syncIntent).ConfigureAwait(false);
            forgetIntent(ot, syncIntent);
        }

        private void forgetIntent(OperationTracker ot, SyncIntent syncIntent)
        {
            var isCurrent = DoesMatchCurrentById(syncIntent);
            ProjectSyncState?.RemoveSyncIntent(ot.Forward(), syncIntent);
            if (isCurrent)
            {
                CurrentSyncIntent = null;
            }
        }

        /// <summary>
        /// Stops a pending cancellation of the approval.
        /// </summary>
        private void CancelApprovalAfterDelay_Cancel(OperationTracker ot)
        {
            var cts = Interlocked.Exchange(ref cancelApprovalAfterDelayCts, null);
            if (cts != null)
            {
                ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", "CancelApprovalAfterDelay_Cancel()");
                cts.Cancel();
                cts.Dispose();
            }
        }

        /// <summary>
        /// The operation was ended by an admin: intent, operation and reminders of this client
        /// start over.
        /// </summary>
        private Task resetIntentAndRemindersAndResumeFlow(OperationTracker ot, SyncOperation syncOperation)
        {
            ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", $"resetIntentAndRemindersAndResumeFlow(), so {syncOperation?.ShortId}");
            CancelApprovalAfterDelay_Cancel(ot.Forward());
            DisposeNudgeIntentTimer();
            if (CurrentSyncIntent != null)
            {
                ProjectSyncState?.RemoveSyncIntent(ot.Forward(), CurrentSyncIntent);
                CurrentSyncIntent = null;
            }
            CurrentSyncOperation = null;
            SetCurrentSyncReminderSetting(null, true);
            NextSyncReminderSettings = null;
            publishSyncTrafficChanged();
            return Task.CompletedTask;
        }

        #endregion

        #region Fetch

        /// <summary>
        /// Takes the project's intents from the back end into the local state.
        /// </summary>
        private async Task fetchAndGetSentOrNewSyncIntents(string caller, bool notify)
        {
            var ot = OperationTracker.NewEntry();
            ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", $"fetchAndGetSentOrNewSyncIntents(), from {caller}");
            var snapshot = await MelreNixAppHelper.Instance.GetProjectSyncStateAsync(ProjectGuid).ConfigureAwait(false);
            if (snapshot?.SyncIntents != null)
            {
                await ingestSyncIntent(ot.Forward(), snapshot).ConfigureAwait(false);
            }
            if (notify)
            {
                publishSyncTrafficChanged();
            }
        }

        /// <summary>
        /// Sends the current intent's schedule again while it awaits approval and returns it.
        /// </summary>
        private async Task<SyncIntent> sendSyncANDreturnIntentIfNotAwaiting(string caller, bool notify)
        {
            var syncIntent = CurrentSyncIntent;
            ClientSyncManager.Instance.AddLog(OperationTracker.NewEntry(), ProjectGuidShortened ?? "", $"sendSyncANDreturnIntentIfNotAwaiting(), from {caller}, {syncIntent?.ShortId}");
            if (syncIntent != null && syncIntent.StatusEnum != SyncIntentStatus.ApprovedAndAwaiting)
            {
                await MelreNixAppHelper.Instance.UpdateSyncIntentScheduledTimeAsync(syncIntent, null).ConfigureAwait(false);
                if (notify)
                {
                    publishSyncTrafficChanged();
                }
            }
            return syncIntent;
        }

        /// <summary>
        /// Starts (once) a timer that fetches the project's intents at the reminder interval, or
        /// every minute without one, so intents sent by others reach this client without a
        /// state of its own.
        /// </summary>
        private void enableStateLessManyIntentWatcherThread(bool isProperlyInitiated)
        {
            isIntentWatcherProperlyInitiated = isProperlyInitiated;
            if (_intentWatcherTimer != null) return;

            var intervalMs = GetCurrentSyncReminderSettings()?.Interval ?? 60000;
            _intentWatcherTimer = new System.Timers.Timer(System.Math.Max(1000, intervalMs)) { AutoReset = true };
            _intentWatcherTimer.Elapsed += async (sender, e) =>
            {
                try
                {
                    await fetchAndGetSentOrNewSyncIntents($"{PreviousWindowName} | IntentWatcher, properly initiated: {isIntentWatcherProperlyInitiated}", true).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    ClientSyncManager.Instance.AddLog(OperationTracker.NewEntry(), ProjectGuidShortened ?? "", $"IntentWatcher, Exception - {ex.Message}");
                }
            };
            _intentWatcherTimer.Start();
        }

        private System.Timers.Timer _intentWatcherTimer;
        private bool isIntentWatcherProperlyInitiated;

        private void DisposeIntentWatcher()
        {
            _intentWatcherTimer?.Stop();
            _intentWatcherTimer?.Dispose();
            _intentWatcherTimer = null;
        }

        #endregion
    }
}
