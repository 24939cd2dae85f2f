/*
 * Yes/No condition that is met when the evaluated element is a family instance whose non-level
 * host is not in the current selection of the value provider's document. LoadCondition fixes the
 * option list first and then calls the base loader. Evaluate reduces the test to 1 or 0 and
 * compares that with the chosen option by numeric equality.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Soap.Extensions;
using Soap.Properties;
using Soap.Utils;
using MelreNix.Model.NestedCondition.Comparison;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelreNix.NestedCondition.Condition;

[Serializable]
public class HostedFamiliesCondition : FixedListCondition
{
    public override string ShortCaption { get => Resources.Condition_Hosted_Families_Caption; }

    public override void LoadCondition(Soap.NestedCondition.DesignTimeContext designTimeContext)
    {
        // Key 1 stands for Yes and 0 for No. Evaluate produces these same keys, so the two must
        // stay in step.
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

        var isFamHosted = false;
        // A null or invalid document leaves the result at 0, which only a No option matches.
        if (doc is { IsValidObject: true })
        {
            var uidoc = new UIDocument(doc);

            //Selected elements
            var selectedElementIds = uidoc.Selection.GetElementIds();

            // The host of the evaluated element; the selection only tells whether that host is
            // selected with it.
            var hostIds = new[] { context.SelectedElement }
                .Select(x => (x as FamilyInstance)?.Host)
                .Where(x => x != null && x is not Level)
                .Select(x => x?.Id)
                .WhereNN();


            // For example, a door hosted on a wall that is not selected yields 1, so a Yes choice
            // matches. If that wall is selected along with the door, the result stays 0.
            if (hostIds?.Any(x => !selectedElementIds.Contains(x)) is true)
                isFamHosted = true;
        }

        return Evaluate(isFamHosted ? 1 : 0, ComparisonOperatorType.Numeric_Equal, Value);
    }
}
