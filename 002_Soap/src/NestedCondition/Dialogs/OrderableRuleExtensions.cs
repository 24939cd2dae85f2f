using Soap.NestedCondition.Dialogs;

namespace Soap.Extensions
{
    public static class OrderableRuleExtensions
    {
        /// <summary>
        /// The rank a rule is evaluated in: its position in the list, a rule without one coming
        /// first.
        /// </summary>
        public static int GetRulePriority(this IOrderableRule rule) => rule.OrderNumberValue;
    }
}
