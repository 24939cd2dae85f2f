/*
 * Bundles project lookup entries, mapping sets, workspace info and an admin email into one
 * Json.NET-mapped object so they travel in a single payload.
 */
namespace Soap.Models
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// general purpose container NO STORAGEID
    /// </summary>
    public class CompanyConfigContainer
    {
        public CompanyConfigContainer() { }

        /// <summary>
        /// Every argument is optional and stored as given. The lists keep the caller's references,
        /// and nothing here cross-checks the two lists against WorkspaceInfo.
        /// </summary>
        public CompanyConfigContainer(IList<Soap.Models.ProjectInfo> projectLookupList = null, IList<Soap.Models.MappingSet> mapsetList = null, Soap.Models.WorkspaceInfo workspaceInfo = null, string activeAdminEmailAddress = null)
        {
            this.ProjectLookupList = projectLookupList;
            this.MapsetList = mapsetList;
            this.WorkspaceInfo = workspaceInfo;
            this.ActiveAdminEmailAddress = activeAdminEmailAddress;
        }

        [JsonProperty(PropertyName = "ProjectLookupList")]
        public IList<ProjectInfo> ProjectLookupList { get; set; }

        [JsonProperty(PropertyName = "MapsetList")]
        public IList<MappingSet> MapsetList { get; set; }

        [JsonProperty(PropertyName = "WorkspaceInfo")]
        public WorkspaceInfo WorkspaceInfo { get; set; }

        /// <summary>
        /// used for club-based licensing request
        /// </summary>
        [JsonProperty(PropertyName = "ActiveAdminEmailAddress")]
        public string ActiveAdminEmailAddress { get; set; }
    }
}
