/*
 * Holds a condition that compares a double read from the context against a stored threshold, using
 * a chosen operator. Operator, Value and UnitTypeId carry no serialization exclusions, while
 * ComparisonOperators and StringValue are editing state excluded from serialization. Evaluate
 * reads the number from the value provider registered for MasterConditionTypeEnum and passes it,
 * with Operator and Value, to ConditionEvaluationHelper.Evaluate_DoubleComparison.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Soap;
using Soap.Models;
using MelreNix.Model.NestedCondition.Comparison;

namespace MelreNix.NestedCondition.Condition
{
    [Serializable]
    public class DoubleCondition : SingleConditionBase
    {
        #region Fields

        /// <summary>
        /// Operator choices shown for editing; this class never sets them, so subclasses such as
        /// FileSizeCondition assign them in LoadCondition.
        /// </summary>
        [NonSerialized]
        private List<ComparisonOperatorType> _comparisonOperators;

        /// <summary>
        /// Text of the value as typed, which FileSizeCondition checks in ValidateCondition.
        /// </summary>
        [NonSerialized]
        private string _stringValue;

        private ComparisonOperatorType _operator;

        private double _value;

        /// <summary>
        /// Identifier of the unit that Value is expressed in; FileSizeCondition sets it when
        /// finalizing.
        /// </summary>
        private string _unitTypeId;

        #endregion

        #region Properties

        public ComparisonOperatorType Operator
        {
            get => _operator; set
            {
                if (_operator == value)
                    return;

                _operator = value;

                RefreshProperty(nameof(Operator));
            }
        }

        [JsonIgnore]
        [Soap.CustomEqualityComparison.Attributes.ComparerIgnore]
        public List<ComparisonOperatorType> ComparisonOperators
        {
            get => _comparisonOperators; set
            {
                if (Equals(_comparisonOperators, value))
                    return;

                _comparisonOperators = value;

                RefreshProperty(nameof(ComparisonOperators));
            }
        }

        public double Value
        {
            get => _value; set
            {
                // Exact comparison, so any differing double, however small the difference, raises
                // a notification.
                if (_value == value)
                    return;

                _value = value;

                RefreshProperty(nameof(Value));
            }
        }

        [JsonIgnore]
        [Soap.CustomEqualityComparison.Attributes.ComparerIgnore]
        public string StringValue
        {
            get => _stringValue; set
            {
                if (string.Equals(_stringValue, value, StringComparison.Ordinal))
                    return;

                _stringValue = value;

                RefreshProperty(nameof(StringValue));
            }
        }

        public string UnitTypeId
        {
            get => _unitTypeId; set
            {
                if (string.Equals(_unitTypeId, value, StringComparison.Ordinal))
                    return;

                _unitTypeId = value;

                RefreshProperty(nameof(UnitTypeId));
            }
        }

        #endregion

        #region Constructors

        public DoubleCondition()
        {
        }

        #endregion

        #region Other Methods...

        public override void FinalizeCondition()
        {
            // Adds nothing to the base finalization; subclasses override it to set their own state
            // before calling it.
            base.FinalizeCondition();
        }

        public override bool Evaluate(Soap.NestedCondition.Evaluation.ConditionEvaluationContext context, Soap.NestedCondition.FeatureConditionSet featureConditionSet)
        {
            // Returns false without a context or condition set.
            if (context == null || featureConditionSet == null)
                return false;

            return Soap.NestedCondition.Evaluation.ConditionEvaluationHelper.Evaluate_DoubleComparison(
                                 featureConditionSet
                                        .ConditionConfigList[MasterConditionTypeEnum]
                                        .ValueProvider
                                        .GetDouble(context),
                                 this.Operator,
                                 this.Value);
        }

        #endregion
    }
}
