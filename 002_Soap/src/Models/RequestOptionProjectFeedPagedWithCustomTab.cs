using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class RequestOptionProjectFeedPagedWithCustomTab
    {
        [JsonProperty(PropertyName = "Filter")]
        public ProjectFilter Filter { get; set; }

        [JsonProperty(PropertyName = "HeaderSearchText")]
        public string HeaderSearchText { get; set; }

        [JsonProperty(PropertyName = "PageSize")]
        public int PageSize { get; set; }

        [JsonProperty(PropertyName = "SearchText")]
        public string SearchText { get; set; }

        [JsonProperty(PropertyName = "ShowArchived")]
        public bool ShowArchived { get; set; }

        [JsonProperty(PropertyName = "ShowOnlyMyProjects")]
        public bool ShowOnlyMyProjects { get; set; }

        [JsonProperty(PropertyName = "ShowTemplates")]
        public bool ShowTemplates { get; set; }

        [JsonProperty(PropertyName = "SkipCount")]
        public int SkipCount { get; set; }

        [JsonProperty(PropertyName = "Sorts")]
        public List<OrderDirection> Sorts { get; set; }

        [JsonProperty(PropertyName = "UserEmail")]
        public string UserEmail { get; set; }
    }
}
