/*
 * A parameter condition whose design-time options are the Revit parameter types returned by
 * WorksetManagerHelper. At evaluation it reads the document from the value provider of its master
 * condition type, stores that document's units and display unit system on itself, then passes the
 * selected element and itself to the parameter evaluator. It returns false when the document is
 * missing or no longer valid, or when no element is selected.
 */
using Autodesk.Revit.DB;
using Soap;
using Soap.Extensions;
using Soap.Models;
using Soap.NestedCondition;
using Soap.NestedCondition.Evaluation;
using Soap.Utils;
using Soap.WorksetManager;
using System;
using System.Collections.Generic;

namespace MelreNix.NestedCondition.Condition
{
    [Serializable]
    public class AllElementParameterCondition : ParameterCondition
    {
        public override string ShortCaption => Soap.Properties.Resources.WorksetManager_RuleTypeDialog_Parameter_Option;

        public AllElementParameterCondition() : base() { }

        public override void LoadCondition(DesignTimeContext designTimeContext)
        {
            // Both lists are replaced with new instances on every load, so options from an earlier
            // load are discarded; only the first list is filled here.
            ParameterTypeAndParameterIdOptions = new List<GuardianParameterType>();
            ParameterListData = new List<GuardianParameterType>();

            foreach (var elementIdAndParameter in WorksetManagerHelper.GetRevitParameterTypes())
            {
                ParameterTypeAndParameterIdOptions.Add(
                    new GuardianParameterType { SpecTypeId = elementIdAndParameter.SpecTypeId, IsApplicable = elementIdAndParameter.IsApplicable, Name = elementIdAndParameter.Name }
                );
            }

            base.LoadCondition(designTimeContext);
        }

        public override bool Evaluate(ConditionEvaluationContext context, FeatureConditionSet featureConditionSet)
        {
            var document = featureConditionSet.ConditionConfigList[MasterConditionTypeEnum].ValueProvider.GetDocument(context);
            if (document?.IsValidObject != true)
                return false;

            // Units and the display system are stored on this instance before the guardian
            // parameter is assigned, because the evaluator receives the condition itself rather
            // than the document.
            RevitUnit = document.GetUnits();

            RevitDisplayUnit = document.DisplayUnitSystem;

            AssignGuardianParameterBasedOnRuleCondition();

            // A null selected element short-circuits to false before the evaluator is called.
            return context.SelectedElement != null && ConditionEvaluationHelper.EvaluateParameter(context.SelectedElement, this);
        }

    }
}
