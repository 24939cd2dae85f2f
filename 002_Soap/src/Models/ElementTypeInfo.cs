/*
 * Captures an ElementType's id value, name, family name and unique id as a JSON-serializable
 * record. The document overload resolves the id and passes the result to the ElementType overload,
 * and both return null for null input. Neither Create fills TNm, CNm, FamilyPath, Path or
 * CategoryInfo. Those are set only through the parameterised constructor or the property setters,
 * so records built by Create leave them null.
 */
using Autodesk.Revit.DB;
using FastCloner.Code;
using Newtonsoft.Json;
using Soap.Extensions;
using Soap.Utils;
using System.Xml.Serialization;

namespace Soap.Models
{
    public class ElementTypeInfo
    {
        public static ElementTypeInfo Create(Autodesk.Revit.DB.Document document, ElementId elementTypeId)
        {
            if (elementTypeId is object && document is object)
            {
                // The as cast gives null when the id resolves to nothing or to an element that is
                // not a type, and the next overload then returns null.
                return Create(document.GetElement(elementTypeId) as ElementType);
            }

            return null;

        }

        public static ElementTypeInfo Create(ElementType element)
        {
            if (element is object )
            {
                // Nm takes the type's own Name and FNm its FamilyName, the same values ElementInfo
                // copies into TNm and FNm for instances.
                return new ElementTypeInfo() { Id = element.Id.GetIdValue(), Nm = element.Name, FNm = element.FamilyName, UniqueId = element.UniqueId};
            }

            return null;

        }

        public ElementTypeInfo() { }

        public ElementTypeInfo(

            long? id = null,
            string nm = null,
            string fNm = null,
            string tNm = null,
            string cNm = null,
            string uniqueId = null,
            string familyPath = null,
            string path = null,
            CategoryInfo categoryInfo = null)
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


    }
}
