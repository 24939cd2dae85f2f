/*
 * Extends IAssociatedView with three settable height values, all doubles.
 */
using Soap.MVVM;

namespace Soap.ProjectCentral
{
    public interface IRevitAccordionView : IAssociatedView
    {
        double ContentHeightOffset { get; set; }
        double NonScrollingContentHeight { get; set; }
        double ScrollableContentHeight { get; set; }
    }
}
