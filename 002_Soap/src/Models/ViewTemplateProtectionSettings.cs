/*
 * Holds the list of view template protection rules and exposes it to rule-list code through
 * IOrderableRule. Add and delete change the stored list in place. Only replacing the whole list
 * through the RuleList setter raises notifications for Rules and RuleList.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Soap.NestedCondition.Dialogs;
using System.Collections.Generic;
using Soap.MVVM;
using Soap.CompanySettings;
using Newtonsoft.Json;
using Soap.CustomEqualityComparison.Attributes;

namespace Soap.Models
{
    [Serializable]
    public class ViewTemplateProtectionSettings :
        NotifyPropertyBase,
        IRuleListContainer,
        INotifyPropertyChanged
    {
        /// <summary>
        /// Each read builds a new List, so changing the result does not touch RuleList. A null
        /// RuleList gives null, and OfType drops null entries.
        /// </summary>
        public List<IOrderableRule> Rules => RuleList?.OfType<IOrderableRule>()?.ToList();
        public static ViewTemplateProtectionSettings Create() => new ViewTemplateProtectionSettings() { RuleList = new List<ViewTemplateProtectionRule>() };

        [ComparerIgnore]
        public IOrderableRule CreateRule() => ViewTemplateProtectionRule.CreateWithDefaultSettings();
        public void AddRuleToList(IOrderableRule orderableRule)
        {
            // A missing list is created first. An argument that is not a
            // ViewTemplateProtectionRule becomes null through as, and that null is stored.
            if (RuleList == null)
                RuleList = new List<ViewTemplateProtectionRule>();

            RuleList?.Add(orderableRule as ViewTemplateProtectionRule);
        }

        public void DeleteRuleFromList(IOrderableRule orderableRule)
        {
            if (RuleList == null)
                return;

            // Remove takes out the first entry equal to the argument. A foreign rule type becomes
            // null and removes the first null entry, if there is one.
            RuleList?.Remove(orderableRule as ViewTemplateProtectionRule);
        }

        public void AquiredValue(ViewTemplateProtectionSettings rule)
        {
            if (rule != null)
            {
                // Assigning the list reference makes both settings objects share one list, so
                // later adds or deletes on either show in both.
                RuleList = rule.RuleList;

                RefreshAllProperties();
            }
        }

        /// <summary>
        /// Constructs a new <see cref="Soap.Models.ViewTemplateProtectionSettings"/>.
        /// </summary>
        public ViewTemplateProtectionSettings()
        {

        }
        /// <summary>
        /// Constructs a new <see cref="Soap.Models.ViewTemplateProtectionSettings"/>.
        /// </summary>
        /// <param name="ruleList"></param>
        public ViewTemplateProtectionSettings(IList<ViewTemplateProtectionRule> ruleList = default)
        {
            RuleList = ruleList;
        }
        private IList<ViewTemplateProtectionRule> _RuleList;
        /// <summary>
        /// The RuleList.
        /// </summary>
        [JsonProperty(PropertyName = "RuleList")]
        public IList<ViewTemplateProtectionRule> RuleList
        {
            get { return _RuleList; }
            set
            {
                if (!Equals(_RuleList, value))
                {
                    _RuleList = value;
                    RaisePropertyChanged(nameof(Rules));
                    RaisePropertyChanged(nameof(RuleList));
                }
            }
        }
    }
}
