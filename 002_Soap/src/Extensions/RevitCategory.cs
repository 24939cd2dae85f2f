/*
 * Tests whether a Revit Category is usable by reading its CategoryType. A null category, or any
 * exception thrown by that read, counts as invalid.
 */
namespace Soap.Extensions
{
    using global::Autodesk.Revit.DB;

    public static class RevitCategory
    {
        public static bool IsValidObject(this Category category)
        {
            try
            {
                if (category == null) return false;
                _ = category.CategoryType;
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
