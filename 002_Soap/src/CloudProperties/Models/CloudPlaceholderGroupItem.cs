/*
 * A property group item that holds no entities of its own. Append rejects children, mapping and
 * guid-based removal do nothing, and every cleanup or flat-list query returns a new empty list.
 * Its real behaviour is the VisualTree property, which notifies only on change, and RemoveEntity,
 * which detaches an item from the dependency lists and then lets a parent tree root prune empty
 * dependencies.
 */
using Autodesk.Revit.DB;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter.Mappings;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.Processor;
using Soap.VisualHierarchy;
using System.Collections.Generic;
using System.Linq;

namespace Soap.CloudProperties.Models
{
    internal class CloudPlaceholderGroupItem : CloudPropertyGroupItemBase, IConcretePropertyTypeGroupItem
    {
        private PropertyHierarchyItem visualTree;

        public PropertyHierarchyItem VisualTree
        {
            get => visualTree;
            set
            {
                // Equals avoids a refresh when the same or an equal tree is assigned, so listeners
                // hear only real changes.
                if (Equals(visualTree, value)) return;
                visualTree = value;
                RefreshProperty(nameof(VisualTree));
            }
        }
        /// <summary>
        /// The context argument is not stored or read.
        /// </summary>
        public CloudPlaceholderGroupItem(PropertyExplorerContext context)
        {
        }


        public override bool Append(IPropertyItem childItem)
        {
            // False tells the caller the child was not taken in.
            return false;
        }

        public override void Append(IEnumerable<IPropertyItem> interseptedEntities)
        {

        }

        public override void ApplyMappingFromMapset(EntityMappingWorkingSet entityMappingWorkingSet, bool ignorePrevMappingContainer, IEnumerable<IPropertyItem> propertyItems)
        {

        }

        public override void RemoveEntity(IPropertyItem propertyItem)
        {
            // For each direct dependency, the item is removed from that dependency's own list. The
            // cast throws if the item is not an IPropertyBaseItem. After the loop, the parent is
            // asked to drop empty dependencies only when it is an IPropertyTreeRoot.
            foreach (IPropertyBaseItem propertyGroupItem in Dependencies)
            {
                if (propertyGroupItem.Dependencies.Contains((IPropertyBaseItem)propertyItem))
                {
                    propertyGroupItem.Dependencies.Remove((IPropertyBaseItem)propertyItem);
                }
            }

            (Parent as IPropertyTreeRoot)?.RemoveEmptyDependencies();
        }

        /// <summary>
        /// A fresh empty list is returned, so the processing result never yields elements to clean
        /// up.
        /// </summary>
        public override IList<ElementId> GetElementIdsForCleanup(ProcessingResult processingResult)
        {
            List<ElementId> elmIdsToCleanup = new List<ElementId>();

            return elmIdsToCleanup;
        }

        public IList<ElementId> GetElementIdsForCleanup_AppearanceAssets()
        {
            List<ElementId> elmIdsToCleanup = new List<ElementId>();

            return elmIdsToCleanup;
        }

        public IList<ElementId> GetElementIdsForCleanup_StructuralAndThermalAssets()
        {
            List<ElementId> elmIdsToCleanup = new List<ElementId>();

            return elmIdsToCleanup;
        }

        /// <summary>
        /// The lowestLevelElementEntities flag has no effect, and the result is always empty.
        /// </summary>
        public override IEnumerable<IPropertyItem> GetFlatListOfElementEntities(bool lowestLevelElementEntities = true)
        {
            List<IPropertyItem> flatListElmEntities = new List<IPropertyItem>();

            return flatListElmEntities;
        }

        public IEnumerable<IPropertyBaseItem> GetFlatListOfFamilyParentGroupItems()
        {
            List<IPropertyBaseItem> flatListFamilyGroupItems = new List<IPropertyBaseItem>();

            return flatListFamilyGroupItems;
        }

        public override void RemoveEntities(IEnumerable<string> cloudPropertyGuidList)
        {
        }
    }
}
