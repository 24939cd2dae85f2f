/*
 * Holds the query for listing user command overrides: a project GUID and an admin email to scope
 * it, followed by sort, search, page size and skip fields, all serialized under fixed JSON keys.
 */
using System;
using Newtonsoft.Json;

namespace Soap.Models
{
    public class RequestOptionsGetUserCommandOverrides
    {
        public RequestOptionsGetUserCommandOverrides() { }
        /// <summary>
        /// Seven optional arguments copied as is; the GUID and email strings are not validated, so
        /// an empty or malformed value goes out unchanged.
        /// </summary>
        public RequestOptionsGetUserCommandOverrides(string currentProjectGuid = null, string projectAdminEmail = null, Nullable<bool> isAscending = null, string orderBy = null, string searchText = null, Nullable<int> pageSize = null, Nullable<int> skip = null)
        {
            this.CurrentProjectGuid = currentProjectGuid;
            this.ProjectAdminEmail = projectAdminEmail;
            this.IsAscending = isAscending;
            this.OrderBy = orderBy;
            this.SearchText = searchText;
            this.PageSize = pageSize;
            this.Skip = skip;
        }
        [JsonProperty(PropertyName = "CurrentProjectGuid")]
        public string CurrentProjectGuid { get; set; }

        [JsonProperty(PropertyName = "ProjectAdminEmail")]
        public string ProjectAdminEmail { get; set; }

        [JsonProperty(PropertyName = "IsAscending")]
        public Nullable<bool> IsAscending { get; set; }

        /// <summary>
        /// OrderBy is a free string, with no list of allowed columns here.
        /// </summary>
        [JsonProperty(PropertyName = "OrderBy")]
        public string OrderBy { get; set; }

        [JsonProperty(PropertyName = "SearchText")]
        public string SearchText { get; set; }

        [JsonProperty(PropertyName = "PageSize")]
        public Nullable<int> PageSize { get; set; }

        [JsonProperty(PropertyName = "Skip")]
        public Nullable<int> Skip { get; set; }
    }
}
