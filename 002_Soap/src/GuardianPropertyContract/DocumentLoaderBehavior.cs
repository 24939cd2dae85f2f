/*
 * Defines two contracts for the document loader's property tree. The first extends the property
 * group and base item contracts with a visual tree and a flat list of family parent group items.
 * The second is internal and exposes a Has flag for each content kind, a getter for the entities
 * of each kind, and operations that apply the map set, notify mapping changes, run counts, load
 * images and names, and reassess rename candidates.
 */
using System.Collections.Generic;
using Soap.VisualHierarchy;
using MelreNix.Model;

namespace Soap.GuardianPropertyContract
{
    public interface IConcretePropertyTypeGroupItem : IPropertyTypeGroupItem, IPropertyBaseItem
    {
        PropertyHierarchyItem VisualTree { get; set; }

        IEnumerable<IPropertyBaseItem> GetFlatListOfFamilyParentGroupItems();
    }

    internal interface IDocumentLoaderBehavior
    {
        bool HasExternalTypes { get; }
        bool HasItems { get; }
        bool HasFillPatterns { get; }
        bool HasLinePatterns { get; }
        bool HasLineStyles { get; }
        bool HasMaterials { get; }
        bool HasSharedParameters { get; }
        bool HasSubcategories { get; }
        bool HasSystemTypes { get; }
        bool HasViewFilters { get; }
        bool HasViewTemplates { get; }
        bool HasTransitiveMapping { get; }
        bool HasVisibleItems { get; }

        void ApplyMapSetToContentTree();

        IEnumerable<IPropertyTypeGroupItem> GetAllPropertyGroupItems();
        /// <summary>
        /// This getter is overloaded, and the second form also filters by PropertyType. Neither
        /// form gives lowestLevelElementEntities a default, whereas every per-kind getter below
        /// defaults it to true.
        /// </summary>
        IEnumerable<IPropertyItem> GetAllPropertyTypeEntitites(bool lowestLevelElementEntities);
        IEnumerable<IPropertyItem> GetAllPropertyTypeEntitites(bool lowestLevelElementEntities, PropertyType propertyType);
        IEnumerable<IPropertyItem> GetExternalFamiliesEntities(bool lowestLevelElementEntities = true);
        IEnumerable<IPropertyItem> GetFillPatternEntities(bool lowestLevelElementEntities = true);
        IEnumerable<IPropertyItem> GetLinePatternEntities(bool lowestLevelElementEntities = true);
        IEnumerable<IPropertyItem> GetLineStylesEntities(bool lowestLevelElementEntities = true);
        IEnumerable<IPropertyItem> GetMaterialEntities(bool lowestLevelElementEntities = true);
        IEnumerable<IPropertyItem> GetSharedParameterEntities(bool lowestLevelElementEntities = true);
        IEnumerable<IPropertyItem> GetSubcategoryEntities(bool lowestLevelElementEntities = true);
        IEnumerable<IPropertyItem> GetSystemFamilyEntities(bool lowestLevelElementEntities = true);
        IEnumerable<IPropertyItem> GetViewFilterEntities(bool lowestLevelElementEntities = true);
        IEnumerable<IPropertyItem> GetViewTemplateEntities(bool lowestLevelElementEntities = true);

        bool IsEntityDestinationToAnyMapping(IPropertyItem interseptedEntity);
        void NotifyEntityMappingChanged();
        void PerformStaticCounts();
        void AcquireImageAndName();
        /// <summary>
        /// forSubset is optional and defaults to null, so a caller may leave it out or pass a list
        /// of items.
        /// </summary>
        void ReassessRenameCandidates(List<IPropertyBaseItem> forSubset = null);
    }
}
