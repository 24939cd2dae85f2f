/*
 * Builds a JSON-serializable snapshot of a Revit element: id value, name, unique id and runtime
 * class name, plus optional category, type info and derived type and family names. Overloads
 * accept a document with an ElementId, an Element, or a ViewFilterLight, and each returns null
 * when its input is null. The Element overload tests the element against Family, View,
 * ParameterFilterElement and ElementType in a fixed order to pick its category and type sources.
 * Later steps override FNm set by earlier ones. CommonPath and IsSameElementByUniqueId let
 * snapshots be matched by path or unique id.
 */
using Autodesk.Revit.DB;
using FastCloner.Code;
using Newtonsoft.Json;
using Soap.Extensions;
using Soap.Utils;
using System;
using System.Xml.Serialization;

namespace Soap.Models
{
    public class ElementInfo
    {
        [JsonIgnore]
        public string CommonPath => string.IsNullOrEmpty(FamilyPath) ? this.Path : this.FamilyPath;

        public static ElementInfo Create(Autodesk.Revit.DB.Document document, ElementId elementId, string familyPath = null)
        {
            if (elementId is object && document is object)
            {
                // GetElement yields null for an id not in the document, and the Element overload
                // then returns null.
                var element = document.GetElement(elementId);
                // An empty familyPath is treated like no path, so FamilyPath ends up null rather
                // than empty.
                if (!string.IsNullOrEmpty(familyPath))
                    return Create(element, familyPath);
                else
                    return Create(element);
            }

            return null;

        }


        public static ElementInfo Create(Element element, string familyPath = null, bool includeCategoryAndType = true)
        {
            if (element is object)
            {
                var retValue = new ElementInfo();
                retValue.Id = element.Id.GetIdValue();
                retValue.Nm = element.Name;
                retValue.FamilyPath = familyPath;
                retValue.UniqueId = element.UniqueId;

                // CNm holds the runtime .NET class name of the element, such as Wall or
                // FamilyInstance, not its Revit category.
                retValue.CNm = element?.GetType()?.Name;

                // With includeCategoryAndType false, only the identity fields above are filled and
                // the category, type and family-name fields stay null.
                if (includeCategoryAndType == true) {
                    var elementFamily = element as Family;
                    var viewTemplate = element as View;
                    var viewFiltersFilter = element as ParameterFilterElement;

                    // Category sources are tried in order: a Family uses its FamilyCategory, other
                    // elements their own Category, and a category-less ParameterFilterElement gets
                    // a name-only entry from resources. Anything else keeps CategoryInfo null.
                    if (elementFamily is object)
                    {
                        retValue.CategoryInfo = CategoryInfo.Create(elementFamily.FamilyCategory);
                    }
                    else if (element.Category is object)
                    {
                        retValue.CategoryInfo = CategoryInfo.Create(element.Category);
                    }
                    else if (viewFiltersFilter is object)
                    {
                        retValue.CategoryInfo = new CategoryInfo() { Nm = Soap.Properties.Resources.Common_Filters };
                    }

                    var elementTypeId = element.GetTypeId();

                    // A valid type id is resolved in the element's own document. If that lookup is
                    // not an ElementType, ElementTypeInfo stays null and the later branches are
                    // not tried.
                    if (elementTypeId is object && elementTypeId != ElementId.InvalidElementId && element.Document is object)
                    {
                        if (element.Document.GetElement(elementTypeId) is ElementType elementType)
                        {
                            retValue.ElementTypeInfo = ElementTypeInfo.Create(elementType);
                        }
                    }
                    else if (element is ElementType elementType)
                    {
                        // Reached only when the type id is missing or invalid: an ElementType then
                        // describes itself.
                        retValue.ElementTypeInfo = ElementTypeInfo.Create(elementType);
                    }
                    else if (viewTemplate is object && viewTemplate.IsTemplate == true)
                    {
                        // A view template without a type gets a name-only entry. The entry is
                        // built from its ViewType enum name split into words by SplitCamelCase.
                        retValue.ElementTypeInfo = new ElementTypeInfo() { Nm = viewTemplate.ViewType.ToString().SplitCamelCase() };
                    }

                    // An ElementType supplies TNm and FNm from itself; other elements copy them
                    // from ElementTypeInfo, and both are null when no type was resolved.
                    if (element is ElementType)
                    {
                        retValue.TNm = element.Name;
                        retValue.FNm = ((ElementType)element).FamilyName;
                    }
                    else
                    {
                        retValue.TNm = retValue?.ElementTypeInfo?.Nm;
                        retValue.FNm = retValue?.ElementTypeInfo?.FNm;
                    }

                    // These three overrides run last, so for a Family, a view template or a
                    // filter, FNm always equals Nm whatever type info was found. For example, a
                    // Family named "Door-Single" ends with both Nm and FNm set to "Door-Single".
                    if (elementFamily is object)
                    {
                        retValue.FNm = retValue.Nm;
                    }
                    if (viewTemplate is object && viewTemplate.IsTemplate == true)
                    {
                        retValue.FNm = retValue.Nm;
                    }
                    if (viewFiltersFilter is object)
                    {
                        retValue.FNm = retValue.Nm;
                    }
                }



                return retValue;
            }

            return null;

        }

