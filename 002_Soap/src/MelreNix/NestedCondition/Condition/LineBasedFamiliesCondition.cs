/*
 * Yes/No condition that is met when the evaluated element is a family instance whose family is
 * placed along a curve. Unlike its siblings, it never asks the value provider for a document.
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
    public class LineBasedFamiliesCondition : FixedListCondition
    {
        public override string ShortCaption { get => Resources.Condition_Line_Based_Families_Caption; }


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
            var isFamLineBased = false;

            // Any element that is not a FamilyInstance, or that has no symbol or family, yields
            // null here and counts as not line-based.
            var placementType = (context.SelectedElement as FamilyInstance)?.Symbol?.Family?.FamilyPlacementType;
            if (placementType != null)
            {
                // Only these three curve placement types count. A family placed by a single point,
                // for example, gives 0.
                isFamLineBased = placementType == FamilyPlacementType.CurveBased ||
                                 placementType == FamilyPlacementType.CurveBasedDetail ||
                                 placementType == FamilyPlacementType.CurveDrivenStructural;
            }


            return Evaluate(isFamLineBased ? 1 : 0, ComparisonOperatorType.Numeric_Equal, Value);
        }
    }
}
