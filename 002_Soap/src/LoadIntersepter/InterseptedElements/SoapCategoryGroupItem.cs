/*
 * Pairs a Revit Category with a display caption, passing the caption to the SoapGroupItem base and
 * exposing the category read-only.
 */
using Autodesk.Revit.DB;


namespace Soap.LoadIntersepter.InterseptedElements
{
    public class SoapCategoryGroupItem : SoapGroupItem
    {
        private Category _category;

        public Category Category => _category;

        public SoapCategoryGroupItem(Category Category, string caption) : base(caption)
        {
            _category = Category;
        }
    }
}
