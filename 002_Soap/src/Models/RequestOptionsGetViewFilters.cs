/*
 * Bundles the options for a view filter listing into one object: sort flags, generic, metric and
 * imperial include flags, a hide-in-project flag, search text and paging fields, each serialized
 * by Newtonsoft under a fixed key. Its layout matches the shared parameter options class field for
 * field, and only the words in the names differ.
 */
using System;
using Newtonsoft.Json;

namespace Soap.Models
{
    public class RequestOptionsGetViewFilters
    {
        public RequestOptionsGetViewFilters() { }
        /// <summary>
        /// Each of the thirteen arguments defaults to null and is assigned without checks, so a
        /// caller can pass, for example, only isSortByName: true and isSortOrderDescending: true
        /// and leave the rest unset.
        /// </summary>
        public RequestOptionsGetViewFilters(Nullable<bool> isSortByName = null, Nullable<bool> isSortByCreatedDate = null, Nullable<bool> isSortByAuthor = null, Nullable<bool> isSortOrderDescending = null, Nullable<bool> isIncludeGenericViewFilters = null, Nullable<bool> isIncludeMetricViewFilters = null, Nullable<bool> isIncludeImperialViewFilters = null, Nullable<bool> hideViewFiltersInProject = null, string searchText = null, string continuationToken = null, string customaPagingContinuationCode = null, Nullable<int> top = null, Nullable<int> skip = null)
        {
            // The four sort flags are independent; nothing here prevents setting name sorting and
            // author sorting at the same time.
            this.IsSortByName = isSortByName;
            this.IsSortByCreatedDate = isSortByCreatedDate;
            this.IsSortByAuthor = isSortByAuthor;
            this.IsSortOrderDescending = isSortOrderDescending;
            // The three include flags are separate nullable booleans, so all three false, all
            // three true and all three null can each be represented.
            this.IsIncludeGenericViewFilters = isIncludeGenericViewFilters;
            this.IsIncludeMetricViewFilters = isIncludeMetricViewFilters;
            this.IsIncludeImperialViewFilters = isIncludeImperialViewFilters;
            this.HideViewFiltersInProject = hideViewFiltersInProject;
            this.SearchText = searchText;
            this.ContinuationToken = continuationToken;
            this.CustomaPagingContinuationCode = customaPagingContinuationCode;
            this.Top = top;
            this.Skip = skip;
        }
        [JsonProperty(PropertyName = "IsSortByName")]
        public Nullable<bool> IsSortByName { get; set; }

        [JsonProperty(PropertyName = "IsSortByCreatedDate")]
        public Nullable<bool> IsSortByCreatedDate { get; set; }

        [JsonProperty(PropertyName = "IsSortByAuthor")]
        public Nullable<bool> IsSortByAuthor { get; set; }

        [JsonProperty(PropertyName = "IsSortOrderDescending")]
        public Nullable<bool> IsSortOrderDescending { get; set; }

        [JsonProperty(PropertyName = "IsIncludeGenericViewFilters")]
        public Nullable<bool> IsIncludeGenericViewFilters { get; set; }

        [JsonProperty(PropertyName = "IsIncludeMetricViewFilters")]
        public Nullable<bool> IsIncludeMetricViewFilters { get; set; }

        [JsonProperty(PropertyName = "IsIncludeImperialViewFilters")]
        public Nullable<bool> IsIncludeImperialViewFilters { get; set; }

        [JsonProperty(PropertyName = "HideViewFiltersInProject")]
        public Nullable<bool> HideViewFiltersInProject { get; set; }

        [JsonProperty(PropertyName = "SearchText")]
        public string SearchText { get; set; }

        [JsonProperty(PropertyName = "ContinuationToken")]
        public string ContinuationToken { get; set; }

        [JsonProperty(PropertyName = "CustomaPagingContinuationCode")]
        public string CustomaPagingContinuationCode { get; set; }

        /// <summary>
        /// Neither Top nor Skip is bounded here; a caller sending top: 0 or skip: -1 gets those
        /// numbers serialized as is.
        /// </summary>
        [JsonProperty(PropertyName = "Top")]
        public Nullable<int> Top { get; set; }

        [JsonProperty(PropertyName = "Skip")]
        public Nullable<int> Skip { get; set; }
    }
}
