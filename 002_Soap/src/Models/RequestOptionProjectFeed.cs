/*
 * Bundles a project-feed request: a ProjectFeedInfo object, explicit lists of group guids, project
 * guids and ProjectInfo entries, and the same include, paging, search, filter and sort options as
 * the paged project-feed options, without ProjectGroupGuid and TagFilters. Newtonsoft.Json writes
 * each property under the key in its attribute, and the class holds no logic beyond the
 * constructor copying its thirteen optional arguments.
 */
using System.Collections.Generic;

namespace Soap.Models
{
    using Newtonsoft.Json;
    
    /// <summary>
    /// Project Feed Model
    /// </summary>
    public class RequestOptionProjectFeed
    {
        /// <summary>
        /// Initializes a new instance of the RequestOptionProjectFeed
        /// class.
        /// </summary>
        public RequestOptionProjectFeed() { }

        /// <summary>
        /// Initializes a new instance of the RequestOptionProjectFeed
        /// class.
        /// </summary>
        public RequestOptionProjectFeed(ProjectFeedInfo feedInfo = default(ProjectFeedInfo), IList<string> groupGuids = default(IList<string>), IList<string> projectGuids = default(IList<string>), IList<ProjectInfo> projectInfos = default(IList<ProjectInfo>), bool? includeProjectTemplate = default(bool?), bool? includeArchivedProjects = default(bool?), string showOnlyMyProjects = default(string), int? pageSize = default(int?), int? skipCount = default(int?), string searchText = default(string), IList<FilterExpression> filterExpressions = default(IList<FilterExpression>), IList<RangeFilter> rangeFilterExpressions = default(IList<RangeFilter>), IList<SortDirection> sortDirections = default(IList<SortDirection>))
        {
            // FeedInfo and the lists are kept as references to the caller's objects, so changing
            // them after construction but before serialization changes the request that is sent.
            FeedInfo = feedInfo;
            GroupGuids = groupGuids;
            ProjectGuids = projectGuids;
            ProjectInfos = projectInfos;
            IncludeProjectTemplate = includeProjectTemplate;
            IncludeArchivedProjects = includeArchivedProjects;
            ShowOnlyMyProjects = showOnlyMyProjects;
            PageSize = pageSize;
            SkipCount = skipCount;
            SearchText = searchText;
            FilterExpressions = filterExpressions;
            RangeFilterExpressions = rangeFilterExpressions;
            SortDirections = sortDirections;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "FeedInfo")]
        public ProjectFeedInfo FeedInfo { get; set; }

        /// <summary>
        /// GroupGuids and ProjectGuids hold plain strings; nothing here checks that they parse as
        /// guids, removes duplicates or turns an empty list into null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "GroupGuids")]
        public IList<string> GroupGuids { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "ProjectGuids")]
        public IList<string> ProjectGuids { get; set; }

        /// <summary>
        /// ProjectInfos can be sent alongside ProjectGuids, and the class does not keep the two
        /// lists in step.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "ProjectInfos")]
        public IList<ProjectInfo> ProjectInfos { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "IncludeProjectTemplate")]
        public bool? IncludeProjectTemplate { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "IncludeArchivedProjects")]
        public bool? IncludeArchivedProjects { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "ShowOnlyMyProjects")]
        public string ShowOnlyMyProjects { get; set; }

        /// <summary>
        /// PageSize and SkipCount stay null unless given; for example pageSize: 10 with skipCount
        /// omitted serializes SkipCount as null under default settings, not as 0.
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

    }
}
