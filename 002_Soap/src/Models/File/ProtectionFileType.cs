/*
 * Holds four nullable flags, one per file kind: family, template, non-workshared and workshared.
 * Json.NET serializes them under fixed names, and null means not set, which is distinct from
 * false.
 */
using Newtonsoft.Json;

using System;

namespace Soap.Models.File
{
    /// <summary>
    ///     This class defines the type of Revit Files for which Guardian should be enabled
    /// </summary>
    [Serializable]
    public class ProtectionFileType
    {
        public ProtectionFileType()
        {
        }

        /// <summary>
        /// All arguments are optional. Json.NET uses the parameterless constructor and fills the
        /// properties afterwards.
        /// </summary>
        public ProtectionFileType(bool? forFamily = null, bool? forTemplate = null, bool? forNonWorkshared = null, bool? forWorkshared = null)
        {
            ForFamily = forFamily;
            ForTemplate = forTemplate;
            ForNonWorkshared = forNonWorkshared;
            ForWorkshared = forWorkshared;
        }

        [JsonProperty(PropertyName = "ForFamily")]
        public bool? ForFamily { get; set; }
        [JsonProperty(PropertyName = "ForTemplate")]
        public bool? ForTemplate { get; set; }
        [JsonProperty(PropertyName = "ForNonWorkshared")]
        public bool? ForNonWorkshared { get; set; }
        [JsonProperty(PropertyName = "ForWorkshared")]
        public bool? ForWorkshared { get; set; }
    }
}
