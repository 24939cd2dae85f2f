/*
 * Tests a setting of the sheet that holds the active view against a Yes/No choice. Evaluate reads
 * the active view's sheet-number parameter and finds the sheet with that number. It then compares
 * the sheet's VIEWPORT_SHEET_SETTING integer with Value, where 1 means Yes and 0 means No.
 */
using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.NestedCondition;
using Soap.NestedCondition.Evaluation;
using Soap.Properties;
using MelreNix.Model.NestedCondition.Comparison;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelreNix.NestedCondition.Condition
{
    [Serializable]
    public class ViewInSheetListCondition : FixedListCondition
    {
        public override string ShortCaption => Resources.Condition_In_Sheet_List_Caption;

        public ViewInSheetListCondition()
        {

        }

        public override void LoadCondition(Soap.NestedCondition.DesignTimeContext designTimeContext)
        {
            // Yes is stored as 1 and No as 0, matching the integer read from the sheet parameter
            // in Evaluate.
            this.Options = new List<KeyValuePair<int, string>>
            {
                new KeyValuePair<int, string>( 1, "Yes"),
                new KeyValuePair<int, string>( 0, "No"),
            };

            base.LoadCondition(designTimeContext);
        }

        public override bool Evaluate(ConditionEvaluationContext context, FeatureConditionSet featureConditionSet)
        {
            Document doc = featureConditionSet.ConditionConfigList[MasterConditionTypeEnum].ValueProvider.GetDocument(context);
            if (doc != null && doc.IsValidObject)
            {
                var activeView = doc.ActiveView;
                // The parameter is found by comparing each parameter id with the built-in
                // VIEWER_SHEET_NUMBER id; every step is null-conditional, so a missing view or
                // parameter gives a null sheet number.
                var param = activeView?.Parameters?.OfType<Parameter>()?.FirstOrDefault(x => x?.Id?.GetIdValue() == (long)BuiltInParameter.VIEWER_SHEET_NUMBER);
                string viewOnSheetNumber = param?.AsString();

                // A view on no sheet has no sheet number, so the condition is false whatever Value
                // is.
                if (!string.IsNullOrEmpty(viewOnSheetNumber))
                {
                    // Sheet numbers are compared with ordinal, case-sensitive equality.
                    ViewSheet viewSheet = new FilteredElementCollector(doc)
                        .OfCategory(BuiltInCategory.OST_Sheets)
                        .WhereElementIsNotElementType()
                        .Cast<ViewSheet>()
                        .FirstOrDefault(x => string.Equals(x.SheetNumber, viewOnSheetNumber));

                    // -1 stands for no matching sheet or no such parameter on it, and in that case
                    // the condition is false.
                    var type = viewSheet?.get_Parameter(BuiltInParameter.VIEWPORT_SHEET_SETTING)?.AsInteger() ?? -1;
                    if (type != -1)
                    {
                        return MelreNix.NestedCondition.Condition.FixedListCondition.Evaluate(type, ComparisonOperatorType.Numeric_Equal, Value);
                    }
                }
            }

            return false;
        }
    }
}
