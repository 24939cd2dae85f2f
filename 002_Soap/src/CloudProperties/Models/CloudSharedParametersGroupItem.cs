/*
 * Sorts cloud shared-parameter entities into child nodes, one for each data type label, and
 * removes them again by entity or by cloud property GUID. The constructor sets the property type,
 * Context and GuardianContext, then calls AcquireImageAndName through a
 * SharedParameterGroupItemBehavior built on first use. Mapping, cleanup and flattening calls go to
 * that same behavior instance. Append files an entity under the node whose caption comes from
 * RevitUtils.GetLabelForParameterType for the parameter's data type. RemoveEntity and
 * RemoveEntities search those nodes and drop any node that ends up empty.
 */
using Autodesk.Revit.DB;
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
using System.Net.Http;

namespace Soap.CloudProperties.Models
{
	public class CloudSharedParametersGroupItem : CloudPropertyGroupItemBase, IConcretePropertyTypeGroupItem
	{
		private IGroupItemBehavior behavior;
		private PropertyHierarchyItem visualTree;
		/// <summary>
		/// Built from this object on first access and then reused, so every forwarded call goes to
		/// one behavior instance.
		/// </summary>
		private IGroupItemBehavior Behavior
		{
			get
			{
				if (behavior == null)
				{
					behavior = new SharedParameterGroupItemBehavior(this);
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

        public CloudSharedParametersGroupItem(PropertyExplorerContext context)
		{
			PropertyType = MelreNix.Model.PropertyType.SharedParameter;
			Context = context;
			GuardianContext = context.GuardianContext;
			// Runs last so that Context and GuardianContext are already set when the behavior is
			// first built from this object.
			AcquireImageAndName();
		}

		public void CreateNode(string groupName, bool hasLazyLoadedDependencies = false)
		{
			// Creates or reuses a top-level data type node with no parent and no entity, passing
			// the lazy-load flag through.
			GetOrCreateGroupItem(groupName,null,hasLazyLoadedDependencies);
		}

		public override bool Append(IPropertyItem propertyItem)
		{
			if (propertyItem == null)
			{
				throw new ArgumentNullException("propertyItem");
			}
			CloudEntity cloudEntity = propertyItem as CloudEntity;
            CloudProperty cloudProperty = cloudEntity.GetDataObject() as CloudProperty;
            // An item is placed only if it is a shared parameter, has ParameterDetails and has a
            // non-null data type. Anything else returns false and leaves the tree unchanged.
            if (cloudEntity.PropertyType == MelreNix.Model.PropertyType.SharedParameter)
			{
                if (cloudProperty?.ParameterDetails != null)
                {
					string dataType = cloudProperty.ParameterDetails.GuardianParameterDefinition.DataType;
                    if(dataType != null)
                    {
                        // The data type string is wrapped as a ForgeTypeId and turned into a
                        // display label. Two parameters with the same data type therefore end up
                        // in the same node.
                        ForgeTypeId forgeTypeId = new ForgeTypeId(dataType);
                        string labelForParameterType = RevitUtils.GetLabelForParameterType(forgeTypeId);
                        var groupTypeGroupItem = GetOrCreateGroupItem(labelForParameterType, null, false);
                        // An entity counts as a duplicate only when both its caption and its
                        // caption tooltip match an existing child; a duplicate returns false. Two
                        // parameters with the same caption but different tooltips are both kept.
                        if (groupTypeGroupItem.Dependencies.Any(x =>
                            string.Equals(x.Caption, cloudEntity.Caption) &&
                            string.Equals(x.CaptionAnnotationTooltip, cloudEntity.CaptionAnnotationTooltip)))
                        {
                            //Do nothing
                        }
                        else
                        {
                            groupTypeGroupItem.AddDependency(cloudEntity);
                            return true; 
                        }  
                    } 
                }
			}
			return false;
		}

		public override void Append(IEnumerable<IPropertyItem> cloudPropertyItems)
        {
            foreach (IPropertyItem propertyItem in cloudPropertyItems)
            {
                // The result of each single Append is discarded, so rejected items are skipped
                // without notice.
                Append(propertyItem);

            }
		}

		public override void RemoveEntity(IPropertyItem propertyItem)
		{
			//cloud property item type 2 dependencies are the only ones relevant here. 
			//for now, loop through the top level dependencies and then their dependencies, and if you find the propertyItem in any of them remove it. 
			foreach (IPropertyBaseItem item2 in Dependencies.ToList())
			{
				// Dependencies is copied first because a data type node may be removed inside the
				// loop. The item is removed from every node that holds it, and each node left
				// empty is removed from this item.
				if (item2.Dependencies.Contains(propertyItem))
				{
					item2.Dependencies.Remove(propertyItem);
					if (!item2.Dependencies.Any())
					{
						Dependencies.Remove(item2);
					}
				}
			}
		}

		public override void ApplyMappingFromMapset(EntityMappingWorkingSet entityMappingWorkingSet, bool ignorePrevMappingContainer,
			IEnumerable<IPropertyItem> propertyItems)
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
			// Property items inside the data type groups are checked; an emptied group is dropped
			// by RemoveEntity.
			foreach (IPropertyItem item in (from x in Dependencies.OfType<IPropertyBaseItem>().SelectMany(g => g.Dependencies)
				where x is IPropertyItem
				select x as IPropertyItem).ToList())
			{
				// Each match goes through RemoveEntity, which searches all data type nodes again
				// and drops any node it empties.
				if (cloudPropertyGuidList.Contains(item.UPI.ElementIdWrapper.CloudPropertyGuid))
				{
					RemoveEntity(item);
				}
			}
		}

		public void AcquireImageAndName()
		{
			Behavior.AcquireImageAndName();
		}

		public static PropertyItemProcessingDetails ProcessMapping(GuardianCloudProcessingManager cloudProcessingManager, List<IPropertyItem> entitiesToProcess)
		{
			// Forwards the entities to the processing manager and returns its details unchanged.
			return cloudProcessingManager.ProcessMapping(entitiesToProcess);
		}
    }

}
