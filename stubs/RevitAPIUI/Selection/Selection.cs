// Stand-in for Autodesk.Revit.UI.Selection.Selection of Revit's RevitAPIUI.dll: the ids selected in
// one document.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection
{
    public class Selection
    {
        private List<ElementId> elementIds = new List<ElementId>();

        public ICollection<ElementId> GetElementIds() => elementIds.ToList();

        public void SetElementIds(ICollection<ElementId> elementIds) => this.elementIds = elementIds.ToList();
    }
}
