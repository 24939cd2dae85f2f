/*
 * Describes one activity feed query as a flat JSON object, with each value written under the name
 * in its JsonProperty attribute. It holds company and project ids, paging values, a search text, a
 * date range, a long set of nullable include flags, access flags and an access settings object. A
 * request can be built three ways: the empty constructor plus setters, the 35-argument
 * constructor, or the static Create, which turns a dictionary of feed filters into a query for one
 * project. Every property is nullable, so any value a builder does not set stays null.
 */
namespace Soap.Models
{
    using Newtonsoft.Json;
    using Soap.ProjectCentral.ActivityFeed;
    using System;
    using System.Collections.Generic;

    public class RequestOptionsGetActivityFeed
    {
        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionsGetActivityFeed class.
        /// </summary>
        public RequestOptionsGetActivityFeed()
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionsGetActivityFeed class.
        /// </summary>
        public RequestOptionsGetActivityFeed(string companyGuid = null, string projectGuid = null, string userName = null, string continuationToken = null, int? pageSize = null, int? top = null, int? skip = null, string projectSessionGuide = null, string searchText = null, bool? includeAllActivity = null, bool? includeCommandMonitor = null, bool? includeCommandGuide = null, bool? includeCommandPrevent = null, bool? includeWarnings = null, bool? includeWarnMonitor = null, bool? includeWarnGuide = null, bool? includeWarnPrevent = null, bool? includeSyncWithCentral = null, bool? includeTransaction = null, System.DateTime? startDate = null, System.DateTime? endDate = null, string userNameFilterText = null, bool? includeAdded = null, bool? includeModified = null, bool? includeDeleted = null, bool? includeProcessed = null, bool? includeCancelled = null, bool? includeRevitWarnings = null, bool? includeWarnProcessed = null, bool? includeWarnCancelled = null, bool? includeProjectSession = null, bool? hasAdminPrivilages = null, bool? hasProjectCentralAccess = null, bool? hasActivityFeedAccess = null, ActivityFeedAccessSettings activityFeedAccessSettings = null)
        {
            // Arguments are copied one-to-one into the matching properties. Many bool? parameters
            // sit side by side, so a positional call that shifts one argument sets a different
            // flag without any compile error; named arguments avoid this.
            CompanyGuid = companyGuid;
            ProjectGuid = projectGuid;
            UserName = userName;
            // ContinuationToken is passed through as an opaque string; nothing here builds or
            // parses it.
            ContinuationToken = continuationToken;
            PageSize = pageSize;
            Top = top;
            Skip = skip;
            ProjectSessionGuide = projectSessionGuide;
            SearchText = searchText;
            IncludeAllActivity = includeAllActivity;
            IncludeCommandMonitor = includeCommandMonitor;
            IncludeCommandGuide = includeCommandGuide;
            IncludeCommandPrevent = includeCommandPrevent;
            IncludeWarnings = includeWarnings;
            IncludeWarnMonitor = includeWarnMonitor;
            IncludeWarnGuide = includeWarnGuide;
            IncludeWarnPrevent = includeWarnPrevent;
            IncludeSyncWithCentral = includeSyncWithCentral;
            IncludeTransaction = includeTransaction;
            // By default Newtonsoft.Json writes a DateTime in ISO 8601 form and keeps its Kind, so
            // a local or unspecified time is not converted to UTC before sending.
            StartDate = startDate;
            EndDate = endDate;
            UserNameFilterText = userNameFilterText;
            IncludeAdded = includeAdded;
            IncludeModified = includeModified;
            IncludeDeleted = includeDeleted;
            IncludeProcessed = includeProcessed;
            IncludeCancelled = includeCancelled;
            IncludeRevitWarnings = includeRevitWarnings;
            IncludeWarnProcessed = includeWarnProcessed;
            IncludeWarnCancelled = includeWarnCancelled;
            IncludeProjectSession = includeProjectSession;
            HasAdminPrivilages = hasAdminPrivilages;
            HasProjectCentralAccess = hasProjectCentralAccess;
            HasActivityFeedAccess = hasActivityFeedAccess;
            ActivityFeedAccessSettings = activityFeedAccessSettings;
        }

        /// <summary>
        /// Ids are kept as strings rather than Guid, so their format is not checked before sending;
        /// Create copies its companyGuid and projectGuid here unchanged.
        /// </summary>
        [JsonProperty(PropertyName = "CompanyGuid")]
        public string CompanyGuid { get; set; }

