// Stand-in for Autodesk.Revit.UI.Selection.SelectableInViewFilter of Revit's RevitAPIUI.dll: passes
// the elements of the document that can be picked on screen, so neither types nor views.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection
{
    public class SelectableInViewFilter : ElementFilter
    {
        private readonly Document document;

        public SelectableInViewFilter(Document document, ElementId viewId)
        {
            this.document = document;
        }

        protected override bool Passes(Element element) =>
            element.Document == document && !(element is ElementType) && !(element is View);
    }
}
