/*
 * Holds a list of mirror protection rules behind the rule-list container interface, so a generic
 * editor can create, add and remove rules without knowing their concrete type. Replacing the list
 * raises notices for both RuleList and the derived Rules view.
 */
using System;
using System.Collections.Generic;
using Soap.MVVM;
using Newtonsoft.Json;
using System.Linq;
using Soap.CustomEqualityComparison.Attributes;
using Soap.NestedCondition.Dialogs;

namespace Soap.Models
{
    [Serializable]
    public class MirrorProtectionSettings : NotifyPropertyBase, IRuleListContainer
    {
        private IList<MirrorProtectionRule> _ruleList;

        public List<IOrderableRule> Rules
        {
            // Builds a new list on each get, so editing the returned list leaves RuleList
            // unchanged. It returns null while RuleList is null, and OfType drops null entries.
            get { return RuleList?.OfType<IOrderableRule>().ToList(); }
        }

        public static MirrorProtectionSettings Create()
        {
            MirrorProtectionSettings settings = new MirrorProtectionSettings()
            {
                RuleList = new List<MirrorProtectionRule>()
            };

            return settings;
        }

        [ComparerIgnore]
        public IOrderableRule CreateRule()
        {
            return MirrorProtectionRule.CreateWithDefaultSettings();
        }

        public void AddRuleToList(IOrderableRule orderableRule)
        {
            if (RuleList == null) RuleList = new List<MirrorProtectionRule>();
            // A rule of another type becomes null through the as cast and is stored as null.
            RuleList?.Add(orderableRule as MirrorProtectionRule);
        }

        public void DeleteRuleFromList(IOrderableRule orderableRule)
        {
            if (RuleList != null) RuleList?.Remove(orderableRule as MirrorProtectionRule);
        }

        public void AquiredValue(MirrorProtectionSettings rule)
        {
            if (rule == null) return;
            // Shares the other instance's list object rather than copying its items, so later adds
            // or removes through either instance show in both.
            RuleList = rule.RuleList;
            RefreshAllProperties();
        }

        public MirrorProtectionSettings()
        {
        }

        public MirrorProtectionSettings(IList<MirrorProtectionRule> ruleList = null)
        {
            RuleList = ruleList;
        }

        [JsonProperty(PropertyName = "RuleList")]
        public IList<MirrorProtectionRule> RuleList
        {
            get { return _ruleList; }
            set
            {
                if (Equals(_ruleList, value)) return;
                _ruleList = value;
                OnPropertyChanged(nameof(Rules));
                OnPropertyChanged(nameof(RuleList));
            }
        }
    }
}
