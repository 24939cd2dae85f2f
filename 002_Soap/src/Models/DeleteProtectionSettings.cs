/*
 * Holds the ordered list of delete-protection rules behind the generic IRuleListContainer
 * interface. Interface callers work with IOrderableRule: CreateRule makes a default rule, and
 * AddRuleToList and DeleteRuleFromList cast that rule back to DeleteProtectionRule before they
 * change RuleList. Rules exposes a fresh typed view of the list. Notifications fire only when
 * RuleList itself is replaced, not when items are added or removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Soap.CustomEqualityComparison.Attributes;
using Soap.Mapping;
using Soap.MVVM;
using Soap.NestedCondition.Dialogs;
using Soap.NestedCondition.Evaluation;

namespace Soap.Models
{
    [Serializable]
    public class DeleteProtectionSettings
        : NotifyPropertyBase, IRuleListContainer
    {
        private IList<DeleteProtectionRule> ruleList;

        /// <summary>
        /// Builds a new list on each read and is null when RuleList is null. OfType skips null
        /// entries.
        /// </summary>
        public List<IOrderableRule> Rules => this.RuleList?.OfType<IOrderableRule>()?.ToList();

        public static DeleteProtectionSettings Create()
        {
            return new DeleteProtectionSettings
            {
                RuleList = new List<DeleteProtectionRule>(),
            };
        }

        [ComparerIgnore]
        public IOrderableRule CreateRule()
        {
            // Delegates to the rule's default factory, so new rules start with an AND condition
            // holder.
            return DeleteProtectionRule.CreateWithDefaultSettings();
        }

        public void AddRuleToList(IOrderableRule orderableRule)
        {
            if (this.RuleList == null)
            {
                // Creates the list lazily, and this assignment raises Rules and RuleList
                // notifications.
                this.RuleList = new List<DeleteProtectionRule>();
            }

            // An argument that is not a DeleteProtectionRule becomes null through the as cast and
            // is added as a null entry, which Rules then omits.
            this.RuleList.Add(orderableRule as DeleteProtectionRule);
        }

        public void DeleteRuleFromList(IOrderableRule orderableRule)
        {
            if (this.RuleList == null)
            {
                return;
            }

            // Removal uses the rule's Equals; if no item matches, nothing changes.
            this.RuleList.Remove(orderableRule as DeleteProtectionRule);
        }

        [JsonProperty(PropertyName = "RuleList")]
        public IList<DeleteProtectionRule> RuleList
        {
            get
            {
                return ruleList;
            }

            set
            {
                // Only replacing the list notifies; Add and Remove on the existing list do not
                // raise Rules or RuleList.
                if (object.Equals(this.ruleList, value))
                {
                    return;
                }

                ruleList = value;
                this.RefreshProperty(() => this.Rules);
                this.RefreshProperty(() => this.RuleList);
            }
        }

        public void AquiredValue(DeleteProtectionSettings rule)
        {
            if (rule != null)
            {
                // A null source is ignored. Otherwise this object takes the source's list instance
                // itself rather than a copy of its items.
                this.RuleList = rule.RuleList;
                this.RefreshAllProperties();
            }
        }

        #region Constructors

        public DeleteProtectionSettings()
        {
        }

        public DeleteProtectionSettings(IList<DeleteProtectionRule> ruleList = null)
        {
            this.RuleList = ruleList;
        }

        #endregion Constructors
    }
}
