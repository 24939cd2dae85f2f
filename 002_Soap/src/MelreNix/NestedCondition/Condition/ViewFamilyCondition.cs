/*
 * Tests the type of the document's active view against one selected view type. LoadCondition fills
 * Options with twenty Revit view types, each keyed by the enum's integer and labelled through
 * GetViewTypeLabel. It also defaults the selection to the first option when none is set. Evaluate
 * reads the active view of the document from the master type's value provider. It compares that
 * view's type integer with Value using numeric equality through FixedListCondition.Evaluate.
 */
using Autodesk.Revit.DB;
using Soap;
using Soap.NestedCondition;
using Soap.NestedCondition.Evaluation;
using Soap.Utils;
using MelreNix.Model.NestedCondition.Comparison;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelreNix.NestedCondition.Condition
{
    [Serializable]
    public class ViewFamilyCondition : FixedListCondition
    {
        public ViewFamilyCondition()
        {

        }

        public override void LoadCondition(Soap.NestedCondition.DesignTimeContext designTimeContext)
        {
            // Keys are the ViewType enum's underlying integers (GetHashCode on an enum returns
            // that value), so they line up with the value compared in Evaluate.
            this.Options = new List<KeyValuePair<int, string>>()
            {
                new KeyValuePair<int, string>(ViewType.FloorPlan.GetHashCode(), ViewType.FloorPlan.GetViewTypeLabel()),
                new KeyValuePair<int, string>(ViewType.EngineeringPlan.GetHashCode(), ViewType.EngineeringPlan.GetViewTypeLabel()),
                new KeyValuePair<int, string>(ViewType.AreaPlan.GetHashCode(), ViewType.AreaPlan.GetViewTypeLabel()),
                new KeyValuePair<int, string>(ViewType.CeilingPlan.GetHashCode(), ViewType.CeilingPlan.GetViewTypeLabel()),
                new KeyValuePair<int, string>(ViewType.Elevation.GetHashCode(), ViewType.Elevation.GetViewTypeLabel()),
                new KeyValuePair<int, string>(ViewType.Section.GetHashCode(), ViewType.Section.GetViewTypeLabel()),
                new KeyValuePair<int, string>(ViewType.Detail.GetHashCode(), ViewType.Detail.GetViewTypeLabel()),
                new KeyValuePair<int, string>(ViewType.ThreeD.GetHashCode(), ViewType.ThreeD.GetViewTypeLabel()),
                new KeyValuePair<int, string>(ViewType.Schedule.GetHashCode(), ViewType.Schedule.GetViewTypeLabel()),
                new KeyValuePair<int, string>(ViewType.DraftingView.GetHashCode(), ViewType.DraftingView.GetViewTypeLabel()),
                new KeyValuePair<int, string>(ViewType.DrawingSheet.GetHashCode(), ViewType.DrawingSheet.GetViewTypeLabel()),
                new KeyValuePair<int, string>(ViewType.Legend.GetHashCode(), ViewType.Legend.GetViewTypeLabel()),
                new KeyValuePair<int, string>(ViewType.Report.GetHashCode(), ViewType.Report.GetViewTypeLabel()),
                new KeyValuePair<int, string>(ViewType.CostReport.GetHashCode(), ViewType.CostReport.GetViewTypeLabel()),
                new KeyValuePair<int, string>(ViewType.LoadsReport.GetHashCode(), ViewType.LoadsReport.GetViewTypeLabel()),
                new KeyValuePair<int, string>(ViewType.PresureLossReport.GetHashCode(), ViewType.PresureLossReport.GetViewTypeLabel()),
                new KeyValuePair<int, string>(ViewType.PanelSchedule.GetHashCode(), ViewType.PanelSchedule.GetViewTypeLabel()),
                new KeyValuePair<int, string>(ViewType.ColumnSchedule.GetHashCode(), ViewType.ColumnSchedule.GetViewTypeLabel()),
                new KeyValuePair<int, string>(ViewType.Rendering.GetHashCode(), ViewType.Rendering.GetViewTypeLabel()),
                new KeyValuePair<int, string>(ViewType.SystemsAnalysisReport.GetHashCode(), ViewType.SystemsAnalysisReport.GetViewTypeLabel()),
            };

            // A Value of 0 is treated as unset and replaced with the first key, which is
            // FloorPlan's integer; any other stored Value is kept as is.
            if (Value == 0)
            {
                // The list above is never empty, so FirstOrDefault always returns the FloorPlan
                // pair here.
                Value = Options.FirstOrDefault().Key;
            }

            // The base load runs after Options and the default Value are in place.
            base.LoadCondition(designTimeContext);
        }

        /// <summary>
        /// False when the document is null or invalid or has no active view; otherwise the active view's type integer
        /// must equal Value.
        /// </summary>
        public override bool Evaluate(ConditionEvaluationContext context, FeatureConditionSet featureConditionSet)
        {
            Document doc = featureConditionSet.ConditionConfigList[MasterConditionTypeEnum].ValueProvider.GetDocument(context);
            if (doc != null && doc.IsValidObject && doc.ActiveView != null)
            {
                // For example, if the active view is a section, Section's integer is compared with
                // Value, and the result is true only when Section was selected.
                return FixedListCondition.Evaluate(doc.ActiveView.ViewType.GetHashCode(),MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.Numeric_Equal , Value);
            }
            
            return false;
        }
    }
}
