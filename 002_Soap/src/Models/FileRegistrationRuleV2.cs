using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class FileRegistrationRuleV2
    {
        [JsonProperty(PropertyName = "OrderNumber")]
        public int? OrderNumber { get; set; }

        [JsonProperty(PropertyName = "RegistrationSettings")]
        public RegistrationSettings RegistrationSettings { get; set; }

        [JsonProperty(PropertyName = "RuleName")]
        public string RuleName { get; set; }

        [JsonIgnore]
        public int OrderNumberValue => OrderNumber.GetValueOrDefault();
    }
}
