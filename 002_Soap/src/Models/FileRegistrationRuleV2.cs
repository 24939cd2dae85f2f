using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Soap.NestedCondition;
using Soap.NestedCondition.Evaluation;

namespace Soap.Models
{
    [Serializable]
    public class FileRegistrationRuleV2
    {
        [JsonProperty(PropertyName = "NestedConditionHolder")]
        public NestedConditionHolder NestedConditionHolder { get; set; }

        [JsonProperty(PropertyName = "OrderNumber")]
        public int? OrderNumber { get; set; }

        [JsonProperty(PropertyName = "RegistrationSettings")]
        public RegistrationSettings RegistrationSettings { get; set; }

        [JsonProperty(PropertyName = "RuleName")]
        public string RuleName { get; set; }

        [JsonIgnore]
        public int OrderNumberValue => OrderNumber.GetValueOrDefault();

        /// <summary>A rule with no condition never passes.</summary>
        public bool DoesPass(ConditionEvaluationContext conditionEvaluationContext, FeatureConditionSet featureSet)
        {
            return NestedConditionHolder?.Evaluate(conditionEvaluationContext, featureSet) ?? false;
        }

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
            NestedConditionHolder = rule.NestedConditionHolder;
        }
    }
}
