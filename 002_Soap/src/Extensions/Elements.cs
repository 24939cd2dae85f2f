namespace Soap.Extensions
{
    using Autodesk.Revit.DB;
    using Soap.Utils;

    public static class Elements
    {
        // Method to return a long ID string for an Element
        public static string ToLongString(this Element element, bool skipLabels = false)
        {
            // Throws on a null element here, before the null-conditional on the category.
            var id = element.Id.GetIdValue();
            var name = RevitUtils.GetElementName(element);
            var category = element?.Category?.Name ?? "null"; // Avoid NullReferenceException
            var isElementType = element is ElementType;
            var className = element.GetType().Name;  // Get Class name dynamically

            // With skipLabels the five fields are tab-separated for column output.
            var format = skipLabels ? "{0}\t{1}\t{2}\t{3}\t{4}" : "Id: {0}, Name: {1}, Category: {2}, IsElementType: {3}, Class: {4}";

            return string.Format(format, id, name, category, isElementType, className);
        }

        // Extension method to convert ElementId to a long
        public static long GetIdValue(this ElementId elementId)
        {
            // Full 64-bit id value.
            return elementId.Value; // Revit 2024's ElementId.Value
        }
    }
}
