/*
 * Keeps cloud view-filter entities as a flat list of direct children, one per caption, and removes
 * them by entity or by cloud property GUID. The constructor sets the type and contexts, then calls
 * AcquireImageAndName through a ViewFilterGroupItemBehavior built on first use. That behavior also
 * receives the mapping, cleanup and flattening calls.
 */
using Autodesk.Revit.DB;
using Soap;
using Soap.GuardianPropertyContract;
using Soap.GuardianPropertyContract.Behaviors;
using Soap.LoadIntersepter.Mappings;
using Soap.Models;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.Processor;
using Soap.Utils;
using Soap.VisualHierarchy;
using System;
using System.Collections.Generic;
using System.Linq;
using MelreNix.Model;

namespace Soap.CloudProperties.Models
{
	public class CloudViewFiltersGroupItem : CloudPropertyGroupItemBase, IConcretePropertyTypeGroupItem
	{
		private IGroupItemBehavior behavior;
		private PropertyHierarchyItem visualTree;
		/// <summary>
		/// Built from this object on first access and reused afterwards.
		/// </summary>
		private IGroupItemBehavior Behavior
		{
			get
			{
				if (behavior == null)
				{
					behavior = new ViewFilterGroupItemBehavior(this);
				}
				return behavior;
			}
		}

		public PropertyHierarchyItem VisualTree
		{
			get
			{
				return visualTree;
			}
			set
			{
				// Assigning the same tree again returns early, so no change notification is
				// raised.
				if (Equals(visualTree, value))
				{
					return;
				}
				visualTree = value;
				OnParameterChange(nameof(VisualTree));
			}
		}

        public CloudViewFiltersGroupItem(PropertyExplorerContext context)
		{
			PropertyType = MelreNix.Model.PropertyType.ViewFilter;
			Context = context;
			GuardianContext = context.GuardianContext;
			AcquireImageAndName();
		}

		public override bool Append(IPropertyItem propertyItem)
		{
			if (propertyItem == null)
			{
				throw new ArgumentNullException("propertyItem");
			}

			CloudEntity companyProperty = propertyItem as CloudEntity;
			CloudProperty cloudProperty = companyProperty.GetDataObject() as CloudProperty;
			// Only view-filter entities with ViewFilterDetails are added; every other item returns
			// false.
			if (companyProperty.PropertyType == MelreNix.Model.PropertyType.ViewFilter)
			{
                if (cloudProperty?.ViewFilterDetails != null)
                {
                    // Captions are compared exactly. The first entity with a given caption is
                    // kept, and later ones return false.
                    if (this.Dependencies.Any(x => string.Equals(x.Caption, companyProperty.Caption)))
                    {
                        //Do nothing
                    }
                    else
                    {
                        AddDependency(companyProperty);
                        return true;
                    }
                }
            }
			return false;
		}

		public override void Append(IEnumerable<IPropertyItem> companyProperties)
		{
			// Results of the single Append calls are discarded.
			foreach (IPropertyItem propertyItem in companyProperties)
			{
				Append(propertyItem);
			}
		}

		public override void RemoveEntity(IPropertyItem propertyItem)
		{
			// An item not found leaves the tree unchanged. Removing the last child detaches this
			// group from its Parent, if it has one.
			if (Dependencies.Contains(propertyItem))
			{
				Dependencies.Remove(propertyItem);
				if (!Dependencies.Any())
				{
					this.Parent?.Dependencies?.Remove(this);
				}
			}
		}

		public override void ApplyMappingFromMapset(EntityMappingWorkingSet entityMappingWorkingSet, bool ignorePrevMappingContainer, IEnumerable<IPropertyItem> propertyItems)
		{
			Behavior.ApplyMappingFromMapset(entityMappingWorkingSet, ignorePrevMappingContainer, propertyItems);
		}

		public override IList<ElementId> GetElementIdsForCleanup(ProcessingResult processingResult)
		{
			return Behavior.GetElementIdsForCleanup(processingResult);
		}

		public override IEnumerable<IPropertyItem> GetFlatListOfElementEntities(bool lowestLevelElementEntities = true)
		{
			return Behavior.GetFlatListOfElementEntities(lowestLevelElementEntities);
		}

		public IEnumerable<IPropertyBaseItem> GetFlatListOfFamilyParentGroupItems()
		{
			// Returns null rather than an empty sequence.
			return null;
		}

		public override void RemoveEntities(IEnumerable<string> cloudPropertyGuidList)
		{
			// Children are copied with ToList so Dependencies can be changed inside the loop.
			// Unlike RemoveEntity, emptying the group here does not detach it from its parent.
			foreach (IPropertyItem item in (from x in Dependencies
				where x is IPropertyItem
				select x as IPropertyItem).ToList())
			{
				if (cloudPropertyGuidList.Contains(item.UPI.ElementIdWrapper.CloudPropertyGuid))
				{
					Dependencies.Remove(item);
				}
			}
		}

		public void AcquireImageAndName()
		{
			Behavior.AcquireImageAndName();
		}

		public static PropertyItemProcessingDetails ProcessMapping(GuardianCloudProcessingManager cloudProcessingManager, List<IPropertyItem> entitiesToProcess)
		{
			// Forwards the entities to the processing manager and returns its result.
			return cloudProcessingManager.ProcessMapping(entitiesToProcess);
		}
	}
}
