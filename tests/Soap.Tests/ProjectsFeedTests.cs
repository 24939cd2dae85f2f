using System.Collections.Generic;
using Soap.CompanySettings.ProjectsFeed.ProjectGroup;
using Soap.Models;
using Xunit;

namespace Soap.Tests
{
    // The Projects window's feed filter below its tab (the tab's view model names WPF types): a group
    // with no projects is judged by the column and range filters with no project of its own.
    public class ProjectsFeedTests
    {
        [Fact]
        public void AGroupWithoutProjectsFailsAProjectConfigFilter()
        {
            var requestOption = new RequestOptionProjectFeedPagedWithCustomTab
            {
                Filter = new ProjectFilter { Filters = new List<CustomFilter> { CustomFilter.Create("ProjectConfigFilter", "config-1") } }
            };

            Assert.False(ProjectFeedAdapter.EvaluateFilterExpression(null, new ProjectGroupInfo { Name = "Towers" }, requestOption));
        }

        [Fact]
        public void AGroupWithoutProjectsFailsAFileSizeRange()
        {
            var requestOption = new RequestOptionProjectFeedPagedWithCustomTab
            {
                Filter = new ProjectFilter { RangeFilters = new List<CustomRangeFilter> { CustomRangeFilter.Create("FileSize", "0", "50") } }
            };

            Assert.False(ProjectFeedAdapter.EvaluateRangeFilterExpression(null, requestOption));
        }
    }
}
