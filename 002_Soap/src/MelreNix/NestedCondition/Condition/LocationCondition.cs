/*
 * Text condition that compares a string from the value provider with the stored value, using the
 * feature set's case-sensitivity setting for this master type.
 */
using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.Utils;
using MelreNix.Model.NestedCondition.Comparison;
using System;

namespace MelreNix.NestedCondition.Condition
{
    public class LocationCondition : NullStringCondition
    {
        public override bool Evaluate(Soap.NestedCondition.Evaluation.ConditionEvaluationContext context,
                                      Soap.NestedCondition.FeatureConditionSet featureConditionSet)
        {
            if (context == null || featureConditionSet == null)
                return false;

            var val = featureConditionSet.ConditionConfigList[MasterConditionTypeEnum].ValueProvider.GetString(context);

            var isCaseSensitive = featureConditionSet.IsCaseSensitive(MasterConditionTypeEnum);

            // The trim writes back into Value, so leading and trailing backslashes are removed for
            // good: \Projects\A\ becomes Projects\A.
            if (!string.IsNullOrWhiteSpace(Value))
                Value = Value.Trim('\\');

            return Evaluate(val, Operator, Value, isCaseSensitive,false);
        }
    }
}
