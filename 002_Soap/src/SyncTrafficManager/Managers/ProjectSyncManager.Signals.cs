using System.Linq;
using MelreNix.Model;
using Soap.Mapping;
using Soap.Models;
using Soap.Revit.Applications;
using Soap.Revit.ExternalEvents;
using Soap.Utils;

namespace Soap.SyncTrafficManager.Managers
{
    /// <summary>
    /// Steps of processSignal: who a signal is for, and what approval and pre-approval of this
    /// client's intent start.
    /// </summary>
    public partial class ProjectSyncManager
    {
        /// <summary>
        /// The health check trail of the last signal that carried one.
        /// </summary>
        public HealthCheckTrail LastHealthCheckTrail { get; private set; }

        /// <summary>
        /// Tells whether the signal is this client's (by project session, a health check by user) and whether it is to be
        /// dropped: a cancelled intent of this client that is not the current one is stale.
        /// </summary>
        private bool handleSignalPreprocessingCancelIntentServerSignal(OperationTracker ot, SyncTrafficSignalRMessage message, out bool isDelegatingToSyncCheckout, out bool isMySignal, out bool isMyOperation)
        {
            var mySessionGuid = ProjectSyncState?.CurrentProjectSession?.ProjectSessionGuid;
            isMyOperation = isSignalRMessageForThisSession(message.SyncOperation);
            isMySignal = isMyOperation
                || (!string.IsNullOrEmpty(mySessionGuid) && string.Equals(message.SyncIntent?.ProjectSessionGuid, mySessionGuid))
                || (message.HealthCheckTrail != null && string.Equals(message.HealthCheckTrail.Username, MelreNixAppHelper.Instance.Username));
            isDelegatingToSyncCheckout = isMySignal && message.HealthCheckTrail != null;

            if (message.HealthCheckTrail != null)
            {
                LastHealthCheckTrail = message.HealthCheckTrail;
            }

            var isStaleCancel = isMySignal && message.SyncIntent?.StatusEnum == SyncIntentStatus.Cancelled
                && CurrentSyncIntent != null && !DoesMatchCurrentById(message.SyncIntent);
            if (isStaleCancel)
            {
                ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", $"Signal dropped: cancel of intent {message.SyncIntent.ShortId}, current is {CurrentSyncIntent.ShortId}");
            }
            return isStaleCancel;
        }

        /// <summary>
        /// The approval of this client's current intent arrived.
        /// </summary>
        private void handleIntentApproved(OperationTracker ot, SyncTrafficSignalRMessage message, bool isMySignal)
        {
            if (!isMySignal || !DoesMatchCurrentById(message.SyncIntent)) return;

            ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", $"handleIntentApproved(), {CurrentSyncIntent.ShortId}");
            CurrentSyncIntent.SetApproval(message.SyncIntent.SyncIntentApproval);
            CurrentSyncIntent.RefreshStatusProperties();
        }

        /// <summary>
        /// The pre-approval of this client's current intent arrived: the intent takes it and the
        /// approved-intent external event runs in Revit's API context with the project's document.
        /// </summary>
        private void handleIntentPreApproved(OperationTracker ot, SyncTrafficSignalRMessage message, bool isMySignal, bool isSimulation)
        {
            if (!isMySignal || !DoesMatchCurrentById(message.SyncIntent)) return;

            ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", $"handleIntentPreApproved(), {CurrentSyncIntent.ShortId}, simulation: {isSimulation}");
            CurrentSyncIntent.SyncIntentPreApproval = message.SyncIntent.SyncIntentPreApproval;
            CurrentSyncIntent.RefreshStatusProperties();

            SyncIntentApprovedEvent.Options.Document = Document;
            SyncIntentApprovedEvent.Options.PreApprovedSyncIntent = CurrentSyncIntent;
            SyncIntentApprovedEvent.Options.CallingOT = ot;
            SoapApplication.SyncIntentApprovedEvent.Raise();
        }

        /// <summary>
        /// A suspended intent is nudged again when its time comes.
        /// </summary>
        private void DelaySnoozeOnSuspend(OperationTracker ot, bool isSimulation)
        {
            if (!isSimulation && CurrentSyncIntent?.StatusEnum == SyncIntentStatus.Suspended)
            {
                DisposeAndStartNudgeIntentTimer(ot, CurrentSyncIntent.WhenUtc, CurrentSyncIntent);
            }
        }

        /// <summary>
        /// Others' intents and operations of the signal go into the queue's mirror.
        /// </summary>
        private void processUpdateRemainingSyncQueueState(OperationTracker ot, SyncTrafficSignalRMessage message)
        {
            if (ProjectSyncState == null) return;
            if (message.SyncIntent != null && !DoesMatchCurrentById(message.SyncIntent))
            {
                ProjectSyncState.AddOrUpdateSyncIntent(ot, message.SyncIntent);
            }
            if (message.SyncOperation != null && !isSignalRMessageForThisSession(message.SyncOperation))
            {
                ProjectSyncState.AddOrUpdateSyncOperation(ot, message.SyncOperation);
            }
        }
    }
}
