using System;

namespace Soap.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Request options for LogSyncStat
    /// </summary>
    public class RequestOptionLogSyncStat
    {
        /// <summary>
        /// Initializes a new instance of the RequestOptionLogSyncStat
        /// class.
        /// </summary>
        public RequestOptionLogSyncStat() { }

        /// <summary>
        /// Initializes a new instance of the RequestOptionLogSyncStat
        /// class.
        /// </summary>
        /// <param name="projectSessionGuid">Project session guid</param>
        /// <param name="username">Name of the user</param>
        /// <param name="projectGuid">Guid of the project</param>
        public RequestOptionLogSyncStat(string projectSessionGuid = default(string), string username = default(string), string projectGuid = default(string), ProjectSyncStat syncStat = default(ProjectSyncStat))
        {
            // All values are optional. SyncStat has no param doc, but it is assigned like the
            // rest.
            ProjectSessionGuid = projectSessionGuid;
            Username = username;
            ProjectGuid = projectGuid;
            // SyncStat is stored by reference, so changes made to it before serialization are
            // included in what is sent.
            SyncStat = syncStat;
        }

        /// <summary>
        /// Project session guid
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "ProjectSessionGuid")]
        public string ProjectSessionGuid { get; set; }

        /// <summary>
        /// Name of the user
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }

        /// <summary>
        /// Guid of the project
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid { get; set; }

        /// <summary>
        /// SyncStat
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "SyncStat")]
        public ProjectSyncStat SyncStat { get; set; }

    }
}
