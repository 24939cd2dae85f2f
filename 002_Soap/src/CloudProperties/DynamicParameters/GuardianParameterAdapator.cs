using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.GuardianPropertyContract;
using Soap.Mapping.ClientModel.Factory;
using Soap.Models;
using Soap.Models.Enums;
using Soap.Properties;

namespace Soap.CloudProperties.DynamicParameters
{
    /// <summary>
    /// Fills the parameters of system family types: values read from a Revit type, the control,
    /// drop-down source, associated property and display text of each parameter, and the dirty
    /// marks against an earlier copy. Also holds the placeholder texts the parameter lists use.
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
        /// Line weights are the pen numbers 1 to 16.
        /// </summary>
        private const int MaxLineWeight = 16;
        private const int MinLineWeight = 1;

        /// <summary>
        /// The ids of every parameter the kinds' parameter lists hold.
        /// </summary>
        private static IEnumerable<long> SystemFamilyParameterIds => new[]
        {
            GuardianParameterFactory.ArrowheadParameterList, GuardianParameterFactory.AngularDimensionParameterList,
            GuardianParameterFactory.LinearDimensionParameterList, GuardianParameterFactory.DiameterDimensionParameterList,
            GuardianParameterFactory.RadialDimensionParameterList, GuardianParameterFactory.SpotElevationDimensionParameterList,
            GuardianParameterFactory.SpotCoordinateDimensionParameterList, GuardianParameterFactory.SpotSlopeDimensionParameterList,
            GuardianParameterFactory.TextParameterList, GuardianParameterFactory.GridParameterList, GuardianParameterFactory.LevelParameterList,
            GuardianParameterFactory.SectionTagParameterList, GuardianParameterFactory.ElevationTagParameterList,
            GuardianParameterFactory.CalloutTagParameterList, GuardianParameterFactory.ViewReferenceParameterList,
            GuardianParameterFactory.MultiRebarAnnotationParameterList, GuardianParameterFactory.TagLabelParameterList,
            GuardianParameterFactory.ViewportParameterList
        }.SelectMany(x => x).Select(x => x.Key).Distinct();

        /// <summary>
        /// The parameter-name column of the parameter grid: one name-only parameter per name.
        /// </summary>
        public static IList<GuardianParameter> GetDefaultPropertyParameters(IEnumerable<string> parameterNames)
        {
            return parameterNames?.Select(name => new GuardianParameter(true) { Name = name }).ToList();
        }

        /// <summary>
        /// Marks the parameter dirty when its value differs from the parameter with the same id in
        /// the original collection.
        /// </summary>
        public static void CheckAndUpdateDirtyParameter(GuardianParameter newParameter, IEnumerable<GuardianParameter> originalParameters)
        {
            var original = originalParameters?.FirstOrDefault(x => x?.ID == newParameter?.ID);
            if (newParameter == null || original == null)
                return;
            newParameter.SetIsDirtyParameter(!string.Equals(original.ValueAsString, newParameter.ValueAsString));
        }

        /// <summary>
        /// Sets up parameters of a cloud type that were not read from Revit.
        /// </summary>
        public static void EnsureDataInitialize(CloudProperty cloudProperty)
        {
            if (cloudProperty?.ParameterCollection == null)
                return;
            foreach (var parameter in cloudProperty.ParameterCollection.Where(x => x?.ID != null))
                InitializeParameter(parameter, null);
        }

        /// <summary>
        /// Gives the parameters of a cloud or project system family type their kind, type name
        /// and GUID (tuple items 1 to 3). With populateValues the controls, drop-down sources,
        /// associated properties and display texts are set up again from the document entity
        /// manager; with resetDirty the dirty marks are cleared.
        /// </summary>
        public static void PopulateGuardianParameterForCloudOrProject(Tuple<GuardianPropertyKinds, string, string> guardianParamTuple,
            CloudProperty cloudProperty, object documentEntityManager, bool populateValues, bool resetDirty)
        {
            if (cloudProperty?.ParameterCollection == null)
                return;
            foreach (var parameter in cloudProperty.ParameterCollection.Where(x => x?.ID != null))
            {
                if (guardianParamTuple != null)
                {
                    parameter.SetPropertyKind((int)guardianParamTuple.Item1);
                    parameter.SetPropertyName(guardianParamTuple.Item2);
                    parameter.SetPropertyGuid(guardianParamTuple.Item3);
                }
                if (populateValues)
                    InitializeParameter(parameter, documentEntityManager);
                if (resetDirty)
                    parameter.ResetIsDirty();
            }
        }

