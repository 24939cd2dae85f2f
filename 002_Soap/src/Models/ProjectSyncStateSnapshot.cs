using Newtonsoft.Json;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.Models
{
    public class ProjectSyncStateSnapshot
    {
        /// <summary>
        /// Writes a text dump of the session, intent and operation lists to the sync log; null
        /// lists count as 0 and add no entries.
        /// </summary>
        internal void EmitState(Utils.OperationTracker ot, string useCase, string shortenedProjectGuid)
        {
            var sb = new System.Text.StringBuilder();

            sb.AppendLine(string.Empty);
            sb.AppendLine($"ProjectGuid: {shortenedProjectGuid}");
            sb.AppendLine(string.Empty);


            // The null-conditional chain lets a snapshot built by the parameterless constructor,
            // or deserialized without these fields, still be logged.
            sb.AppendLine($"ActiveProjectSessions: {ActiveProjectSessions?.Count ?? 0}");
            // ToList copies the list first, so ForEach iterates the copy; a null entry appends an
            // empty line.
            ActiveProjectSessions?.ToList()?.ForEach(x => sb.AppendLine(x?.Emit()));
            sb.AppendLine(string.Empty);


            sb.AppendLine($"SyncIntents: {SyncIntents?.Count ?? 0}");
            SyncIntents?.ToList()?.ForEach(x => sb.AppendLine(x?.Emit()));
            sb.AppendLine(string.Empty);


            sb.AppendLine($"SyncOperations: {SyncOperations?.Count ?? 0}");
            SyncOperations?.ToList()?.ForEach(x => sb.AppendLine(x?.Emit()));


            // The finished text goes to the single client sync manager instance, tagged with the
            // shortened project guid and the use case.
            SyncTrafficManager.Managers.ClientSyncManager.Instance.AddLog(ot, shortenedProjectGuid, $"Emitting ProjectSyncStateSnapshot: {useCase} {Environment.NewLine}{sb}");
        }

        public ProjectSyncStateSnapshot() { }

        /// <summary>
        /// Every argument is optional, so any list left out stays null and the emit path must
        /// tolerate that.
        /// </summary>
        public ProjectSyncStateSnapshot(IList<ProjectSession> activeProjectSessions = default, IList<SyncIntent> syncIntents = default, IList<SyncOperation> syncOperations = default, int? uncompactedSyncCount = default)
        {
            ActiveProjectSessions = activeProjectSessions;
            SyncIntents = syncIntents;
            SyncOperations = syncOperations;
            UncompactedSyncCount = uncompactedSyncCount;
        }

        /// <summary>
        /// &lt;p&gt;Client Node ProjectSessions&lt;br /&gt;Define the current project session state&lt;/p&gt;
        /// </summary>
        [JsonProperty(PropertyName = "ActiveProjectSessions")]
        public IList<ProjectSession> ActiveProjectSessions { get; set; }

        /// <summary>
        /// &lt;p&gt;The current File/Model Synchronized SyncIntent State (Not specific to a project) &lt;br /&gt;Defining the desired state of the model&lt;/p&gt;
        /// </summary>
        [JsonProperty(PropertyName = "SyncIntents")]
        public IList<SyncIntent> SyncIntents { get; set; }

        /// <summary>
        /// &lt;p&gt;Supplementary operations that cannot necessarily be loaded and serves to modify in the document&lt;br /&gt;Guaranteed operations such as DeleteOperation can be loaded&lt;/p&gt;
        /// </summary>
        [JsonProperty(PropertyName = "SyncOperations")]
        public IList<SyncOperation> SyncOperations { get; set; }

        /// <summary>
        /// &lt;p&gt;Client Node Uncompacted Sync count (Project Specific or Model specific)&lt;/p&gt;
        /// </summary>
        [JsonProperty(PropertyName = "UncompactedSyncCount")]
        public int? UncompactedSyncCount { get; set; }

        /// <summary>The operation running now (started), if any.</summary>
        [JsonIgnore]
        public SyncOperation CurrentOperation => SyncOperations?.FirstOrDefault(x => x?.StatusEnum == SyncOperationStatus.Started);
    }
}
