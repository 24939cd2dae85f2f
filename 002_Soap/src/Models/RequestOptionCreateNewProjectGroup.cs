/*
 * Wraps a single ProjectFeedInfo under the JSON key FeedInfo; it is null unless passed to the
 * constructor or set later.
 */
using Newtonsoft.Json;

namespace Soap.Models
{
    public class RequestOptionCreateNewProjectGroup
    {
        [JsonProperty(PropertyName = "FeedInfo")]
        public ProjectFeedInfo FeedInfo { get; set; }


        public RequestOptionCreateNewProjectGroup() { }
        public RequestOptionCreateNewProjectGroup(ProjectFeedInfo feedInfo = null)
        {
            FeedInfo = feedInfo;
        }
    }
}
