/*
 * Tests whether the document supplied by the master condition's value provider is stored in the
 * cloud, as a Yes/No choice. The answer becomes 1 or 0 and is matched against the selected option
 * value.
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
    public class CloudModelCondition : FixedListCondition
    {
        public override string ShortCaption => Resources.ProjectFillPatternView_InCloud_Textblock;

        public override void LoadCondition(DesignTimeContext designTimeContext)
        {
            // The options must exist before the base load runs. Yes maps to 1 and No to 0,
            // matching the flag built in Evaluate.
            Options = new List<KeyValuePair<int, string>>
            {
                new(1, Resources.Common_Yes),
                new(0, Resources.Common_No)
            };

            base.LoadCondition(designTimeContext);
        }

        public override bool Evaluate(ConditionEvaluationContext context, FeatureConditionSet featureConditionSet)
        {
            var document = featureConditionSet.ConditionConfigList[MasterConditionTypeEnum].ValueProvider.GetDocument(context);
            var isModelInCloud = false;

            // A null or no longer valid document counts as not in the cloud, so it matches the No
            // option.
            if (document?.IsValidObject == true)
            {
                isModelInCloud = document.IsModelInCloud;
            }

            return Evaluate(isModelInCloud ? 1 : 0, ComparisonOperatorType.Numeric_Equal, Value);
        }
    }
}
