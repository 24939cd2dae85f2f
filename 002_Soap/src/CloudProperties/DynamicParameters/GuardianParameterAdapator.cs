using Autodesk.Revit.DB;
using Soap.GuardianParameters;
using Soap.GuardianPropertyContract;
using Soap.Mapping.ClientModel.Factory;
using Soap.Models;
using Soap.Models.Enums;
using Soap.NewDocLoader.DocumentLevel;
using Soap.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.CloudProperties.DynamicParameters
{
    /// <summary>
    /// Fills the Guardian parameters of system family types: their values from a Revit type, their
    /// controls and drop-down sources, and the values carried between a property and its
    /// counterpart in a sync.
    /// </summary>
    public static class GuardianParameterAdapator
    {
        public static string NoneString => Resources.None;
        public static string NoneStringWithBrackets => Resources.NoneWithBrackets;
        public static string noneStringWithBracket => Resources.noneWithBracket;
        public static string SolidString => Resources.Solid;
        public static string YesString => Resources.Common_Yes;
        public static string NoString => Resources.Common_No;

        /// <summary>
        /// Pen weights: the range of the numeric up-down parameters.
        /// </summary>
        private const int PenWeightMax = 16;
        private const int PenWeightMin = 1;

        /// <summary>
        /// The parameter is dirty when its value or visibility differs from the original one with
        /// the same id; without an original it is left as it is.
        /// </summary>
        public static void CheckAndUpdateDirtyParameter(GuardianParameter parameter, IEnumerable<GuardianParameter> originalParameters)
        {
            var original = originalParameters?.FirstOrDefault(x => x.ID == parameter?.ID);
            if (parameter == null || original == null)
            {
                return;
            }

            var isDirty = !string.Equals(parameter.ValueAsString, original.ValueAsString) || parameter.ParameterVisible != original.ParameterVisible;
            parameter.SetIsDirtyParameter(isDirty);
        }

        /// <summary>
        /// The parameter rows of a system family: one parameter per name.
        /// </summary>
        public static IList<GuardianParameter> GetDefaultPropertyParameters(IEnumerable<string> parameterNames)
        {
            return parameterNames?.Select(x => new GuardianParameter { Name = x }).ToList();
        }

        /// <summary>
        /// A cloud type read without a Revit type: its parameters get their controls and drop-down
        /// sources.
        /// </summary>
        public static void EnsureDataInitialize(CloudProperty cloudProperty)
        {
            foreach (var parameter in cloudProperty?.ParameterCollection ?? new List<GuardianParameter>())
            {
                parameter.IsCloudPropertyParameter = true;
                InitializeParameterControls(parameter, null);
            }
        }

        /// <summary>
        /// The parameters a cloud or project type already holds, filled in place for the kind and
        /// type name of the tuple (kind, type name, cloud property GUID).
        /// </summary>
        public static void PopulateGuardianParameterForCloudOrProject(Tuple<GuardianPropertyKinds, string, string> guardianParamTuple, CloudProperty cloudProperty,
            object documentEntityManager, bool takePrimary, bool takeSecondary)
        {
            var documentWrapper = (documentEntityManager as DocumentEntityManagerBase)?.DocumentWrapper;
            foreach (var parameter in cloudProperty?.ParameterCollection ?? new List<GuardianParameter>())
            {
                if (documentWrapper != null)
                {
                    parameter.DocumentWrapper = documentWrapper;
                    parameter.RevitDocument = documentWrapper.GetRevitDocument();
                }

                parameter.PropertyName = guardianParamTuple?.Item2;
                if (guardianParamTuple != null)
                {
                    parameter.SetPropertyKind((int)guardianParamTuple.Item1);
                }

                parameter.IsCloudPropertyParameter = takePrimary && !takeSecondary;
                InitializeParameterControls(parameter, documentEntityManager);
            }
        }

        /// <summary>
        /// Reads each parameter's value, storage and spec from the same parameter of the Revit type
        /// (hidden ones too), then sets its control.
        /// </summary>
        public static List<GuardianParameter> PopulateGuardianParameterFromRevit(ElementType elementType, CloudProperty cloudProperty, List<GuardianParameter> guardianParameters,
            object documentEntityManager)
        {
            var revitParameters = elementType?.Parameters?.Cast<Parameter>().ToList() ?? new List<Parameter>();
            AddHiddenParametersForSystemFamilyType(elementType, revitParameters);

            foreach (var parameter in guardianParameters ?? new List<GuardianParameter>())
            {
                var revitParameter = GetRevitParameter(revitParameters, parameter);
                if (revitParameter != null)
                {
                    var specTypeId = revitParameter.Definition?.GetDataType();
                    parameter.ParameterStorageType = (int)GuardianParameterHelper.ConvertToParameterStorageType(revitParameter.StorageType, specTypeId);
                    parameter.SpecTypeIdString = specTypeId?.TypeId;
                    parameter.SetIsReadOnlyParameter(revitParameter.IsReadOnly);
                    switch (revitParameter.StorageType)
                    {
                        case StorageType.Double:
                            parameter.DoubleValue = revitParameter.AsDouble();
                            break;
                        case StorageType.Integer:
                            parameter.LongValue = revitParameter.AsInteger();
                            break;
                        case StorageType.String:
                            parameter.StringValue = revitParameter.AsString();
                            break;
                        case StorageType.ElementId:
                            parameter.AssociatedElementId = Soap.Extensions.Elements.GetIdValue(revitParameter.AsElementId());
                            break;
                    }
                }

                InitializeParameterControls(parameter, documentEntityManager);
                if (parameter.ControlTypeEnum == ParameterControlType.SpecialButton)
                {
                    GuardianAssignmentFactory.AssignSpecialParameterFromRevit(parameter, elementType, cloudProperty, documentEntityManager);
                }
            }

            return guardianParameters;
        }

        /// <summary>
        /// The project's values of the item's parameters go into the given collection (sync that
        /// keeps the project side).
        /// </summary>
        public static void PopulateProjectParametersForSync(IList<GuardianParameter> parameterCollection, IPropertyItem projectItem, object documentEntityManager)
        {
            CopyParameterValues(projectItem?.GuardianPropertyRepresentation?.ParameterCollection, parameterCollection, documentEntityManager);
        }

        /// <summary>
        /// After a sync the counterpart's parameters take the values of the synced item.
        /// </summary>
        public static void EnsureAndUpdateCounterPart(CloudProperty counterpartRepresentation, IPropertyItem syncedItem)
        {
            CopyParameterValues(syncedItem?.GuardianPropertyRepresentation?.ParameterCollection, counterpartRepresentation?.ParameterCollection, null);
        }

        /// <summary>
        /// Adds the type's hidden parameters (those not listed among its parameters) to the list.
        /// </summary>
        public static void AddHiddenParametersForSystemFamilyType(ElementType elementType, List<Parameter> revitParameters)
        {
            if (elementType == null || revitParameters == null)
            {
                return;
            }

            foreach (var builtInParameter in GridTypeDetail.HiddenParameters.Union(LinearDimensionTypeDetail.HiddenParameters))
            {
                var hiddenParameter = elementType.get_Parameter(builtInParameter);
                if (hiddenParameter != null && !revitParameters.Any(x => Soap.Extensions.Elements.GetIdValue(x?.Id) == Soap.Extensions.Elements.GetIdValue(hiddenParameter.Id)))
                {
                    revitParameters.Add(hiddenParameter);
                }
            }
        }

        private static Parameter GetRevitParameter(IEnumerable<Parameter> revitParameters, GuardianParameter parameter)
        {
            var parameterId = SystemFamilyTypeHelper.GetForegroundDraftPatternParameterId(parameter);
            return revitParameters.FirstOrDefault(x => Soap.Extensions.Elements.GetIdValue(x?.Id) == parameter.ID || Soap.Extensions.Elements.GetIdValue(x?.Id) == parameterId
                                                    || (x.IsShared && x.GUID.ToString() == parameter.AssociatedPropertyGuid));
        }

        private static void InitializeParameterControls(GuardianParameter parameter, object documentEntityManager)
        {
            if (parameter?.ID == null)
            {
                return;
            }

            GuardianAssignmentFactory.SetDropDrownControl(parameter);
            GuardianAssignmentFactory.SetTextBoxControl(parameter);
            GuardianAssignmentFactory.SetNumericUpDownControl(parameter, PenWeightMax, PenWeightMin);
            GuardianAssignmentFactory.SetColorControl(parameter);
            GuardianAssignmentFactory.SetEllipsisButtonControl(parameter);
            GuardianAssignmentFactory.SetCheckBoxControlAndStorageType(parameter);
            GuardianAssignmentFactory.SetDoubleUnitControl(parameter);
            GuardianAssignmentFactory.SetSpecialButtonControl(parameter);
            GuardianAssignmentFactory.PopulateNonElementValues(parameter);
            GuardianAssignmentFactory.PopulateElementValues(parameter, documentEntityManager);
        }

        /// <summary>
        /// Values, associations and visibility of each source parameter go to the target parameter
        /// with the same id; an association is looked up again in the target's document.
        /// </summary>
        private static void CopyParameterValues(IEnumerable<GuardianParameter> sourceParameters, IEnumerable<GuardianParameter> targetParameters, object documentEntityManager)
        {
            if (sourceParameters == null || targetParameters == null)
            {
                return;
            }

            foreach (var target in targetParameters)
            {
                var source = sourceParameters.FirstOrDefault(x => x.ID == target.ID);
                if (source == null)
                {
                    continue;
                }

                target.LongValue = source.LongValue;
                target.DoubleValue = source.DoubleValue;
                target.StringValue = source.StringValue;
                target.AssociatedPropertyGuid = source.AssociatedPropertyGuid;
                target.SetAssociatedPropertyName(source.AssociatedPropertyName);
                target.FormatOptionDetails = source.FormatOptionDetails;
                target.DimensionEqualityFormulaDetails = source.DimensionEqualityFormulaDetails;
                target.ParameterVisible = source.ParameterVisible;
                target.ControlVisible = source.ControlVisible;
                if (documentEntityManager != null)
                {
                    target.SetAssociatedProperty(documentEntityManager);
                }
            }
        }
    }
}
