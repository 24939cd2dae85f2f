using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class RegistrationSettings
    {
        [JsonProperty(PropertyName = "Email")]
        public List<string> Email { get; set; }

        [JsonProperty(PropertyName = "MapsetId")]
        public int? MapsetId { get; set; }

        [JsonProperty(PropertyName = "ProjectConfigGuid")]
        public string ProjectConfigGuid { get; set; }

        [JsonProperty(PropertyName = "WorksetSetGuid")]
        public string WorksetSetGuid { get; set; }
    }
}
