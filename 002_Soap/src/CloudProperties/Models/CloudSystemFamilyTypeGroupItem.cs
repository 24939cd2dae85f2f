/*
 * Files cloud system-family-type entities in a two-level tree. The node names come from
 * CustomPropertyOrganizationManager.GetOrganizationalParent_systemType, given the system family
 * name and the category name. CreateDefaultNodes and Append build the same first- and second-level
 * nodes, and GetCloudGroupItem repeats that lookup so RemoveEntity finds the node an entity was
 * appended under. Mapping, cleanup, flattening and image/name calls all go to one
 * SystemFamilyTypeGroupItemBehavior created on first use. If the organization info is null or
 * marked Skip, no node is built and Append returns false.
 */
using Autodesk.Revit.DB;
using Soap.GuardianPropertyContract;
using Soap.GuardianPropertyContract.Behaviors;
using Soap.LoadIntersepter.InterseptedElements;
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
	public class CloudSystemFamilyTypeGroupItem : CloudPropertyGroupItemBase, IConcretePropertyTypeGroupItem
	{
		private ISystemFamilyTypeGroupItemBehavior _standardBehavior;
		private PropertyHierarchyItem visualTree;
		/// <summary>
		/// Built on first access and reused. GetFlatListOfElementEntities casts it to
		/// IGroupItemBehavior to reach that method.
		/// </summary>
		private ISystemFamilyTypeGroupItemBehavior Behavior
		{
			get
			{
				if (_standardBehavior == null)
				{
					_standardBehavior = new SystemFamilyTypeGroupItemBehavior(this);
				}
				return _standardBehavior;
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

        public CloudSystemFamilyTypeGroupItem(PropertyExplorerContext Context)
		{
			PropertyType = MelreNix.Model.PropertyType.SystemFamily;
			this.Context = Context;
			GuardianContext = Context.GuardianContext;
			// Runs last so that Context and GuardianContext are set before the behavior is first
			// built from this object.
			AcquireImageAndName();
		}

		/// <summary>
		/// Builds the nodes for a family and category before any entity arrives. Only the
		/// second-level node gets the lazy-load flag; the first-level node always gets false.
		/// </summary>
		public void CreateDefaultNodes(string familyName, string categoryName, bool hasLazyLoadedDependencies = false)
		{
			CustomPropertyOrganizationManager.FamilyOrganizationInfo familyOrgInfo = CustomPropertyOrganizationManager.GetOrganizationalParent_systemType(familyName, categoryName);

            //If null, that's okay, it means the element should go directly intot he Family Named with no parents. 
            if (familyOrgInfo != null)
			{
				// When Skip is set, no node is created for this family and category.
				if (!familyOrgInfo.Skip)
				{
					var level1Parent = GetOrCreateGroupItem(familyOrgInfo.Level1Parent, null,false);
					GetOrCreateGroupItem(familyOrgInfo.Level2Parent, level1Parent, hasLazyLoadedDependencies);
                }
			}
		}

		public override bool Append(IPropertyItem mappableItem)
		{
			CloudEntity companyProperty = mappableItem as CloudEntity;
			CloudProperty cloudProperty = companyProperty.GetDataObject() as CloudProperty;
            if (companyProperty.PropertyType == MelreNix.Model.PropertyType.SystemFamily)
            {
                // The family name comes from SystemFamilyKind. The category name is null when
                // Category is null, and that null is passed on to the organization lookup.
                if (cloudProperty?.SystemFamilyTypeDetails != null)
                {
                    CustomPropertyOrganizationManager.FamilyOrganizationInfo familyOrgInfo = CustomPropertyOrganizationManager.GetOrganizationalParent_systemType(
                        RevitUtils.GetSystemFamilyName(companyProperty.GuardianPropertyRepresentation.SystemFamilyTypeDetails.SystemFamilyKind), companyProperty.GuardianPropertyRepresentation.SystemFamilyTypeDetails.Category?.CategoryName);

                    if(familyOrgInfo != null)
                    {
						if (!familyOrgInfo.Skip)
						{
							// The first-level node has no parent, the second-level node is created
							// under it, and the entity is placed in the second-level node.
							var level1Parent = GetOrCreateGroupItem(familyOrgInfo.Level1Parent, null,false);
							var level2Parent = GetOrCreateGroupItem(familyOrgInfo.Level2Parent, level1Parent,false);

							// Unlike the shared-parameter grouping, only the caption is compared.
							// A second entity with the same caption under the same node returns
							// false.
							if (level2Parent.Dependencies.Any(x => string.Equals(x.Caption, companyProperty.Caption)))
							{
								//Do nothing
							}
							else
							{
								level2Parent.AddDependency(companyProperty);
								return true;
							}
						}
                    }
                }
            }
            return false;
		}

        public override void Append(IEnumerable<IPropertyItem> companyPropertiesMappable)
        {
            // Items are cast with as, and each result from Append is discarded.
            foreach (CloudEntity companyProperty in companyPropertiesMappable.Select(x => x as CloudEntity))
            {
                Append(companyProperty);
            }
        }

        public override void RemoveEntity(IPropertyItem propertyItem)
        {
            // The second-level node is looked up before removal but is used only when the entity
            // is not a direct child.
            var cloudGroupItem = GetCloudGroupItem(propertyItem);

            // A direct child is removed here. When that leaves this item empty, this item detaches
            // itself from its Parent, if it has one.
            if (Dependencies.Contains(propertyItem))
            {
                Dependencies.Remove(propertyItem);
                if (!Dependencies.Any())
                {
                    this.Parent?.Dependencies?.Remove(this);  
                }
            }
            else
            {
                RemoveCloudGroupItem(propertyItem, cloudGroupItem);
            }
        }

        private void RemoveCloudGroupItem(IPropertyItem propertyItem, CloudGroupItem cloudGroupItem)
        {
            if (cloudGroupItem != null)
            {
                // Null Dependencies counts as not containing the item. An emptied second-level
                // node is removed from its parent, but a first-level node that becomes empty
                // stays.
                if (cloudGroupItem.Dependencies?.Contains(propertyItem) ?? false)
                {
                    cloudGroupItem.Dependencies.Remove(propertyItem);
                    if (!cloudGroupItem.Dependencies.Any())
                    {
                        cloudGroupItem.Parent?.Dependencies?.Remove(cloudGroupItem); 
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for entities that are not system families, have no SystemFamilyTypeDetails,
        /// or get null or Skip organization info. Otherwise it makes the same GetOrCreateGroupItem
        /// calls as Append, so it reaches the node the entity was added to.
        /// </summary>
        private CloudGroupItem GetCloudGroupItem(IPropertyItem propertyItem)
        {
            CloudGroupItem cloudGroupItem = null;
            CloudEntity companyProperty = propertyItem as CloudEntity;
            CloudProperty cloudProperty = companyProperty.GetDataObject() as CloudProperty;
            if (companyProperty.PropertyType == MelreNix.Model.PropertyType.SystemFamily)
            {
                if (cloudProperty?.SystemFamilyTypeDetails != null)
                {
                    CustomPropertyOrganizationManager.FamilyOrganizationInfo familyOrgInfo = CustomPropertyOrganizationManager.GetOrganizationalParent_systemType(
                        RevitUtils.GetSystemFamilyName(companyProperty.GuardianPropertyRepresentation.SystemFamilyTypeDetails.SystemFamilyKind), companyProperty.GuardianPropertyRepresentation.SystemFamilyTypeDetails.Category?.CategoryName);
                    if(familyOrgInfo != null)
                    {
                        if(!familyOrgInfo.Skip)
                        {
                            var level1Parent = GetOrCreateGroupItem(familyOrgInfo.Level1Parent, null,false);
                            cloudGroupItem = GetOrCreateGroupItem(familyOrgInfo.Level2Parent, level1Parent,false);
                        }
                    }
                }
            }
            return cloudGroupItem;
        }

        public IList<ElementId> GetElementIdsForCleanup_AppearanceAssets()
		{
			// Returns a new empty list, whereas the structural and thermal variant below returns
			// null.
			return new List<ElementId>();
		}

        public override void ApplyMappingFromMapset(EntityMappingWorkingSet entityMappingWorkingSet, bool ignorePrevMappingContainer, IEnumerable<IPropertyItem> propertyItems)
        {
            Behavior.ApplyMappingFromMapset(entityMappingWorkingSet, ignorePrevMappingContainer, propertyItems);
        }

        public IList<ElementId> GetElementIdsForCleanup_StructuralAndThermalAssets()
		{
			return null;
		}

		public IEnumerable<IPropertyBaseItem> GetFlatListOfFamilyParentGroupItems()
		{
			return null;
		}

		public static PropertyItemProcessingDetails ProcessMapping(GuardianCloudProcessingManager cloudProcessingManager, List<IPropertyItem> entitiesToProcess)
		{
			return cloudProcessingManager.ProcessMapping(entitiesToProcess);
		}

		public override IEnumerable<IPropertyItem> GetFlatListOfElementEntities(bool lowestLevelElementEntities = true)
		{
			return ((IGroupItemBehavior)Behavior).GetFlatListOfElementEntities(lowestLevelElementEntities);
		}

		public override IList<ElementId> GetElementIdsForCleanup(ProcessingResult processingResult)
		{
			return Behavior.GetElementIdsForCleanup(processingResult);
		}

		public void AcquireImageAndName()
		{
			Behavior.AcquireImageAndName();
		}

		public static List<object> GetMatchingElementsFromDocument(CloudDocument document, PropertyIdentifier propertyIdentifier, bool ignoreCase)
		{
			// Returns null whatever arguments are passed.
			return null;
		}

		public override void RemoveEntities(IEnumerable<string> cloudPropertyGuidList)
		{
			// The lists are copied so that items can be removed while iterating; direct children
			// and entities in second-level nodes are compared by cloud property GUID.
			foreach (IPropertyItem item in (from x in Dependencies
				where x is IPropertyItem
				select x as IPropertyItem).ToList())
			{
				if (cloudPropertyGuidList.Contains(item.UPI.ElementIdWrapper.CloudPropertyGuid))
				{
					Dependencies.Remove(item);
				}
			}
			// Only nodes exactly two levels deep are searched. Each match is removed through
			// RemoveCloudGroupItem, which also drops a second-level node left empty.
			foreach (CloudGroupItem level1Parent in Dependencies.OfType<CloudGroupItem>().ToList())
			{
				foreach (CloudGroupItem level2Parent in level1Parent.Dependencies.OfType<CloudGroupItem>().ToList())
				{
					// Each level is copied with ToList because removal changes the collections
					// being walked.
					foreach (IPropertyItem item in level2Parent.Dependencies.OfType<IPropertyItem>().ToList())
					{
						if (cloudPropertyGuidList.Contains(item.UPI.ElementIdWrapper.CloudPropertyGuid))
						{
							RemoveCloudGroupItem(item, level2Parent);
						}
					}
				}
			}
		}
	}

}
