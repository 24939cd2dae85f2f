/*
 * Matches the running Revit release against a set of selected years. LoadCondition offers the
 * fixed years 2018 to 2027, each using the year as both Id and display name. Evaluate parses the
 * application's version number from the evaluated document and checks it against the selected
 * Values through MultiChoiceFixedListCondition.Evaluate.
 */
using Newtonsoft.Json;
using Soap.NestedCondition;
using Soap.NestedCondition.Evaluation;
using Soap.Properties;
using MelreNix.Model.NestedCondition.Comparison;
using System;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;

namespace MelreNix.NestedCondition.Condition
{
    [Serializable]
    public class RevitVersionCondition : MultiChoiceFixedListCondition
    {
        public RevitVersionCondition() : base()
        { }

        public override void LoadCondition(Soap.NestedCondition.DesignTimeContext designTimeContext)
        {
            base.LoadCondition(designTimeContext);

            // The options are assigned after the base load, so this fixed list replaces anything
            // the base set.
            this.Options = new ObservableCollection<MultiChoiceConditionData>
            {
                new MultiChoiceConditionData { Id = 2027, Name = "2027" },
                new MultiChoiceConditionData { Id = 2026, Name = "2026" },
                new MultiChoiceConditionData { Id = 2025, Name = "2025" },
                new MultiChoiceConditionData { Id = 2024, Name = "2024" },
                new MultiChoiceConditionData { Id = 2023, Name = "2023" },
                new MultiChoiceConditionData { Id = 2022, Name = "2022" },
                new MultiChoiceConditionData { Id = 2021, Name = "2021" },
                new MultiChoiceConditionData { Id = 2020, Name = "2020" },
                new MultiChoiceConditionData { Id = 2019, Name = "2019" },
                new MultiChoiceConditionData { Id = 2018, Name = "2018" },
            };
        }

        public override bool Evaluate(ConditionEvaluationContext context, FeatureConditionSet featureConditionSet)
        {
            // With nothing selected the result is false, and no document lookup happens.
            if (Values?.Any() == true)
            {
                var doc = featureConditionSet.ConditionConfigList[MasterConditionTypeEnum].ValueProvider.GetDocument(context);
                long appVersion;
                // VersionNumber is a string such as "2024"; it parses to 2024 and matches the
                // option with Id 2024. A missing document or an unparsable string gives false.
                if (doc?.IsValidObject == true && long.TryParse(doc.Application.VersionNumber, out appVersion))
                {
                    return MultiChoiceFixedListCondition.Evaluate(appVersion, Values);
                }
            }
            return false;
        }
    }
}
