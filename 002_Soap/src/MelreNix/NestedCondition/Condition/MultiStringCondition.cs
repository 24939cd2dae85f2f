/*
 * Matches one string read from the document against a list of string values with an Is or Is Not
 * operator. The instance Evaluate reads the left side and the case sensitivity for the
 * MasterConditionTypeEnum entry of the feature condition set. It then passes them, with Values and
 * Operator, to the shared Is/IsNot helper. Operator reads as Is when never set.
 */
using Newtonsoft.Json;
using Soap.CustomEqualityComparison.Attributes;
using Soap.NestedCondition;
using Soap.NestedCondition.Evaluation;
using Soap.NestedCondition.Model.Comparison;
using MelreNix.Model.NestedCondition.Comparison;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelreNix.NestedCondition.Condition
{
    [Serializable]
    public class MultiStringCondition : Soap.Models.SingleConditionBase
    {
        /// <summary>
        /// Not serialized and not assigned in this class, so it stays null until other code sets
        /// it.
        /// </summary>
        [NonSerialized] List<ComparisonOperatorType> comparisonOperators;
        ComparisonOperatorType? @operator;
        List<string>? values;

        [JsonIgnore]
        [ComparerIgnore]
        public List<ComparisonOperatorType> ComparisonOperators
        {
            get { return comparisonOperators; }
            set
            {
                if (object.Equals(comparisonOperators, value))
                    return;
                comparisonOperators = value;
                NotifyPropChanged(nameof(ComparisonOperators));
            }
        }

        public override bool Evaluate(ConditionEvaluationContext context, FeatureConditionSet featureConditionSet)
        {
            // A null or empty Values list yields false without reading the document.
            if (Values?.Any() == true)
            {
                string lhs = featureConditionSet.ConditionConfigList[MasterConditionTypeEnum].ValueProvider.GetString(context);
                var caseSensitive = featureConditionSet.IsCaseSensitive(MasterConditionTypeEnum);

                return Evaluate(lhs, Values, caseSensitive);
            }

            return false;
        }

        public bool Evaluate(string lhs, List<string> rhs, bool caseSensitive)
        {
            return ConditionEvaluationHelper.Evaluate_IsAndIsNotComparison(lhs, Operator, rhs, caseSensitive);
        }

        public ComparisonOperatorType? Operator
        {
            get
            {
                // The default is written to the field without a change notice, so the first read
                // fixes the operator to Is.
                if (!@operator.HasValue)
                    @operator = ComparisonOperatorType.Common_Is;
                return @operator;
            }
            set
            {
                if (Nullable.Equals(@operator, value))
                    return;
                @operator = value;
                NotifyPropChanged(nameof(Operator));
            }
        }

        public List<string>? Values
        {
            get { return values; }
            set
            {
                // Reference comparison: a new list with equal contents still notifies.
                if (object.Equals(values, value))
                    return;
                values = value;
                NotifyPropChanged(nameof(Values));
            }
        }
    }
}
