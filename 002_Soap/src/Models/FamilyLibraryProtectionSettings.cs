/*
 * Holds the family library protection rules and lets generic rule-list code work with them as
 * IOrderableRule through IRuleListContainer. Rules builds a new list from RuleList on each read,
 * so adding to that list does not change RuleList. Changes go through AddRuleToList and
 * DeleteRuleFromList, and the RuleList setter refreshes both properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Newtonsoft.Json;
using Soap.CustomEqualityComparison.Attributes;
using Soap.MVVM;
using Soap.NestedCondition.Dialogs;
using Soap.SessionCaching;
using Soap.Utils;

namespace Soap.Models
{
    [Serializable]
    public class FamilyLibraryProtectionSettings : NotifyPropertyBase, IRuleListContainer, INotifyPropertyChanged
    {
        /// <summary>
        /// Null when RuleList is null; OfType also leaves out any null entries.
        /// </summary>
        public List<IOrderableRule> Rules => RuleList?.OfType<IOrderableRule>().ToList();

        public static FamilyLibraryProtectionSettings Create()
        {
            return new FamilyLibraryProtectionSettings
            {
                RuleList = new List<FamilyLibraryProtectionRule>()
            };
        }


        [ComparerIgnore]
        public IOrderableRule CreateRule() => FamilyLibraryProtectionRule.CreateWithDefaultSettings();

        /// <summary>
        /// The list is created on first add. The rule is cast with as, so anything that is not a
        /// FamilyLibraryProtectionRule is stored as a null entry.
        /// </summary>
        public void AddRuleToList(IOrderableRule orderableRule)
        {
            if (RuleList == null)
            {
                RuleList = new List<FamilyLibraryProtectionRule>();
            }


            RuleList?.Add(orderableRule as FamilyLibraryProtectionRule);
        }

        public void DeleteRuleFromList(IOrderableRule orderableRule)
        {
            if (RuleList != null)
            {
                // A rule that is not in the list leaves it unchanged.
                RuleList?.Remove(orderableRule as FamilyLibraryProtectionRule);
            }

        }

        private IList<FamilyLibraryProtectionRule> ruleList;
        public void AquiredValue(FamilyLibraryProtectionSettings rule)
        {
            if (rule != null)
            {
                // Takes the other object's list itself rather than a copy, so later edits through
                // either settings object show in both.
                RuleList = rule.RuleList;

                RefreshAllProperties();
            }
        }
        public FamilyLibraryProtectionSettings() { }
        public FamilyLibraryProtectionSettings(IList<FamilyLibraryProtectionRule> ruleList = null)
        {
            RuleList = ruleList;
        }

        #region --==Properties==--

        [JsonProperty(PropertyName = nameof(RuleList))]
        public IList<FamilyLibraryProtectionRule> RuleList
        {
            get => ruleList;
            set
            {
                if (Equals(ruleList, value))
                    return;

                ruleList = value;
                this.OnPropertyChanged(nameof(Rules), nameof(RuleList));
            }
        }

        #endregion
    }
}
