/*
 * Wraps the ordered list of group-protection rules behind the generic rule-list container
 * interface. Rules, AddRuleToList and DeleteRuleFromList convert between IOrderableRule and the
 * concrete GroupProtectionRule. CreateRule delegates to
 * GroupProtectionRule.CreateWithDefaultSettings.
 */
using System.ComponentModel;
using Soap.CustomEqualityComparison.Attributes;
using Soap.MVVM;
using Soap.NestedCondition.Dialogs;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class GroupProtectionSettings : NotifyPropertyBase, IRuleListContainer, INotifyPropertyChanged
    {
        /// <summary>
        /// Each read builds a new list, so changes to the result do not reach RuleList. OfType
        /// drops null entries, and a null RuleList gives null.
        /// </summary>
        public List<IOrderableRule>? Rules => RuleList?.OfType<IOrderableRule>().ToList();

        public static GroupProtectionSettings Create()
        {
            return new GroupProtectionSettings
            {
                RuleList = new List<GroupProtectionRule>()
            };
        }

        [ComparerIgnore]
        public IOrderableRule CreateRule() => GroupProtectionRule.CreateWithDefaultSettings();

        /// <summary>
        /// The first add to a null RuleList creates an empty list before adding.
        /// </summary>
        public void AddRuleToList(IOrderableRule orderableRule) =>
            (RuleList ??= [])?.Add(orderableRule as GroupProtectionRule);

        public void DeleteRuleFromList(IOrderableRule orderableRule)
        {
            if (RuleList != null) RuleList?.Remove(orderableRule as GroupProtectionRule);
        }

        /// <summary>
        /// Only the list reference is taken, so both containers then share and edit the same list
        /// instance.
        /// </summary>
        public void AquiredValue(GroupProtectionSettings rule)
        {
            if (rule != null)
            {
                RuleList = rule.RuleList;
                RefreshAllProperties();
            }
        }

        public GroupProtectionSettings()
        {
        }

        public GroupProtectionSettings(IList<GroupProtectionRule>? ruleList = null)
        {
            RuleList = ruleList;
        }

        [JsonProperty(PropertyName = "RuleList")]
        public IList<GroupProtectionRule>? RuleList { get; set; }
    }
}
