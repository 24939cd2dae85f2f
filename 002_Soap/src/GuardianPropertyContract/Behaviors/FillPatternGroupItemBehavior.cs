/*
 * Supplies the fill-pattern behavior for one property group item. It flattens the group's
 * two-level tree into property items and picks the disallowed, unmapped fill-pattern items whose
 * element ids are to be deleted. It also sets the group's icon and caption, and applies mapset
 * mappings to items by name. GetElementIdsForCleanup feeds the flattened list into
 * GatherElementsForDeletion, and ApplyMappingFromMapset uses the same flattened list when the
 * caller passes no items. The icon is assigned through the UI dispatcher, while the caption is set
 * on the calling thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

using Soap.LoadIntersepter.InterseptedElements;
using Soap.LoadIntersepter.Mappings;
using Soap.NewDocLoader.Processor;
using Soap.Utils;

using MelreNix.Model;

namespace Soap.GuardianPropertyContract.Behaviors
{
    public class FillPatternGroupItemBehavior : IFillPatternGroupItemBehavior
    {
        private IConcretePropertyTypeGroupItem PropertyGroupItem { get; set; }

        
        public FillPatternGroupItemBehavior(IConcretePropertyTypeGroupItem propertyGroupItem)
        {
            PropertyGroupItem = propertyGroupItem;
        }

        public IEnumerable<IPropertyItem> GetFlatListOfElementEntities(bool lowestLevelElementEntities = true)
        {
            // Skips one level: the group's direct dependencies are treated as containers, and only
            // their children that are IPropertyItem come back. The lowestLevelElementEntities flag
            // is not read here, and the sequence is lazy, so it reflects the tree at the time it
            // is enumerated.
            return PropertyGroupItem.Dependencies.SelectMany(x => x.Dependencies).OfType<IPropertyItem>();
        }


        public IList<ElementId> GetElementIdsForCleanup(ProcessingResult processingResult)
        {
            return GatherElementsForDeletion(GetFlatListOfElementEntities(), processingResult);
        }


        private IList<ElementId> GatherElementsForDeletion(IEnumerable<IPropertyItem> propertyItems,
            ProcessingResult processingResult)
        {
            List<ElementId> ret = new List<ElementId>();

            foreach (var entityItem in propertyItems)
            {
                // An item is selected only when all five conditions hold. It is non-null,
                // explicitly not allowed and not mapped, and it has a UPI whose type is
                // FillPatternElement. An allowed item or a mapped item is always kept.
                if (entityItem != null && entityItem.GetIsAllowed() == false
                                       && !entityItem.IsMapped
                                       && entityItem.UPI != null
                                       && entityItem.UPI.Type.Is(typeof(FillPatternElement))
                   )
                {
                    ret.Add(entityItem.UPI.ElementIdWrapper.ElementId);
                    // A null processingResult only skips this record-keeping; the element id is
                    // still returned.
                    processingResult?.DeletedItems.Add(entityItem);
                }
            }

            return ret;
        }
        
        public void AcquireImageAndName()
        {
            // InvokeAsync only queues the image assignment, so it may run after this method has
            // returned and after the caption below is already set.
            PropertyGroupItem.Context.MainThreadDispatcher.InvokeAsync(() =>
            {
                PropertyGroupItem.Image =
                    new System.Windows.Media.Imaging.BitmapImage(
                        new Uri("/Guardian;component/Resources/FillPatterns16.png", UriKind.Relative));
            });
            PropertyGroupItem.Caption = SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(PropertyGroupItem.PropertyType);
        }


        public void ApplyMappingFromMapset(
            EntityMappingWorkingSet entityMappingWorkingSet, 
            bool ignorePrevMappingContainer,
            IEnumerable<IPropertyItem>? propertyItems
            )
        {   

            // Keeps mappings that are not flagged deleted, treating a null IsDeleted as not
            // deleted, and whose source property type equals this group's type. If the group's
            // PropertyType is null, no mapping matches.
            var mappingForAssignment = entityMappingWorkingSet
                .GetMappingForAssignment()
                .Where(x => !(x.IsDeleted ?? false)
                            && x.SourcePropertyIdentifier?.PropertyType != null
                            && x.SourcePropertyIdentifier?.PropertyType == (int?)PropertyGroupItem?.PropertyType)
                .ToList();

            var allPropertyGroupItems = propertyItems
                ?? GetFlatListOfElementEntities();

            foreach (var mapping in mappingForAssignment)
            {
                var fillPatternName =
                    mapping.SourcePropertyIdentifier?.ItemName;

                if (!String.IsNullOrEmpty(fillPatternName))
                {
                    // The name match uses ==, which is exact and case-sensitive. Unless
                    // ignorePrevMappingContainer is set, items that already carry a
                    // MappingContainer are skipped. ToList fixes the set of targets before any
                    // mapping is applied.
                    var entitiesToProcess = allPropertyGroupItems.Where(x => 
                        (ignorePrevMappingContainer || x.MappingContainer == null) 
                        && x.Name == fillPatternName).ToList();
                    
                    foreach (var entity in entitiesToProcess)
                    {
                        entityMappingWorkingSet.ApplyMappingToEntity(entity, mapping);
                    }
                }
            }
        }
    }
}
