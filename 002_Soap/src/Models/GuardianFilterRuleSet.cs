using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Soap.MVVM;

namespace Soap.Models
{
    /// <summary>
    /// The rules of a view filter: its rules and nested rule sets, joined by FilterRuleSetType
    /// (AND or OR).
    /// </summary>
    [Serializable]
    public class GuardianFilterRuleSet : NotifyPropertyBase
    {
        /// <summary>Whether the view lets the user delete this rule set; a read-only copy turns it off.</summary>
        [JsonIgnore]
        public bool AllowFilterRuleSetDelete { get; set; } = true;

        [JsonProperty(PropertyName = "FilterRuleSetType")]
        public int? FilterRuleSetType { get; set; }

        [JsonProperty(PropertyName = "FilterRules")]
        public List<GuardianFilterRule> FilterRules { get; set; }

        [JsonProperty(PropertyName = "FilterRuleSets")]
        public List<GuardianFilterRuleSet> FilterRuleSets { get; set; }

        /// <summary>
        /// The parameter id and name of every rule in this set and its nested sets.
        /// </summary>
        public IEnumerable<KeyValuePair<long, string>> GetAllParameters()
        {
            var parameters = (FilterRules ?? new List<GuardianFilterRule>())
                .Where(x => x != null)
                .Select(x => new KeyValuePair<long, string>(x.ParameterID.GetValueOrDefault(), x.ParameterName));
            if (FilterRuleSets != null)
            {
                parameters = parameters.Concat(FilterRuleSets.Where(x => x != null).SelectMany(x => x.GetAllParameters()));
            }
            return parameters.ToList();
        }

        /// <summary>
        /// A hash of the set's content (type, each rule's parameter, operator and value, and the
        /// nested sets), so two sets with equal content hash alike.
        /// </summary>
        public int GetCustomHashCode()
        {
            unchecked
            {
                int hash = 17 * 31 + FilterRuleSetType.GetValueOrDefault().GetHashCode();
                foreach (var rule in FilterRules ?? new List<GuardianFilterRule>())
                {
                    hash = hash * 31 + (rule == null ? 19 : ((rule.ParameterID.GetValueOrDefault().GetHashCode() * 31 + rule.ConditionOperator.GetValueOrDefault()) * 31 + (rule.Value?.GetHashCode() ?? 0)));
                }
                foreach (var ruleSet in FilterRuleSets ?? new List<GuardianFilterRuleSet>())
                {
                    hash = hash * 31 + (ruleSet == null ? 19 : ruleSet.GetCustomHashCode());
                }
                return hash;
            }
        }
    }
}
