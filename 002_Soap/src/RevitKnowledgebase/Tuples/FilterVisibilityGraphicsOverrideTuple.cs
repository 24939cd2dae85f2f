/*
 * Pairs one filter's graphic overrides in a view with the shared base class. When the base swaps a
 * pattern id, the change is written back to the view as overrides for that filter.
 */
using Autodesk.Revit.DB;

namespace Soap.RevitKnowledgebase.Tuples
{
    public class FilterVisibilityGraphicsOverrideTuple : VisibilityGraphicsOverrideTuple
    {

        public ElementId FilterId { get; set; }

        public FilterVisibilityGraphicsOverrideTuple(Document Document, View View, ElementId ViewId, ElementId filterId, OverrideGraphicSettings OverrideGraphicSettings) : base(Document, View, ViewId, OverrideGraphicSettings)
        {
            FilterId = filterId;
        }
        public override ElementId GetElementOrCategoryId()
        {
            return FilterId;
        }

        /// <summary>
        /// The base calls this after a pattern id changes. It reapplies the full settings object to
        /// this filter in the view that GetView returns.
        /// </summary>
        protected override void SetGraphicsOverride()
        {
            GetView().SetFilterOverrides(FilterId, OverrideGraphicSettings);
        }
    }
}
