using Soap.Models;
using Soap.Utils;

namespace Soap.SyncTrafficManager.Managers
{
    /// <summary>
    /// Links the parts of a signal: an intent that arrives without its Id takes it from the
    /// operation that names it, or, for this client's signal, from the current intent of the
    /// same project session; an operation without its intent's Id takes the intent's.
    /// </summary>
    public static class GlobalCancelIntentCollection
    {
        public static void FillInSyncIntentGuidIfNeeded(OperationTracker ot, SyncIntent syncIntent, SyncOperation syncOperation, ProjectSyncManager projectSyncManager, bool isMySignal)
        {
            if (syncIntent != null && string.IsNullOrEmpty(syncIntent.Id))
            {
                if (!string.IsNullOrEmpty(syncOperation?.SyncIntentGuid))
                {
                    syncIntent.Id = syncOperation.SyncIntentGuid;
                }
                else if (isMySignal && projectSyncManager?.CurrentSyncIntent is SyncIntent current
                         && string.Equals(current.ProjectSessionGuid, syncIntent.ProjectSessionGuid))
                {
                    syncIntent.Id = current.Id;
                }

                ClientSyncManager.Instance.AddLog(ot, projectSyncManager?.ProjectGuidShortened ?? "", $"FillInSyncIntentGuidIfNeeded(), intent id: {syncIntent.Id}");
            }

            if (syncOperation != null && string.IsNullOrEmpty(syncOperation.SyncIntentGuid) && !string.IsNullOrEmpty(syncIntent?.Id))
            {
                syncOperation.SyncIntentGuid = syncIntent.Id;
            }
        }
    }
}