        [JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid { get; set; }

        /// <summary>
        /// Create fills this from the User filter value; UserNameFilterText is a separate property
        /// that Create leaves null.
        /// </summary>
        [JsonProperty(PropertyName = "UserName")]
        public string UserName { get; set; }

        [JsonProperty(PropertyName = "ContinuationToken")]
        public string ContinuationToken { get; set; }

        /// <summary>
        /// PageSize, Top and Skip are not range-checked here; zero or negative values are sent as
        /// given.
        /// </summary>
        [JsonProperty(PropertyName = "PageSize")]
        public int? PageSize { get; set; }

        [JsonProperty(PropertyName = "Top")]
        public int? Top { get; set; }

        [JsonProperty(PropertyName = "Skip")]
        public int? Skip { get; set; }

        /// <summary>
        /// Create stores here only the text before the first underscore of the ProjectSession
        /// filter value.
        /// </summary>
        [JsonProperty(PropertyName = "ProjectSessionGuide")]
        public string ProjectSessionGuide { get; set; }

        [JsonProperty(PropertyName = "SearchText")]
        public string SearchText { get; set; }

        /// <summary>
        /// Create always sets this to true and leaves every narrower Include flag below null.
        /// </summary>
        [JsonProperty(PropertyName = "IncludeAllActivity")]
        public bool? IncludeAllActivity { get; set; }

        [JsonProperty(PropertyName = "IncludeCommandMonitor")]
        public bool? IncludeCommandMonitor { get; set; }

        [JsonProperty(PropertyName = "IncludeCommandGuide")]
        public bool? IncludeCommandGuide { get; set; }

        [JsonProperty(PropertyName = "IncludeCommandPrevent")]
        public bool? IncludeCommandPrevent { get; set; }

        [JsonProperty(PropertyName = "IncludeWarnings")]
        public bool? IncludeWarnings { get; set; }

        [JsonProperty(PropertyName = "IncludeWarnMonitor")]
        public bool? IncludeWarnMonitor { get; set; }

        [JsonProperty(PropertyName = "IncludeWarnGuide")]
        public bool? IncludeWarnGuide { get; set; }

        [JsonProperty(PropertyName = "IncludeWarnPrevent")]
        public bool? IncludeWarnPrevent { get; set; }

        [JsonProperty(PropertyName = "IncludeSyncWithCentral")]
        public bool? IncludeSyncWithCentral { get; set; }

        [JsonProperty(PropertyName = "IncludeTransaction")]
        public bool? IncludeTransaction { get; set; }

        /// <summary>
        /// StartDate and EndDate are not compared here; a reversed or half-open pair is sent as
        /// given.
        /// </summary>
        [JsonProperty(PropertyName = "StartDate")]
        public System.DateTime? StartDate { get; set; }

        [JsonProperty(PropertyName = "EndDate")]
        public System.DateTime? EndDate { get; set; }

        [JsonProperty(PropertyName = "UserNameFilterText")]
        public string UserNameFilterText { get; set; }

        [JsonProperty(PropertyName = "IncludeAdded")]
        public bool? IncludeAdded { get; set; }

        [JsonProperty(PropertyName = "IncludeModified")]
        public bool? IncludeModified { get; set; }

        [JsonProperty(PropertyName = "IncludeDeleted")]
        public bool? IncludeDeleted { get; set; }

        [JsonProperty(PropertyName = "IncludeProcessed")]
        public bool? IncludeProcessed { get; set; }

        [JsonProperty(PropertyName = "IncludeCancelled")]
        public bool? IncludeCancelled { get; set; }

        [JsonProperty(PropertyName = "IncludeRevitWarnings")]
        public bool? IncludeRevitWarnings { get; set; }

        [JsonProperty(PropertyName = "IncludeWarnProcessed")]
        public bool? IncludeWarnProcessed { get; set; }

        [JsonProperty(PropertyName = "IncludeWarnCancelled")]
        public bool? IncludeWarnCancelled { get; set; }

        [JsonProperty(PropertyName = "IncludeProjectSession")]
        public bool? IncludeProjectSession { get; set; }

        /// <summary>
        /// Create copies its hasAdminPrivilages argument here unchanged, so a null argument stays
        /// null.
        /// </summary>
        [JsonProperty(PropertyName = "HasAdminPrivilages")]
        public bool? HasAdminPrivilages { get; set; }

        [JsonProperty(PropertyName = "HasProjectCentralAccess")]
        public bool? HasProjectCentralAccess { get; set; }

        [JsonProperty(PropertyName = "HasActivityFeedAccess")]
        public bool? HasActivityFeedAccess { get; set; }

        /// <summary>
        /// Create never sets this, so a request built by Create sends it as null.
        /// </summary>
        [JsonProperty(PropertyName = "ActivityFeedAccessSettings")]
        public ActivityFeedAccessSettings ActivityFeedAccessSettings { get; set; }

        /// <summary>
        /// The activity feed's query for a project, narrowed by the filters applied to the feed: a user
        /// filter asks for that user's activities, a project session filter for that session's.
        /// </summary>
        public static RequestOptionsGetActivityFeed Create(string companyGuid, string projectGuid, bool? hasAdminPrivilages, Dictionary<ActivityFeedFilterOption, string> filters)
        {
            // Filter yields the value stored for option, or null when filters itself is null or
            // lacks that key, so a null dictionary acts like an empty one.
            string Filter(ActivityFeedFilterOption option) => filters != null && filters.TryGetValue(option, out var value) ? value : null;
            // The initializer runs after the empty constructor, so only the six properties listed
            // here get values and all others stay null. Example: filters holding only
            // ProjectSession mapped to "s1_t1" gives UserName null and ProjectSessionGuide "s1". A
            // value with no underscore is kept whole, and a null value stops at ?. before Split,
            // leaving ProjectSessionGuide null.
            return new RequestOptionsGetActivityFeed
            {
                CompanyGuid = companyGuid,
                ProjectGuid = projectGuid,
                IncludeAllActivity = true,
                HasAdminPrivilages = hasAdminPrivilages,
                UserName = Filter(ActivityFeedFilterOption.User),
                // A session filter reads "<session guid>_<its start time>" (ProjectSessionTimeline).
                ProjectSessionGuide = Filter(ActivityFeedFilterOption.ProjectSession)?.Split('_')[0]
            };
        }
    }
}
