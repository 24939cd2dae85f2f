using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Soap.SyncTrafficManager.Managers;
using Soap.Utils;

namespace Soap.ProjectCentral.SyncMonitor
{
    /// <summary>
    /// The sync monitor's rows: one record for each sync intent of the given project sync
    /// managers. Ingest replaces one manager's rows with its current intents and raises
    /// UpdateProjectCentralSyncMonitor so the view can refresh.
    /// </summary>
    public class ObservableSyncMonitorRecordCollection : ObservableCollection<SyncMonitorRecord>
    {
        private readonly string tag;

        public event Action UpdateProjectCentralSyncMonitor;

        /// <param name="tag">Names the caller in the sync log.</param>
        public ObservableSyncMonitorRecordCollection(IEnumerable<ProjectSyncManager> projectManagers, string tag)
        {
            this.tag = tag;
            foreach (var projectManager in projectManagers ?? Enumerable.Empty<ProjectSyncManager>())
            {
                AddRecords(projectManager);
            }
        }

        public void Ingest(ProjectSyncManager projectManager, OperationTracker ot)
        {
            if (projectManager == null)
                return;

            ClientSyncManager.Instance.AddLog(ot, tag, $"{nameof(Ingest)}(), projGuid: {projectManager.ProjectGuid}");
            RemoveRecords(projectManager.ProjectGuid);
            AddRecords(projectManager);
            UpdateProjectCentralSyncMonitor?.Invoke();
        }

        public void RemovePSM(string projectGuid)
        {
            RemoveRecords(projectGuid);
            UpdateProjectCentralSyncMonitor?.Invoke();
        }

        private void AddRecords(ProjectSyncManager projectManager)
        {
            var syncIntents = projectManager?.ProjectSyncState?.AllSyncIntents?.ToList();
            if (syncIntents == null)
                return;

            foreach (var syncIntent in syncIntents)
            {
                Add(new SyncMonitorRecord(projectManager, syncIntent));
            }
        }

        private void RemoveRecords(string projectGuid)
        {
            foreach (var record in this.Where(x => string.Equals(x.ProjectManager?.ProjectGuid, projectGuid)).ToList())
            {
                Remove(record);
            }
        }
    }
}
