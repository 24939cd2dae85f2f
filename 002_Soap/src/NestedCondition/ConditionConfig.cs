/*
 * Pairs a master condition type with a required value provider, plus an optional case-sensitivity
 * choice.
 */
using Soap.NestedCondition.Evaluation;
using MelreNix.Model.NestedCondition.Condition;
using System;

namespace Soap.NestedCondition
{
    public class ConditionConfig
    {
        public ConditionConfig(MasterConditionType conditionType, EvaluationValueProvider valueProvider)
        {
            if (valueProvider is null)
            {
                // The null check runs only in the constructor, so the public setter can later
                // replace the provider with anything, null included.
                throw new ArgumentNullException();
            }

            this.MasterConditionType = conditionType;
            this.ValueProvider = valueProvider;
        }

        public MasterConditionType MasterConditionType { get; set; }

        public EvaluationValueProvider ValueProvider { get; set; }

        /// <summary>
        /// Null means no case-sensitivity choice was made; nothing in this class supplies a
        /// default.
        /// </summary>
        public bool? CaseSensitive { get; set; }
    }
}