        public static ElementInfo Create(ViewFilterLight viewFilterLight)
        {
            // Only Id, Nm, a name-only filters category and FNm are filled; UniqueId, CNm and the
            // type fields stay null.
            if (viewFilterLight is object)
            {
                var retValue = new ElementInfo()
                {
                    Id = viewFilterLight.Id,
                    Nm = viewFilterLight.Name,
                    CategoryInfo = new CategoryInfo() { Nm = Soap.Properties.Resources.Common_Filters },
                    FNm = viewFilterLight.Name
                };

                return retValue;
            }

            return null;

        }

        public bool IsSameElementByUniqueId(ElementInfo other)
        {
            // Compares case-insensitively. A null other is compared as a null UniqueId, so two
            // snapshots that both lack UniqueId count as the same element.
            return string.Equals(this.UniqueId, other?.UniqueId, StringComparison.OrdinalIgnoreCase);
        }

        public ElementInfo() { }

        public ElementInfo(

            long? id = null,
            string nm = null,
            string fNm = null,
            string tNm = null,
            string cNm = null,
            string uniqueId = null,
            string familyPath = null,
            string path = null,
            CategoryInfo categoryInfo = null,
            ElementTypeInfo elementTypeInfo = null)
        {

            Id = id;
            Nm = nm;
            FNm = fNm;
            TNm = tNm;
            CNm = cNm;
            UniqueId = uniqueId;
            FamilyPath = familyPath;
            Path = path;
            CategoryInfo = categoryInfo;
            ElementTypeInfo = elementTypeInfo;

        }

        [JsonProperty(PropertyName = "Id")]
        public long? Id { get; set; }

        [JsonProperty(PropertyName = "Nm")]
        public string Nm { get; set; }


        [JsonProperty(PropertyName = "FNm")]
        public string FNm { get; set; }


        [JsonProperty(PropertyName = "TNm")]
        public string TNm { get; set; }


        [JsonProperty(PropertyName = "CNm")]
        public string CNm { get; set; }


        [JsonProperty(PropertyName = "UniqueId")]
        public string UniqueId { get; set; }


        [JsonProperty(PropertyName = "FamilyPath")]
        public string FamilyPath { get; set; }

        [JsonProperty(PropertyName = "Path")]
        public string Path { get; set; }

        [JsonProperty(PropertyName = "CategoryInfo")]
        public CategoryInfo CategoryInfo { get; set; }


        [JsonProperty(PropertyName = "ElementTypeInfo")]
        public ElementTypeInfo ElementTypeInfo { get; set; }

    }
}
