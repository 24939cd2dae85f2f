using System;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Soap.Mapping;
using Soap.Models;
using Soap.Utils;

namespace Soap.SyncTrafficManager.Managers
{
    /// <summary>
    /// What the Revit events, the external events and the sync monitor ask of one project's
    /// sync manager.
    /// </summary>
    public partial class ProjectSyncManager
    {
        private bool isFromSyncNowCommand;

        /// <summary>
        /// The project's open document, the one synchronized once the intent is approved.
        /// </summary>
        public Document Document { get; internal set; }

        public DateTime? StartSyncWithCentralCalledDateTime { get; set; }

        /// <summary>
        /// True while the pending approval was asked for by the Sync Now command.
        /// </summary>
        public bool GetIsFromSyncNowCommand() => isFromSyncNowCommand;

        public void ResetIsFromSyncNowCommand(bool value) => isFromSyncNowCommand = value;

        /// <summary>
        /// Synchronizes the project's document with central with the given options.
        /// </summary>
        public void StartSyncWithCentral(SynchronizeWithCentralOptions synchronizeWithCentralOptions)
        {
            ClientSyncManager.Instance.AddLog(OperationTracker.NewEntry(), ProjectGuidShortened ?? "", $"StartSyncWithCentral(), called: {StartSyncWithCentralCalledDateTime}");
            if (Document?.IsValidObject == true)
            {
                Document.SynchronizeWithCentral(new TransactWithCentralOptions(), synchronizeWithCentralOptions);
            }
        }

        /// <summary>
        /// Revit showed a warning while this client's sync runs: the operation is reported
        /// blocked.
        /// </summary>
        public void CheckAndSetSyncBlocked()
        {
            if (CurrentSyncOperation is SyncOperation syncOperation && syncOperation.StatusEnum == SyncOperationStatus.Started && syncOperation.IsBlocked != true)
            {
                syncOperation.IsBlocked = true;
                ClientSyncManager.Instance.AddLog(OperationTracker.NewEntry(), ProjectGuidShortened ?? "", $"CheckAndSetSyncBlocked(), so {syncOperation.ShortId}");
                Task.Run(() => MelreNixAppHelper.Instance.UserSyncBlockedOrUnblockedAsync(syncOperation));
            }
        }

        /// <summary>
        /// Asks the back end to schedule the intent now; respecting the policy keeps it in the
        /// queue's order, otherwise it is marked unblocking.
        /// </summary>
        public async Task<bool> SyncSooner(SyncIntent syncIntent, bool isRespectingPolicy)
        {
            if (syncIntent == null) return false;
            syncIntent.WhenUtc = LocalClock.Instance.GetAdjustedUtcNow();
            return await MelreNixAppHelper.Instance.UpdateSyncIntentScheduledTimeAsync(syncIntent, isRespectingPolicy ? (bool?)null : true).ConfigureAwait(false);
        }

        /// <summary>
        /// Gives the intent a priority above every other intent of the project.
        /// </summary>
        public async Task<bool> MoveToFront(SyncIntent syncIntent)
        {
            if (syncIntent == null) return false;
            var highest = ProjectSyncState?.AllSyncIntents?.Where(x => x != syncIntent).Max(x => x.Priority) ?? 0;
            syncIntent.Priority = highest + 1;
            return await MelreNixAppHelper.Instance.UpdateSyncIntentPriorityAsync(syncIntent).ConfigureAwait(false);
        }
    }
}
