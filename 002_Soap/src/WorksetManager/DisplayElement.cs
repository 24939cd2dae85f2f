using Autodesk.Revit.DB;
using Soap.CustomControls;
using Soap.Extensions;

namespace Soap.WorksetManager
{
    /// <summary>
    /// An element as the workset manager lists it: id, name, category and workset, read when the
    /// entry is made so the list stays readable after the element changes.
    /// </summary>
    public class DisplayElement : IEnhancedListBoxItem
    {
        public long ElementId { get; set; }

        public string ElementName { get; set; }

        public string CategoryName { get; set; }

        public string WorksetName { get; set; }

        public string DisplayText => string.IsNullOrEmpty(CategoryName)
            ? $"{ElementName} [{ElementId}]"
            : $"{CategoryName}: {ElementName} [{ElementId}]";

        public string SearchCaption => DisplayText;

        /// <summary>
        /// Without a workset name the element's current workset is read from its document.
        /// </summary>
        public static DisplayElement Create(Element element, string worksetName = null)
        {
            return new DisplayElement
            {
                ElementId = element.Id.GetIdValue(),
                ElementName = element.Name,
                CategoryName = element.Category?.Name,
                WorksetName = worksetName ?? element.Document?.GetWorksetTable()?.GetWorkset(element.WorksetId)?.Name
            };
        }

        public override string ToString() => DisplayText;
    }
}
