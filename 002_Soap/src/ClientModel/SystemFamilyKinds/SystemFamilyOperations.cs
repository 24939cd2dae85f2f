using Autodesk.Revit.DB;
using Soap.CloudProperties;
using Soap.CloudProperties.DynamicParameters;
using Soap.CloudProperties.Models;
using Soap.Extensions;
using Soap.GuardianDTOContract;
using Soap.GuardianPropertyContract;
using Soap.GuardianPropertyContract.Behaviors;
using Soap.Mapping.ClientModel.Factory;
using Soap.MessageDialogs;
using Soap.Models;
using IDropDownItem = Soap.Models.IDropDownItem;
using Soap.Models.Enums;
using Soap.NewDocLoader.DocumentLevel;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.Utils;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Soap.License;

namespace Soap.ClientModel.SystemFamilyKinds
{
    /// <summary>
    /// Holds no instance state: every member is static, and the only shared values are the
    /// parameter keys below, which all methods read through the SyncOptions and providers they are
    /// given.
    /// </summary>
    public class SystemFamilyOperations
    {
        #region Parameters
        /// <summary>
        /// Each key is read from GuardianParameterFactory on every access and is compared against
        /// GuardianParameter.ID throughout the class.
        /// </summary>
        static long LeaderType => GuardianParameterFactory.LeaderType.Key;
        static long ShoulderLength => GuardianParameterFactory.ShoulderLength.Key;
        static long LeaderTickMark => GuardianParameterFactory.LeaderTickMark.Key;
        static long ShowLeaderWhenTextMoves => GuardianParameterFactory.ShowLeaderWhenTextMoves.Key;
        static long EqualityWitnessDisplay => GuardianParameterFactory.EqualityWitnessDisplay.Key;
        static long EqualityTextLinear => GuardianParameterFactory.EqualityTextLinear.Key;
        static long EqualityFormula => GuardianParameterFactory.EqualityFormula.Key;
        static long DimensionString => GuardianParameterFactory.DimensionString.Key;
        static long TextLocation => GuardianParameterFactory.TextLocation.Key;
        #endregion

        /// <summary>
        /// Writes the user's new choice onto newParameterToBeUpdate according to its storage type.
        /// A null parameter is ignored, and Double and Special storage types are left exactly as
        /// they are. dropDownSelectedItem is interpreted per type: as an IDropDownItem for Integer
        /// and String, and as an ElementParameterWrapper for ElementId.
        /// </summary>
        public static void UpdateParameterValue(IPropertyItem originalPropertyItem, GuardianParameter newParameterToBeUpdate, object dropDownSelectedItem = null)
        {
            if (newParameterToBeUpdate != null)
            {
                // The as cast yields null when the selection is not an IDropDownItem, and in that
                // case the assignment factories below receive null.
                IDropDownItem propertyWithNameDDL = dropDownSelectedItem as IDropDownItem;
                switch (newParameterToBeUpdate.ParameterStorageTypeEnum)
                {
                    case ParameterStorageType.Double:
                        break;

                    case ParameterStorageType.Integer:
                    case ParameterStorageType.Boolean:
                        // Integer and Boolean share a case label, so this inner test separates
                        // them again.
                        if (newParameterToBeUpdate.ParameterStorageTypeEnum == ParameterStorageType.Boolean)
                        {
                            // A Boolean is stored as one of the adapter's Yes or No display
                            // strings, not as a flag.
                            if (newParameterToBeUpdate.BooleanValue.Value)
                            {
                                newParameterToBeUpdate.SetAsStringParameter(GuardianParameterAdapator.YesString);
                            }
                            else
                            {
                                newParameterToBeUpdate.SetAsStringParameter(GuardianParameterAdapator.NoString);
                            }
                        }
                        else
                        {
                            // Integer values are taken from the selected drop-down item by the
                            // assignment factory.
                            GuardianAssignmentFactory.SetIntegerParameters(newParameterToBeUpdate, propertyWithNameDDL);
                        }

                        break;

                    case ParameterStorageType.String:
                        GuardianAssignmentFactory.SetStringParameters(newParameterToBeUpdate, propertyWithNameDDL);
                        break;

                    case ParameterStorageType.ElementId:
                        // Stays null for cloud-side items, for selections that are not an
                        // ElementParameterWrapper, and whenever no counterpart is found below;
                        // SetAssociatedParameters is still called with that null.
                        var associatedElementUniversalId = default(string);
                        var selectedDropDownElement = dropDownSelectedItem as ElementParameterWrapper;
                        var associatedParameterType = newParameterToBeUpdate.AssociatedPropertyTypeEnum;
                        // Only project-side edits resolve a universal id, because only they carry
                        // Revit element ids that can be looked up in the document entity manager.
                        if (!originalPropertyItem.IsCloudProperty && selectedDropDownElement != null)
                        {
                            if (associatedParameterType == GuardianPropertyKinds.Centerline ||
                                associatedParameterType == GuardianPropertyKinds.RasterImage)
                            {
                                // Centerline and raster image selections are identified by element
                                // name rather than by a guid, and the "-1" ID selection yields
                                // null.
                                associatedElementUniversalId = selectedDropDownElement != null &&
                                                               selectedDropDownElement.ID != "-1"
                                    ? selectedDropDownElement.ElementName
                                    : null;
                            }
                            else if (associatedParameterType == GuardianPropertyKinds.Symbol)
                            {
                                // Symbol selections follow the same rule: the element name is used
                                // unless the ID is "-1".
                                associatedElementUniversalId = selectedDropDownElement != null &&
                                                               selectedDropDownElement.ID != "-1"
                                    ? selectedDropDownElement.ElementName
                                    : null;
                            }
                            else
                            {
                                // When ID is not numeric, elementId stays 0 and the lookup below
                                // can match only an item whose element id is 0.
                                var isInt = int.TryParse(selectedDropDownElement.ID, out int elementId);
                                // The cast throws InvalidCastException if the property item does
                                // not also implement IPropertyBaseItem.
                                var documentEntityManager = ((IPropertyBaseItem)originalPropertyItem).DocumentEntityManager;
                                IEnumerable<IPropertyItem> propertyItemCollection = null;
                                // The collection searched depends on the associated kind; any kind
                                // not listed leaves it null, so no guid is found and the id stays
                                // null.
                                if (associatedParameterType == GuardianPropertyKinds.SystemFamilyType_Arrowhead ||
                                    associatedParameterType == GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear)
                                {
                                    propertyItemCollection = documentEntityManager.SystemFamilies_InScope;
                                }
                                else if (associatedParameterType == GuardianPropertyKinds.LinePattern)
                                {
                                    propertyItemCollection = documentEntityManager.LinePatterns_InScope;
                                }
                                else if (associatedParameterType == GuardianPropertyKinds.FillPattern)
                                {
                                    propertyItemCollection = documentEntityManager.FillPatterns_InScope;
                                }

                                // The first in-scope item with the selected element id is used.
                                var propertyItem = propertyItemCollection?.Where(x => x.UPI.ElementIdWrapper.ElementIdInt == elementId).FirstOrDefault();
                                // A linked counterpart is preferred over one matched only by name;
                                // either way the result is that counterpart's CloudPropertyGuid,
                                // which may itself be null.
                                if (propertyItem?.CounterpartSyncableItem != null)
                                {
                                    associatedElementUniversalId =
                                                propertyItem?.CounterpartSyncableItem.GuardianPropertyRepresentation?.CloudPropertyGuid;
                                }
                                else if (propertyItem?.CounterpartWithSameName != null)
                                {
                                    associatedElementUniversalId =
                                                propertyItem?.CounterpartWithSameName.GuardianPropertyRepresentation?.CloudPropertyGuid;
                                }
                            }
                        }

                        // Always called for ElementId parameters, whichever branch above ran, so
                        // the selection is stored even when no cloud guid was resolved.
                        GuardianAssignmentFactory.SetAssociatedParameters(newParameterToBeUpdate, dropDownSelectedItem, associatedElementUniversalId);
                        break;

                    case ParameterStorageType.Special:
                        break;
                }
            }
        }

