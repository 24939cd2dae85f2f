/*
 * Tests whether the selected element is a group in the detail-group category, as a Yes/No choice.
 * The result, 1 or 0, is matched against the chosen option value; Yes is 1 and No is 0.
 */
using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.NestedCondition;
using Soap.NestedCondition.Evaluation;
using Soap.NestedCondition.Model.Comparison;
using Soap.Properties;
using System;
using System.Collections.Generic;
using MelreNix.Model.NestedCondition.Comparison;

namespace MelreNix.NestedCondition.Condition
{
    [Serializable]
    public class DetailGroupsCondition : FixedListCondition
    {
        public override string ShortCaption => Resources.Condition_Detail_Groups_Caption;

        public override void LoadCondition(DesignTimeContext designTimeContext)
        {
            Options = new List<KeyValuePair<int, string>>
            {
                new(1, Resources.Common_Yes),
                new(0, Resources.Common_No)
            };

            base.LoadCondition(designTimeContext);
        }

        public override bool Evaluate(ConditionEvaluationContext context, FeatureConditionSet featureConditionSet)
        {
            // A null selected element fails the Group test, so the flag is 0 and only the No
            // option matches.
            var isDetailGroupHolder = context.SelectedElement is Group && context.SelectedElement.Category?.Id?.GetIdValue() == (long)BuiltInCategory.OST_IOSDetailGroups;
            
            return Evaluate(isDetailGroupHolder && !(context.SelectedElement is DatumPlane) ? 1 : 0, ComparisonOperatorType.Numeric_Equal, Value);
        }
    }
}
