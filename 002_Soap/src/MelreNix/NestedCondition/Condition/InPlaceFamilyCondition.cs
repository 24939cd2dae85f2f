/*
 * Yes/No condition that is met when the evaluated element's type belongs to an in-place family.
 * Evaluate looks the type up in the value provider's document, turns the answer into 1 or 0 and
 * compares it with the chosen option by numeric equality.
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
    public class InPlaceFamilyCondition : FixedListCondition
    {
        public override string ShortCaption { get => Resources.Condition_In_Place_Family_Caption; }
        

        public override void LoadCondition(Soap.NestedCondition.DesignTimeContext designTimeContext)
        {
            // The labels here are literal text rather than resource strings as in the sibling
            // conditions. The keys 1 and 0 are what Evaluate compares against.
            Options = new List<KeyValuePair<int, string>>()
            {
                new KeyValuePair<int, string> (1, "Yes"),
                new KeyValuePair<int, string> (0, "No")
            };

            base.LoadCondition(designTimeContext);
        }


        public override bool Evaluate(Soap.NestedCondition.Evaluation.ConditionEvaluationContext context,
                                      Soap.NestedCondition.FeatureConditionSet featureConditionSet)
        {
            var doc = featureConditionSet.ConditionConfigList[MasterConditionTypeEnum].ValueProvider.GetDocument(context);

            var isFamInPlace = false;
            if (doc?.IsValidObject == true)
            {
                var element = doc.GetElement(context.SelectedElement.GetTypeId());

                // Types that are not a FamilySymbol, such as system family types, leave the result
                // at 0.
                if (element is FamilySymbol familySymbol)
                {
                    isFamInPlace = familySymbol.Family?.IsInPlace == true;
                }
            }

            return Evaluate(isFamInPlace ? 1 : 0, ComparisonOperatorType.Numeric_Equal, Value);
        }
    }
}
