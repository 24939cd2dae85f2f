/*
 * Carries the options of a paged project-feed request as a plain object that Newtonsoft.Json turns
 * into a JSON body, writing each property under the key named in its JsonProperty attribute.
 * Callers build it either with the parameterless constructor and setters, or with the all-optional
 * constructor, which copies arguments into properties and checks nothing. Every value type is
 * nullable, so an option left out stays null rather than becoming false or 0.
 */
using System.Collections.Generic;

namespace Soap.Models
{
    using Newtonsoft.Json;
    
    /// <summary>
    /// Paged project feed request options
    /// </summary>
    public class RequestOptionGetPagedProjectFeed
    {
        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionGetPagedProjectFeed class.
        /// </summary>
        public RequestOptionGetPagedProjectFeed() { }

        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionGetPagedProjectFeed class.
        /// </summary>
        public RequestOptionGetPagedProjectFeed(bool? includeProjectTemplate = default(bool?), bool? includeArchivedProjects = default(bool?), string showOnlyMyProjects = default(string), int? pageSize = default(int?), int? skipCount = default(int?), string searchText = default(string), IList<FilterExpression> filterExpressions = default(IList<FilterExpression>), IList<RangeFilter> rangeFilterExpressions = default(IList<RangeFilter>), IList<SortDirection> sortDirections = default(IList<SortDirection>), string projectGroupGuid = default(string), IList<TagFilter> tagFilters = default(IList<TagFilter>))
        {
            // Each list is stored by reference, so changes the caller makes to those lists later
            // show up in this object, and a null argument stays null instead of becoming an empty
            // list.
            IncludeProjectTemplate = includeProjectTemplate;
            IncludeArchivedProjects = includeArchivedProjects;
            ShowOnlyMyProjects = showOnlyMyProjects;
            PageSize = pageSize;
            SkipCount = skipCount;
            SearchText = searchText;
            FilterExpressions = filterExpressions;
            RangeFilterExpressions = rangeFilterExpressions;
            SortDirections = sortDirections;
            ProjectGroupGuid = projectGroupGuid;
            TagFilters = tagFilters;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "IncludeProjectTemplate")]
        public bool? IncludeProjectTemplate { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "IncludeArchivedProjects")]
        public bool? IncludeArchivedProjects { get; set; }

        /// <summary>
        /// This option is a string, not a bool like the two above, so whatever text the caller
        /// passes goes out unchanged.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "ShowOnlyMyProjects")]
        public string ShowOnlyMyProjects { get; set; }

        /// <summary>
        /// With new RequestOptionGetPagedProjectFeed(pageSize: 20, skipCount: 40) only these two
        /// properties are set and the rest stay null; zero or negative values are not rejected
        /// here.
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

        [Newtonsoft.Json.JsonProperty(PropertyName = "ProjectGroupGuid")]
        public string ProjectGroupGuid { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "TagFilters")]
        public IList<TagFilter> TagFilters { get; set; }

    }
}
