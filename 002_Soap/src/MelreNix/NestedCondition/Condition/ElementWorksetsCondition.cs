/*
 * Holds a yes/no condition that is true when the elements currently selected in the document's UI
 * lie in more than one workset. LoadCondition supplies the Yes (1) and No (0) options. Evaluate
 * turns the selection check into 1 or 0 and compares it with the stored Value through
 * FixedListCondition.Evaluate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelreNix.Model.NestedCondition.Comparison;

namespace MelreNix.NestedCondition.Condition
{
    [Serializable]
    public class ElementWorksetsCondition : FixedListCondition
    {
        #region Properties

        /// <summary>
        /// Overloaded string of the conditions, presented in a detailed description of the NestedCondition
        /// </summary>
        public override string ShortCaption
        {
            get
            {
                return Soap.Properties.Resources.Condition_Element_Worksets_Caption;
            }
        }

        #endregion

        #region Constructors

        public ElementWorksetsCondition()
        {
        }

        #endregion

        #region Other Methods...

        public override void LoadCondition(Soap.NestedCondition.DesignTimeContext designTimeContext)
        {
            // Options are set before the base call so they are already in place when it runs.
            this.Options = new List<KeyValuePair<int, string>>()
                                {
                                    new KeyValuePair<int, string>(1, Soap.Properties.Resources.Common_Yes),
                                    new KeyValuePair<int, string>(0, Soap.Properties.Resources.Common_No)
                                };

            base.LoadCondition(designTimeContext);
        }

        public override bool Evaluate(Soap.NestedCondition.Evaluation.ConditionEvaluationContext context, Soap.NestedCondition.FeatureConditionSet featureConditionSet)
        {
            // Evaluation reads the document's current UI selection, not a single element from the
            // context.
            Document doc = featureConditionSet.ConditionConfigList[MasterConditionTypeEnum].ValueProvider.GetDocument(context);

            bool hasMultipleWorksets = false;
            // A missing or invalid document leaves the flag false, which matches the No option.
            if (doc?.IsValidObject ?? false)
            {
                // Elements with a null or invalid workset id are dropped before distinct workset
                // ids are counted. Example: three selected elements in worksets 10, 10 and 12 give
                // two distinct ids, so the flag is true and 1 is compared with Value.
                hasMultipleWorksets = new UIDocument(doc).Selection.GetElementIds()
                                                  .Select(x => doc.GetElement(x))
                                                  .Where(x => x.WorksetId != null && x.WorksetId != Autodesk.Revit.DB.WorksetId.InvalidWorksetId)
                                                  .Select(x => x.WorksetId.IntegerValue).Distinct().Count() > 1;
            }

            return FixedListCondition.Evaluate(hasMultipleWorksets ? 1 : 0, ComparisonOperatorType.Numeric_Equal, this.Value);
        }

        #endregion
    }
}
