/*
 * Holds a list of edit-family protection rules and exposes it both as its concrete rule type and,
 * through Rules, as generic orderable rules. AddRuleToList and DeleteRuleFromList change the list
 * in place. Assigning RuleList, directly or through AquiredValue, raises change notifications for
 * both list properties. Create gives an empty list, while the parameterless constructor leaves
 * RuleList null.
 */
using Newtonsoft.Json;
using Soap.CustomEqualityComparison.Attributes;
using Soap.MVVM;
using Soap.NestedCondition.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.Models
{
    [Serializable]
    public class EditFamilyProtectionSettings : NotifyPropertyBase, IRuleListContainer
    {
        private IList<EditFamilyProtectionRule> _ruleList;
        /// <summary>
        /// Builds a new list on each read, so edits to the returned list do not reach RuleList, and
        /// OfType drops null entries.
        /// </summary>
        public List<IOrderableRule> Rules => RuleList?.OfType<IOrderableRule>()?.ToList();

        public static EditFamilyProtectionSettings Create() => new EditFamilyProtectionSettings
        {
            RuleList = new List<EditFamilyProtectionRule>()
        };

        [ComparerIgnore]
        public IOrderableRule CreateRule()
        {
            return EditFamilyProtectionRule.CreateWithDefaultSettings();
        }

        public void AddRuleToList(IOrderableRule orderableRule)
        {
            if (RuleList == null)
            {
                RuleList = new List<EditFamilyProtectionRule>();
            }

            (RuleList as ICollection<EditFamilyProtectionRule>)?.Add(orderableRule as EditFamilyProtectionRule);
        }

        public void DeleteRuleFromList(IOrderableRule orderableRule)
        {
            if (RuleList != null)
                (RuleList as ICollection<EditFamilyProtectionRule>)?.Remove(orderableRule as EditFamilyProtectionRule);
        }

        public void AquiredValue(EditFamilyProtectionSettings rule)
        {
            if (rule != null)
            {
                // Shares the other instance's list instead of copying it, so later adds or deletes
                // on either object show up in both.
                RuleList = rule.RuleList;
                this.RefreshAllProperties();
            }
        }

        #region Property

        public EditFamilyProtectionSettings() { }

        public EditFamilyProtectionSettings(IList<EditFamilyProtectionRule> ruleList = null)
        {
            RuleList = ruleList;
        }

        [JsonProperty(PropertyName = "RuleList")]
        public IList<EditFamilyProtectionRule> RuleList
        {
            get => _ruleList;
            set
            {
                if (Equals(_ruleList, value)) return;
                _ruleList = value;
                OnPropertyChanged(nameof(Rules));
                OnPropertyChanged(nameof(RuleList));
            }
        }
        #endregion
    }
}
