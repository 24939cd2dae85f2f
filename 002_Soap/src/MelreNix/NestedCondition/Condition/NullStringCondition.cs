/*
 * Compares one string read from the document with a single stored Value, offering the string
 * operators plus Is Blank and Is Not Blank. Picking a blank operator clears Value, and validation
 * accepts an empty Value only for those two operators. The static Evaluate routes either to the
 * plain string comparison or, when asked, to the Is/IsNot helper with a one-item list.
 */
using Newtonsoft.Json;
using Soap.CustomEqualityComparison.Attributes;
using Soap.NestedCondition;
using Soap.NestedCondition.Evaluation;
using Soap.NestedCondition.Model.Comparison;
using MelreNix.Model.NestedCondition.Comparison;
using System;
using System.Linq;

namespace MelreNix.NestedCondition.Condition
{
    [Serializable]
    public class NullStringCondition : Soap.Models.SingleConditionBase
    {
        ComparisonOperatorType _operator;
        [NonSerialized] System.Collections.Generic.List<ComparisonOperatorType> comparisonOperators = ComparisonSets.StringComparisonWithBlankOperators;
        string value;

        public override void LoadCondition(Soap.NestedCondition.DesignTimeContext designTimeContext)
        {
            // An unset enum field reads as its zero value, which is replaced by the first operator
            // in the list. That assignment runs HandleOperatorChange, so Value is cleared if the
            // chosen operator is a blank test.
            if (Operator == default(ComparisonOperatorType))
                Operator = Soap.NestedCondition.Model.Comparison.ComparisonSets.StringComparisonWithBlankOperators.FirstOrDefault();

            ComparisonOperators = Soap.NestedCondition.Model.Comparison.ComparisonSets.StringComparisonWithBlankOperators;

            base.LoadCondition(designTimeContext);
        }

        [Soap.CustomEqualityComparison.Attributes.ComparerIgnore]
        public override bool ValidateCondition()
        {
            // Example: Value "" with Is Blank is valid; Value "" with any other operator is not;
            // any non-empty Value is valid whatever the operator.
            if (!string.IsNullOrEmpty(Value) ||
               ((Operator == ComparisonOperatorType.String_IsBlank ||
               Operator == ComparisonOperatorType.String_IsNotBlank) && string.IsNullOrEmpty(Value)))
                return true;

            return false;
        }

        [JsonIgnore]
        [ComparerIgnore]
        public System.Collections.Generic.List<ComparisonOperatorType> ComparisonOperators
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

        void HandleOperatorChange()
        {
            if (Operator == ComparisonOperatorType.String_IsBlank ||
                Operator == ComparisonOperatorType.String_IsNotBlank)
            {
                // Clears any text left over from an earlier operator so that only an empty Value
                // goes with a blank test; this also raises the Value notice.
                Value = string.Empty;
            }
        }

        public override bool Evaluate(ConditionEvaluationContext context, FeatureConditionSet featureConditionSet)
        {
            // A null context or condition set gives false before the value provider is touched.
            if (context == null || featureConditionSet == null)
                return false;

            string lhs = featureConditionSet.ConditionConfigList[MasterConditionTypeEnum].ValueProvider.GetString(context);
            var caseSensitive = featureConditionSet.IsCaseSensitive(MasterConditionTypeEnum);

            return Evaluate(lhs, Operator, Value, caseSensitive);
        }

        public static bool Evaluate(string lhs,
                                    ComparisonOperatorType operatorType,
                                    string rhs,
                                    bool caseSensitive,
                                    bool isOrIsNotComparison = false)
        {
            if (isOrIsNotComparison)
            {
                // Wraps the single Value in a one-item list so the Is/IsNot helper can compare it
                // as it would a multi-value list.
                return ConditionEvaluationHelper.Evaluate_IsAndIsNotComparison(lhs,
                    operatorType,
                    new System.Collections.Generic.List<string> { rhs },
                    caseSensitive);
            }
            else
            {
                return ConditionEvaluationHelper.Evaluate_StringComparison(lhs, operatorType, rhs, caseSensitive);
            }
        }

        public ComparisonOperatorType Operator
        {
            get { return _operator; }
            set
            {
                if (_operator == value)
                    return;
                _operator = value;

                // The notice comes before the clearing step, so listeners see the new operator
                // before Value changes.
                NotifyPropChanged(nameof(Operator));

                HandleOperatorChange();
            }
        }

        public string Value
        {
            get { return value; }
            set
            {
                // Case-insensitive check: setting "ABC" over "abc" keeps the old text and raises
                // no notice.
                if (string.Equals(this.value, value, StringComparison.OrdinalIgnoreCase))
                    return;
                this.value = value;
                NotifyPropChanged(nameof(Value));
            }
        }
    }
}
