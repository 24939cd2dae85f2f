/*
 * Records a Revit view's id value, name, unique id, view type and the name of its type element as
 * a JSON-serializable record. Create returns null for a null view.
 */
using System;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Soap.Extensions;

namespace Soap.Models
{
    [Serializable()]
    public class ViewInfo
    {
        public static ViewInfo Create(View view)
        {
            if (view is object)
            {
                var retValue = new ViewInfo();

                retValue.Id = view.Id.GetIdValue();
                retValue.Nm = view.Name;
                retValue.UniqueId = view.UniqueId;
                // ViewType is stored as the enum member's name, for example FloorPlan, rather than
                // its numeric value.
                retValue.ViewType = view.ViewType.ToString();
                var elementTypeId = view.GetTypeId();
                if (elementTypeId != null)
                {
                    // The null-conditional covers a type id that resolves to no element;
                    // ViewTypeName then stays null.
                    retValue.ViewTypeName = view.Document.GetElement(elementTypeId)?.Name;
                }

                return retValue;
            }

            return null;

        }


        public ViewInfo() { }

        public ViewInfo(

            long? id = null, 
            string nm = null,
            string uniqueId = null,
            string viewType = null,
            string viewTypeName = null)
        {

            Id = id;
            Nm = nm;
            UniqueId = uniqueId;
            ViewType = viewType;
            ViewTypeName = viewTypeName;
        }
        /// <summary>
        /// Id is nullable, so a record deserialized without an Id keeps null instead of 0.
        /// </summary>
        [JsonProperty(PropertyName = "Id")]
        public long? Id { get; set; }

        [JsonProperty(PropertyName = "Nm")]
        public string Nm { get; set; }

        [JsonProperty(PropertyName = "UniqueId")]
        public string UniqueId { get; set; }
        [JsonProperty(PropertyName = "ViewType")]
        public string ViewType { get; set; }

        [JsonProperty(PropertyName = "ViewTypeName")]
        public string ViewTypeName { get; set; }

    }
}
