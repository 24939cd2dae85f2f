/*
 * Holds one saved record as a plain serializable object: an optional id, a name, a data type name,
 * a JSON payload kept as a string, and a nullable deleted flag. The JSON property names are pinned
 * by attributes, so renaming a property doesn't change the stored format.
 */
using System;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class MICSavedTypeInfo
    {
        public bool IsDirty { get; set; }

        public MICSavedTypeInfo()
        {
        }

        /// <summary>
        /// Every parameter is optional, yet new MICSavedTypeInfo() with no arguments still binds to
        /// the parameterless constructor above, because C# prefers the overload that needs no
        /// default values.
        /// </summary>
        public MICSavedTypeInfo(int? id = default, string name = null, string dataTypeName = null, string dataJson = null, bool? isDeleted = default)
        {
            Id = id;
            Name = name;
            DataTypeName = dataTypeName;
            DataJson = dataJson;
            IsDeleted = isDeleted;
        }

        [JsonProperty(PropertyName = "Id")]
        public int? Id { get; set; }

        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "DataTypeName")]
        public string DataTypeName { get; set; }

        [JsonProperty(PropertyName = "DataJson")]
        public string DataJson { get; set; }

        [JsonProperty(PropertyName = "IsDeleted")]
        public bool? IsDeleted { get; set; }
    }
}