        /// <summary>
        /// Reads each parameter's value, spec and read-only state from the Revit type, then sets
        /// up the parameter and reads its special settings (format options, equality formula,
        /// ordinates). A parameter the type does not have is hidden.
        /// </summary>
        public static List<GuardianParameter> PopulateGuardianParameterFromRevit(ElementType elementType, CloudProperty cloudProperty,
            List<GuardianParameter> guardianParameters, object documentEntityManager)
        {
            if (elementType == null || guardianParameters == null)
                return guardianParameters;
            var revitParameters = elementType.Parameters?.Cast<Parameter>().ToList() ?? new List<Parameter>();
            AddHiddenParametersForSystemFamilyType(elementType, revitParameters);
            foreach (var guardianParameter in guardianParameters.Where(x => x?.ID != null))
            {
                var parameterId = SystemFamilyTypeHelper.GetForegroundDraftPatternParameterId(guardianParameter);
                var revitParameter = revitParameters.FirstOrDefault(x => Soap.Extensions.Elements.GetIdValue(x?.Id) == parameterId);
                if (revitParameter == null)
                {
                    guardianParameter.SetControlVisibleParameter(false);
                    continue;
                }
                guardianParameter.ParameterStorageType = (int)revitParameter.StorageType;
                guardianParameter.SpecTypeIdString = revitParameter.Definition?.GetDataType()?.TypeId;
                guardianParameter.SetIsReadOnlyParameter(revitParameter.IsReadOnly);
                switch (revitParameter.StorageType)
                {
                    case StorageType.Double:
                        guardianParameter.SetParameter(revitParameter.AsDouble());
                        break;
                    case StorageType.Integer:
                        guardianParameter.SetParameter(revitParameter.AsInteger());
                        break;
                    case StorageType.String:
                        guardianParameter.SetParameter(revitParameter.AsString());
                        break;
                    case StorageType.ElementId:
                        guardianParameter.SetParameter(revitParameter.AsElementId());
                        break;
                }
                InitializeParameter(guardianParameter, documentEntityManager);
                GuardianAssignmentFactory.AssignSpecialParameterFromRevit(guardianParameter, elementType, cloudProperty, documentEntityManager);
            }
            if (cloudProperty != null)
                cloudProperty.ParameterCollection = guardianParameters;
            return guardianParameters;
        }

        /// <summary>
        /// Adds the type's parameters that Revit does not list in Parameters but that the
        /// guardian parameter lists of its kind hold, so values can be matched against them too.
        /// </summary>
        public static void AddHiddenParametersForSystemFamilyType(ElementType elementType, List<Parameter> revitParameters)
        {
            if (elementType == null || revitParameters == null)
                return;
            var listedIds = new HashSet<long>(revitParameters.Select(x => Soap.Extensions.Elements.GetIdValue(x?.Id)));
            foreach (var parameterId in SystemFamilyParameterIds)
            {
                if (listedIds.Contains(parameterId) || !Enum.IsDefined(typeof(BuiltInParameter), parameterId))
                    continue;
                var hiddenParameter = elementType.get_Parameter((BuiltInParameter)parameterId);
                if (hiddenParameter != null)
                {
                    revitParameters.Add(hiddenParameter);
                    listedIds.Add(parameterId);
                }
            }
        }

        /// <summary>
        /// A system family type synced from the cloud keeps the project's own element references:
        /// each parameter that refers to another property is pointed at the project's property of
        /// the same name.
        /// </summary>
        public static void PopulateProjectParametersForSync(IList<GuardianParameter> parameterCollection, IPropertyItem projectPropertyItem,
            object documentEntityManager)
        {
            if (parameterCollection == null)
                return;
            var projectParameters = projectPropertyItem?.GuardianPropertyRepresentation?.ParameterCollection;
            foreach (var parameter in parameterCollection.Where(x => x?.ID != null))
            {
                var projectParameter = projectParameters?.FirstOrDefault(x => x?.ID == parameter.ID);
                if (projectParameter != null)
                {
                    parameter.DocumentWrapper = projectParameter.DocumentWrapper;
                    parameter.RevitDocument = projectParameter.RevitDocument;
                    parameter.SetPropertyName(projectParameter.PropertyName);
                }
                parameter.IsCloudPropertyParameter = false;
                parameter.SetAssociatedProperty(documentEntityManager);
            }
        }

        /// <summary>
        /// After a sync the counterpart's parameters take the primary's values, so both sides
        /// show the same parameters.
        /// </summary>
        public static void EnsureAndUpdateCounterPart(CloudProperty counterpartCloudProperty, IPropertyItem primaryPropertyItem)
        {
            var primaryParameters = primaryPropertyItem?.GuardianPropertyRepresentation?.ParameterCollection;
            if (counterpartCloudProperty?.ParameterCollection == null || primaryParameters == null)
                return;
            foreach (var counterpartParameter in counterpartCloudProperty.ParameterCollection.Where(x => x?.ID != null))
            {
                var primaryParameter = primaryParameters.FirstOrDefault(x => x?.ID == counterpartParameter.ID);
                if (primaryParameter == null)
                    continue;
                counterpartParameter.ParameterValue = primaryParameter.ParameterValue;
                counterpartParameter.SetAsStringParameter(primaryParameter.ValueAsString);
                counterpartParameter.SetAssociatedGuid(primaryParameter.AssociatedPropertyGuid);
                counterpartParameter.IsCounterPartDifferent = false;
            }
        }

        /// <summary>
        /// The control, drop-down source, associated property and display text of one parameter.
        /// </summary>
        private static void InitializeParameter(GuardianParameter parameter, object documentEntityManager)
        {
            GuardianAssignmentFactory.SetDropDrownControl(parameter);
            GuardianAssignmentFactory.SetTextBoxControl(parameter);
            GuardianAssignmentFactory.SetNumericUpDownControl(parameter, MaxLineWeight, MinLineWeight);
            GuardianAssignmentFactory.SetColorControl(parameter);
            GuardianAssignmentFactory.SetEllipsisButtonControl(parameter);
            GuardianAssignmentFactory.SetDoubleUnitControl(parameter);
            GuardianAssignmentFactory.SetCheckBoxControlAndStorageType(parameter);
            GuardianAssignmentFactory.SetSpecialButtonControl(parameter);
            GuardianAssignmentFactory.PopulateElementValues(parameter, documentEntityManager);
            GuardianAssignmentFactory.PopulateNonElementValues(parameter);
            GuardianAssignmentFactory.SetAsStringValue(parameter);
            parameter.SetAssociatedProperty(documentEntityManager);
        }
    }
}
