/*
 * Yes/No condition that is met when the evaluated element is an ImageInstance. The check runs only
 * while the value provider's document is valid, and the result becomes 1 or 0 for a
 * numeric-equality comparison with the chosen option.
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
    public class ImagesAndPDFsCondition : FixedListCondition
    {
        public override string ShortCaption { get => Resources.Condition_Images_and_PDFs_Caption; }

        public override void LoadCondition(Soap.NestedCondition.DesignTimeContext designTimeContext)
        {
            // Keys 1 and 0 are the values Evaluate produces for Yes and No.
            Options = new List<KeyValuePair<int, string>>()
            {
                new KeyValuePair<int, string>(1, Resources.Common_Yes),
                new KeyValuePair<int, string>(0, Resources.Common_No)
            };

            base.LoadCondition(designTimeContext);
        }


        public override bool Evaluate(Soap.NestedCondition.Evaluation.ConditionEvaluationContext context,
                                      Soap.NestedCondition.FeatureConditionSet featureConditionSet)
        {
            var doc = featureConditionSet.ConditionConfigList[MasterConditionTypeEnum].ValueProvider.GetDocument(context);

            var isImageType = false;
            // Without a valid document the element is never inspected, so the result is 0 and only
            // a No option can match.
            if (doc?.IsValidObject is true)
            {
                isImageType = context.SelectedElement is ImageInstance;
            }

            return Evaluate(isImageType ? 1 : 0, ComparisonOperatorType.Numeric_Equal, Value);
        }
    }
}