        // For showing and hiding parameters.
        public static void PopulateShowHideParametersOnLoad(GuardianParameter parameter, IEnumerable<GuardianParameter> guardianParameters)
        {
            // Only linear dimension types have load-time visibility rules; with no selected value
            // given, the dimension string type is read from guardianParameters.
            if (parameter.PropertyKind.Value == (long)GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear)
            {
                ShowHideLinearDimensionParameters(parameter, null, null, guardianParameters);
            }
        }

        public static void SetReadOnlyParametersOnLoad(GuardianParameter parameter)
        {
            // For spot coordinate types, ReferenceCategory is locked against editing when the
            // parameter is loaded.
            if (parameter.PropertyKind.Value == (long)GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Coordinates)
            {
                if (parameter.ID == GuardianParameterFactory.ReferenceCategory.Key)
                {
                    parameter.SetIsReadOnlyParameter(true);
                }
            }
        }

        /// <summary>
        /// Finds the parameter with parameterId, maps its LongValue to the matching drop-down item,
        /// and lets the grid type rules show or hide the other parameters. Nothing happens for
        /// other kinds or when the parameter has no drop-down items, and selectedDDL may be null if
        /// no item value matches.
        /// </summary>
        public static void ShowHideGuardianParameters(IEnumerable<GuardianParameter> parameters, GuardianPropertyKinds kind, int parameterId)
        {
            var parameter = parameters.Where(x => x.ID == parameterId).FirstOrDefault();
            if (parameter?.DropDownItems?.Any() == true)
            {
                var selectedDDL = parameter.DropDownItems.Where(x => x.ItemValue == parameter.LongValue).FirstOrDefault();
                if (kind == GuardianPropertyKinds.SystemFamilyType_Grid)
                {
                    GridTypeDetail.ShowHideParameterBasedOnSelection(selectedDDL, parameters, null);
                }
            }
        }

