using System;
using Soap.Models;
using Soap.Utils;

namespace Soap.SyncTrafficManager.Managers
{
    public partial class ProjectSyncManager
    {
        private System.Timers.Timer _nudgeIntentTimer;

        /// <summary>
        /// The intent NudgeIntentTimer_Elapsed asks the server to approve.
        /// </summary>
        private SyncIntent syncIntentToNudge;

        /// <summary>
        /// Replaces the nudge timer with one that fires once when the intent's time has come
        /// (server time, adjusted to the local clock), or at once when it has already passed. A
        /// null time leaves no timer running.
        /// </summary>
        internal void DisposeAndStartNudgeIntentTimer(OperationTracker ot, DateTime? whenUtc, SyncIntent syncIntent)
        {
            DisposeNudgeIntentTimer();
            syncIntentToNudge = syncIntent;
            if (!whenUtc.HasValue)
            {
                return;
            }

            var dueInMillis = (LocalClock.Instance.AdjustServerTimeForLocal(whenUtc.Value) - DateTime.UtcNow).TotalMilliseconds;
            _nudgeIntentTimer = new System.Timers.Timer(Math.Max(1, dueInMillis)) { AutoReset = false };
            _nudgeIntentTimer.Elapsed += NudgeIntentTimer_Elapsed;
            _nudgeIntentTimer.Start();
            ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", $"Nudge timer started, due in {Math.Max(1, dueInMillis)} ms");
        }

        private void DisposeNudgeIntentTimer()
        {
            if (_nudgeIntentTimer != null)
            {
                _nudgeIntentTimer.Elapsed -= NudgeIntentTimer_Elapsed;
                _nudgeIntentTimer.Stop();
                _nudgeIntentTimer.Dispose();
                _nudgeIntentTimer = null;
            }
        }

        public void Dispose()
        {
            DisposeNudgeIntentTimer();
            DisposeIntentWatcher();
            syncIntentToNudge = null;
        }
    }
}
