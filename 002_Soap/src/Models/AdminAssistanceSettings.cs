using System;
using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>The sync counts a project config gives the sync manager.</summary>
    [Serializable]
    public class AdminAssistanceSettings
    {
        [JsonProperty(PropertyName = "AutoCount")]
        public int? AutoCount { get; set; }

        [JsonProperty(PropertyName = "ManualCount")]
        public int? ManualCount { get; set; }
    }
}
