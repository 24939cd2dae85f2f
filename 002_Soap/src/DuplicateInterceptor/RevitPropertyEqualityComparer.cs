using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace Soap.DuplicateInterceptor
{
    /// <summary>
    /// Decides whether two Revit properties (elements, categories, parameters) define the same
    /// thing, with the type-specific comparers where one exists and a deep value comparison
    /// otherwise.
    /// </summary>
    public static class RevitPropertyEqualityComparer
    {
        /// <summary>
        /// Materials, view filters and view templates go to their own comparers; a comparer that
        /// cannot decide counts as not equal. Other elements are compared value by value.
        /// </summary>
        public static bool AreRevitPropertiesEqual(Element element1, Element element2)
        {
            if (element1 == null || element2 == null)
                return element1 == element2;
            if (element1.GetType() != element2.GetType())
                return false;

            switch (element1)
            {
                case Material material:
                    return MaterialComparer.AreEqual(material, (Material)element2) == true;
                case ParameterFilterElement viewFilter:
                    return ViewFilterComparer.AreEqual(viewFilter, (ParameterFilterElement)element2);
                case View view:
                    return ViewTemplateComparer.AreEqual(view, (View)element2) == true;
                default:
                    return CompareAsObjects(element1, element2);
            }
        }

        /// <summary>
        /// Deep value comparison of two objects, ignoring identity properties (id, name, ...).
        /// </summary>
        public static bool CompareAsObjects(object object1, object object2)
        {
            return new CustomEqualityComparer(0).Equals(object1, object2);
        }

        /// <summary>
        /// Compares two categories; includeValidParams brings back properties the comparison
        /// otherwise ignores.
        /// </summary>
        public static bool AreCategoriesEqual(Category category1, Category category2, IEnumerable<string> includeValidParams = null)
        {
            return new CustomEqualityComparer(0, includeProperties: includeValidParams).Equals(category1, category2);
        }

        /// <summary>
        /// True when the element has a parameter of the same definition holding the same value.
        /// </summary>
        public static bool DoesParameterWithSameValueExistInElement(Parameter parameter, Element element)
        {
            var other = element?.Parameters?.Cast<Parameter>().FirstOrDefault(x => x.Definition?.Name == parameter.Definition?.Name && x.StorageType == parameter.StorageType);
            if (other == null)
                return false;

            switch (parameter.StorageType)
            {
                case StorageType.Integer:
                    return parameter.AsInteger() == other.AsInteger();
                case StorageType.Double:
                    return parameter.AsDouble() == other.AsDouble();
                case StorageType.String:
                    return parameter.AsString() == other.AsString();
                case StorageType.ElementId:
                    return parameter.AsElementId() == other.AsElementId();
                default:
                    return true;
            }
        }
    }
}
