/*
 * Compares a string taken from the evaluation context against a typed value using a chosen string
 * operator. LoadCondition makes sure an operator is set and exposes the string operator set for
 * selection. Evaluate reads the left-hand string from the master type's value provider, takes case
 * sensitivity from the feature condition set, and passes both to the shared string comparison
 * helper.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Soap.CustomEqualityComparison.Attributes;
using Soap.Models;
using Soap.NestedCondition;
using Soap.NestedCondition.Evaluation;
using Soap.NestedCondition.Model.Comparison;
using Soap.Properties;
using MelreNix.Model.NestedCondition.Comparison;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MelreNix.NestedCondition.Condition
{
    [Serializable]
    public class SingleStringCondition : SingleConditionBase
    {
        /// <summary>
        /// This field is excluded from serialization, so after deserialization it may be empty
        /// until LoadCondition assigns the operator set again.
        /// </summary>
        [NonSerialized]
        private List<ComparisonOperatorType> _comparisonOperators = ComparisonSets.StringComparisonOperators;

        private ComparisonOperatorType _operator;

        private string _value;

        public SingleStringCondition() : base()
        { }


        public override void LoadCondition(Soap.NestedCondition.DesignTimeContext designTimeContext)
        {
            // Unknown means no operator was chosen yet, so the first string operator becomes the
            // default; an operator that was already chosen is kept.
            if (this.Operator == ComparisonOperatorType.Unknown)
            {
                Operator = ComparisonSets.StringComparisonOperators.FirstOrDefault();
            }

            ComparisonOperators = ComparisonSets.StringComparisonOperators;

            base.LoadCondition(designTimeContext);
        }

        [JsonIgnore]
        [ComparerIgnore]
        public List<ComparisonOperatorType> ComparisonOperators
        {
            get => _comparisonOperators;
            set => SetProperty(ref _comparisonOperators, value);
        }

        [ComparerIgnore]
        public override bool ValidateCondition()
        {
            // this is a string, so just need to check that there is something typed in...
            if (string.IsNullOrEmpty(this.Value)) return false;
            return true;
        }

        public override bool Evaluate(ConditionEvaluationContext context, FeatureConditionSet featureConditionSet)
        {
            // Missing context or condition set yields false rather than an exception.
            if (context == null || featureConditionSet == null)
            {
                return false;
            }
            var lhs = featureConditionSet.ConditionConfigList[MasterConditionTypeEnum].ValueProvider.GetString(context);
            // Case sensitivity is configured per master condition type on the feature condition
            // set, not on this condition.
            var caseSensitive = featureConditionSet.IsCaseSensitive(MasterConditionTypeEnum);
            return Evaluate(lhs, Operator, Value, caseSensitive);
        }

        /// <summary>
        /// Static so the same comparison can be run without an instance; it only forwards to
        /// Evaluate_StringComparison.
        /// </summary>
        public static bool Evaluate(string lhs, ComparisonOperatorType operatorType, string rhs, bool caseSensitive)
        {
            return ConditionEvaluationHelper.Evaluate_StringComparison(lhs, operatorType, rhs, caseSensitive);
        }

        public ComparisonOperatorType Operator
        {
            get => _operator;
            set
            {
                // The change event is raised only when the operator actually changes.
                if (_operator != value)
                {
                    _operator = value;
                    RaisePropertyChanged(nameof(Operator));
                }
            }
        }

        public string Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }
    }
}
