namespace Soap.GuardianPropertyContract
{
    using Soap.LoadIntersepter.Mappings;
    using Soap.NewDocLoader;
    using Soap.NewDocLoader.Explorer;
    using Soap.VisualHierarchy;
    using System.Collections.Generic;

    /// <summary>
    /// Root of the property tree. It holds one group per property type and runs operations across
    /// all of them.
    /// </summary>
    public interface IPropertyTreeRoot : IPropertyBaseItem
    {
        IConcretePropertyTypeGroupItem ExternalFamiliesGroupItem { get; set; }

        IConcretePropertyTypeGroupItem FillPatterns { get; set; }

        /// <summary>
        /// HasItemsExceptOthers leaves out the Others group, so an Others-only tree can be told
        /// apart.
        /// </summary>
        bool HasItems { get; }

        bool HasItemsExceptOthers { get; }

        /// <summary>
        /// asserts if at least one property Item has Mapping info
        /// </summary>
        bool HasTransitiveMapping { get; }

        /// <summary>
        /// asserts if at least one property Item has DeleteFlag mapping
        /// </summary>
        bool HasCleanupMapping { get; }

        IConcretePropertyTypeGroupItem LinePatterns { get; set; }

        IConcretePropertyTypeGroupItem LineStyles { get; set; }

        IConcretePropertyTypeGroupItem Materials { get; set; }

        IConcretePropertyTypeGroupItem Others { get; set; }

        IConcretePropertyTypeGroupItem SharedParameters { get; set; }

        IConcretePropertyTypeGroupItem ProjectParameters { get; set; }

        IConcretePropertyTypeGroupItem Subcategories { get; set; }

        IConcretePropertyTypeGroupItem SystemFamilyTypesGroupItem { get; set; }

        IConcretePropertyTypeGroupItem ViewFilters { get; set; }

        IConcretePropertyTypeGroupItem LoadClassifications { get; set; }

        IConcretePropertyTypeGroupItem ViewTemplates { get; set; }

        // what needs to be displayed in DisplayName column
        PropertyDisplayContext PropertyDisplayContext { get; set; }

        /// <summary>
        /// ignorePrevMappingContainer discards the earlier container; reassessAllElementsForRename
        /// widens the rename check to every element.
        /// </summary>
        void ApplyMapping(EntityMappingWorkingSet entityMappingWorkingSet,bool ignorePrevMappingContainer, bool reassessAllElementsForRename);

        void EnsureAllDependencies();

        /// <summary>
        /// GetMappedSourceAndDestId and GetMappedSourceAndDestGuid cover element-id and
        /// guid-identified items respectively.
        /// </summary>
        IEnumerable<long> GetMappedSourceAndDestId();

        IEnumerable<string> GetMappedSourceAndDestGuid();

        bool IsEntityDestinationToAnyMapping(Soap.Models.PropertyIdentifier propertyIdentifier);

        /// <summary>
        /// Each tuple pairs an item with its hard-use result; limitedList narrows the scan.
        /// </summary>
        List<System.Tuple<IPropertyItem, bool>> MarkItemsForHardUse_all(PropertyExplorerUISettings uiSettings, IEnumerable<IPropertyItem> limitedList);

        /// <summary>
        /// Quicker counterpart of MarkItemsForHardUse_all; incomingOnly restricts the scan.
        /// </summary>
        void MarkItemsForHardUse_quick(PropertyExplorerUISettings uiSettings, bool incomingOnly);

        void ReassessRenameCandidates(List<IPropertyItem> renameCandidates, List<IPropertyBaseItem> forSubset);


        /// <summary>
        /// Drops child-free nodes so that empty groups do not appear in the tree.
        /// </summary>
        void RemoveEmptyDependencies();

        /// <summary>
        /// Marks every unmapped item for cleanup. One-time is the default, so the mappings are not
        /// saved unless asked.
        /// </summary>
        void SetAllUnmappedToCleanupMapping(GuardianPropertyManager gpm, bool  oneTimeMapping = true);

        /// <summary>
        /// System family types are kept while all other children are cleared.
        /// </summary>
        void EmptyAllDependenciesExceptSystemTypes();

        IEnumerable<IPropertyTypeGroupItem> GetAllPropertyGroupItems();

        IPropertyTypeGroupItem GetPropertyGroupItemsByType(MelreNix.Model.PropertyType propertyType);

        /// <summary>
        /// Adds an item to its type group and reports whether it was accepted.
        /// </summary>
        bool AppendToTree(IPropertyItem childItem);

        /// <summary>
        /// This is generic method for more than one property items at the same time,
        /// the idea is to delete the Element-part of concrete SDKElement, but still keep
        /// the GPro-part of it.
        /// </summary>
        void HandlePropertiesRemoved(List<IPropertyItem> propertyItems);
    }
}
