/*
 * Defines two conditions that are checked against a Revit view. ViewOnSheetCondition offers a
 * fixed Yes/No choice and tests whether the active view carries a sheet number.
 * ViewParameterCondition offers view parameters grouped by spec type and passes the test of the
 * chosen parameter to ConditionEvaluationHelper. Both fill their option lists in LoadCondition
 * before calling the base class. At evaluation time, both get the document from the value provider
 * of the master condition entry in the feature condition set, and both return false when that
 * document is null or not valid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.Models;
using Soap.NestedCondition;
using Soap.NestedCondition.Evaluation;
using Soap.Utils;

namespace MelreNix.NestedCondition.Condition
{
    /// <summary>
    /// Yes/no condition on the active view: whether it is placed on a sheet.
    /// </summary>
    [Serializable]
    public class ViewOnSheetCondition : FixedListCondition
    {
        public ViewOnSheetCondition()
        {

        }

        /// <summary>
        /// Options is replaced with a new two-entry list each time this runs, so loading for a new
        /// design-time context never adds duplicate choices. The base call follows so that Options
        /// is already set when it runs.
        /// </summary>
        public override void LoadCondition(DesignTimeContext designTimeContext)
        {
            this.Options = new List<KeyValuePair<int, string>>()
            {
                new KeyValuePair<int, string>(1, "Yes"),
                new KeyValuePair<int, string>(0, "No"),
            };
            base.LoadCondition(designTimeContext);
        }

        public override bool Evaluate(ConditionEvaluationContext context, FeatureConditionSet featureConditionSet)
        {
            // The document comes from the value provider of the master condition entry, so the
            // check applies to whichever document that provider returns for this context rather
            // than to a fixed one.
            var doc = featureConditionSet.ConditionConfigList[MasterConditionTypeEnum].ValueProvider.GetDocument(context);
            // A null document makes the null-conditional yield null, and the coalesce turns that
            // into false. The method then returns false, just as it does for a document whose
            // IsValidObject is false.
            if (doc?.IsValidObject ?? false)
            {
                var activeView = doc.ActiveView;

                // The active view is on a sheet when its built-in sheet number parameter (id
                // -1005206) holds a number; a view with no such parameter or an empty one, or no
                // active view, counts as not on a sheet. The result is matched against the chosen
                // Yes (1) or No (0).
                var sheetNumber = activeView?.Parameters?.OfType<Parameter>()
                    .FirstOrDefault(x => x?.Id?.GetIdValue() == -1005206)?.AsString();
                // Example: a sheet number of "A101" maps to 1, so a chosen Value of 1 gives true
                // and 0 gives false. A null or "" sheet number maps to 0 and matches only the No
                // choice.
                return (string.IsNullOrEmpty(sheetNumber) ? 0 : 1) == Value;
            }

            return false;
        }
    }

    /// <summary>
    /// Condition on a single parameter of a view, chosen from a fixed list of built-in parameters
    /// grouped by spec type. The comparison itself is delegated to ConditionEvaluationHelper.
    /// </summary>
    [Serializable]
    public class ViewParameterCondition : ParameterCondition
    {

        public ViewParameterCondition()
        {
        }

        /// <summary>
        ///     load conditions for new design time context
        /// </summary>
        /// <param name="designTimeContext"></param>
        public override void LoadCondition(DesignTimeContext designTimeContext)
        {
            // Both lists are recreated on every load, so repeated loads start empty.
            // ParameterListData is left empty by this method.
            ParameterTypeAndParameterIdOptions = new List<GuardianParameterType>();
            ParameterListData = new List<GuardianParameterType>();

            // The list is built in groups. Each group starts with a header entry that has no Id
            // and is named by the label of its spec type. It is followed by entries for built-in
            // parameters of that type, each named by LabelUtils from its id cast to
            // BuiltInParameter. The list keeps the order of the Add calls.
            string dataSource = string.Empty;
            string name = string.Empty;

            // First group: text parameters. Every entry added until dataSource is reassigned
            // carries the text spec type id.
            dataSource = SpecTypeId.String.Text.TypeId;
            name = RevitUtils.GetLabelForParameterType(new ForgeTypeId(dataSource));
            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource,
                Name = name
            });

            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource, Id = -1002002, Name = LabelUtils.GetLabelFor((BuiltInParameter)(-1002002))
            });

            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource, Id = -1006601, Name = LabelUtils.GetLabelFor((BuiltInParameter)(-1006601))
            });

            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource, Id = -1005114, Name = LabelUtils.GetLabelFor((BuiltInParameter)(-1005114))
            });

            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource, Id = -1012106, Name = LabelUtils.GetLabelFor((BuiltInParameter)(-1012106))
            });

            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource, Id = -1012109, Name = LabelUtils.GetLabelFor((BuiltInParameter)(-1012109))
            });

            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource, Id = -1005332, Name = LabelUtils.GetLabelFor((BuiltInParameter)(-1005332))
            });

            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource, Id = -1002001, Name = LabelUtils.GetLabelFor((BuiltInParameter)(-1002001))
            });

            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource, Id = -1005171, Name = LabelUtils.GetLabelFor((BuiltInParameter)(-1005171))
            });

            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource, Id = -1006602, Name = LabelUtils.GetLabelFor((BuiltInParameter)(-1006602))
            });

            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource, Id = -1005182, Name = LabelUtils.GetLabelFor((BuiltInParameter)(-1005182))
            });

            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource, Id = -1139997, Name = LabelUtils.GetLabelFor((BuiltInParameter)(-1139997))
            });

            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource, Id = -1005170, Name = LabelUtils.GetLabelFor((BuiltInParameter)(-1005170))
            });

            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource, Id = -1005112, Name = LabelUtils.GetLabelFor((BuiltInParameter)(-1005112))
            });

            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource, Id = -1005199, Name = LabelUtils.GetLabelFor((BuiltInParameter)(-1005199))
            });

            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource, Id = -1005166, Name = LabelUtils.GetLabelFor((BuiltInParameter)(-1005166))
            });

            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource, Id = -1005120, Name = LabelUtils.GetLabelFor((BuiltInParameter)(-1005120))
            });

            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource, Id = -1005163, Name = LabelUtils.GetLabelFor((BuiltInParameter)(-1005163))
            });

            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource, Id = -1012102, Name = LabelUtils.GetLabelFor((BuiltInParameter)(-1012102))
            });

            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource, Id = -1005161, Name = LabelUtils.GetLabelFor((BuiltInParameter)(-1005161))
            });

            // dataSource is reassigned here, so the header and parameter entries that follow carry
            // the integer spec type id instead of text.
            dataSource = SpecTypeId.Int.Integer.TypeId;
            name = RevitUtils.GetLabelForParameterType(new ForgeTypeId(dataSource));
            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource,
                Name = name
            });

            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource, Id = -1005150, Name = LabelUtils.GetLabelFor((BuiltInParameter)(-1005150))
            });

            // Switches the following entries to the Yes/No spec type.
            dataSource = SpecTypeId.Boolean.YesNo.TypeId;
            name = RevitUtils.GetLabelForParameterType(new ForgeTypeId(dataSource));
            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource,
                Name = name
            });

            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource, Id = -1005091, Name = LabelUtils.GetLabelFor((BuiltInParameter)(-1005091))
            });

            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource, Id = -1005090, Name = LabelUtils.GetLabelFor((BuiltInParameter)(-1005090))
            });

            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource, Id = -1005333, Name = LabelUtils.GetLabelFor((BuiltInParameter)(-1005333))
            });

            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource, Id = -1005094, Name = LabelUtils.GetLabelFor((BuiltInParameter)(-1005094))
            });

            // Switches the last entries to the length spec type.
            dataSource = SpecTypeId.Length.TypeId;
            name = RevitUtils.GetLabelForParameterType(new ForgeTypeId(dataSource));
            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource,
                Name = name
            });

            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource, Id = -1150170, Name = LabelUtils.GetLabelFor((BuiltInParameter)(-1150170))
            });

            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType
            {
                SpecTypeId = dataSource, Id = -1005104, Name = LabelUtils.GetLabelFor((BuiltInParameter)(-1005104))
            });

            // The base load runs after the option list is complete, so it sees every group.
            base.LoadCondition(designTimeContext);
        }

        public override bool Evaluate(ConditionEvaluationContext context, FeatureConditionSet featureConditionSet)
        {
            var doc = featureConditionSet.ConditionConfigList[MasterConditionTypeEnum].ValueProvider.GetDocument(context);
            if (doc?.IsValidObject ?? false)
            {
                // The units and the display unit system are read from this document on every
                // evaluation, before the rule's parameter is assigned and compared. This way
                // values taken from an earlier document do not carry over.
                RevitUnit = doc.GetUnits();
                RevitDisplayUnit = doc.DisplayUnitSystem;

                // This call runs after the units are set and before any view is chosen, so it does
                // not depend on which view is tested.
                AssignGuardianParameterBasedOnRuleCondition();

                View view = null;

                // A view template supplied by the context takes precedence over the active view. A
                // null context is handled by the null-conditional and treated like a context
                // without a template.
                if (context?.ViewTemplate != null)
                {
                    view = context.ViewTemplate;
                }
                else
                {
                    view = doc.ActiveView;
                }

                // If the chosen view is null or has no parameters, the helper is never called and
                // the method returns false. Otherwise the result is whatever EvaluateViewParameter
                // reports for these parameters and this condition's settings.
                var viewParameters = view?.Parameters;
                if (viewParameters != null && ConditionEvaluationHelper.EvaluateViewParameter(viewParameters, this))
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
            return false;
        }
    }
}
