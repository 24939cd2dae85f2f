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

        /// <summary>A new rule with default registration settings.</summary>
        public static FileRegistrationRuleV2 CreateWithDefaultSettings()
        {
            return new FileRegistrationRuleV2 { RegistrationSettings = new RegistrationSettings() };
        }

        /// <summary>Takes the edited rule's name, order and settings.</summary>
        public void AquiredValue(FileRegistrationRuleV2 rule)
        {
            if (rule == null)
                return;
            OrderNumber = rule.OrderNumber;
            RuleName = rule.RuleName;
            RegistrationSettings = rule.RegistrationSettings;
        }
    }
}
