using System.Threading;
using System.Threading.Tasks;
using Soap.Mapping;
using Soap.Models;
using Soap.Utils;

namespace Soap.SyncTrafficManager.Managers
{
    /// <summary>
    /// The sync timeline's queue of intents to save to the back end after a local save or
    /// publish: each queued intent is sent in turn, in the order queued.
    /// </summary>
    internal static class UC_TimeGridView
    {
        private static readonly SemaphoreSlim saveGate = new SemaphoreSlim(1, 1);

        public static void QueueProjectSessionToSaveToBackend(OperationTracker ot, SyncIntent syncIntent)
        {
            if (syncIntent == null)
                return;

            _ = Task.Run(async () =>
            {
                await saveGate.WaitAsync().ConfigureAwait(false);
                try
                {
                    ClientSyncManager.Instance.AddLog(ot, syncIntent.ShortId ?? "", $"Saving intent to the back end: {syncIntent.Modelconst}");
                    await MelreNixAppHelper.Instance.UpdateSyncIntentAsync(syncIntent).ConfigureAwait(false);
                }
                finally
                {
                    saveGate.Release();
                }
            });
        }
    }
}
