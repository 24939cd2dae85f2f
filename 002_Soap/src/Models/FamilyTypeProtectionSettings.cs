/*
 * A serializable, change-notifying container of FamilyTypeProtectionRule items that serves them
 * through IRuleListContainer as IOrderableRule. Add and delete convert the interface rule to the
 * concrete type with an "as" cast before touching RuleList. New rules come from
 * FamilyTypeProtectionRule.CreateWithDefaultSettings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Soap.CustomEqualityComparison.Attributes;
using Soap.MVVM;
using Soap.NestedCondition.Dialogs;

namespace Soap.Models
{
    [Serializable()]
    public class FamilyTypeProtectionSettings
        :NotifyPropertyBase, IRuleListContainer
    {

        /// <summary>
        /// Builds a new list on each read, or returns null when RuleList is null. Edits to the
        /// returned list do not reach RuleList.
        /// </summary>
        public List<IOrderableRule> Rules
        {
            get
            {
                return RuleList?.OfType<IOrderableRule>().ToList();
            }
        }

        public static FamilyTypeProtectionSettings Create()
        {
            return new FamilyTypeProtectionSettings()
            {
                RuleList = new List<FamilyTypeProtectionRule>()

            };
        }


        [ComparerIgnore]
        public IOrderableRule CreateRule()
        {
            return FamilyTypeProtectionRule.CreateWithDefaultSettings();
        }

        /// <summary>
        /// The list is created on first use. The "as" cast turns any IOrderableRule of another type
        /// into null, and that null is what gets added. Adding to an existing list calls no setter,
        /// so no notification is raised.
        /// </summary>
        public void AddRuleToList(IOrderableRule orderableRule)
        {
            if (RuleList == null)
            {
                RuleList = new List<FamilyTypeProtectionRule>();
            }
            RuleList?.Add(orderableRule as FamilyTypeProtectionRule);
        }

        /// <summary>
        /// Does nothing when there is no list. Otherwise it removes the first entry equal to the
        /// cast rule.
        /// </summary>
        public void DeleteRuleFromList(IOrderableRule orderableRule)
        {
            if (RuleList != null)
            {
                RuleList?.Remove(orderableRule as FamilyTypeProtectionRule);
            }
        }

        /// <summary>
        /// A null source is ignored. Otherwise this instance takes the source's list object itself,
        /// so both containers then share one list.
        /// </summary>
        public void AquiredValue(FamilyTypeProtectionSettings rule) {
            if (rule == null) return;
            RuleList = rule.RuleList;
            RefreshAllProperties();
        }

        public FamilyTypeProtectionSettings()
        {
        }

        public FamilyTypeProtectionSettings(IList<FamilyTypeProtectionRule> ruleList = null)
		{
			RuleList = ruleList;
		}
		private IList<FamilyTypeProtectionRule> _ruleList;
		[JsonProperty(PropertyName = "RuleList")]
		public IList<FamilyTypeProtectionRule> RuleList
		{
			get { return _ruleList; }
			set { if (Equals(_ruleList, value)) return; _ruleList = value; OnPropertyChanged(nameof(Rules)); OnPropertyChanged(nameof(RuleList)); }
		}
	}
}
