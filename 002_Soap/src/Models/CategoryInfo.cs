/*
 * Wraps a Revit Category as a JSON-serializable pair: an id value and the category's Name. Create
 * returns null for a null category, so callers must be ready for a missing CategoryInfo.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Soap.Extensions;
using System.Xml.Serialization;

namespace Soap.Models
{
    public class CategoryInfo
    {
        public static CategoryInfo Create(Category category)
        {
            if(category is object)
            {
                // The GetIdValue extension turns the category's ElementId into a long value.
                return new CategoryInfo() { Id = category.Id.GetIdValue(), Nm = category.Name };
            }

            return null;
        }

        public CategoryInfo() { }

        public CategoryInfo(

            long? id = null,
            string nm = null)
        {

            Id = id;
            Nm = nm;

        }

        [JsonProperty(PropertyName = "Id")]
        public long? Id { get; set; }

        [JsonProperty(PropertyName = "Nm")]
        public string Nm { get; set; }

    }
}
