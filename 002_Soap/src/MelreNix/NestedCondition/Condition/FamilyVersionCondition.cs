/*
 * Holds a multi-choice condition that tests a number, read as text from the context, against the
 * chosen years. LoadCondition offers the years 2027 down to 2018, each with its year as Id.
 * Evaluate parses the provider's string and hands the number and Values to
 * MultiChoiceFixedListCondition.Evaluate.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelreNix.Model.NestedCondition.Comparison;
using Soap.NestedCondition.Evaluation;
using Soap;
using Soap.Models;

namespace MelreNix.NestedCondition.Condition
{
    [Serializable]
    public class FamilyVersionCondition : MultiChoiceFixedListCondition
    {
        #region Constructors

        public FamilyVersionCondition()
        {
        }

        #endregion

        #region Other Methods...

        public override void LoadCondition(Soap.NestedCondition.DesignTimeContext designTimeContext)
        {
            base.LoadCondition(designTimeContext);

            // Options are assigned after the base call and replace any list it set. The Ids are
            // the year numbers themselves, so they compare directly with parsed values.
            this.Options = new ObservableCollection<MultiChoiceConditionData>()
                                {
                                    new MultiChoiceConditionData() { Id = 2027L, Name = "2027" },
                                    new MultiChoiceConditionData() { Id = 2026L, Name = "2026" },
                                    new MultiChoiceConditionData() { Id = 2025L, Name = "2025" },
                                    new MultiChoiceConditionData() { Id = 2024L, Name = "2024" },
                                    new MultiChoiceConditionData() { Id = 2023L, Name = "2023" },
                                    new MultiChoiceConditionData() { Id = 2022L, Name = "2022" },
                                    new MultiChoiceConditionData() { Id = 2021L, Name = "2021" },
                                    new MultiChoiceConditionData() { Id = 2020L, Name = "2020" },
                                    new MultiChoiceConditionData() { Id = 2019L, Name = "2019" },
                                    new MultiChoiceConditionData() { Id = 2018L, Name = "2018" }
                                };
        }

        public override bool Evaluate(Soap.NestedCondition.Evaluation.ConditionEvaluationContext context, Soap.NestedCondition.FeatureConditionSet featureConditionSet)
        {
            // With nothing selected, the condition never passes.
            if (this.Values?.Any() ?? false)
            {
                if (context == null || featureConditionSet == null)
                    return false;

                long value;
                // The provider's text must parse as a whole number: "2024" becomes 2024, while
                // empty or non-numeric text returns false.
                if (long.TryParse(featureConditionSet.ConditionConfigList[MasterConditionTypeEnum].ValueProvider.GetString(context), out value))
                {
                    return MultiChoiceFixedListCondition.Evaluate(value, this.Values);
                }
            }

            return false;
        }

        #endregion
    }
}
