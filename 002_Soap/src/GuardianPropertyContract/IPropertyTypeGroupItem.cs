/*
 * Describes a group node of the property tree. IPropertyTreeRoot hands out one such node per
 * PropertyType through GetPropertyGroupItemsByType. On top of IPropertyBaseItem, the group works
 * on its member items: it appends and removes entities, flattens them into a list, applies a
 * mapping working set, marks hard use, and collects element ids for cleanup. It also reports
 * whether mapping needs family traversal and whether an entity is the destination of any mapping.
 */
namespace Soap.GuardianPropertyContract
{
    using Autodesk.Revit.DB;
    using Soap.LoadIntersepter.Mappings;
    using Soap.NewDocLoader;
    using Soap.NewDocLoader.Explorer;
    using Soap.NewDocLoader.Processor;
    using System;
    using System.Collections.Generic;

    public interface IPropertyTypeGroupItem : IPropertyBaseItem
    {
        void ApplyMappingFromMapset(EntityMappingWorkingSet entityMappingWorkingSet, bool ignorePrevMappingContainer, IEnumerable<IPropertyItem> propertyItems);

        /// <summary>
        /// Only items that itemPredicate accepts are meant to be affected. The default of true for
        /// oneTimeMapping matches IPropertyTreeRoot.SetAllUnmappedToCleanupMapping.
        /// </summary>
        void SetAllUnmappedPropertiesToCleanupMapping(GuardianPropertyManager gpm, Func<IPropertyItem, bool> itemPredicate, bool oneTimeMapping = true);

        /// <summary>
        /// By default the list asks for the lowest-level element entities; passing false lifts that
        /// restriction.
        /// </summary>
        IEnumerable<IPropertyItem> GetFlatListOfElementEntities(bool lowestLevelElementEntities = true);

        /// <summary>
        /// Each tuple pairs an item with a bool, the same pairing that
        /// IPropertyTreeRoot.MarkItemsForHardUse_all returns as a list.
        /// </summary>
        IEnumerable<System.Tuple<IPropertyItem, bool>> MarkItemsForHardUse(IEnumerable<IPropertyItem> limitedList);

        List<IPropertyItem> GetEntitiesForMainDocumentLevelRenameAcrossBuckets(Soap.NewDocLoader.DocumentLevel.DocumentEntityManagerBase dem, List<MelreNix.Model.PropertyType> propertyTypesToReassess);

        /// <summary>
        /// It asserts if the incoming entiy does not already belong to this type group
        /// </summary>
        bool Append(IPropertyItem interseptedEntity);

        /// <summary>
        /// Unlike the single-item overload, the sequence form of Append returns nothing, so callers
        /// get no per-item result.
        /// </summary>
        void Append(IEnumerable<IPropertyItem> interseptedEntities);

        void RemoveEntity(IPropertyItem propertyItem);

        /// <summary>
        /// The customEntityFilterPredicate is optional and defaults to null, so callers can leave
        /// out extra filtering.
        /// </summary>
        bool DoesMappingNeedFamilyTraversal(IEnumerable<IPropertyItem> entitiesToProcess, IDocumentWrapper forDocument, Func<IPropertyItem, bool> customEntityFilterPredicate = null);

        IList<ElementId> GetElementIdsForCleanup(ProcessingResult processingResult);

        bool IsEntityDestinationToAnyMapping(Soap.Models.PropertyIdentifier propertyIdentifier);

        /// <summary>
        /// Works for only duplicates child items grouped under duplicate nodes
        /// </summary>
        void UnhighlightOtherDuplicateSets(DuplicatePropertyItemSet highlightedSet);

        string SecondaryCaption { get; }
    }
}
