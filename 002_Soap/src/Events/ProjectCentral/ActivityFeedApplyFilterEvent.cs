using Newtonsoft.Json;
using Soap.ProjectCentral.ActivityFeed;
using Soap.Models;
using Soap.Prism.Events;
using System.Collections.Generic;

namespace Soap.Events.ProjectCentral
{
    /// <summary>
    /// Event raised when filters are applied to the ActivityFeedViewModel
    /// </summary>
    public class ActivityFeedApplyFilterEvent : PubSubEvent<ActivityFeedFilterEventArgs>
    {
    }

    /// <summary>
    /// Event arguments for ActivityFeedApplyFilterEvent
    /// </summary>
    public class ActivityFeedFilterEventArgs
    {
        /// <summary>
        /// Identifies which view-model instance the filter is for, so other instances can ignore
        /// it.
        /// </summary>
        public string InstanceId { get; set; }

        /// <summary>
        /// The filter criteria
        /// </summary>
        public Dictionary<ActivityFeedFilterOption, string> Filters { get; set; }

        /// <summary>
        /// Page query
        /// </summary>
        public RequestOptionsGetActivityFeed RequestOptions { get; set; }
    }
}
