using System;
using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>
    /// A named workset set of the workset manager.
    /// </summary>
    [Serializable]
    public class SetsSetting
    {
        [JsonProperty(PropertyName = "Worksets")]
        public System.Collections.Generic.IList<Worksets> Worksets { get; set; }

        [JsonProperty(PropertyName = "SetGuid")]
        public string SetGuid { get; set; }

        [JsonProperty(PropertyName = "SetName")]
        public string SetName { get; set; }
    }
}
