using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class ProjectsActiveUsersDetail
    {
        [JsonProperty(PropertyName = "TotalActiveUserCount")]
        public int? TotalActiveUserCount { get; set; }

        [JsonProperty(PropertyName = "UsersWithTimeDetails")]
        public List<ActiveUsersWithTimeDetail> UsersWithTimeDetails { get; set; }
    }
}
