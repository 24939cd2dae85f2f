using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class FamilyTypeProtectionRule
    {
        [JsonProperty(PropertyName = "Message")]
        public string Message { get; set; }

        [JsonProperty(PropertyName = "MessageRtf")]
        public string MessageRtf { get; set; }

        [JsonProperty(PropertyName = "NestedConditionHolder")]
        public NestedConditionHolder NestedConditionHolder { get; set; }

        [JsonProperty(PropertyName = "OrderNumber")]
        public int OrderNumber { get; set; }

        [JsonProperty(PropertyName = "ProtectionMode")]
        public int ProtectionMode { get; set; }

        [JsonProperty(PropertyName = "RTFReference")]
        public RTFReference RTFReference { get; set; }

        [JsonProperty(PropertyName = "ReqComment")]
        public bool ReqComment { get; set; }

        [JsonProperty(PropertyName = "RuleGuid")]
        public string RuleGuid { get; set; }

        [JsonProperty(PropertyName = "RuleName")]
        public string RuleName { get; set; }

        [JsonProperty(PropertyName = "SendEmail")]
        public bool SendEmail { get; set; }
    }
}
