/*
 * Collects cloud line style entities in a flat list in its own Dependencies, accepting only
 * LineStyle entities that carry LineStyleDetails and whose caption is not yet present. Removing
 * the last entity through RemoveEntity also detaches the group from its parent. Mapping, cleanup,
 * flat-list and image-and-name work go to a LineStyleGroupItemBehavior created on first use, and
 * ProcessMapping defers to the cloud processing manager.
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
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.CloudProperties.Models
{
    public class CloudLineStylesGroupItem : CloudPropertyGroupItemBase, IConcretePropertyTypeGroupItem
    {
        private ILineStyleGroupItemBehavior standardBehavior;

        private ILineStyleGroupItemBehavior Behavior
        {
            get
            {
                // Creates the behavior on first access with this group as owner and keeps it for
                // later calls; the constructor's AcquireImageAndName is that first access.
                return standardBehavior ?? (standardBehavior = new LineStyleGroupItemBehavior(this));
            }
        }
        private PropertyHierarchyItem _visualTree;
        /// <summary>
        /// An equal value returns early, so OnPropertyToTransitive fires only when the tree
        /// actually changes.
        /// </summary>
        public PropertyHierarchyItem VisualTree { get => _visualTree; set { if (Equals(_visualTree, value)) return; _visualTree = value; OnPropertyToTransitive(nameof(VisualTree)); } }

        /// <summary>
        /// Creates a group item to hold a set of property items.
        /// </summary>
        public CloudLineStylesGroupItem(PropertyExplorerContext context)
        {
            PropertyType = MelreNix.Model.PropertyType.LineStyle;
            this.Context = context;
            GuardianContext = context.GuardianContext;
            // Runs after Context and GuardianContext are assigned, so both are set when the
            // behavior is first created.
            AcquireImageAndName();
        }

        /// <summary>
        /// A null argument throws ArgumentNullException. Otherwise it returns true only on an add:
        /// the entity must be a LineStyle with LineStyleDetails, and no existing dependency may
        /// share its caption under ordinal comparison.
        /// </summary>
        public override bool Append(IPropertyItem propertyItem)
        {
            if (propertyItem == null)
            {
                throw new ArgumentNullException(nameof(propertyItem));
            }

            var companyProperty = propertyItem as CloudEntity;

            var companyPropertyData = companyProperty.GetDataObject() as CloudProperty;
            if (companyProperty.PropertyType == MelreNix.Model.PropertyType.LineStyle)
            {
                if (null != companyPropertyData?.LineStyleDetails)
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

        public override void Append(IEnumerable<IPropertyItem> companyProperties)
        {
            // The result of each Append is ignored, and a null element in the sequence makes the
            // single-item Append throw.
            foreach (var comapnyProperty in companyProperties)
            {
                Append(comapnyProperty);
            }
        }

        /// <summary>
        /// When the removal empties the group, it removes itself from its parent's Dependencies if
        /// a parent and that collection exist; an absent item changes nothing.
        /// </summary>
        public override void RemoveEntity(IPropertyItem propertyItem)
        {
            if (Dependencies.Contains(propertyItem))
            {
                Dependencies.Remove(propertyItem);

                if (!Dependencies.Any())
                {
                    Parent?.Dependencies?.Remove(this);
                }
            }
        }

        public override void ApplyMappingFromMapset(EntityMappingWorkingSet entityMappingWorkingSet,
            bool ignorePrevMappingContainer,
            IEnumerable<IPropertyItem> propertyItems)
        {
            Behavior.ApplyMappingFromMapset(entityMappingWorkingSet, ignorePrevMappingContainer, propertyItems);
        }

        public override IList<ElementId> GetElementIdsForCleanup(ProcessingResult processingResult)
        {
            return Behavior.GetElementIdsForCleanup(processingResult);
        }

        public override IEnumerable<IPropertyItem> GetFlatListOfElementEntities(bool lowestLevelElementEntities = true)
            => Behavior.GetFlatListOfElementEntities(lowestLevelElementEntities);

        public IEnumerable<IPropertyBaseItem> GetFlatListOfFamilyParentGroupItems()
        {
            return null;
        }

        /// <summary>
        /// Matching direct entities are removed by CloudPropertyGuid. Looping over a ToList copy
        /// allows removal mid-loop, and an emptied group stays attached to its parent.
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

        public void AcquireImageAndName()
            => Behavior.AcquireImageAndName();

        public static PropertyItemProcessingDetails ProcessMapping(GuardianCloudProcessingManager cloudProcessingManager, List<IPropertyItem> entitiesToProcess)
            => cloudProcessingManager.ProcessMapping(entitiesToProcess);
    }
}
