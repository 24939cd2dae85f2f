using System.Collections.Generic;
using Soap.Models;

namespace Soap.ProjectCentral.ActivityFeed
{
    /// <summary>
    /// The activity feed's query for a project, narrowed by the filters applied to the feed: a user
    /// filter asks for that user's activities, a project session filter for that session's.
    /// </summary>
    public static class ActivityFeedRequest
    {
        public static RequestOptionsGetActivityFeed Create(string companyGuid, string projectGuid, bool? hasAdminPrivilages, Dictionary<ActivityFeedFilterOption, string> filters)
        {
            string Filter(ActivityFeedFilterOption option) => filters != null && filters.TryGetValue(option, out var value) ? value : null;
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
