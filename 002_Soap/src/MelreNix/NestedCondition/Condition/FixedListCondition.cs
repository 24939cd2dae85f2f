/*
 * Base condition for choosing one integer key from a list of key and display-text pairs. Value
 * carries no serialization exclusions, while Options is excluded and is filled by subclasses such
 * as ElementWorksetsCondition in LoadCondition. The static Evaluate is the shared long comparison
 * that DisciplineCondition and ElementWorksetsCondition call.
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
    public class FixedListCondition : SingleConditionBase
    {
        #region Fields

        [NonSerialized]
        private List<KeyValuePair<int, string>> _options;

        private int _value;

        #endregion

        #region Properties

        [JsonIgnore]
        [Soap.CustomEqualityComparison.Attributes.ComparerIgnore]
        public List<KeyValuePair<int, string>> Options
        {
            get => _options; set
            {
                if (Equals(_options, value))
                    return;

                _options = value;

                RefreshProperty(nameof(Options));
            }
        }

        public int Value
        {
            get => _value; set
            {
                if (_value == value)
                    return;

                _value = value;

                RefreshProperty(nameof(Value));
            }
        }

        #endregion

        #region Constructors

        public FixedListCondition()
        {
        }

        #endregion

        #region Other Methods...

        /// <summary>
        /// Passes both longs and the operator unchanged to
        /// ConditionEvaluationHelper.Evaluate_LongComparison; an int Value widens to long at the
        /// call sites.
        /// </summary>
        public static bool Evaluate(
            long lhs
            , ComparisonOperatorType operatorType
            , long rhs)
        {
            return Soap.NestedCondition.Evaluation.ConditionEvaluationHelper.Evaluate_LongComparison(
                                lhs,
                                operatorType,
                                rhs);
        }

        #endregion
    }
}
