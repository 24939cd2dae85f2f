/*
 * Converts Revit system family types to and from the cloud property model.
 * GetCloudPropertyForRevitSystemFamilyType reads a type's name, family and category into a new
 * CloudProperty. UpdateSystemFamilyInProject and CreateNewSystemFamily go the other way, writing a
 * cloud property's name, visible parameters and cloud GUID back onto an existing or duplicated
 * type. Parameter writes go through UpdateParametersToRevit, UpdateParameters and
 * UpdateParameterToRevit. Read-only parameters of some dimension and arrowhead kinds are first
 * unlocked by temporarily setting their controlling parameters. The cloud GUID is kept in
 * extensible storage, keyed by the current workspace GUID, and is cleared from other types before
 * it is stored.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Soap.CloudProperties.DynamicParameters;
using Soap.Extensions;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.Mapping.ClientModel.Factory;
using Soap.Models;
using Soap.Models.Enums;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Soap.CloudProperties
{
    public class SystemFamilyTypeHelper
    {
        public const int DEFAULT_PREVIEW_WIDTH = 109;
        public const int DEFAULT_PREVIEW_HEIGHT = 62;

        /// <summary>
        /// This only reads properties from Revit from the given ElementType, then pack the information as 
        /// Guardian Cloud Property format or Guardian Library's Data Model type.
        /// </summary>
        public static CloudProperty GetCloudPropertyForRevitSystemFamilyType(ElementType elementType, object documentEntityManager = null)
        {
            // A null elementType is tolerated: name and family name become null, the category
            // block is skipped, and the factory call still runs.
            var cloudProperty = new CloudProperty
            {
                PropertyType = (int)MelreNix.Model.PropertyType.SystemFamilyType,
                ParameterCollection = new List<GuardianParameter>(),
                PropertyBasicInfo = new PropertyBasicInfo
                {
                    PropertyName = elementType?.Name,
                    IsDeleted = false,
                    RevitVersion = SoapApplication.LicenseInfo.RevitVersion
                },
                SystemFamilyTypeDetails = new SystemFamilyTypePropertyDetails
                {
                    SystemFamilyName = elementType?.FamilyName,
                    SystemFamilyKind = GetSystemFamilyKind(elementType?.FamilyName)
                }
            };

            // Category is optional, so the details keep a null Category when the type has none.
            if (elementType?.Category != null)
            {
                var category = elementType?.Category;
                cloudProperty.SystemFamilyTypeDetails.Category = new GuardianCategory
                {
                    CategoryId = category.Id.GetIdValue(),
                    CategoryName = category.Name,
                    CategoryType = (int)category.CategoryType
                };
            }

            // The remaining fields are filled by GuardianPropertyFactory from the partly built
            // property, the element type and the entity manager. The basic info and family details
            // set above are in place before this call.
            GuardianPropertyFactory.InitializePropertyType(cloudProperty, documentEntityManager, elementType);

            return cloudProperty;
        }

        /// <summary>
        /// Writes into the document without starting a transaction, so the caller must already have
        /// one open. Nothing happens unless the document, the type and the cloud property's
        /// SystemFamilyTypeDetails are all present. Item2 of the tuple, when not blank, overrides
        /// Item1's CloudPropertyGuid as the GUID that gets stored.
        /// </summary>
        public static void UpdateSystemFamilyInProject(Document document,
                                                       ElementType systemFamilyElementTypeToBeUpdate,
                                                       Tuple<CloudProperty, string> cloudPropertyTuple,
                                                       bool setName, bool setContent, bool setGuid,
                                                       bool isNewElementTypeCreated = false)
        {
            if (document != null && systemFamilyElementTypeToBeUpdate != null)
            {
                if (cloudPropertyTuple?.Item1?.SystemFamilyTypeDetails != null)
                {
                    // The cloud property is passed through RemoveLaterRevitVersionParameters
                    // before its name or parameters are read.
                    Soap.GuardianPropertyContract.Behaviors.SyncBehaviorBase.RemoveLaterRevitVersionParameters(cloudPropertyTuple?.Item1);
                    // Name
                    if (setName &&
                        !string.Equals(systemFamilyElementTypeToBeUpdate.Name, cloudPropertyTuple.Item1.PropertyBasicInfo.PropertyName))
                    {
                        systemFamilyElementTypeToBeUpdate.Name = cloudPropertyTuple.Item1.PropertyBasicInfo.PropertyName;
                    }

                    // Content
                    if (setContent)
                    {
                        // Only parameters marked visible are written, and a null ParameterVisible
                        // counts as hidden.
                        var guardianParameters = cloudPropertyTuple.Item1.ParameterCollection.Where(x => x.ParameterVisible ?? false);

                        UpdateParametersToRevit(systemFamilyElementTypeToBeUpdate, guardianParameters, isNewElementTypeCreated);
                    }
                    // GUID
                    if (setGuid)
                    {
                        // Storage is keyed by workspace, so both the clearing and the storing
                        // below use the current workspace GUID.
                        var currentWorkspaceGuid = RevitSessionLocal.Instance.FetchWorkspaceInfo()?.WorkspaceGuid;

                        // Both candidate GUIDs are cleared from every system family type before
                        // one is stored. For example, with Item1 GUID "A" and Item2 "B", types
                        // holding A or B are cleared and then B is stored on this type.
                        RemoveGuidIfExistsInAnyElements(document, cloudPropertyTuple?.Item1?.CloudPropertyGuid, currentWorkspaceGuid);
                        if (!string.IsNullOrWhiteSpace(cloudPropertyTuple.Item2))
                        {
                            RemoveGuidIfExistsInAnyElements(document, cloudPropertyTuple.Item2, currentWorkspaceGuid);
                        }

                        // This check is on Item1's GUID. If it is empty, nothing is stored, even
                        // when Item2 is set, although the clearing above still ran.
                        if (!string.IsNullOrEmpty(cloudPropertyTuple.Item1.CloudPropertyGuid))
                        {
                            var cloudPropGuid = string.IsNullOrWhiteSpace(cloudPropertyTuple.Item2) ? 
                                                    cloudPropertyTuple.Item1.CloudPropertyGuid : cloudPropertyTuple.Item2;
                            RevitExtensibleStorageHelper.SetMultiCloudProperties(systemFamilyElementTypeToBeUpdate, cloudPropGuid, currentWorkspaceGuid);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parameters with the ROOM_TAG_LEADER_EDGE_COORDINATES ID are held back and written after
        /// all others. The full list is kept so the read-only path can look up controlling
        /// parameters among every visible one.
        /// </summary>
        private static void UpdateParametersToRevit(ElementType systemFamilyElementTypeToBeUpdate,
                                                    IEnumerable<GuardianParameter> guardianParameters, bool isNewElementTypeCreated)
        {
            // If the type or its parameter set is null, revitParameters stays null. Every lookup
            // then finds nothing, so no parameter is written.
            var revitParameters = systemFamilyElementTypeToBeUpdate?.
                                  Parameters?.
                                  Cast<Parameter>()?.
                                  ToList();
            // The Revit list goes to AddHiddenParametersForSystemFamilyType before any matching,
            // so whatever that call adds to it can be matched by later lookups.
            if (revitParameters != null) GuardianParameterAdapator.AddHiddenParametersForSystemFamilyType(systemFamilyElementTypeToBeUpdate, revitParameters);
            var allGuardianParameters = guardianParameters.ToList();
            var remainingParameters = new List<GuardianParameter>();

            foreach (var guardianParameter in guardianParameters)
            {
                if (guardianParameter.ID == (long?)BuiltInParameter.ROOM_TAG_LEADER_EDGE_COORDINATES)
                {
                    remainingParameters.Add(guardianParameter);
                    continue;
                }

                UpdateParameters(revitParameters, allGuardianParameters, guardianParameter, isNewElementTypeCreated);
            }

            if (remainingParameters != null && remainingParameters.Any())
            {
                foreach (var guardianParam in remainingParameters)
                {
                    UpdateParameters(revitParameters, allGuardianParameters, guardianParam, isNewElementTypeCreated);
                }
            }
        }

        /// <summary>
        /// Skips cloud parameters with no matching Revit parameter. Read-only matches go through
        /// the controlling-parameter path, and writable ones are set directly.
        /// </summary>
        private static void UpdateParameters(IEnumerable<Parameter> castedRevitParameters,
                                                       List<GuardianParameter> guardianParametersList,
                                                       GuardianParameter guardianParameter, bool isNewElementTypeCreated)
        {
            var specificParameter = GetRevitParameter(castedRevitParameters, guardianParameter);

            if (specificParameter != null)
            {
                if (specificParameter.IsReadOnly)
                {
                    CheckAndUpdateReadOnlyParameter(castedRevitParameters, guardianParametersList, guardianParameter, isNewElementTypeCreated);
                }
                else
                {
                    UpdateParameterToRevit(castedRevitParameters, guardianParameter, isNewElementTypeCreated);
                }
            }
        }

        /// <summary>
        /// Updating can be done in a transaction here since we have no post-stage for updating the ElementType
        /// </summary>
        public static void UpdateSystemFamilyInProject(Document document, ElementType elementTobeUpdate, IEnumerable<GuardianParameter> guardianParameters)
        {
            // Wraps the write in its own transaction, unlike the tuple overload. It passes
            // isNewElementTypeCreated as false, so Centerline and Symbol references without an ID
            // are left unchanged.
            try
            {
                using (Transaction trans = new Transaction(document))
                {
                    trans.Start(Resources.Guardian_Transaction_ModifyTypeAttributes);
                    UpdateParametersToRevit(elementTobeUpdate, guardianParameters, false);
                    trans.Commit();
                }
            }
            catch (Exception)
            {
                ;
            }
        }

        /// <summary>
        /// Only the dimension-type and arrowhead kinds below have controlling parameters; for any
        /// other kind the read-only parameter is not written. Each entry pairs a controlling
        /// parameter ID with an integer value. For an entry (id 10, value 1), a clone of cloud
        /// parameter 10 is set to 1 and written, then the target is written, then parameter 10 is
        /// written again with its own cloud value.
        /// </summary>
        private static void CheckAndUpdateReadOnlyParameter(IEnumerable<Parameter> castedRevitParameters, List<GuardianParameter> guardianParametersList,
                                                            GuardianParameter guardianParameter, bool isNewElementTypeCreated)
        {
            IEnumerable<KeyValuePair<long, int>?> controllingParameters = null;
            switch (guardianParameter.PropertyKind)
            {
                case (int)GuardianPropertyKinds.SystemFamilyType_DimensionType_Angular:
                    controllingParameters = AngularDimensionTypeDetail.GetControllingParameters(guardianParameter);
                    break;

                case (int)GuardianPropertyKinds.SystemFamilyType_Arrowhead:
                    controllingParameters = ArrowheadPropertyTypeDetails.GetControllingParameters(guardianParameter);
                    break;

                case (int)GuardianPropertyKinds.SystemFamilyType_DimensionType_Diameter:
                    controllingParameters = DiameterDimensionTypeDetail.GetControllingParameters(guardianParameter);
                    break;

                case (int)GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear:
                    controllingParameters = LinearDimensionTypeDetail.GetControllingParameters(guardianParameter);
                    break;

                case (int)GuardianPropertyKinds.SystemFamilyType_DimensionType_Radial:
                    controllingParameters = RadialDimensionTypeDetail.GetControllingParameters(guardianParameter);
                    break;

                case (int)GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Coordinates:
                case (int)GuardianPropertyKinds.SystemFamilyType_SpotDimensionType_Elevations:
                    controllingParameters = SpotDimensionTypeBase.GetControllingParameters(guardianParameter);
                    break;
            }

            if (controllingParameters != null && controllingParameters.Any())
            {
                // Update Controlling parameter first before updating Read-Only parameter (ReadOnly updation- dependant parameters will be updated inherently)
                foreach (var controllingParameterKeyValue in controllingParameters)
                {
                    // A controlling parameter missing from the cloud list is skipped in both
                    // passes.
                    var controllingParam = guardianParametersList.FirstOrDefault(x => x.ID == controllingParameterKeyValue.Value.Key);
                    if (controllingParam != null)
                    {
                        // The clone keeps the overriding value out of the list entry, so the
                        // second pass can still write the parameter's real value.
                        var dummyGuardianParameter = controllingParam.DeepClone();

                        // Only integer and boolean controlling parameters get the forced value.
                        // Clones of other storage types are written with their cloud value
                        // unchanged.
                        switch (dummyGuardianParameter.ParameterStorageTypeEnum)
                        {
                            case ParameterStorageType.Integer:
                            case ParameterStorageType.Boolean:
                                dummyGuardianParameter.SetParameter(controllingParameterKeyValue.Value.Value);
                                break;
                        }
                        UpdateParameterToRevit(castedRevitParameters, dummyGuardianParameter, isNewElementTypeCreated);
                    }
                }
                // UpdateParameterToRevit checks IsReadOnly again at write time, so the target is
                // set only if the controlling values above made it writable.
                UpdateParameterToRevit(castedRevitParameters, guardianParameter, isNewElementTypeCreated);

                foreach (var controllingParameterKeyValue in controllingParameters)
                {
                    var controllingParam = guardianParametersList.FirstOrDefault(x => x.ID == controllingParameterKeyValue.Value.Key);
                    if (controllingParam != null)
                    {
                        UpdateParameterToRevit(castedRevitParameters, controllingParam, isNewElementTypeCreated);
                    }
                }
            }
        }

        /// <summary>
        /// The Double, Integer and Boolean cases skip the write when the cloud value is null. A
        /// String value is always written, even when it is null.
        /// </summary>
        private static void UpdateParameterToRevit(IEnumerable<Parameter> revitParameters, GuardianParameter guardianParam, bool isNewElementTypeCreated)
        {
            var revitParam = GetRevitParameter(revitParameters, guardianParam);
            if (revitParam != null && !revitParam.IsReadOnly)
            {
                switch (guardianParam.ParameterStorageTypeEnum)
                {
                    case ParameterStorageType.Double:
                        if (guardianParam.DoubleValue != null) revitParam.Set(guardianParam.DoubleValue.Value);
                        break;

                    case ParameterStorageType.Integer:
                    case ParameterStorageType.Boolean:
                        if (guardianParam.LongValue != null) revitParam.Set(guardianParam.LongValue.Value);
                        break;

                    case ParameterStorageType.String:
                        revitParam.Set(guardianParam?.StringValue);
                        break;

                    // With no associated element ID, the parameter is reset to ID -1. Centerline
                    // and Symbol references are an exception on an existing type and keep their
                    // current value. On a newly created type every reference is reset.
                    case ParameterStorageType.ElementId:
                        if (guardianParam.AssociatedElementId != null)
                        {
                            revitParam.Set(new ElementId(guardianParam.AssociatedElementId.Value));
                        }
                        else if ((guardianParam.AssociatedPropertyTypeEnum != GuardianPropertyKinds.Centerline && guardianParam.AssociatedPropertyTypeEnum != GuardianPropertyKinds.Symbol) || isNewElementTypeCreated)
                        {
                            revitParam.Set(new ElementId(-1L));
                        }
                        break;

                    case ParameterStorageType.Special:
                        // Special parameters are handed to GuardianAssignmentFactory together with
                        // the element that owns the Revit parameter, rather than being set here.
                        GuardianAssignmentFactory.AssignSpecialParameterToRevit(guardianParam, revitParam.Element);
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// A Revit parameter matches on the cloud ID, on the ID remapped by
        /// GetForegroundDraftPatternParameterId, or as a shared parameter whose GUID string equals
        /// AssociatedPropertyGuid. When several match, the first in the list wins.
        /// </summary>
        private static Parameter GetRevitParameter(IEnumerable<Parameter> revitParameters, GuardianParameter guardianParam)
        {
            var parameterId = GetForegroundDraftPatternParameterId(guardianParam);

            var matchingParameterCollection = revitParameters?.Where(x => Soap.Extensions.Elements.GetIdValue(x?.Id) == guardianParam.ID || Soap.Extensions.Elements.GetIdValue(x?.Id) == parameterId
            || (x.IsShared == true && x.GUID.ToString() == guardianParam.AssociatedPropertyGuid));

            return matchingParameterCollection?.FirstOrDefault();
        }
        /// <summary>
        /// Remaps a single ID: a cloud ID of -1002121 is also looked up as -1002120. Every other
        /// ID, including null, is returned unchanged.
        /// </summary>
        public static long? GetForegroundDraftPatternParameterId(GuardianParameter guardianParameter)
        {
            var parameterId = guardianParameter.ID;

            if (parameterId == -1002121L)
            {
                parameterId = -1002120L;
            }
            return parameterId;
        }
        /// <summary>
        /// Returns null when there is no document, basic info or family details, or when the
        /// document has no type of the requested kind. Duplicate modifies the document, so a
        /// transaction must be open. When fromSync is set, name, content and GUID are all written
        /// and the type is treated as new.
        /// </summary>
        public static ElementType CreateNewSystemFamily(Document document, CloudProperty systemFamilyCloudProperty, bool fromSync = false)
        {
            Soap.GuardianPropertyContract.Behaviors.SyncBehaviorBase.RemoveLaterRevitVersionParameters(systemFamilyCloudProperty);

            if (document != null)
            {
                if (systemFamilyCloudProperty?.PropertyBasicInfo != null)
                {
                    if (systemFamilyCloudProperty?.SystemFamilyTypeDetails != null)
                    {
                        var systemFamilyTypeFilteredCollector = ElementStore.GetSystemFamiliesBaseOnType(document,
                                                                systemFamilyCloudProperty.SystemFamilyTypeDetails.GuardianPropertyKind);

                        // A type with a non-empty parameter map is preferred as the duplication
                        // source. Otherwise the first type of the kind is used.
                        var referenceElementType = systemFamilyTypeFilteredCollector.FirstOrDefault(x => x.ParametersMap != null && x.ParametersMap.Size > 0);

                        if (referenceElementType == null)
                            referenceElementType = systemFamilyTypeFilteredCollector.FirstOrDefault();

                        if (referenceElementType != null)
                        {
                            // A type that already has the cloud property's name is reused rather
                            // than duplicated.
                            var existingType = systemFamilyTypeFilteredCollector.FirstOrDefault(
                                                    x => x.Name == systemFamilyCloudProperty?.PropertyBasicInfo?.PropertyName);

                            if (existingType == null)
                            {
                                existingType = referenceElementType.Duplicate(systemFamilyCloudProperty?.PropertyBasicInfo?.PropertyName) as ElementType;
                                var guid = RevitSessionLocal.Instance.FetchWorkspaceInfo()?.WorkspaceGuid;
                                // The copy's storage for the current workspace is cleared, so it
                                // starts without a cloud property GUID taken from the reference
                                // type.
                                RevitExtensibleStorageHelper.ClearMultiCloudPropertyFromStorage_woTransaction(existingType, guid);
                            }

                            if (fromSync)
                            {
                                var tuple = new Tuple<CloudProperty, string>(systemFamilyCloudProperty, null);
                                UpdateSystemFamilyInProject(document, existingType, tuple, true, true, true, true);
                            }
                            return existingType;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Maps a family name to a property kind through RevitUtils and returns it as a nullable
        /// int.
        /// </summary>
        private static int? GetSystemFamilyKind(string familyName)
        {
            var guardianKind = RevitUtils.GetGuardianPropertyKindEnum(familyName);
            return (int?)guardianKind;
        }

        /// <summary>
        /// Scans every system family type in the document and clears the current workspace's stored
        /// cloud data from each one whose stored GUID equals the given GUID.
        /// </summary>
        private static void RemoveGuidIfExistsInAnyElements(Document document, string cloudPropertyGuid, string currentWorkspaceGuid)
        {
            var systemFamilyTypes = Soap.LoadIntersepter.RevitKnowledgebase.ElementStore.GetAllSystemFamilyTypes(document, true).ToList();

            foreach (var systemFamilyTypeInProject in systemFamilyTypes)
            {
                var guidInProject = RevitExtensibleStorageHelper.GetCloudPropertyGuidInStorage(systemFamilyTypeInProject, currentWorkspaceGuid);
                if (guidInProject.Equals(cloudPropertyGuid))
                {
                    RevitExtensibleStorageHelper.ClearMultiCloudPropertyFromStorage_woTransaction(systemFamilyTypeInProject, currentWorkspaceGuid);
                }
            }
        }
        /// <summary>
        /// Looks for a type whose family name and type name both match the cloud property, using
        /// ordinal, case-sensitive comparison.
        /// </summary>
        public static System.Drawing.Bitmap GenerateSystemFamilyTypePreviewImage(Document document, CloudProperty cloudProperty)
        {
            var systemFamilyTypes = Soap.LoadIntersepter.RevitKnowledgebase.ElementStore.GetAllSystemFamilyTypes(document, true).ToList();
            var systemFamilyType = systemFamilyTypes.FirstOrDefault(x => string.Equals(x.FamilyName, cloudProperty.SystemFamilyTypeDetails.SystemFamilyName) &&
                                                                        string.Equals(x.Name, cloudProperty.PropertyBasicInfo.PropertyName));
            if (systemFamilyType != null)
            {
                var collector = new FilteredElementCollector(document);
                FilteredElementCollector elements = new FilteredElementCollector(document);
                // Picks the first element type whose family name equals the Arrowhead resource
                // string and asks it for a 200 by 200 preview.
                var symbol = elements.OfClass(typeof(ElementType))
                    .Where(x => ((ElementType)x).FamilyName.Equals(Resources.Arrowhead)).FirstOrDefault();
                var elementType = document.GetElement(symbol.Id) as ElementType;
                System.Drawing.Size size = new System.Drawing.Size(200, 200);
                elementType.GetPreviewImage(size);
            }
            return null;
        }
    }
}
