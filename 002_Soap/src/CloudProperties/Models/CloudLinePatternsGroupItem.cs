/*
 * Holds cloud line pattern entities directly in its own Dependencies as a flat list, with no
 * subgroups. Append accepts only LinePattern entities that carry LinePatternDetails and rejects
 * captions already present; RemoveEntity drops an entity and detaches this group from its parent
 * once the group is empty. Mapping, cleanup, flat-list and image-and-name work go to a
 * LinePatternGroupItemBehavior created on first use, which the constructor triggers.
 * ProcessMapping hands the work to the cloud processing manager.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Soap.GuardianPropertyContract;
using Soap.GuardianPropertyContract.Behaviors;
using Soap.LoadIntersepter.Mappings;
using Soap.Models;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.Processor;
using Soap.PropertyRepresentation;
using Soap.VisualHierarchy;
using MelreNix.Model;
using System.Collections.Generic;
using System.Linq;

namespace Soap.CloudProperties.Models
{
    public class CloudLinePatternsGroupItem : CloudPropertyGroupItemBase, IConcretePropertyTypeGroupItem
    {
        private ILinePatternGroupItemBehavior _standardBehavior;
        /// <summary>
        /// Created lazily with this group as owner; AcquireImageAndName in the constructor is the
        /// first caller, so it exists once construction ends.
        /// </summary>
        private ILinePatternGroupItemBehavior Behavior => _standardBehavior ??= new LinePatternGroupItemBehavior(this);

        private PropertyHierarchyItem _visualTree;
        /// <summary>
        /// Setting an equal value returns early, so OnPropertyToTransitive is raised only on real
        /// changes.
        /// </summary>
        public PropertyHierarchyItem VisualTree { get => _visualTree; set { if (Equals(_visualTree, value)) return; _visualTree = value; OnPropertyToTransitive(nameof(VisualTree)); } }

        /// <summary>
        /// Creates a group item to hold a set of property items.
        /// </summary>
        public CloudLinePatternsGroupItem(PropertyExplorerContext Context)
        {
            PropertyType = MelreNix.Model.PropertyType.LinePattern;
            this.Context = Context;
            GuardianContext = Context.GuardianContext;
            // Called after PropertyType, Context and GuardianContext are assigned, so they are set
            // when the behavior is first created and used.
            AcquireImageAndName();
        }
        /// <summary>
        /// Returns true only when the entity is added. Null or non-CloudEntity input, another
        /// property type, missing LinePatternDetails, or a caption already present under ordinal,
        /// case-sensitive comparison all give false; for example, a second "Dash" entity is
        /// refused.
        /// </summary>
        public override bool Append(IPropertyItem mappableItem)
        {
            var companyProperty = mappableItem as CloudEntity;
            if (companyProperty == null)
                return false;

            var companyPropertyData = companyProperty.GetDataObject() as CloudProperty;
            if (companyProperty.PropertyType == MelreNix.Model.PropertyType.LinePattern)
            {
                if (null != companyPropertyData?.LinePatternDetails)
                {
                    if (!Dependencies.Any(x => string.Equals(x.Caption, companyProperty.Caption)))
                    {
                        AddDependency(companyProperty);
                        return true;
                    }
                }
            }
            return false;
        }

        public override void Append(IEnumerable<IPropertyItem> companyPropertiesMappable)
        {
            // Items that are not CloudEntity become null here, and the single-item Append then
            // skips them.
            foreach (var mappableItem in companyPropertiesMappable.Select(x => x as CloudEntity))
            {
                Append(mappableItem);
            }
        }

        /// <summary>
        /// After the removal, an empty group removes itself from its parent's Dependencies; with no
        /// parent, or a parent with no collection, it simply stays empty. An item not in the list
        /// leaves everything unchanged.
        /// </summary>
        public override void RemoveEntity(IPropertyItem propertyItem)
        {
            var dependencyList = Dependencies.ToList();
            if (Dependencies.Contains(propertyItem))
            {
                Dependencies.Remove(propertyItem);

                if (!Dependencies.Any())
                {
                    Parent?.Dependencies?.Remove(this);
                }
            }
        }

        /// <summary>
        /// Obtains the <a href="http://www.revitapidocs.com/2021/5569c9dc-6cbf-e189-20e6-6aa0c7a040bd.htm">AppearanceAssetElement</a> for clean-up.
        /// </summary>
        /// <returns>The AppearanceAssetElement IDs.</returns>
        public IList<ElementId> GetElementIdsForCleanup_AppearanceAssets()
        {
            // Returns a new empty list, so no appearance asset ids come from this group.
            return new List<ElementId> { };
        }

        public override void ApplyMappingFromMapset(EntityMappingWorkingSet entityMappingWorkingSet,
            bool ignorePrevMappingContainer,
            IEnumerable<IPropertyItem> propertyItems)
        {
            Behavior.ApplyMappingFromMapset(entityMappingWorkingSet, ignorePrevMappingContainer, propertyItems);
        }

        /// <summary>
        /// Obtains the <a href="http://www.revitapidocs.com/2021/57c0b631-0dd4-57eb-2526-1e1619dcc5ee.htm">StructuralAssetElement</a> and <a href="http://www.revitapidocs.com/2023/be2a6f82-fee8-4eb3-675d-8be0998ee35f.htm">ThermalAssetElement</a> for clean-up.
        /// </summary>
        /// <returns>The <a href="http://www.revitapidocs.com/2021/57c0b631-0dd4-57eb-2526-1e1619dcc5ee.htm">StructuralAssetElement</a> and <a href="http://www.revitapidocs.com/2023/be2a6f82-fee8-4eb3-675d-8be0998ee35f.htm">ThermalAssetElement</a> IDs.</returns>
        public IList<ElementId> GetElementIdsForCleanup_StructuralAndThermalAssets()
        {
            return null;
        }

        public IEnumerable<IPropertyBaseItem> GetFlatListOfFamilyParentGroupItems()
        {
            return null;
        }

        /// <summary>
        /// This enables for entities to participate in special processing after the regular analysis and clean-up processing has been done (inside of the <see cref="WorksetDocumentEntityManager"/>).
        /// </summary>
        /// <param name="cloudProcessingManager">The <see cref="GuardianCloudProcessingManager"/> to apply processing with.</param>
        /// <param name="entitiesToProcess">The entities to process.</param>
        public static PropertyItemProcessingDetails ProcessMapping(GuardianCloudProcessingManager cloudProcessingManager, List<IPropertyItem> entitiesToProcess)
            => cloudProcessingManager.ProcessMapping(entitiesToProcess);

        public override IEnumerable<IPropertyItem> GetFlatListOfElementEntities(bool lowestLevelElementEntities = true)
            => Behavior.GetFlatListOfElementEntities(lowestLevelElementEntities);

        public override IList<ElementId> GetElementIdsForCleanup(ProcessingResult processingResult)
        {
            return Behavior.GetElementIdsForCleanup(processingResult);
        }

        public void AcquireImageAndName()
            => Behavior.AcquireImageAndName();

        public static List<object> GetMatchingElementsFromDocument(CloudDocument document, PropertyIdentifier propertyIdentifier, bool ignoreCase)
        {
            return null;
        }

        /// <summary>
        /// Removes every direct IPropertyItem dependency whose CloudPropertyGuid is in the given
        /// list. The ToList copy lets Dependencies change during the loop, and unlike RemoveEntity
        /// the group does not detach from its parent when it is emptied.
        /// </summary>
        public override void RemoveEntities(IEnumerable<string> cloudPropertyGuidList)
        {
            foreach (IPropertyItem item in Dependencies.Where(x => x is IPropertyItem).Select(x => x as IPropertyItem).ToList())
            {
                if (cloudPropertyGuidList.Contains(item.UPI.ElementIdWrapper.CloudPropertyGuid))
                {
                    Dependencies.Remove(item);
                }
            }
        }
    }
}
