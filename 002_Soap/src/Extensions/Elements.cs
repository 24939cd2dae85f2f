namespace Soap.Extensions
{
    using System.Collections.Generic;
    using System.Linq;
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

        // The element's own id as a long
        public static long GetIdValue(this Element element)
        {
            return element.Id.GetIdValue();
        }

        // Hosted by a wall, floor or other element, itself or through any family it is nested in
        public static bool IsHostedByAnywhereInHierarchy(this Element element)
        {
            var current = element as FamilyInstance;
            while (current != null)
            {
                if (current.Host != null)
                {
                    return true;
                }
                current = current.SuperComponent as FamilyInstance;
            }
            return false;
        }

        // An element that can host others: walls, floors, roofs, ceilings
        public static bool IsSomeKindOfHost(this Element element)
        {
            return element is HostObject;
        }

        // The marker of a section, elevation or callout view drawn in another view
        public static bool ViewHandle(this Element element)
        {
            var categoryId = element?.Category?.Id?.GetIdValue();
            return categoryId == (long)BuiltInCategory.OST_Viewers || categoryId == (long)BuiltInCategory.OST_ViewerData;
        }

        // The element's own parameters, then those of its type
        public static IEnumerable<Parameter> GetAllParametersForElement(this Element element)
        {
            var parameters = element.Parameters.Cast<Parameter>();
            var elementType = element.Document?.GetElement(element.GetTypeId());
            return elementType == null ? parameters.ToList() : parameters.Concat(elementType.Parameters.Cast<Parameter>()).ToList();
        }
    }
}
