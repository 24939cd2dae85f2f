/*
 * Gives a line-style property group its icon and caption, applies saved mappings to the group's
 * items by exact name, and picks out category elements that should be deleted. Every method acts
 * on the one group item passed to the constructor. The items come from its Dependencies unless the
 * caller passes a list. A LineStyle group also accepts mappings whose source is a line pattern, so
 * line-pattern rules can reach line styles. Both the mapping step and the cleanup step read the
 * same flat list.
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
	public class LineStyleGroupItemBehavior : ILineStyleGroupItemBehavior 
    {
		/// <summary>
		/// Group item whose context, property type and dependencies drive every method; the
		/// constructor sets it.
		/// </summary>
		IConcretePropertyTypeGroupItem PropertyGroupItem { get; set; }
        
		public LineStyleGroupItemBehavior(IConcretePropertyTypeGroupItem propertyTypeGroupItem)
        {
            PropertyGroupItem = propertyTypeGroupItem;
        }
		/// <inheritdoc/>
        public void AcquireImageAndName()
        {
	        // The BitmapImage is built on the main thread dispatcher, as WPF objects require. The
	        // call is not awaited, so Caption can be set before Image.
	        PropertyGroupItem.Context.MainThreadDispatcher.InvokeAsync(() =>
	        {
		        PropertyGroupItem.Image = new BitmapImage(new System.Uri("/Guardian;component/Resources/LineStyles16.png", System.UriKind.Relative));
	        });
	        PropertyGroupItem.Caption = Soap.LoadIntersepter.InterseptedElements.SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(PropertyGroupItem.PropertyType);
        }
		/// <inheritdoc/>
		public void ApplyMappingFromMapset(EntityMappingWorkingSet entityMappingWorkingSet, 
									bool ignorePrevMappingContainer, 
									IEnumerable<IPropertyItem> propertyItems)
        {
            // Accepts mappings that are not deleted and whose source type equals the group's own
            // type. A LineStyle group also accepts LinePattern sources. For example, a mapping
            // with a LinePattern source named "Dash" is applied to a line-style item named "Dash".
            IEnumerable<MappingInfo> mappingSources = entityMappingWorkingSet.GetMappingForAssignment()
                .Where(x => x.IsDeleted != true
                            && x.SourcePropertyIdentifier != null 
                            && x.SourcePropertyIdentifier.PropertyType != null 
                            && ((x.SourcePropertyIdentifier.PropertyType == (int?)this.PropertyGroupItem?.PropertyType)
                                || (this.PropertyGroupItem?.PropertyType == PropertyType.LineStyle && x.SourcePropertyIdentifier?.PropertyType == (int)PropertyType.LinePattern))); 
            // A null list means every item in the group. A supplied list, even an empty one, is
            // used unchanged.
            IEnumerable<IPropertyItem> elementEntityItems = propertyItems ?? GetFlatListOfElementEntities();

            foreach (MappingInfo mappingInfo in mappingSources)
            {
                // The source item name is compared to each item's Name with case-sensitive
                // equality.
                var lineStyleName = mappingInfo.SourcePropertyIdentifier?.ItemName;

                // Nameless mappings are skipped. Items that already have a MappingContainer are
                // touched only when ignorePrevMappingContainer is true. ToList snapshots the
                // matches before they are changed.
                if (!string.IsNullOrEmpty(lineStyleName))
                    foreach (var property in elementEntityItems.Where(x => (ignorePrevMappingContainer || x.MappingContainer == null) &&
                                                                        string.Equals(x.Name, lineStyleName)).ToList())
                        entityMappingWorkingSet.ApplyMappingToEntity(property, mappingInfo);
            }
        }
        /// <inheritdoc/>
        public IEnumerable<IPropertyItem> GetFlatListOfElementEntities(bool lowestLevelElementEntities = true)
        {
	        // Lazily filters the group's Dependencies to IPropertyItem instances; other dependency
	        // kinds are dropped.
	        return PropertyGroupItem.Dependencies.OfType<IPropertyItem>();
        }
		/// <inheritdoc/>
        public IList<ElementId> GetElementIdsForCleanup(ProcessingResult processingResult)
		{
			var entityItemList = this.GetFlatListOfElementEntities();
			return GatherElementsForDeletion(entityItemList, processingResult);
		}
		
		/// <summary>
		/// Collects IDs to delete and logs each chosen item in the processing result, so both stay
		/// in step.
		/// </summary>
		IList<ElementId> GatherElementsForDeletion(IEnumerable<IPropertyItem> propertyItems, ProcessingResult processingResult)
		{
			var list = new List<ElementId>();
			
			foreach(var item in propertyItems)
			{
				// An item must be neither allowed nor mapped to be chosen; null items are skipped.
				if(item != null && !item.GetIsAllowed() && !item.IsMapped)
				{
					// Only items whose UPI type is Category are collected here.
					if(item.UPI != null && item.UPI.Type.Is(typeof(Category)))
					{
						list.Add(item.UPI.ElementIdWrapper.ElementId);
						// A null processingResult skips the log entry but still returns the ID.
						processingResult?.DeletedItems.Add(item);
					}
				}
			}
			return list;
		}
    }
}
