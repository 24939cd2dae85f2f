/*
 * Supplies the shared-parameter version of a group-item behavior: cleanup gathers
 * SharedParameterElement ids for deletion from the group's flattened property items, and the group
 * icon is a relative pack resource image.
 */
using Autodesk.Revit.DB;
using Soap.ClientModel.SystemFamilyKinds;
using Soap.LoadIntersepter;
using Soap.Mapping;
using Soap.Models.Enums;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.Processor;
using Soap.RevitKnowledgebase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Soap.MessageDialogs;
using Soap.Models;
using Soap.Utils;
using Soap.CloudProperties;

namespace Soap.GuardianPropertyContract.Behaviors
{
    public class SharedParameterGroupItemBehavior : GroupItemBehaviorBase, IGroupItemBehavior
    {
        public SharedParameterGroupItemBehavior(IConcretePropertyTypeGroupItem propertyTypeGroupItem)
        {
            this.PropertyGroupItem = propertyTypeGroupItem;

        }

        public override IList<ElementId> GetElementIdsForCleanup(ProcessingResult processingResult)
        {
            // GatherElementsForDeletion comes from the base class, and passing
            // typeof(SharedParameterElement) limits the cleanup candidates to that element type.
            return this.GatherElementsForDeletion(this.GetFlatListOfElementEntities(true), processingResult, typeof(SharedParameterElement));
        }

        public override IEnumerable<IPropertyItem> GetFlatListOfElementEntities(Boolean lowestLevelElementEntities = true)
        {
            // The flag is ignored here; items are always taken two levels down, from the
            // dependencies of each direct dependency, and OfType drops anything that is not an
            // IPropertyItem.
            return PropertyGroupItem.Dependencies.SelectMany(x => x.Dependencies).OfType<IPropertyItem>();
        }

        protected override System.Windows.Media.Imaging.BitmapImage GetPropertyGroupImage()
        {
            return new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/Guardian;component/Resources/SharedParameter16.png", UriKind.Relative));
        }
    }
}
