/*
 * Gathers the sort, include, search and paging options of a shared parameter listing into one
 * JSON-mapped object. The sort choice is spread over three separate flags plus a direction flag,
 * and nothing here stops more than one sort flag from being true at once. Paging fields come in
 * two kinds that are carried side by side: a pair of token strings and a numeric Top and Skip
 * pair.
 */
using System;
using Newtonsoft.Json;

namespace Soap.Models
{
    public class RequestOptionsGetSharedParameters
    {
        public RequestOptionsGetSharedParameters() { }
        /// <summary>
        /// Thirteen optional arguments, each copied straight to its property; for example, passing
        /// only top: 50 and skip: 100 leaves the other eleven null.
        /// </summary>
        public RequestOptionsGetSharedParameters(Nullable<bool> isSortByName = null, Nullable<bool> isSortByCreatedDate = null, Nullable<bool> isSortByAuthor = null, Nullable<bool> isSortOrderDescending = null, Nullable<bool> isIncludeGenericSharedParameters = null, Nullable<bool> isIncludeMetricSharedParameters = null, Nullable<bool> isIncludeImperialSharedParameters = null, Nullable<bool> hideSharedParametersInProject = null, string searchText = null, string continuationToken = null, string customaPagingContinuationCode = null, Nullable<int> top = null, Nullable<int> skip = null)
        {
            this.IsSortByName = isSortByName;
            this.IsSortByCreatedDate = isSortByCreatedDate;
            this.IsSortByAuthor = isSortByAuthor;
            this.IsSortOrderDescending = isSortOrderDescending;
            this.IsIncludeGenericSharedParameters = isIncludeGenericSharedParameters;
            this.IsIncludeMetricSharedParameters = isIncludeMetricSharedParameters;
            this.IsIncludeImperialSharedParameters = isIncludeImperialSharedParameters;
            this.HideSharedParametersInProject = hideSharedParametersInProject;
            this.SearchText = searchText;
            this.ContinuationToken = continuationToken;
            this.CustomaPagingContinuationCode = customaPagingContinuationCode;
            this.Top = top;
            this.Skip = skip;
        }
        /// <summary>
        /// Three-valued: true, false, or null for not supplied.
        /// </summary>
        [JsonProperty(PropertyName = "IsSortByName")]
        public Nullable<bool> IsSortByName { get; set; }

        [JsonProperty(PropertyName = "IsSortByCreatedDate")]
        public Nullable<bool> IsSortByCreatedDate { get; set; }

        [JsonProperty(PropertyName = "IsSortByAuthor")]
        public Nullable<bool> IsSortByAuthor { get; set; }

        [JsonProperty(PropertyName = "IsSortOrderDescending")]
        public Nullable<bool> IsSortOrderDescending { get; set; }

        [JsonProperty(PropertyName = "IsIncludeGenericSharedParameters")]
        public Nullable<bool> IsIncludeGenericSharedParameters { get; set; }

        [JsonProperty(PropertyName = "IsIncludeMetricSharedParameters")]
        public Nullable<bool> IsIncludeMetricSharedParameters { get; set; }

        [JsonProperty(PropertyName = "IsIncludeImperialSharedParameters")]
        public Nullable<bool> IsIncludeImperialSharedParameters { get; set; }

        [JsonProperty(PropertyName = "HideSharedParametersInProject")]
        public Nullable<bool> HideSharedParametersInProject { get; set; }

        [JsonProperty(PropertyName = "SearchText")]
        public string SearchText { get; set; }

        /// <summary>
        /// Carried as an opaque string; this class neither parses nor checks it.
        /// </summary>
        [JsonProperty(PropertyName = "ContinuationToken")]
        public string ContinuationToken { get; set; }

        [JsonProperty(PropertyName = "CustomaPagingContinuationCode")]
        public string CustomaPagingContinuationCode { get; set; }

        /// <summary>
        /// No upper or lower bound is enforced, so zero or a negative count is passed along
        /// unchanged.
        /// </summary>
        [JsonProperty(PropertyName = "Top")]
        public Nullable<int> Top { get; set; }

        [JsonProperty(PropertyName = "Skip")]
        public Nullable<int> Skip { get; set; }
    }
}
