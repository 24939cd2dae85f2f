/*
 * Lets a rule test a value on the project's Project Information element. At design time,
 * LoadCondition builds the list of selectable parameters. It starts with a header entry for each
 * of four spec types (Text, Integer, Yes/No, Number) and a fixed set of built-in text parameters.
 * When a valid document is available, it adds the project's own parameters of those same spec
 * types. At run time, Evaluate refreshes the unit settings from the target document, resolves the
 * chosen parameter and delegates the comparison to ConditionEvaluationHelper.EvaluateParameter.
 */
using Autodesk.Revit.DB;
using ProjectInfo = Autodesk.Revit.DB.ProjectInfo;
using Newtonsoft.Json;
using Soap.Models;
using Soap.NestedCondition;
using Soap.NestedCondition.Evaluation;
using Soap.Properties;
using Soap.Utils;
using Soap.WorksetManager.Helpers;
using Soap.WorksetManager.ViewModels.ParameterRule;
using MelreNix.Model.NestedCondition.Comparison;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace MelreNix.NestedCondition.Condition
{
    [Serializable]
    public class ProjectParameterCondition : ParameterCondition
    {
        public override string ShortCaption => Resources.Caption_Parameter;

        public ProjectParameterCondition() : base()
        {
        }

        public override void LoadCondition(Soap.NestedCondition.DesignTimeContext designTimeContext)
        {

            // Both lists are replaced on every load, so calling LoadCondition again rebuilds the
            // options instead of appending duplicates.
            ParameterTypeAndParameterIdOptions = new List<Soap.Models.GuardianParameterType>();
            ParameterListData = new List<Soap.Models.GuardianParameterType>();
            string specTypeId = string.Empty;
            string name = string.Empty;



            // Internal text parameters
            specTypeId = SpecTypeId.String.Text.TypeId;
            // The label comes from the spec type itself; this entry has no Id and acts as the Text
            // group, and the built-in entries after it share its specTypeId.
            name = RevitUtils.GetLabelForParameterType(new ForgeTypeId(specTypeId));
            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType() { SpecTypeId = specTypeId, Name = name });

            // Author
            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType() { SpecTypeId = specTypeId, Id = BuiltInParameter.PROJECT_AUTHOR.GetHashCode(), Name = LabelUtils.GetLabelFor(BuiltInParameter.PROJECT_AUTHOR) });

            // Building Name
            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType() { SpecTypeId = specTypeId, Id = BuiltInParameter.PROJECT_BUILDING_NAME.GetHashCode(), Name = LabelUtils.GetLabelFor(BuiltInParameter.PROJECT_BUILDING_NAME) });

            // Organization Description
            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType() { SpecTypeId = specTypeId, Id = BuiltInParameter.PROJECT_ORGANIZATION_DESCRIPTION.GetHashCode(), Name = LabelUtils.GetLabelFor(BuiltInParameter.PROJECT_ORGANIZATION_DESCRIPTION) });

            // Organization Name
            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType() { SpecTypeId = specTypeId, Id = BuiltInParameter.PROJECT_ORGANIZATION_NAME.GetHashCode(), Name = LabelUtils.GetLabelFor(BuiltInParameter.PROJECT_ORGANIZATION_NAME) });

            // Project number
            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType() { SpecTypeId = specTypeId, Id = BuiltInParameter.PROJECT_NUMBER.GetHashCode(), Name = LabelUtils.GetLabelFor(BuiltInParameter.PROJECT_NUMBER) });

            // Project name
            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType() { SpecTypeId = specTypeId, Id = BuiltInParameter.PROJECT_NAME.GetHashCode(), Name = LabelUtils.GetLabelFor(BuiltInParameter.PROJECT_NAME) });

            // Client Name
            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType() { SpecTypeId = specTypeId, Id = BuiltInParameter.CLIENT_NAME.GetHashCode(), Name = LabelUtils.GetLabelFor(BuiltInParameter.CLIENT_NAME) });

            // Project Status
            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType() { SpecTypeId = specTypeId, Id = BuiltInParameter.PROJECT_STATUS.GetHashCode(), Name = LabelUtils.GetLabelFor(BuiltInParameter.PROJECT_STATUS) });

            // Project Issue Date
            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType() { SpecTypeId = specTypeId, Id = BuiltInParameter.PROJECT_ISSUE_DATE.GetHashCode(), Name = LabelUtils.GetLabelFor(BuiltInParameter.PROJECT_ISSUE_DATE) });

            // Project Address
            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType() { SpecTypeId = specTypeId, Id = BuiltInParameter.PROJECT_ADDRESS.GetHashCode(), Name = LabelUtils.GetLabelFor(BuiltInParameter.PROJECT_ADDRESS) });

            // Integer parameters
            specTypeId = SpecTypeId.Int.Integer.TypeId;
            name = RevitUtils.GetLabelForParameterType(new ForgeTypeId(specTypeId));

            // The Integer, Yes/No and Number groups get only a header entry here; their parameters
            // can come only from the document scan below.
            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType() { SpecTypeId = specTypeId, Name = name });

            // Yes/No parameters
            specTypeId = SpecTypeId.Boolean.YesNo.TypeId;
            name = RevitUtils.GetLabelForParameterType(new ForgeTypeId(specTypeId));

            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType() { SpecTypeId = specTypeId, Name = name });

            // Number parameters
            specTypeId = SpecTypeId.Number.TypeId;
            name = RevitUtils.GetLabelForParameterType(new ForgeTypeId(specTypeId));

            ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType() { SpecTypeId = specTypeId, Name = name });

            // Without a live, valid document the list holds only the fixed entries above.
            if (designTimeContext != null && designTimeContext.Document != null && designTimeContext.Document.IsValidObject)
            {
                Document doc = designTimeContext.Document;

                ProjectInfo info = doc.ProjectInformation;
                if(info != null)
                {
                    var allParameters = ParameterRuleHelper.GetAllParametersForElement(info);
                    if (allParameters != null && allParameters.Any())
                    {
                        // Revit built-in parameter ids are negative, so keeping positive ids drops
                        // them here, leaving project and shared parameters; the built-ins offered
                        // are only the ones listed explicitly above.
                        var parameters = allParameters.Where(x => x.Id.GetHashCode() > 0);
                        if (parameters != null && parameters.Any())
                        {
                            string dataTypeId = string.Empty;
                            foreach (var parameter in parameters)
                            {
                                var parameterDataTypeId = parameter.Definition.GetDataType();
                                if (parameterDataTypeId != null && parameterDataTypeId.IsValidObject)
                                {
                                    // dataTypeId is updated only when the definition reports a
                                    // valid data type.
                                    dataTypeId = parameterDataTypeId.TypeId;
                                }
                                if (!string.IsNullOrEmpty(dataTypeId))
                                {
                                    // A parameter is offered only if its spec type already has an
                                    // entry, so for example a Length parameter is skipped because
                                    // no Length group was added.
                                    var isExists = ParameterTypeAndParameterIdOptions.Any(x => x.SpecTypeId == dataTypeId);
                                    if (isExists)
                                    {
                                        ParameterTypeAndParameterIdOptions.Add(new GuardianParameterType() { SpecTypeId = dataTypeId, Id = parameter.Id.GetHashCode(), Name = parameter.Definition.Name });
                                    }
                                }
                            }
                        }
                    }
                }
            }


            // The base load runs after the option list is complete.
            base.LoadCondition(designTimeContext);
        }

        public override bool Evaluate(ConditionEvaluationContext context, FeatureConditionSet featureConditionSet)
        {

            // The document is supplied by the value provider registered for this condition's
            // master type in the feature condition set.
            Document doc = featureConditionSet.ConditionConfigList[MasterConditionTypeEnum].ValueProvider.GetDocument(context);
            if (doc != null && doc.IsValidObject)
            {
                // Units and display unit system are re-read from the evaluated document on each
                // call, before the rule's parameter is assigned and compared.
                RevitUnit = doc.GetUnits();
                RevitDisplayUnit = doc.DisplayUnitSystem;
                AssignGuardianParameterBasedOnRuleCondition();

                var info = doc.ProjectInformation;
                // A document with no Project Information makes the condition false instead of
                // reaching the parameter comparison.
                return info != null && ConditionEvaluationHelper.EvaluateParameter(info, this);
            }

            return false;
        }

    }
}
