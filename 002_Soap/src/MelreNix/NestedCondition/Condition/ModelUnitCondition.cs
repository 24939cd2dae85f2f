/*
 * Condition offering Metric (0) and Imperial (1). It compares the display unit system of the value
 * provider's document, cast to int, with the chosen key by numeric equality.
 */
using Autodesk.Revit.DB;
using Soap.Properties;
using MelreNix.Model.NestedCondition.Comparison;
using System;
using System.Collections.Generic;

namespace MelreNix.NestedCondition.Condition
{
    [Serializable]
    public class ModelUnitCondition : FixedListCondition
    {
        public override string ShortCaption { get => Resources.Condition_Units_Caption; }


        public override void LoadCondition(Soap.NestedCondition.DesignTimeContext designTimeContext)
        {
            Options = new List<KeyValuePair<int, string>>()
            {
                new KeyValuePair<int, string>(0, "Metric"),
                new KeyValuePair<int, string>(1, "Imperial")
            };

            base.LoadCondition(designTimeContext);
        }

        public override bool Evaluate(Soap.NestedCondition.Evaluation.ConditionEvaluationContext context, Soap.NestedCondition.FeatureConditionSet featureConditionSet)
        {
            var doc = featureConditionSet.ConditionConfigList[MasterConditionTypeEnum].ValueProvider.GetDocument(context);
            // The value -1 is kept when the document is null or invalid. It equals neither option
            // key, so neither choice can match.
            var unitSystem = -1;

            if (doc?.IsValidObject == true)
            {
                // The enum's integer value is compared directly with the option keys, so the two
                // must use the same numbering.
                unitSystem = (int)doc.DisplayUnitSystem;
            }

            return Evaluate(unitSystem, ComparisonOperatorType.Numeric_Equal, Value);
        }
    }
}
