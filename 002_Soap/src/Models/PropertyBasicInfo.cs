using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class PropertyBasicInfo
    {
        [JsonProperty(PropertyName = "IsDeleted")]
        public bool IsDeleted { get; set; }

        [JsonProperty(PropertyName = "PropertyName")]
        public string PropertyName { get; set; }

        [JsonProperty(PropertyName = "RevitVersion")]
        public string RevitVersion { get; set; }
    }
}
