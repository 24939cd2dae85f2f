using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Soap.Mapping;
using Soap.Models;
using Soap.ProjectCentral.ActivityFeed;
using Xunit;

namespace Soap.Tests
{
    // Project Central's activity feed below its panel (the panel's view model names WPF types): the request it
    // pages through the back end when a filter from the timelines, the sync monitor or an activity's details applies.
    public class ActivityFeedTests : LoopbackTests
    {
        [Fact]
        public async Task AUserFilterNarrowsTheFeedRequest()
        {
            var backEnd = Connect();
            var filters = new Dictionary<ActivityFeedFilterOption, string> { { ActivityFeedFilterOption.User, "bob@example.com" } };

            await MelreNixAppHelper.Instance.GetActivityFeedPagedAsync(RequestOptionsGetActivityFeed.Create("company-1", "project-1", false, filters));

            var request = JObject.Parse(backEnd.BodyOf("GetActivityFeedPaged"));
            Assert.Equal("bob@example.com", (string)request["UserName"]);
            Assert.Equal("project-1", (string)request["ProjectGuid"]);
        }

        [Fact]
        public void ASyncTimeOfADayOrMoreShowsAllItsHours()
        {
            var feed = new ActivityFeed { SSTimeTaken = "1.02:00:05" };

            Assert.Equal("26:00:05", feed.SSTimeTaken_UserFriendly);
        }
    }
}
