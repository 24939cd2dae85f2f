/*
 * Holds the optional filter, sort, search and paging inputs for a project record query as
 * JSON-mapped fields. The sort column is a free-form string that is not checked against any known
 * columns, and PageSize and Skip are plain nullable ints with no range limits.
 */
using System;
using Newtonsoft.Json;

namespace Soap.Models
{
    public class RequestOptionsGetProjectRecords
    {
        public RequestOptionsGetProjectRecords() { }
        /// <summary>
        /// Each argument is copied unchanged into the property of the same name, so a negative skip
        /// or page size, or an empty search string, reaches the JSON as given.
        /// </summary>
        public RequestOptionsGetProjectRecords(Nullable<bool> isForProjectTemplates = null, Nullable<bool> includeArchieved = null, string showOnlyProjectsRelatedToUserEmail = null, string orderBy = null, Nullable<bool> isAscending = null, string searchText = null, Nullable<int> pageSize = null, Nullable<int> skip = null, Nullable<bool> includeSharedParameterTransitiveMappings = null)
        {
            this.IsForProjectTemplates = isForProjectTemplates;
            this.IncludeArchieved = includeArchieved;
            this.ShowOnlyProjectsRelatedToUserEmail = showOnlyProjectsRelatedToUserEmail;
            this.OrderBy = orderBy;
            this.IsAscending = isAscending;
            this.SearchText = searchText;
            this.PageSize = pageSize;
            this.Skip = skip;
            this.IncludeSharedParameterTransitiveMappings = includeSharedParameterTransitiveMappings;
        }
        [JsonProperty(PropertyName = "IsForProjectTemplates")]
        public Nullable<bool> IsForProjectTemplates { get; set; }

        [JsonProperty(PropertyName = "IncludeArchieved")]
        public Nullable<bool> IncludeArchieved { get; set; }

        /// <summary>
        /// An email string with no format check here; null leaves it unset.
        /// </summary>
        [JsonProperty(PropertyName = "ShowOnlyProjectsRelatedToUserEmail")]
        public string ShowOnlyProjectsRelatedToUserEmail { get; set; }

        [JsonProperty(PropertyName = "OrderBy")]
        public string OrderBy { get; set; }

        [JsonProperty(PropertyName = "IsAscending")]
        public Nullable<bool> IsAscending { get; set; }

        [JsonProperty(PropertyName = "SearchText")]
        public string SearchText { get; set; }

        [JsonProperty(PropertyName = "PageSize")]
        public Nullable<int> PageSize { get; set; }

        [JsonProperty(PropertyName = "Skip")]
        public Nullable<int> Skip { get; set; }

        [JsonProperty(PropertyName = "IncludeSharedParameterTransitiveMappings")]
        public Nullable<bool> IncludeSharedParameterTransitiveMappings { get; set; }
    }
}
