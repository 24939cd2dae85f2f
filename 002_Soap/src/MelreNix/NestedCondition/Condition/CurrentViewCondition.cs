/*
 * Checks whether an annotation element lies outside the current view, as a Yes/No choice stored as
 * 1 or 0. The current view id comes from the master condition's value provider. Under the
 * DeletesOtherNotInCurrentView master type, deleted elements are scanned first; otherwise, or when
 * none were deleted, the selected element is tested. Non-annotation elements never satisfy the
 * condition.
 */
using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.NestedCondition;
using Soap.NestedCondition.Evaluation;
using Soap.NestedCondition.Model.Comparison;
using System;
using System.Collections.Generic;
using System.Linq;
using MelreNix.Model.NestedCondition.Comparison;

namespace MelreNix.NestedCondition.Condition
{
    [Serializable]
    public class CurrentViewCondition : FixedListCondition
    {
        public override string ShortCaption => Soap.Properties.Resources.Condition_Deletes_Other_Not_In_Current_View_Caption;

        public override void LoadCondition(DesignTimeContext designTimeContext)
        {
            Options = new List<KeyValuePair<int, string>>
            {
                new(1, "Yes"),
                new(0, "No")
            };

            base.LoadCondition(designTimeContext);
        }

        public override bool Evaluate(ConditionEvaluationContext context, FeatureConditionSet featureConditionSet)
        {
            var currentOwnerViewId = featureConditionSet.ConditionConfigList[MasterConditionTypeEnum].ValueProvider.GetLong(context);

            // The deleted-element scan returns true on the first annotation whose flag matches
            // Value, and false if none does. With no deleted elements, control falls through to
            // the selected-element check.
            if (MasterConditionTypeEnum == MelreNix.Model.NestedCondition.Condition.MasterConditionType.DeletesOtherNotInCurrentView)
            {
                if (context.DeletedElements?.Any() == true)
                {
                    foreach (var id in context.DeletedElements)
                    {
                        var element = context.Document.GetElement(id);

                        if (element != null)
                        {
                            // A missing OwnerViewId compares as null against the long, so the
                            // element counts as not in the current view.
                            var isNotInCurrentView = element?.OwnerViewId?.GetIdValue() != currentOwnerViewId;

                            if (element.Category?.CategoryType == CategoryType.Annotation && Evaluate(isNotInCurrentView ? 1 : 0, ComparisonOperatorType.Numeric_Equal, Value))
                                return true;
                        }
                    }
                    return false;
                }
            }

            if (context.SelectedElement?.Category?.CategoryType != CategoryType.Annotation)
                return false;

            // For example, with Value 1 (Yes), an owner view id of 42 and a current view id of 42,
            // the flag is 0 and the result is false.
            var isNotInCurrentView2 = context.SelectedElement?.OwnerViewId?.GetIdValue() != currentOwnerViewId;

            return Evaluate(isNotInCurrentView2 ? 1 : 0, ComparisonOperatorType.Numeric_Equal, Value);
        }
    }
}
