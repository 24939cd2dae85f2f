namespace Soap.GuardianPropertyContract
{
    using Autodesk.Revit.DB;
    using Soap.Mapping;
    using Soap.Mapping.ClientModel;
    using Soap.Models;
    using Soap.NewDocLoader;
    using Soap.NewDocLoader.Explorer;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using Soap.NewDocLoader.FamilyMapper;

    /// <summary>
    /// Contract for an item that can be the source of a mapping or a cleanup; it also keeps a
    /// snapshot of the mapping it was loaded with so edits can be compared against it.
    /// </summary>
    public interface IMappableItem
    {
        // for processing mappings

        bool AllowThisTime { get; set; }

        /// <summary>
        /// Separate from AllowThisTime, which is settable; this one is read-only and reports the
        /// one-time state.
        /// </summary>
        bool IsAllowThisTimeOnly { get; }

        IMappingContainer MappingContainer { get; set; }

        /// <summary>
        /// retrieves the mapping destination to show in the Details pane
        /// </summary>
        string MappingDestination { get; }

        /// <summary>
        /// The original_ members hold the mapping as it was before user edits; SaveOriginalValues
        /// fills them and AreMappingValuesSameAsOriginal compares against them.
        /// </summary>
        PropertyIdentifier original_DestinationPropertyIdentifier { get; set; }

        /// <summary>
        /// Can be null, otherwise denotes the ActionType which has potentially be assigned to the existing MappingInfo
        /// 
        /// useful to replace the MappingInfo for the same source-destination pair
        /// we store 'UsingSoapOneTime' here
        /// </summary>
        int? original_ActionType { get; set; }

        /// <summary>
        /// Null means no original mapping was recorded, so there is no original delete flag to
        /// compare.
        /// </summary>
        bool? original_IsDeleted { get; set; }

        /// <summary>
        /// Null when the item had no saved mapping before this session.
        /// </summary>
        int? original_MappingId { get; set; }

        PropertyIdentifier original_SourcePropertyIdentifier { get; set; }

        bool AreMappingValuesSameAsOriginal();

        /// <summary>
        /// The two Create overloads share one parameter list. actionType defaults to null, and
        /// skipIfMappingConflict lets batch callers pass over conflicts.
        /// </summary>
        MappingContainer CreateMappingByPropertyIdentifier(GuardianPropertyManager guardianPropertyManager, PropertyIdentifierWithItemElementId destinationPIWithId, bool createOneTimeMapping, bool iscalledFromUserAction = false, Window ownerWindow = null, bool skipIfMappingConflict = false, int? actionType = null);

        MappingContainer CreateMappingTo(GuardianPropertyManager guardianPropertyManager, PropertyIdentifierWithItemElementId destinationPIWithId, bool createOneTimeMapping, bool iscalledFromUserAction = false, Window ownerWindow = null, bool skipIfMappingConflict = false, int? actionType = null);

        PropertyIdentifier CreatePropertyIdentifier(string newItemName = null);

        /// <summary>
        /// The propagating flag marks a cascaded call, matching its use in
        /// IPropertyItem.SetAllowed.
        /// </summary>
        void RemoveMapping(bool withoutSettingDeleteFlag, bool resetCheckState, bool propagating);

        /// <summary>
        /// This overload acts on an explicit list of mappings; keepInMappings decides whether the
        /// entries stay in that list.
        /// </summary>
        void RemoveMapping(IList<MappingInfo> mappingList, bool keepInMappings, bool propagating);

        void UpdateChangeRecord_MappingInfo(bool isMappingBeingProcessed);

        /// <summary>
        /// Holds the ids of other elements that count as duplicates of this item.
        /// </summary>
        List<IPropertyIdWrapper> DuplicateElementIds { get; set; }

        /// <summary>
        /// An item can have multiple RevitFamilyWrapper object.
        /// As you can have multiple source mapping bubbling up a System family to the external familiy.
        /// </summary>
        RevitFamilyWrapper RevitFamilyWrapper { get; set; }

        /// <summary>
        /// Returns true if the processing of ref element is succeeded.
        /// </summary>
        Func<object, IDocumentWrapper, bool> AdditionalProcessingPayload { get; set; }

        void RefreshDescriptionProperties();

        ElementId GetElementOrCategoryId();

        string GetCloudPropertyUniqueId();

        string GetElementOrCategoryUniqueId();

        List<object> GetDuplicateElementOrCategories();

        /// <summary>
        /// Call this with the loaded MappingInfo before any edit; otherwise the unchanged checks
        /// have no baseline to compare with.
        /// </summary>
        void SaveOriginalValues(MappingInfo mappingInfo);

        void DetachMapping(GuardianPropertyManager guardianPropertyManager, bool setAllowThisTime, bool propagating);

        /// <summary>
        /// These two properties let processing skip mappings and cleanups that were neither added
        /// nor altered.
        /// </summary>
        bool IsExistingAndUnchangedMapping { get; }

        bool IsExistingAndUnchangedCleanup { get; }

        PropertyIdentity GetPropertyIdentityForEntity();

        bool SearchInPropertyName(string searchText, bool keepEmptyPropertyItemParents);

        /// <summary>
        /// With ignoreCase set, numberOfMatchForIgnoreCase reports how many elements matched, so
        /// callers can tell when a match is ambiguous.
        /// </summary>
        object GetMatchingElementFromDocument(IDocumentWrapper documentWrapper, PropertyIdentifier propertyIdentifier, bool isForDestination, bool ignoreCase, out int numberOfMatchForIgnoreCase, Soap.NewDocLoader.DocumentLevel.DocumentEntityManagerBase documentEntityManager, bool inScopeOnly);

        IPropertyItem GetMatchingEntityFromDocumentLoader(PropertyIdentifier propertyIdentifier, bool ignoreCase);

        List<object> GetNamesakeElementsFromDocument(IDocumentWrapper documentWrapper, PropertyIdentifier propertyIdentifier);

        void PropagateToParents();

        /// <summary>
        /// Returns the items a propagation would touch without applying it; a null check passes the
        /// tri-state "unset" value.
        /// </summary>
        List<IPropertyBaseItem> PreviewPropagate(IEnumerable<IPropertyBaseItem> selectedElements, bool? check);
    }
}
