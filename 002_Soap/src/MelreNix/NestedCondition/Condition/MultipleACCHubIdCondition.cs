/*
 * Tests whether the hub id of the current cloud-hosted document appears in a comma-separated list
 * stored in Value. It uses the inherited Operator, limited here to Is and Is Not. The hub id is
 * trimmed, lowercased and stripped of a single-letter prefix before comparison.
 */
using Soap.CustomEqualityComparison.Attributes;
using Soap.NestedCondition;
using Soap.NestedCondition.Evaluation;
using Soap.NestedCondition.Model.Comparison;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace MelreNix.NestedCondition.Condition
{
    [Serializable]
    public class MultipleACCHubIdCondition : NullStringCondition
    {
        private static readonly Regex PrefixRegex = new Regex(@"^[a-z]\.", RegexOptions.IgnoreCase);

        public override bool Evaluate(ConditionEvaluationContext context, FeatureConditionSet featureConditionSet)
        {
            if (context?.Document?.IsValidObject != true ||
                featureConditionSet == null)
                return false;

            // A document that is not in the cloud gives false whatever the operator.
            if (!(context.Document?.IsModelInCloud ?? false))
                return false;

            var ACCHubId = StripAnyPrefix(context.Document.GetHubId());
            bool caseSensitive = featureConditionSet.IsCaseSensitive(MasterConditionTypeEnum);

            // A blank Value always gives false. For "a1, a2" the condition is true if the hub
            // equals an entry under Is, or equals none of them under Is Not.
            return
                !string.IsNullOrWhiteSpace(Value) &&
                ConditionEvaluationHelper.Evaluate_IsAndIsNotComparison(ACCHubId,
                                   Operator,
                                   Value.Split(',').Select(x => x?.Trim()?.ToLower()).ToList(),
                                   caseSensitive);
        }

        public static string StripAnyPrefix(string hubId)
        {
            if (string.IsNullOrWhiteSpace(hubId))
                return hubId;

            // Example: " B.Abc123" becomes "b.abc123", matches the one-letter-and-dot pattern and
            // returns "abc123". "ab.x" has no such prefix and is kept whole.
            var id = hubId.Trim().ToLower();

            if (PrefixRegex.IsMatch(id))
                return id.Substring(2);

            return id;
        }

        public override void LoadCondition(Soap.NestedCondition.DesignTimeContext designTimeContext)
        {
            base.LoadCondition(designTimeContext);
            // Set after the base call, which assigns the blank-aware operator set, so this
            // narrower set replaces it.
            ComparisonOperators = Soap.NestedCondition.Model.Comparison.ComparisonSets.IsAndIsNotComparisonOperators;
        }
    }
}
