/*
 * Holds the paging, search, filter and sort options of a users request for JSON serialization,
 * using the same property names and types as the matching fields of the paged project-feed options
 * but without the project-template, archive and tag settings.
 */
using System.Collections.Generic;

namespace Soap.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Get paged users request options
    /// </summary>
    public class RequestOptionGetPagedUsers
    {
        /// <summary>
        /// Initializes a new instance of the RequestOptionGetPagedUsers
        /// class.
        /// </summary>
        public RequestOptionGetPagedUsers() { }

        /// <summary>
        /// Initializes a new instance of the RequestOptionGetPagedUsers
        /// class.
        /// </summary>
        public RequestOptionGetPagedUsers(int? pageSize = default(int?), int? skipCount = default(int?), string searchText = default(string), IList<FilterExpression> filterExpressions = default(IList<FilterExpression>), IList<RangeFilter> rangeFilterExpressions = default(IList<RangeFilter>), IList<SortDirection> sortDirections = default(IList<SortDirection>), string projectGroupGuid = default(string))
        {
            // Copies each argument as given; lists keep the caller's reference and null arguments
            // stay null.
            PageSize = pageSize;
            SkipCount = skipCount;
            SearchText = searchText;
            FilterExpressions = filterExpressions;
            RangeFilterExpressions = rangeFilterExpressions;
            SortDirections = sortDirections;
            ProjectGroupGuid = projectGroupGuid;
        }

        /// <summary>
        /// The JSON key is fixed by PropertyName, so renaming the C# property keeps the wire name,
        /// while editing this string changes what the receiving side sees.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "PageSize")]
        public int? PageSize { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "SkipCount")]
        public int? SkipCount { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "SearchText")]
        public string SearchText { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "FilterExpressions")]
        public IList<FilterExpression> FilterExpressions { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "RangeFilterExpressions")]
        public IList<RangeFilter> RangeFilterExpressions { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "SortDirections")]
        public IList<SortDirection> SortDirections { get; set; }

        /// <summary>
        /// Like every other option here, this is left null when it is not passed to the
        /// constructor.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "ProjectGroupGuid")]
        public string ProjectGroupGuid { get; set; }
    }
}
