/*
 * Yes/No condition that is met when the evaluated element is a group in the model groups category.
 * It reads the selected element directly and never consults a document.
 */
using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.Properties;
using MelreNix.Model.NestedCondition.Comparison;
using System;
using System.Collections.Generic;

namespace MelreNix.NestedCondition.Condition
{
    [Serializable]
    public class ModelGroupsCondition : FixedListCondition
    {
        public override string ShortCaption { get => Resources.Condition_Model_Groups_Caption; }


        public override void LoadCondition(Soap.NestedCondition.DesignTimeContext designTimeContext)
        {
            Options = new List<KeyValuePair<int, string>>()
            {
                new KeyValuePair<int, string>(1, Resources.Common_Yes),
                new KeyValuePair<int, string>(0, Resources.Common_No)
            };

            base.LoadCondition(designTimeContext);
        }


        public override bool Evaluate(Soap.NestedCondition.Evaluation.ConditionEvaluationContext context, Soap.NestedCondition.FeatureConditionSet featureConditionSet)
        {
            //Model Group condition
            var isModelGroupType = (context.SelectedElement as Group)?.Category?.Id?.GetIdValue() == (long)BuiltInCategory.OST_IOSModelGroups;


            return Evaluate(isModelGroupType ? 1 : 0, ComparisonOperatorType.Numeric_Equal, Value);
        }
    }
}
