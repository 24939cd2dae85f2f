namespace Soap.Models
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    /// <summary>
    /// Cloud changeset request keyed by workspace, with the property GUIDs kept as plain strings.
    /// </summary>
    public class RequestOptionsGetCloudChangesetData
    {
        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionsGetCloudChangesetData class.
        /// </summary>
        public RequestOptionsGetCloudChangesetData()
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionsGetCloudChangesetData class.
        /// </summary>
        public RequestOptionsGetCloudChangesetData(string workspaceGuid = null, IList<string> cloudPropertyGuids = null)
        {
            WorkspaceGuid = workspaceGuid;
            CloudPropertyGuids = cloudPropertyGuids;
        }

        [JsonProperty(PropertyName = "WorkspaceGuid")]
        public string WorkspaceGuid { get; set; }

        /// <summary>
        /// The strings are sent unchanged. Nothing here checks that they are valid GUIDs or removes
        /// duplicates.
        /// </summary>
        [JsonProperty(PropertyName = "CloudPropertyGuids")]
        public IList<string> CloudPropertyGuids { get; set; }
    }
}
