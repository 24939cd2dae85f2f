/*
 * Pairs one element's graphic overrides in a view with the shared base class. When the base swaps
 * a pattern id, the change is written back to the view as overrides for that single element.
 */
using Autodesk.Revit.DB;

namespace Soap.RevitKnowledgebase.Tuples
{
    public class ElementVisibilityGraphicsOverrideTuple : VisibilityGraphicsOverrideTuple
    {
        public ElementId ElementId { get; set; }
        public ElementVisibilityGraphicsOverrideTuple(Document Document, View View, ElementId ViewId, ElementId ElementId, OverrideGraphicSettings OverrideGraphicSettings) :base(Document,View, ViewId, OverrideGraphicSettings)
        {
            this.ElementId = ElementId;
        }
        public override ElementId GetElementOrCategoryId()
        {
            return ElementId;
        }

        /// <summary>
        /// The base calls this after a pattern id changes. It reapplies the full settings object to
        /// this element in the view that GetView returns.
        /// </summary>
        protected override void SetGraphicsOverride()
        {
            GetView().SetElementOverrides(ElementId,OverrideGraphicSettings);
        }
    }
}
