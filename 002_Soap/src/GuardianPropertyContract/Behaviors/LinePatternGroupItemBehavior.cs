/*
 * Gives a line-pattern property group its icon and caption, applies saved mappings to the group's
 * items by exact name, and picks out line-pattern elements that should be deleted. Every method
 * works through the one group item passed to the constructor. The items come from that group's
 * Dependencies unless the caller passes its own list. ApplyMappingFromMapset and
 * GetElementIdsForCleanup both read the same flat list, so what the group holds decides what gets
 * mapped and what gets removed.
 */
using Autodesk.Revit.DB;
using Soap.LoadIntersepter.Mappings;
using Soap.Models;
using Soap.NewDocLoader.Processor;
using Soap.Utils;
using MelreNix.Model;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using Soap.Mapping;

namespace Soap.GuardianPropertyContract.Behaviors
{
	public class LinePatternGroupItemBehavior : ILinePatternGroupItemBehavior 
    {
		/// <summary>
		/// Group item whose context, property type and dependencies drive every method; the
		/// constructor sets it.
		/// </summary>
		IConcretePropertyTypeGroupItem PropertyGroupItem { get; set; }
		
		public LinePatternGroupItemBehavior(IConcretePropertyTypeGroupItem propertyTypeGroupItem)
        {
            PropertyGroupItem = propertyTypeGroupItem;
        }
		/// <inheritdoc/>
		public void AcquireImageAndName()
        {
	        // The BitmapImage is created on the main thread dispatcher, as WPF objects require.
	        // The call is not awaited, so Image may be assigned after Caption.
	        PropertyGroupItem.Context.MainThreadDispatcher.InvokeAsync(() =>
	        {
		        PropertyGroupItem.Image = new BitmapImage(new System.Uri("/Guardian;component/Resources/LinePatterns16.png", System.UriKind.Relative));
	        });
	        PropertyGroupItem.Caption = Soap.LoadIntersepter.InterseptedElements.SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(PropertyGroupItem.PropertyType);
        }
		/// <inheritdoc/>
		public void ApplyMappingFromMapset(EntityMappingWorkingSet entityMappingWorkingSet,
									 bool ignorePrevMappingContainer, 
									 IEnumerable<IPropertyItem> propertyItems)
        {
            // Keeps mappings that are not deleted and whose source property type equals this
            // group's type. For example, a LinePattern group ignores a mapping whose source is a
            // FillPattern. If PropertyGroupItem is null, the right side is null and no mapping
            // passes.
            IEnumerable<MappingInfo> mappingSources = entityMappingWorkingSet.GetMappingForAssignment()
                .Where(x => x.IsDeleted != true 
                            && x.SourcePropertyIdentifier != null 
                            && x.SourcePropertyIdentifier.PropertyType != null
                            && x.SourcePropertyIdentifier.PropertyType == (int?)this.PropertyGroupItem?.PropertyType); 
            // A null list means the whole group. A supplied list is used as is, so an empty list
            // applies nothing.
            IEnumerable<IPropertyItem> elementEntityItems = propertyItems ?? GetFlatListOfElementEntities();

            foreach (MappingInfo mappingInfo in mappingSources)
            {
                // Matching is by exact, case-sensitive equality of this source item name with each
                // item's Name.
                var linePatternName = mappingInfo.SourcePropertyIdentifier?.ItemName;

                // Mappings without a name are skipped. Unless ignorePrevMappingContainer is set,
                // items that already hold a MappingContainer are left alone. The matches are
                // copied with ToList before ApplyMappingToEntity changes them.
                if (!string.IsNullOrEmpty(linePatternName))
                    foreach (var property in elementEntityItems.Where(x => (ignorePrevMappingContainer || x.MappingContainer == null) &&
                                                                        string.Equals(x.Name, linePatternName)).ToList())
                        entityMappingWorkingSet.ApplyMappingToEntity(property, mappingInfo);
            }
        }
        /// <inheritdoc/>
        public IEnumerable<IPropertyItem> GetFlatListOfElementEntities(bool lowestLevelElementEntities = true)
        {
	        // Lazily filters the group's Dependencies down to IPropertyItem instances, so the
	        // result reflects the collection at the time it is enumerated.
	        return PropertyGroupItem.Dependencies.OfType<IPropertyItem>();
        }
		/// <inheritdoc/>
        public IList<ElementId> GetElementIdsForCleanup(ProcessingResult processingResult)
		{
			var entityItemList = this.GetFlatListOfElementEntities();
			return GatherElementsForDeletion(entityItemList, processingResult);
		}
		
		/// <summary>
		/// Returns the element IDs to delete and, alongside, records each chosen item in the
		/// processing result.
		/// </summary>
		IList<ElementId> GatherElementsForDeletion(IEnumerable<IPropertyItem> propertyItems, ProcessingResult processingResult)
		{
			var list = new List<ElementId>();
			
			foreach(var item in propertyItems)
			{
                // An item is chosen only when it is not allowed, not mapped, and its UPI type is
                // LinePatternElement. Null items are skipped.
                if (item != null && !item.GetIsAllowed() && !item.IsMapped)
					if (item.UPI != null && item.UPI.Type.Is(typeof(LinePatternElement)))
					{
						list.Add(item.UPI.ElementIdWrapper.ElementId);
						// When processingResult is null, only the record is skipped; the ID is
						// still returned.
						processingResult?.DeletedItems.Add(item);
					}
			}
			return list;
		}
    }
}
