using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class ActiveUsersWithTimeDetail
    {
        [JsonProperty(PropertyName = "ActiveTime")]
        public TimeSpan? ActiveTime { get; set; }

        [JsonProperty(PropertyName = "HasMultipleSessions")]
        public bool HasMultipleSessions { get; set; }

        [JsonProperty(PropertyName = "UserName")]
        public string UserName { get; set; }
    }
}
