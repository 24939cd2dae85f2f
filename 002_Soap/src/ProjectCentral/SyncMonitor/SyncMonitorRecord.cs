using System;
using Soap.Models;
using Soap.MVVM;
using Soap.SyncTrafficManager;
using Soap.SyncTrafficManager.Managers;

namespace Soap.ProjectCentral.SyncMonitor
{
    /// <summary>
    /// One row of the Project Central sync monitor: a user's sync intent and the project sync
    /// manager that holds it.
    /// </summary>
    public class SyncMonitorRecord : NotifyPropertyBase
    {
        public SyncMonitorRecord(ProjectSyncManager projectManager, SyncIntent syncIntent)
        {
            ProjectManager = projectManager;
            SyncIntent = syncIntent;
        }

        public ProjectSyncManager ProjectManager { get; }

        public SyncIntent SyncIntent { get; }

        public string Username => SyncIntent?.Username;

        /// <summary>
        /// A completed intent is history; the monitor lists the active ones.
        /// </summary>
        public SyncMonitorRecordType RecordType => SyncIntent?.IsInCompletedState == true ? SyncMonitorRecordType.CompletedRecord : SyncMonitorRecordType.ActiveRecord;

        /// <summary>
        /// Sorts the rows by when each intent is due; intents without a time go last.
        /// </summary>
        public long NextReminderOrStatusOrder => SyncIntent?.WhenUtc?.Ticks ?? long.MaxValue;
    }
}
