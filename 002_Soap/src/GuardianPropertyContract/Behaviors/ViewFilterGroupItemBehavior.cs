/*
 * Cleanup behavior for a property group of view filters. The constructor stores the group item.
 * Cleanup sends the group's flat entity list, with Category as the type argument, to the base
 * gathering routine. The group icon is a packaged image resource.
 */
using Autodesk.Revit.DB;
using Soap.MVVM;
using Soap.NewDocLoader;
using Soap.NewDocLoader.Processor;
using System.Collections.Generic;

namespace Soap.GuardianPropertyContract.Behaviors
{
    public class ViewFilterGroupItemBehavior : GroupItemBehaviorBase, IGroupItemBehavior
    {
        public ViewFilterGroupItemBehavior(IConcretePropertyTypeGroupItem propertyTypeGroupItem) : base()
        {
            PropertyGroupItem = propertyTypeGroupItem;
        }

        public override IList<ElementId> GetElementIdsForCleanup(ProcessingResult processingResult)
        {
            // The true argument and the Category type are passed through to the base helpers,
            // which decide the ids returned.
            return GatherElementsForDeletion(GetFlatListOfElementEntities(true), processingResult, typeof(Category));
        }

        protected override System.Windows.Media.Imaging.BitmapImage GetPropertyGroupImage()
        {
            return new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/Guardian;component/Resources/ViewFilter16.png", System.UriKind.Relative));
        }
    }
}
