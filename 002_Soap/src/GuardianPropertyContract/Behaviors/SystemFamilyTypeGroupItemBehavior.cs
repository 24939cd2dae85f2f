/*
 * Gives a group node for system family types its behavior over a three-level tree: the group's
 * children, their children, and those children's children. It sets the node's icon and caption,
 * applies stored mapping records to items on the lower two levels by matching item name and parent
 * name, and collects Revit element ids of items to delete during cleanup. The flat item list from
 * GetFlatListOfElementEntities feeds both the mapping path, when no list is supplied, and the
 * cleanup path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using static Autodesk.Revit.DB.SpecTypeId;
using System.Windows.Media.Imaging;
using Autodesk.Revit.DB;
using Soap.Mapping;
using Soap.MVVM;
using Soap.NewDocLoader.Explorer;
using Autodesk.Revit.Creation;
using System.Windows;
using Soap.Models;
using Soap.NewDocLoader;
using Soap.NewDocLoader.Processor;
using Soap.LoadIntersepter.Mappings;
using Soap.Utils;

namespace Soap.GuardianPropertyContract.Behaviors
{
    public class SystemFamilyTypeGroupItemBehavior : ISystemFamilyTypeGroupItemBehavior, IGroupItemBehavior
    {
        IConcretePropertyTypeGroupItem PropertyGroupItem { get; set; }

        /// <summary>
        /// Behaviors for item: FamilyTypes
        /// </summary>
        public SystemFamilyTypeGroupItemBehavior(IConcretePropertyTypeGroupItem propertyTypeGroupItem)
        {
            this.PropertyGroupItem = propertyTypeGroupItem;
        }

        /// <summary>
        /// Image and name of SystemFamilyGroupItem
        /// </summary>
        public void AcquireImageAndName()
        {
            // The BitmapImage is built on the main-thread dispatcher and queued with InvokeAsync,
            // so the image may still be unset when this method returns, while the caption below is
            // set at once on the calling thread.
            PropertyGroupItem.Context.MainThreadDispatcher.InvokeAsync(() =>
            {
                PropertyGroupItem.Image = new BitmapImage(new Uri($"/Guardian;component/Resources/Families16.png", UriKind.Relative));
            });

            PropertyGroupItem.Caption = LoadIntersepter.InterseptedElements.SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(PropertyGroupItem.PropertyType);
        }

        /// <summary>
        /// Applies matching mappingInfo objects from entityMappingWorkingSet database to system family type group item sub entities (families and types).
        /// </summary>
        public void ApplyMappingFromMapset(EntityMappingWorkingSet entityMappingWorkingSet, bool ignorePrevMappingContainer, IEnumerable<IPropertyItem> propertyItems)
        {
            //Get FamilySymbols and FamilyName entities that are registered in NewMapSet - could be more than one
            var mappingInfoItems = entityMappingWorkingSet.GetMappingForAssignment().Where(x => x.IsDeleted != true
                    && x.SourcePropertyIdentifier?.PropertyType != null
                    && x.SourcePropertyIdentifier?.PropertyType == (int)PropertyGroupItem?.PropertyType);

            // A supplied list limits matching to those items; otherwise every item on the lower
            // two levels of the tree is searched.
            var items = propertyItems ?? GetFlatListOfElementEntities(true);

            foreach (var mappingInfo in mappingInfoItems)
            {
                var systemFamilyTypeName = mappingInfo.SourcePropertyIdentifier?.ItemName;
                var familyName = mappingInfo.SourcePropertyIdentifier?.ParentName;
                // Mapping records without an item name are skipped. Matching is case-sensitive on
                // both Name and the UPI parent name, and every match receives the record, not just
                // the first. Items that already have a MappingContainer are matched only when
                // ignorePrevMappingContainer is true.
                if (!string.IsNullOrEmpty(systemFamilyTypeName))
                {
                    //Find applicable entities - one by one
                    var entitiesToApplyMappingTo = items.Where(x => (ignorePrevMappingContainer || x.MappingContainer == null)
                                                                    && string.Equals(x.Name, systemFamilyTypeName)
                                                                    && string.Equals(x.UPI.ParentName, familyName)).ToList();

                    foreach (var entity in entitiesToApplyMappingTo)
                    {
                        entityMappingWorkingSet.ApplyMappingToEntity(entity, mappingInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Get a consolidated list of all leaf items in the tree, excluding groups - typically types
        /// </summary>
        public IEnumerable<IPropertyItem> GetFlatListOfElementEntities(bool lowestLevelElementEntities = true)
        {
            // Third-level items come before second-level ones, Union removes duplicates, and the
            // group's direct children are never included.
            var typesExtracted = PropertyGroupItem.Dependencies.SelectMany(x => x.Dependencies.SelectMany(y => y.Dependencies)).OfType<IPropertyItem>();
            var familiesExtracted = PropertyGroupItem.Dependencies.SelectMany(x => x.Dependencies).OfType<IPropertyItem>();
            return typesExtracted.Union(familiesExtracted);
        }

        /// <summary>
        /// Get the element ids ready for deletion
        /// </summary>
        public IList<ElementId> GetElementIdsForCleanup(ProcessingResult processingResult)
        {
            var items = GetFlatListOfElementEntities(true);
            return this.GatherElementsForDeletion(items, processingResult);
        }

        /// <summary>
        /// Gather elements to delete, including their parents
        /// </summary>
        private IList<ElementId> GatherElementsForDeletion(IEnumerable<IPropertyItem> propertyItems, ProcessingResult processingResult)
        {
            var elementIdsToDelete = new List<ElementId>();

            foreach (var item in propertyItems)
            {
                if (item != null)
                {
                    // An item is marked for deletion only when it is disallowed, has no mapping,
                    // and its UPI type is an ElementType; when a processingResult is given, it
                    // records the same items in DeletedItems.
                    if (!item.GetIsAllowed() && !item.IsMapped && item.UPI != null && item.UPI.Type.Is(typeof(ElementType)))
                    {
                        elementIdsToDelete.Add(item.UPI.ElementIdWrapper.ElementId);
                        if (processingResult != null)
                            processingResult.DeletedItems.Add(item);
                    }
                }
            }

            return elementIdsToDelete;
        }
    }
}