        /// <summary>
        /// Sets the visibility of ShoulderLength and TextLocation from the leader type: Arc hides
        /// them and Line shows them. Any other leader value, including an empty one, leaves
        /// visibility untouched and skips the dirty check. For example, if the LeaderType parameter
        /// in newParameters reads the Arc description, ShoulderLength becomes hidden.
        /// </summary>
        public static void ShowHideCommonDimensionParameters(GuardianParameter newParameter, object newSelectedValue = null, IEnumerable<GuardianParameter> originalParameters = null, IEnumerable<GuardianParameter> newParameters = null)
        {
            if (newParameter?.ID == ShoulderLength || newParameter?.ID == TextLocation)
            {
                if (newParameter != null)
                {
                    var newSelectedLeaderType = string.Empty;
                    // The leader type comes from the selected drop-down item's display text, from
                    // a plain string, or, when no value is passed, from the LeaderType parameter
                    // in newParameters. A value of any other type leaves it empty.
                    if (newSelectedValue != null && newSelectedValue is IDropDownItem)
                    {
                        newSelectedLeaderType = (newSelectedValue as IDropDownItem)?.DisplayValue;
                    }
                    else if (newSelectedValue is string selectedLeaderType)
                    {
                        newSelectedLeaderType = selectedLeaderType;
                    }
                    else if (newSelectedValue == null)
                    {
                        newSelectedLeaderType = newParameters?.Where(x => x.ID == LeaderType)?.FirstOrDefault()?.ValueAsString;
                    }

                    // Values are compared with the enum descriptions, so the text must match a
                    // description exactly, case included.
                    if (Equals(newSelectedLeaderType, DimensionLeaderType.Arc.GetDescription())
                    || Equals(newSelectedLeaderType, DimensionLeaderType.Line.GetDescription()))
                    {
                        if (Equals(newSelectedLeaderType, DimensionLeaderType.Arc.GetDescription()))
                        {
                            newParameter.SetControlVisibleParameter(false);
                        }
                        else if (Equals(newSelectedLeaderType, DimensionLeaderType.Line.GetDescription()))
                        {
                            newParameter.SetControlVisibleParameter(true);
                        }
                        // Update the Dirty Parameter Values
                        if (originalParameters != null && originalParameters.Any())
                        {
                            // Run after the visibility change, so the parameter's dirty state is
                            // recomputed against the original parameter set.
                            GuardianParameterAdapator.CheckAndUpdateDirtyParameter(newParameter, originalParameters);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decides visibility from the dimension string type. Ordinate hides the shoulder, text
        /// location, leader and equality groups. Baseline shows the leader group and hides the
        /// equality group, and Continuous shows both. In both of those cases ShoulderLength and
        /// TextLocation follow the leader type through ShowHideCommonDimensionParameters. Other
        /// dimension string values change nothing.
        /// </summary>
        public static void ShowHideLinearDimensionParameters(GuardianParameter newParameter, object newSelectedValue = null, IEnumerable<GuardianParameter> originalParameters = null, IEnumerable<GuardianParameter> newParameters = null)
        {
            // Three groups of parameter keys; a parameter outside all of them is ignored.
            var hideShowParameter = newParameter?.ID == ShoulderLength || newParameter?.ID == TextLocation;
            // newParameter must be non-null from here on, because these ID reads are not
            // null-conditional.
            var hideShowLeaderTypeParameter = newParameter.ID == LeaderType || newParameter.ID == LeaderTickMark || newParameter.ID == ShowLeaderWhenTextMoves;
            var hideShowEqualityTextParameter = newParameter.ID == EqualityTextLinear || newParameter.ID == EqualityFormula || newParameter.ID == EqualityWitnessDisplay;
            if (hideShowParameter || hideShowLeaderTypeParameter || hideShowEqualityTextParameter)
            {
                // Acts only on parameters that belong to linear dimension types.
                if (newParameter?.PropertyKind == GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear.GetHashCode())
                {
                    var newSelectedDimensionType = string.Empty;
                    // A drop-down item means the user has just changed the dimension string type.
                    // Otherwise the current DimensionString value in newParameters is used. Unlike
                    // ShowHideCommonDimensionParameters, a plain string value is not accepted
                    // here.
                    if (newSelectedValue != null && newSelectedValue is IDropDownItem)
                    {
                        newSelectedDimensionType = (newSelectedValue as IDropDownItem)?.DisplayValue;
                    }
                    else if (newParameters != null)
                    {
                        newSelectedDimensionType = newParameters?.Where(x => x.ID == DimensionString)?.FirstOrDefault()?.ValueAsString;
                    }

                    if (string.Equals(newSelectedDimensionType, DimensionStringType.Continuous.GetDescription()) ||
                    string.Equals(newSelectedDimensionType, DimensionStringType.Baseline.GetDescription()) ||
                    string.Equals(newSelectedDimensionType, DimensionStringType.Ordinate.GetDescription()))
                    {
                        if (string.Equals(newSelectedDimensionType, DimensionStringType.Continuous.GetDescription()))
                        {
                            if (hideShowParameter)
                            {
                                // For Continuous, passing a null selected value makes the common
                                // method read LeaderType from newParameters.
                                ShowHideCommonDimensionParameters(newParameter, null, null, newParameters);
                            }
                            else
                            {
                                newParameter.SetControlVisibleParameter(true);
                            }
                        }
                        else if (string.Equals(newSelectedDimensionType, DimensionStringType.Baseline.GetDescription()))
                        {
                            if (hideShowLeaderTypeParameter)
                            {
                                newParameter.SetControlVisibleParameter(true);
                            }
                            else if (hideShowEqualityTextParameter)
                            {
                                newParameter.SetControlVisibleParameter(false);
                            }
                            else if (hideShowParameter)
                            {
                                // For Baseline, the current leader type is read here and passed in
                                // as a string, so the common method takes its string branch.
                                var newSelectedLeaderType = newParameters?.Where(x => x.ID == LeaderType)?.FirstOrDefault()?.ValueAsString;
                                if (newParameters != null)
                                {
                                    ShowHideCommonDimensionParameters(newParameter, newSelectedLeaderType, null, null);
                                }
                            }
                        }
                        else if (string.Equals(newSelectedDimensionType, DimensionStringType.Ordinate.GetDescription()))
                        {
                            // Ordinate hides every parameter in the three groups.
                            newParameter.SetControlVisibleParameter(false);
                        }

                        // ParameterVisible mirrors ControlVisible after every branch, including
                        // shoulder and text location parameters whose ControlVisible the leader
                        // type left unchanged.
                        newParameter.ParameterVisible = newParameter.ControlVisible;
                        // Update the Dirty Parameter Values
                        if (originalParameters != null && originalParameters.Any())
                        {
                            GuardianParameterAdapator.CheckAndUpdateDirtyParameter(newParameter, originalParameters);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the dirty list holds a LeaderType change of any value, or a
        /// DimensionString set to Continuous, because &amp;&amp; binds tighter than ||. For
        /// example, a dirty DimensionString of Baseline alone gives false, and a null list gives
        /// false.
        /// </summary>
        public static bool EnsureShowHideDimensionParameters(List<GuardianParameter> dirtyParameters)
        {
            return dirtyParameters?.Any(x => x.ID == LeaderType || x.ID == DimensionString && Equals(x.ValueAsString, DimensionStringType.Continuous.GetDescription())) == true;
        }

        /// <summary>
        /// Prepares EqualityFormula, which is handled only for the LinearDimensionStyle family, as
        /// a hidden, editable string project parameter that is not dirty and has GroupType -1.
        /// Returns true only in that case, and false for every other parameter or family.
        /// </summary>
        public static bool CreateParameterWhichNotExistsInRevit(GuardianParameter newParameter, string familyName)
        {
            var createParameter = false;
            if (newParameter != null && Equals(familyName, Resources.LinearDimensionStyle))
            {
                if (newParameter.ID == EqualityFormula)
                {
                    newParameter.GroupType = -1;
                    newParameter.ParameterStorageType = (int)ParameterStorageType.String;
                    newParameter.SetControlVisibleParameter(false);
                    newParameter.SetIsDirtyParameter(false);
                    newParameter.SetIsReadOnlyParameter(false);
                    newParameter.ParameterVisible = false;
                    newParameter.ShowProjectParameter = true;
                    createParameter = true;
                }
            }
            return createParameter;
        }

        /// <summary>
        /// Makes sure each associated property referenced by mainCloudProperty exists on the
        /// receiving side before the main property is synced. Returns false as soon as one
        /// associated property cannot be uploaded or created. It returns true otherwise, including
        /// all the no-op cases: null inputs, identical primary and sync sides, no qualifying
        /// associated parameters, or neither TakePrimary nor TakeSecondary.
        /// </summary>
        public static bool EnsureAndCreateNewAssociatedPropertyIfNotExists(ISyncDataProvider syncDataProvider, CloudProperty mainCloudProperty, bool isCloudProperty = false)
        {
            var syncOptions = syncDataProvider?.SyncOptions;
            // When 'ArePrimaryAndToSyncIdentical', don't want to create new Associated Properties.
            if (mainCloudProperty != null && syncOptions != null)
            {
                if (!syncOptions.ArePrimaryAndToSyncIdentical)
                {

                    // Centerline, Symbol and RasterImage are left out because they are resolved by
                    // name in UpdateNonSyncableAssociatedPropertyParameters rather than created
                    // here.
                    var associatedParameters = mainCloudProperty.GetAssociatedPropertiesParameters()?.Where(
                    x => x.AssociatedPropertyTypeEnum != GuardianPropertyKinds.Centerline &&
                    x.AssociatedPropertyTypeEnum != GuardianPropertyKinds.Symbol &&
                    x.AssociatedPropertyTypeEnum != GuardianPropertyKinds.RasterImage);

                    if (mainCloudProperty.ContainsAssociatedPropertyInParameters && associatedParameters?.Any() == true)
                    {
                        // Four predicates cover the two sync directions times the two sides. Each
                        // one selects parameters whose identifier on the source side is set while
                        // the identifier on the other side is missing.
                        Func<GuardianParameter, bool> parameterFunc = null;
                        if (syncDataProvider.SyncOptions.TakePrimary)
                        {
                            if (!isCloudProperty)
                            {
                                parameterFunc = x =>
                                {
                                    // Project side taking primary: a real element id is present
                                    // but the guid is not a Guid and not one of the None, Solid or
                                    // Default placeholders. For example, id 512 with a valid Guid
                                    // string is already linked and gives false.
                                    if (x.AssociatedElementId.HasValue && (x.AssociatedElementId.Value != int.Parse("-1")
                                    && x.AssociatedElementId.Value != int.Parse("-2")
                                    && x.AssociatedElementId.Value != int.Parse("-3000010")
                                    && x.AssociatedPropertyGuid != GuardianParameterAdapator.NoneString
                                    && x.AssociatedPropertyGuid != GuardianParameterAdapator.SolidString
                                    && x.AssociatedPropertyGuid != Resources.Default
                                    && !Guid.TryParse(x.AssociatedPropertyGuid, out Guid g)))
                                    {
                                        return true;
                                    }

                                    // Ordinate parameters keep their links in
                                    // PropertyAssociations; there, only the -1 id is excluded, and
                                    // one unlinked association is enough.
                                    if (x.SpecialParameterType == SpecialParameterType.Ordinates)
                                    {
                                        return x.OrdinateDimensionSettingDetails?.PropertyAssociations?.Any(a => a.AssociatedElementId.HasValue && (a.AssociatedElementId.Value != int.Parse("-1")
                                                && !Guid.TryParse(a.AssociatedPropertyGuid, out Guid g))) == true;
                                    }

                                    return false;
                                };
                            }
                            else
                            {
                                parameterFunc = x =>
                                {
                                    // Parameter.AssociatedPropertyGuid - can be Guid or None or Solid. This is not mandatory that always should be valid Guid. But AssociatedElementId always as valid positive Integer.
                                    // Instance and Type Parameter can have negative AssociatedElementIds.
                                    // AssociatedElementId can be denoted invalid, except for negative for Centerline(-2), Symbol(-3000010) and RasterImage(-1) type
                                    if (Guid.TryParse(x.AssociatedPropertyGuid, out Guid g) && !x.AssociatedElementId.HasValue)
                                    {
                                        return true;
                                    }

                                    if (x.SpecialParameterType == SpecialParameterType.Ordinates)
                                    {
                                        return x.OrdinateDimensionSettingDetails?.PropertyAssociations?.Any(a => Guid.TryParse(a.AssociatedPropertyGuid, out Guid g) && !a.AssociatedElementId.HasValue) == true;
                                    }

                                    return false;
                                };
                            }
                        }
                        else if (syncDataProvider.SyncOptions.TakeSecondary)
                        {
                            if (!isCloudProperty)
                            {
                                parameterFunc = x =>
                                {
                                    // Parameter.AssociatedPropertyGuid - can be Guid or None or Solid. This is not mandatory that always should be valid Guid. But AssociatedElementId always as valid positive Integer.
                                    // Instance and Type Parameter can have negative AssociatedElementIds.
                                    // AssociatedElementId can't be negative in this case as Takesecondary means, we are going to create associated property in revit
                                    if (Guid.TryParse(x.AssociatedPropertyGuid, out Guid g) && !x.AssociatedElementId.HasValue)
                                    {
                                        return true;
                                    }

                                    if (x.SpecialParameterType == SpecialParameterType.Ordinates)
                                    {
                                        return x.OrdinateDimensionSettingDetails?.PropertyAssociations?.Any(a => Guid.TryParse(a.AssociatedPropertyGuid, out Guid g) && !a.AssociatedElementId.HasValue) == true;
                                    }

                                    return false;
                                };
                            }
                            else
                            {
                                parameterFunc = x =>
                                {
                                    // Cloud side taking secondary: any element id of zero or below
                                    // is skipped, rather than a fixed list of excluded ids.
                                    if (x.AssociatedElementId.HasValue && (x.AssociatedElementId.Value > 0 &&
                                    x.AssociatedPropertyGuid != GuardianParameterAdapator.NoneString
                                    && x.AssociatedPropertyGuid != GuardianParameterAdapator.SolidString
                                    && x.AssociatedPropertyGuid != Resources.Default
                                    && !Guid.TryParse(x.AssociatedPropertyGuid, out Guid g)))
                                    {
                                        return true;
                                    }

                                    if (x.SpecialParameterType == SpecialParameterType.Ordinates)
                                    {
                                        return x.OrdinateDimensionSettingDetails?.PropertyAssociations?.Any(a => a.AssociatedElementId.HasValue && (a.AssociatedElementId.Value > 0 &&
                                                    !Guid.TryParse(a.AssociatedPropertyGuid, out Guid g))) == true;
                                    }

                                    return false;
                                };
                            }
                        }

                        // parameterFunc is null only when neither TakePrimary nor TakeSecondary is
                        // set.
                        if (parameterFunc != null)
                        {
                            // The Where is lazy, so Any() and the foreach below each run the
                            // predicate over the parameters.
                            var notExistsProperties = associatedParameters.Where(parameterFunc);
                            if (notExistsProperties != null && notExistsProperties.Any())
                            {
                                var allPropertyItems = default(IEnumerable<IPropertyItem>);
                                var primaryUnique = default(string);
                                var guardianDisplayUnitSystem = default(int?);
                                // Candidate items come from the provider's own document entity
                                // manager when taking primary, and from CounterpartDEM when taking
                                // secondary. Union drops duplicate references.
                                if (syncDataProvider.SyncOptions.TakePrimary)
                                {
                                    if (!isCloudProperty)
                                    {
                                        // When not cloud-side, the provider must be a
                                        // ProjectToCloudSyncDataProvider, or this cast throws
                                        // InvalidCastException.
                                        var projectyDataProvider = (ProjectToCloudSyncDataProvider)syncDataProvider;
                                        allPropertyItems = projectyDataProvider.ProjectDEM.SystemFamilies_All
                                            .Union(projectyDataProvider.ProjectDEM.LinePatterns_All)
                                            .Union(projectyDataProvider.ProjectDEM.FillPatterns_All)
                                            .Union(projectyDataProvider.ProjectDEM.ProjectParameter_All)
                                            .Union(projectyDataProvider.ProjectDEM.SharedParameter_All);
                                    }
                                    else
                                    {
                                        // The cloud side in turn needs a
                                        // CloudToProjectSyncDataProvider.
                                        var cloudDataProvider = (CloudToProjectSyncDataProvider)syncDataProvider;
                                        allPropertyItems = cloudDataProvider.CloudDEM.SystemFamilies_All
                                            .Union(cloudDataProvider.CloudDEM.LinePatterns_All)
                                            .Union(cloudDataProvider.CloudDEM.FillPatterns_All)
                                            .Union(cloudDataProvider.CloudDEM.ProjectParameter_All)
                                            .Union(cloudDataProvider.CloudDEM.SharedParameter_All);
                                    }
                                }
                                else if (syncDataProvider.SyncOptions.TakeSecondary)
                                {
                                    allPropertyItems = syncDataProvider.CounterpartDEM.SystemFamilies_All
                                            .Union(syncDataProvider.CounterpartDEM.LinePatterns_All)
                                            .Union(syncDataProvider.CounterpartDEM.FillPatterns_All)
                                            .Union(syncDataProvider.CounterpartDEM.ProjectParameter_All)
                                            .Union(syncDataProvider.CounterpartDEM.SharedParameter_All);
                                }

                                primaryUnique = null;
                                guardianDisplayUnitSystem = null;
                                // A unit is carried over only from system family properties. The
                                // display unit system is cast to PropertyUnit and named, and a
                                // null value becomes an empty string, which
                                // SetAssociatedCloudPropertyUnit ignores.
                                if (mainCloudProperty.PropertyType == (int)PropertyType.SystemFamily)
                                {
                                    guardianDisplayUnitSystem = mainCloudProperty.GuardianDisplayUnitSystem;
                                    primaryUnique = ((PropertyUnit?)guardianDisplayUnitSystem)?.ToString() ?? string.Empty;
                                }

                                // Stops at the first failure; associated properties already
                                // handled in earlier iterations stay uploaded or created.
                                foreach (var parameter in notExistsProperties)
                                {
                                    if (!UploadOrDownloadAssociatedProperties(parameter, primaryUnique, guardianDisplayUnitSystem, allPropertyItems, syncDataProvider, isCloudProperty))
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Finds the source item behind one associated parameter and makes it exist on the other
        /// side. If no unlinked item matches, or the item turns out to be linked after population,
        /// it returns true without doing anything. Otherwise it either uploads the item to the
        /// cloud or creates the element in the Revit document, then rewires the parameter. It
        /// returns false only when the upload or creation fails.
        /// </summary>
        static bool UploadOrDownloadAssociatedProperties(GuardianParameter parameter, string unitName, int? guardianDisplayUnitSystem,
            IEnumerable<IPropertyItem> allPropertyItems, ISyncDataProvider syncDataProvider, bool isCloudProperty)
        {
            Func<IPropertyItem, bool> propertyItemFunc = null;
            // True when data flows from the project to the cloud: taking primary on the project
            // side, or taking secondary on the cloud side.
            var takePrimaryToCloud = false;
            if (syncDataProvider.SyncOptions.TakePrimary)
            {
                if (!isCloudProperty)
                {
                    takePrimaryToCloud = true;

                    // Project-side items are matched by element or category id against
                    // AssociatedElementId, or for ordinates against OriginTickMarkId. Only items
                    // with neither counterpart qualify.
                    propertyItemFunc = x =>
                    {
                        var parameterId = x.GetElementOrCategoryId().GetIdValue();
                        if (parameterId == parameter.AssociatedElementId || (parameter.SpecialParameterType == SpecialParameterType.Ordinates && x.UPI.ElementIdWrapper.ElementIdInt == parameter.OrdinateDimensionSettingDetails?.OriginTickMarkId))
                        {
                            return x.CounterpartSyncableItem == null && x.CounterpartWithSameName == null;
                        }
                        return false;
                    };
                }
                else
                {
                    takePrimaryToCloud = false;
                    // Cloud-side items are matched by their cloud property unique id against
                    // AssociatedPropertyGuid, or for ordinates against OriginTickMarkGuid.
                    propertyItemFunc = x =>
                    {
                        if (x.GetCloudPropertyUniqueId() == parameter.AssociatedPropertyGuid || (parameter.SpecialParameterType == SpecialParameterType.Ordinates && x.GetCloudPropertyUniqueId() == parameter.OrdinateDimensionSettingDetails?.OriginTickMarkGuid))
                        {
                            return x.CounterpartSyncableItem == null && x.CounterpartWithSameName == null;
                        }
                        return false;
                    };
                }
            }
            else if (syncDataProvider.SyncOptions.TakeSecondary)
            {
                if (!isCloudProperty)
                {
                    takePrimaryToCloud = false;
                    propertyItemFunc = x =>
                    {
                        if (x.GetCloudPropertyUniqueId() == parameter.AssociatedPropertyGuid || (parameter.SpecialParameterType == SpecialParameterType.Ordinates && x.GetCloudPropertyUniqueId() == parameter.OrdinateDimensionSettingDetails?.OriginTickMarkGuid))
                        {
                            return x.CounterpartSyncableItem == null && x.CounterpartWithSameName == null;
                        }
                        return false;
                    };
                }
                else
                {
                    takePrimaryToCloud = true;

                    propertyItemFunc = x =>
                    {
                        var parameterId = x.GetElementOrCategoryId().GetIdValue();
                        // Same id matching as the TakePrimary project case, but here the ordinate
                        // origin is compared through GetElementOrCategoryId.
                        if (parameterId == parameter.AssociatedElementId ||
                        (parameter.SpecialParameterType == SpecialParameterType.Ordinates && x.GetElementOrCategoryId().GetIdValue() == parameter.OrdinateDimensionSettingDetails?.OriginTickMarkId))
                        {
                            return x.CounterpartSyncableItem == null && x.CounterpartWithSameName == null;
                        }
                        return false;
                    };
                }
            }

            // Only the first matching item in the union is handled.
            var propertyItem = allPropertyItems.FirstOrDefault(propertyItemFunc);
            if (propertyItem != null)
            {
                // Sync data is populated on demand. For taking secondary on the project side, the
                // item's own context provider is used instead of the one passed in.
                if (!propertyItem.IsSyncablePopulated)
                {
                    if (syncDataProvider.SyncOptions.TakeSecondary && !isCloudProperty)
                    {
                        propertyItem.Context.GuardianPropertyManager.SyncDataProvider?.PopulateSyncItem(propertyItem);
                    }
                    else
                    {
                        syncDataProvider?.PopulateSyncItem(propertyItem);
                    }
                }

                // Checked again because populating the sync data can attach a counterpart that was
                // not known when the item was matched.
                if (propertyItem.CounterpartSyncableItem != null || propertyItem.CounterpartWithSameName != null)
                {
                    // This should not come here, it will aborted in exit at the beginning for loop of this method
                    return true;
                }
                else
                {
                    object dataObjectToPersistOrAdd = null;
                    // The flag lives on the shared SyncOptions and is not reset here, so it stays
                    // set for the rest of the sync.
                    if (!syncDataProvider.SyncOptions.AssignSyncToNewAssociatedProperty)
                    {
                        syncDataProvider.SyncOptions.AssignSyncToNewAssociatedProperty = true;
                    }

                    var isSuccess = default(bool);
                    var associatedCloudProperty = propertyItem?.GuardianPropertyRepresentation;
                    if (takePrimaryToCloud)
                    {
                        // Identity is assigned only to properties that have no cloud guid yet.
                        // Shared parameters reuse their definition guid and every other type gets
                        // a new random Guid. Then the license company, user, timestamps and unit
                        // are stamped.
                        if (string.IsNullOrWhiteSpace(associatedCloudProperty.CloudPropertyGuid))
                        {
                            var companyLicenseInfo = SoapApplication.LicenseInfo;
                            if (associatedCloudProperty.PropertyType == (int)(PropertyType.SharedParameter))
                            {
                                associatedCloudProperty.CloudPropertyGuid = associatedCloudProperty.ParameterDetails.GuardianParameterDefinition.GuardianParameterGuid;
                            }
                            else
                            {
                                associatedCloudProperty.CloudPropertyGuid = Guid.NewGuid().ToString();
                            }

                            associatedCloudProperty.CompanyLicenseGuid = companyLicenseInfo?.CompanyId;
                            // The chained assignment writes the user name into both ModifedBy and
                            // CreatedBy; the createdBy local holds the same value.
                            var createdBy = associatedCloudProperty.PropertyBasicInfo.ModifedBy = associatedCloudProperty.PropertyBasicInfo.CreatedBy = companyLicenseInfo?.UserName;
                            associatedCloudProperty.PropertyBasicInfo.CreatedDateUtc = associatedCloudProperty.PropertyBasicInfo.ModifiedDateUtc = DateTime.UtcNow;
                            SetAssociatedCloudPropertyUnit(associatedCloudProperty, unitName, guardianDisplayUnitSystem);
                        }

                        // Blocks on the asynchronous upload. ConfigureAwait(false) lets the
                        // continuation run without the calling synchronization context, so
                        // GetResult does not wait on a context that this thread is holding.
                        isSuccess = CloudPropertySyncBehavior.UploadPropertyToCloudAsync(propertyItem)
                                .ConfigureAwait(false).GetAwaiter().GetResult();

                        dataObjectToPersistOrAdd = associatedCloudProperty;
                        // For element types that are system families, the uploaded cloud
                        // property's name, content and guid are written back into the Revit type.
                        if (propertyItem.GetRevitElementOrCategory(syncDataProvider.RevitDocument) is ElementType systemFamily && propertyItem.PropertyType == PropertyType.SystemFamily)
                        {
                            var clearCacheFlagTuple = new Tuple<CloudProperty, string>(associatedCloudProperty, null);
                            SystemFamilyTypeHelper.UpdateSystemFamilyInProject(syncDataProvider.RevitDocument, systemFamily, clearCacheFlagTuple, setName: true, setContent: true, setGuid: true);
                        }
                    }
                    else
                    {
                        // Though there is no shared parameter or fill pattern or line pattern, still we should check it
                        EnsureAndCreateNewAssociatedPropertyIfNotExists(syncDataProvider, associatedCloudProperty, isCloudProperty);

                        // The recursive call above runs before creation, so this property's own
                        // associated properties exist first; its return value is ignored.
                        Element createdDataObject = null;
                        if (propertyItem.PropertyType.HasValue)
                        {
                            // A property type with no case below, or no property type at all,
                            // leaves createdDataObject null, and the method then returns false.
                            switch (propertyItem.PropertyType.Value)
                            {
                                case PropertyType.SystemFamily:
                                    createdDataObject = SystemFamilyTypeHelper.CreateNewSystemFamily(syncDataProvider.RevitDocument, associatedCloudProperty, false);
                                    break;

                                case PropertyType.LinePattern:
                                    createdDataObject = LinePatternHelper.CreateNewLinePattern(syncDataProvider.RevitDocument, associatedCloudProperty);
                                    break;

                                case PropertyType.FillPattern:
                                    // In a family document, a model-target fill pattern is allowed
                                    // only when the owner family's category is a model category.
                                    // Otherwise the message is shown and the break leaves the
                                    // switch with nothing created.
                                    if (syncDataProvider.RevitDocument?.IsFamilyDocument == true)
                                    {
                                        if (associatedCloudProperty.FillPatternDetails?.FillPatternType == (int)FillPatternTarget.Model)
                                        {
                                            if (syncDataProvider.RevitDocument?.OwnerFamily?.FamilyCategory?.CategoryType != CategoryType.Model)
                                            {
                                                // Not allowed to Create or Use Fill Patterns with Target as 'Model' in '{[fileName] : [familyPath]}'
                                                ShowCannotDownloadModelfillPatternToFamilyMessage();
                                                break;
                                            }
                                        }
                                    }
                                    // An existing fill pattern with the same name and target is
                                    // reused before a new one is created.
                                    if (associatedCloudProperty.FillPatternDetails != null)
                                    {
                                        createdDataObject = FillPatternElement.GetFillPatternElementByName(syncDataProvider.RevitDocument, (FillPatternTarget)associatedCloudProperty.FillPatternDetails.FillPatternType.Value, associatedCloudProperty.PropertyBasicInfo.PropertyName);
                                    }

                                    if (createdDataObject == null)
                                    {
                                        createdDataObject = FillPatternHelper.CreateNewFillPattern(syncDataProvider.RevitDocument, associatedCloudProperty);
                                    }

                                    break;

                                case PropertyType.SharedParameter:
                                    // A shared parameter is created only when its name is not
                                    // already used; an existing name leaves the result null and
                                    // counts as a failure.
                                    if (!ParameterAdapter.IsSharedParameterNameExists(syncDataProvider, associatedCloudProperty?.PropertyBasicInfo?.PropertyName))
                                    {
                                        createdDataObject = ParameterAdapter.Create(syncDataProvider.RevitDocument, associatedCloudProperty);
                                    }

                                    break;
                            }
                        }

                        // On this branch, success means an element now exists in the Revit
                        // document.
                        isSuccess = createdDataObject != null;
                        dataObjectToPersistOrAdd = createdDataObject;
                    }

                    if (isSuccess)
                    {
                        // Only a successful upload or creation is written back into the parameter;
                        // a failure returns false and stops the caller's loop.
                        UpdateAndSyncAssociatedPropertyInGuardianParameter(parameter, dataObjectToPersistOrAdd, syncDataProvider, propertyItem);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public static void ShowCannotDownloadModelfillPatternToFamilyMessage()
        {
            MessageDialog.ShowOKDialog(Resources.Sync_CannotDownloadModelfillPatternToFamily, MessageDialogStyle.Information);
        }

        /// <summary>
        /// Update and Sync the Associated property to Cloud, if affordable
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="dataObject">Either element or cmdCloudProperty</param>
        static void UpdateAndSyncAssociatedPropertyInGuardianParameter(GuardianParameter parameter, object dataObject, ISyncDataProvider syncDataProvider, IPropertyItem cloudOrProjectPropertyItem = null)
        {
            // Points the parameter at the newly uploaded or created property, registers that item
            // with the document loader on the other side, and refreshes the parameter's displayed
            // value. Null arguments make it a no-op. cloudOrProjectPropertyItem must be non-null
            // when LinkProperties is set.
            if (parameter != null && dataObject != null)
            {
                // Marks the parameter once; the flag is never cleared here.
                if (!parameter.IsNewAssociatedPropertyAddedFromSync)
                {
                    parameter.IsNewAssociatedPropertyAddedFromSync = true;
                }

                var id = string.Empty;
                var dataObjectToPersistOrAdd = default(IPropertyItem);
                // A CloudProperty arrives from an upload and is linked by guid. An Element arrives
                // from creation and is linked by element id. Any other type leaves id empty and
                // the links unchanged.
                if (dataObject is CloudProperty cloudProperty)
                {
                    id = cloudProperty.CloudPropertyGuid;
                    if (parameter.SpecialParameterType == SpecialParameterType.Ordinates)
                    {
                        var associations = parameter.OrdinateDimensionSettingDetails?.PropertyAssociations;
                        if (associations?.Any() == true)
                        {
                            foreach (var propertyAssociation in associations)
                            {
                                // For ordinate parameters every association is pointed at the same
                                // cloud property.
                                propertyAssociation.SetAssociatedProperty(cloudProperty, cloudProperty.CloudPropertyGuid);
                            }
                        }
                    }
                    else
                    {
                        parameter.SetAssociatedGuid(cloudProperty.CloudPropertyGuid);
                    }
                }
                else if (dataObject is Element element)
                {
                    id = Convert.ToString(element.Id.GetIdValue());
                    if (parameter.SpecialParameterType == SpecialParameterType.Ordinates)
                    {
                        var associations = parameter.OrdinateDimensionSettingDetails?.PropertyAssociations;
                        if (associations?.Any() == true)
                        {
                            foreach (var propertyAssociation in associations)
                            {
                                // Each association gets the new element id, and the origin tick
                                // mark is set to that same id on every iteration.
                                propertyAssociation.SetAssociatedElementId(element.Id.GetIdValue());
                                parameter.OrdinateDimensionSettingDetails.OriginTickMarkId = element.Id.GetIdValue();
                            }
                        }
                    }
                    else
                    {
                        parameter.AssociatedElementId = element.Id.GetIdValue();
                    }
                }

                // When taking primary, the source item already sits in the primary loader, so the
                // created object is queued for the secondary document and the source item itself
                // is populated. Otherwise the object is added to the primary loader, and if that
                // returns null the existing item is looked up instead.
                if (syncDataProvider.SyncOptions.TakePrimary)
                {
                    syncDataProvider.AddToSecondaryDocUponSuccess(dataObject);
                    dataObjectToPersistOrAdd = cloudOrProjectPropertyItem;
                }
                else
                {
                    dataObjectToPersistOrAdd = syncDataProvider.AddToPrimaryDocLoader(dataObject);
                    if (dataObjectToPersistOrAdd == null)
                    {
                        dataObjectToPersistOrAdd = syncDataProvider.GetItemFromPrimaryDocLoader(dataObject);
                    }
                }

                if (dataObjectToPersistOrAdd != null)
                {
                    if (syncDataProvider.SyncOptions.LinkProperties)
                    {
                        // Linking stores the source item's cloud guid as the new item's sync
                        // cookie.
                        dataObjectToPersistOrAdd.SyncCookieGuid = cloudOrProjectPropertyItem.GuardianPropertyRepresentation.CloudPropertyGuid;
                    }

                    syncDataProvider.PopulateSyncItems(new List<IPropertyItem> { dataObjectToPersistOrAdd }, true);

                    // The parameter shows the property name. Fill patterns use a name built by
                    // InitializeParameterFactory that depends on whether the family is an
                    // annotation family and on the parameter id.
                    var parameterValue = dataObjectToPersistOrAdd.GuardianPropertyRepresentation.PropertyBasicInfo.PropertyName;
                    if (dataObjectToPersistOrAdd.PropertyType == PropertyType.FillPattern)
                    {
                        parameterValue = InitializeParameterFactory.GetFillPatternPropertyName(dataObjectToPersistOrAdd.GuardianPropertyRepresentation, parameter.IsAnnotationFamily, parameter.ID);
                    }

                    var parameterValueWrapper = new ElementParameterWrapper
                    {
                        ID = id,
                        ElementName = parameterValue,
                    };
                    // For the multi-rebar dimension style parameter the name is prefixed with the
                    // LinearDimensionStyle label and " : ". UpdateCounterProperties strips the
                    // same prefix when matching by name.
                    if (parameter.PropertyKindEnum == GuardianPropertyKinds.SystemFamilyType_MultiRebarAnnnotations
                        && parameter.ID == GuardianParameterFactory.DimensionStyle.Key)
                    {
                        parameterValueWrapper.ElementName = Resources.LinearDimensionStyle + " : " + parameterValueWrapper.ElementName;
                    }

                    parameter.SetAsStringParameter(parameterValueWrapper.ElementName);

                    // The new option is added to the parameter's choices only when that list
                    // already exists.
                    if (parameter.AssociatedProperties != null)
                    {
                        parameter.AssociatedProperties.Add(parameterValueWrapper);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the main property's unit onto a newly uploaded associated property. A blank unit
        /// name changes nothing. System family types receive the numeric display unit system, while
        /// line and fill patterns receive the unit name. Only the first present details object is
        /// updated, in that order.
        /// </summary>
        static void SetAssociatedCloudPropertyUnit(CloudProperty associatedCloudProperty, string newUnit, int? guardianDisplayUnitSystem)
        {
            //Set property extra info
            if (associatedCloudProperty != null && !string.IsNullOrWhiteSpace(newUnit))
            {
                if (associatedCloudProperty.SystemFamilyTypeDetails != null)
                {
                    associatedCloudProperty.GuardianDisplayUnitSystem = guardianDisplayUnitSystem;
                }
                else
                {
                    if (associatedCloudProperty.LinePatternDetails != null)
                    {
                        associatedCloudProperty.LinePatternDetails.Unit = newUnit;
                    }
                    else
                    {
                        if (associatedCloudProperty.FillPatternDetails != null)
                        {
                            associatedCloudProperty.FillPatternDetails.Unit = newUnit;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Ensure Parameters are loaded in GuardianparameterNode using this method
        /// </summary>
        /// <param name="propertyDetails"></param>
        /// <param name="guardianParameters"></param>
        public static void EnsureParameterDetailsLoad(SystemFamilyTypePropertyDetails propertyDetails, IList<GuardianParameter> guardianParameters)
        {
            if (propertyDetails != null)
            {
                object systemFamilyType = null;
                switch (propertyDetails.GuardianPropertyKind)
                {
                    case GuardianPropertyKinds.SystemFamilyType_DimensionType_Angular:
                        propertyDetails?.AngularDimensionType?.HandleParameterAction(guardianParameters);
                        break;
                    case GuardianPropertyKinds.SystemFamilyType_DimensionType_Diameter:
                        propertyDetails?.DiameterDimensionType?.HandleParameterAction(guardianParameters);
                        break;
                    case GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear:
                        propertyDetails?.LinearDimensionType?.HandleParameterAction(guardianParameters);
                        break;
                    case GuardianPropertyKinds.SystemFamilyType_DimensionType_Radial:
                        propertyDetails?.RadialDimensionType?.HandleParameterAction(guardianParameters);
                        break;
                    case GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Coordinates:
                        systemFamilyType = propertyDetails?.SpotCoordinatesType;
                        break;
                    case GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Elevations:
                        systemFamilyType = propertyDetails?.SpotElevationsType;
                        break;
                    case GuardianPropertyKinds.SystemFamilyType_Viewport:
                        ViewportTypeDetail.HandleParameterAction(guardianParameters);
                        break;
                }

                if (systemFamilyType != null)
                {
                    // Spot types that do not derive from SpotDimensionTypeBase are skipped.
                    if (systemFamilyType is SpotDimensionTypeBase spotTypeMapper)
                    {
                        spotTypeMapper?.HandleParameterAction(guardianParameters, GuardianParameterFactory.SpotTextLocation.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Collects the items that associated parameters can point to: arrowhead and linear
        /// dimension system family types plus all line patterns, fill patterns, project parameters
        /// and shared parameters. Returns null when the manager or its system family list is null.
        /// The other four collections must be non-null, because Enumerable.Union throws
        /// ArgumentNullException on a null argument.
        /// </summary>
        public static IEnumerable<IPropertyItem> GetCounterpartProperties(DocumentEntityManagerBase demBase)
        {
            var systemFamilyTypes = demBase?.SystemFamilies_All?.Where(x =>
                RevitUtils.GetGuardianPropertyKindEnum(x?.UniversalPropertyInfo?.ParentName) == GuardianPropertyKinds.SystemFamilyType_Arrowhead ||
                RevitUtils.GetGuardianPropertyKindEnum(x?.UniversalPropertyInfo?.ParentName) == GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear
            );

            if (systemFamilyTypes == null)
            {
                return null;
            }
            return systemFamilyTypes
                .Union(demBase?.LinePatterns_All)
                .Union(demBase?.FillPatterns_All)
                .Union(demBase?.ProjectParameter_All)
                .Union(demBase?.SharedParameter_All);
        }

        /// <summary>
        /// Makes sure each item's cloud representation is built before its details are read; the
        /// list must not be null.
        /// </summary>
        public static void UpdateSystemFamilyDetails(IEnumerable<IPropertyItem> allSystemFamilyTypeList)
        {
            foreach (var systemFamilyPropertyItem in allSystemFamilyTypeList)
            {
                systemFamilyPropertyItem.EnsureGuardianPropertyRepresentationInitialized();
            }
        }

        /// <summary>
        /// Update the Parameter Associated Property with the Cloud Property Guid of the property with Same Name
        /// </summary>
        /// <param name="allRequiredCloudProperties">Set of remote sync and non sync items in question</param>
        /// <param name="counterDEM"></param>
        public static void UpdateCounterProperties(IEnumerable<CloudProperty> allRequiredCloudProperties, DocumentEntityManagerBase counterDEM)
        {
            // For every cloud property that has associated parameters, this finds the same-named
            // in-scope item in counterDEM. Each associated parameter of that item is then
            // re-pointed to the guid of the cloud property whose name matches the parameter's
            // displayed value. Parameters without a name match keep their current guid.
            var hasAssociatedProperty = allRequiredCloudProperties?.Where(x => x.ContainsAssociatedPropertyInParameters);
            if (hasAssociatedProperty != null && hasAssociatedProperty.Any() && counterDEM != null)
            {
                // If counterDEM has no in-scope system family list, the whole chain is null, and
                // the null-conditional lookup below then finds nothing.
                var allPropertyItems = counterDEM.SystemFamilies_InScope?.Union(counterDEM.LinePatterns_InScope).
                            Union(counterDEM.FillPatterns_InScope).
                                    Union(counterDEM.ProjectParameter_InScope).
                                        Union(counterDEM.SharedParameter_InScope);

                foreach (var newItem in hasAssociatedProperty)
                {
                    // Names are compared exactly, case included, and the first match wins.
                    var propertyItem = allPropertyItems?.Where(x => string.Equals(x?.Name, newItem.PropertyBasicInfo.PropertyName)).FirstOrDefault();
                    if (propertyItem != null)
                    {
                        var associatedParameters = propertyItem.GuardianPropertyRepresentation?.GetAssociatedPropertiesParameters();
                        if (associatedParameters != null && associatedParameters.Any())
                        {
                            foreach (var parameter in associatedParameters)
                            {
                                if (parameter.SpecialParameterType == SpecialParameterType.Ordinates)
                                {
                                    var associations = parameter.OrdinateDimensionSettingDetails?.PropertyAssociations;
                                    if (associations != null && associations.Any())
                                    {
                                        foreach (var propertyAssociation in associations)
                                        {
                                            // Ordinate associations are matched one by one through
                                            // their own AssociatedPropertyName.
                                            var newAssociatedProperty = allRequiredCloudProperties?.Where(x => string.Equals(x.PropertyBasicInfo.PropertyName, propertyAssociation.AssociatedPropertyName)).FirstOrDefault();
                                            if (newAssociatedProperty != null)
                                            {
                                                propertyAssociation.SetAssociatedGuid(newAssociatedProperty.CloudPropertyGuid);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // The displayed value carries decorations that the plain
                                    // property name lacks, and these are removed before matching.
                                    var associatedParameterType = parameter.CommonStringValue;
                                    if (parameter.AssociatedPropertyTypeEnum == GuardianPropertyKinds.FillPattern)
                                    {
                                        // The fill pattern target suffix is removed, so a value of
                                        // the form "Name [" + drafting label + "]" becomes "Name".
                                        associatedParameterType = associatedParameterType.Replace(" [" + Resources.ContentLoader_View_FillPatternType_Drafting + "]", "").Replace(" [" + Resources.ContentLoader_View_FillPatternType_Model + "]", "");
                                    }

                                    if (parameter.PropertyKindEnum == GuardianPropertyKinds.SystemFamilyType_MultiRebarAnnnotations
                                        && parameter.ID == GuardianParameterFactory.DimensionStyle.Key)
                                    {
                                        // Removes the prefix added in
                                        // UpdateAndSyncAssociatedPropertyInGuardianParameter for
                                        // the multi-rebar dimension style.
                                        associatedParameterType = associatedParameterType.Replace(Resources.LinearDimensionStyle + " : ", "");
                                    }

                                    var newAssociatedProperty = allRequiredCloudProperties?.Where(x => string.Equals(x.PropertyBasicInfo.PropertyName, associatedParameterType)).FirstOrDefault();
                                    if (newAssociatedProperty != null)
                                    {
                                        parameter.SetAssociatedGuid(newAssociatedProperty.CloudPropertyGuid);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the centerline, symbol and raster image parameters that the create path skips.
        /// It looks each cloud value up by name among the elements of the Revit document and writes
        /// the found element id onto the matching parameter of the secondary item. When no element
        /// matches, the parameter is reset to that kind's None value and recorded.
        /// </summary>
        public static void UpdateNonSyncableAssociatedPropertyParameters(CloudProperty cloudProperty, IPropertyItem secondaryPropertyItem, DocumentEntityManagerBase documentEntityManager)
        {
            if (cloudProperty == null || secondaryPropertyItem == null || documentEntityManager == null)
            {
                return;
            }

            var associatedElementNotFoundParameters = new List<GuardianParameter>();
            if (cloudProperty.ContainsAssociatedPropertyInParameters)
            {
                var associatedPropertyCollection = GetCounterpartProperties(documentEntityManager);
                var cloudParameters = cloudProperty.GetAssociatedPropertiesParameters();
                var secondaryParameters = secondaryPropertyItem.GuardianPropertyRepresentation.GetAssociatedPropertiesParameters();
                foreach (var parameter in cloudParameters)
                {
                    // Every other associated kind is skipped here, because it is linked by guid
                    // instead.
                    if (parameter.AssociatedPropertyType != (long)GuardianPropertyKinds.Centerline &&
                        parameter.AssociatedPropertyType != (long)GuardianPropertyKinds.Symbol &&
                        parameter.AssociatedPropertyType != (long)GuardianPropertyKinds.RasterImage)
                    {
                        continue;
                    }

                    // Only Revit documents are searched, and placeholder values such as Solid,
                    // Default or the None forms need no element.
                    if (documentEntityManager is RevitDocumentEntityManager &&
                        !string.Equals(parameter.CommonStringValue, GuardianParameterAdapator.SolidString) &&
                        !string.Equals(parameter.CommonStringValue, GuardianAssignmentFactory.DefaultString) &&
                        !string.Equals(parameter.CommonStringValue, GuardianParameterAdapator.NoneString) &&
                        !string.Equals(parameter.CommonStringValue, GuardianParameterAdapator.NoneStringWithBrackets))
                    {
                        // The document set is built per parameter from the manager's document
                        // wrapper.
                        var preResultsCloud = InitializeParameterFactory.GetDocuments(documentEntityManager.DocumentWrapper);

                        var associatedValues = default(List<ElementParameterWrapper>);
                        if (parameter.AssociatedPropertyType != (long)GuardianPropertyKinds.Symbol)
                        {
                            switch (parameter.AssociatedPropertyType)
                            {
                                case (int)GuardianPropertyKinds.Centerline:
                                    associatedValues = InitializeParameterFactory.GetCenterlines(preResultsCloud, documentEntityManager);
                                    break;

                                case (int)GuardianPropertyKinds.RasterImage:
                                    associatedValues = InitializeParameterFactory.GetRasterImages(preResultsCloud);
                                    break;

                                default:
                                    break;
                            }
                        }
                        else
                        {
                            // Symbols are looked up per parameter id, unlike centerlines and
                            // raster images.
                            associatedValues = InitializeParameterFactory.GetSymbols(preResultsCloud, parameter.ID);
                        }

                        // The secondary parameter is matched by ID; if it is absent, nothing is
                        // written for this parameter.
                        var newParameter = secondaryParameters.Where(x => x.ID == parameter.ID).FirstOrDefault();
                        if (newParameter != null)
                        {
                            // The element is found by exact name, and its ID must parse as an int
                            // to be stored.
                            var intId = associatedValues?.Where(x => string.Equals(x.ElementName, parameter.CommonStringValue)).FirstOrDefault();
                            if (intId != null && int.TryParse(intId.ID, out int iId))
                            {
                                newParameter.AssociatedElementId = iId;
                            }
                            else
                            {
                                // Each kind is reset to its own None constant, which is stored
                                // both as the associated guid and as the displayed string.
                                if (newParameter.AssociatedPropertyTypeEnum == GuardianPropertyKinds.Centerline)
                                {
                                    newParameter.AssociatedPropertyGuid = GuardianParameterAdapator.NoneString;
                                    newParameter.SetAsStringParameter(GuardianParameterAdapator.NoneString);
                                }
                                else if (newParameter.AssociatedPropertyTypeEnum == GuardianPropertyKinds.Symbol)
                                {
                                    newParameter.AssociatedPropertyGuid = GuardianParameterAdapator.noneStringWithBracket;
                                    newParameter.SetAsStringParameter(GuardianParameterAdapator.noneStringWithBracket);
                                }
                                else if (newParameter.AssociatedPropertyTypeEnum == GuardianPropertyKinds.RasterImage)
                                {
                                    newParameter.AssociatedPropertyGuid = GuardianParameterAdapator.NoneStringWithBrackets;
                                    newParameter.SetAsStringParameter(GuardianParameterAdapator.NoneStringWithBrackets);
                                }
                                associatedElementNotFoundParameters.Add(parameter);
                            }
                        }
                    }
                }
            }
            HandleAssociatedElementNotFound(associatedElementNotFoundParameters);
        }

        public static void HandleAssociatedElementNotFound(List<GuardianParameter> associatedElementNotFoundParameters)
        {
            if (associatedElementNotFoundParameters != null)
            {
                var associatedParametersExists = associatedElementNotFoundParameters.Any();
            }
        }

        /// <summary>
        /// Returns the distinct associated guids that fill pattern parameters of cloudProperties
        /// reference and that also appear in associatedCloudPropertyGuidList, minus any fill
        /// pattern already in cloudDocument. For example, a list {A, B} with both referenced and a
        /// document holding A gives {B}. A null or empty list gives null.
        /// </summary>
        public static IEnumerable<string> GetAssociatedFillPatternsGuidList(IEnumerable<CloudProperty> cloudProperties, CloudDocument cloudDocument, IEnumerable<string> associatedCloudPropertyGuidList)
        {
            IEnumerable<string> result = null;

            if (associatedCloudPropertyGuidList?.Any() == true)
            {
                result = cloudProperties
                    .SelectMany(x => x.ParameterCollection
                    .Where(p => associatedCloudPropertyGuidList.Contains(p.AssociatedPropertyGuid) &&
                    p.AssociatedPropertyTypeEnum == GuardianPropertyKinds.FillPattern)
                    .Select(p => p.AssociatedPropertyGuid)
                    )?.Distinct();

                var fillPatterns = cloudDocument?.GetAllFillPatterns()?.Select(x => x.CloudPropertyGuid);
                if (fillPatterns?.Any() == true)
                {
                    // Nothing is removed when the document has no fill patterns.
                    result = result.Except(fillPatterns);
                }
            }

            return result;
        }

        /// <summary>
        /// Same as GetAssociatedFillPatternsGuidList, but shared parameter references count too,
        /// and both fill patterns and shared parameters already in the document are removed.
        /// </summary>
        public static IEnumerable<string> GetAssociatedPropertiesGuidList(IEnumerable<CloudProperty> cloudProperties, CloudDocument cloudDocument, IEnumerable<string> associatedCloudPropertyGuidList)
        {
            IEnumerable<string> result = null;

            if (associatedCloudPropertyGuidList?.Any() == true)
            {
                result = cloudProperties
                    .SelectMany(x => x.ParameterCollection
                    .Where(p => associatedCloudPropertyGuidList.Contains(p.AssociatedPropertyGuid) &&
                    (p.AssociatedPropertyTypeEnum == GuardianPropertyKinds.FillPattern ||
                    p.AssociatedPropertyTypeEnum == GuardianPropertyKinds.SharedParameter))
                    .Select(p => p.AssociatedPropertyGuid)
                    )?.Distinct();

                var properties = cloudDocument?.GetAllFillPatterns()?.Union(cloudDocument?.GetAllSharedParameters())?.Select(x => x.CloudPropertyGuid);
                if (properties?.Any() == true)
                {
                    result = result.Except(properties);
                }
            }

            return result;
        }

        /// <summary>
        /// Gathers every distinct associated property guid across all parameters that parses as a
        /// Guid. Blank values and the None, Solid and Default placeholders are dropped. A null
        /// cloudProperties makes SelectMany throw ArgumentNullException.
        /// </summary>
        public static IEnumerable<string> GetValidAssociatedCloudPropertiesGuidList(IEnumerable<CloudProperty> cloudProperties)
        {
            var guidList = cloudProperties
                .SelectMany(x => x.ParameterCollection
                .Where(p => !string.IsNullOrWhiteSpace(p.AssociatedPropertyGuid) && p.AssociatedPropertyGuid != GuardianParameterAdapator.NoneString &&
                p.AssociatedPropertyGuid != GuardianParameterAdapator.SolidString && p.AssociatedPropertyGuid != Resources.Default &&
                Guid.TryParse(p.AssociatedPropertyGuid, out var guid))
                .Select(p => p.AssociatedPropertyGuid)
                )?.Distinct();

            return guidList;
        }
    }
}
