/*
 * Pairs one category's graphic overrides in a view with the shared base class. When the base swaps
 * a pattern id, the change is written back to the view as overrides for that category.
 */
using Autodesk.Revit.DB;

namespace Soap.RevitKnowledgebase.Tuples
{
    public class CategoryVisibilityGraphicsOverrideTuple : VisibilityGraphicsOverrideTuple
    {
        public ElementId CategoryId { get; set; }

        public CategoryVisibilityGraphicsOverrideTuple(Document Document, View View,ElementId ViewId, ElementId CategoryId, OverrideGraphicSettings OverrideGraphicSettings):base(Document, View, ViewId, OverrideGraphicSettings)
        {
            this.CategoryId = CategoryId;
        }
        public override ElementId GetElementOrCategoryId()
        {
            return CategoryId;
        }

        /// <summary>
        /// The base calls this after it changes a pattern id. It reapplies the whole settings
        /// object to the category through the view that GetView returns.
        /// </summary>
        protected override void SetGraphicsOverride()
        {
            GetView().SetCategoryOverrides(CategoryId, OverrideGraphicSettings);
        }
    }
}
