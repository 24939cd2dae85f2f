using System;
using Newtonsoft.Json;

namespace Soap.License
{
    /// <summary>
    /// The machine, Revit and add-in details of the signed-in user's session.
    /// </summary>
    [Serializable]
    public class UserInfo
    {
        [JsonProperty(PropertyName = "Machine")]
        public string Machine { get; set; }

        [JsonProperty(PropertyName = "MotherboardId")]
        public string MotherboardId { get; set; }

        [JsonProperty(PropertyName = "ProcessorId")]
        public string ProcessorId { get; set; }

        [JsonProperty(PropertyName = "RevitLanguage")]
        public string RevitLanguage { get; set; }

        [JsonProperty(PropertyName = "RevitLoginUserId")]
        public string RevitLoginUserId { get; set; }

        [JsonProperty(PropertyName = "RevitVersionBuid")]
        public string RevitVersionBuid { get; set; }

        [JsonProperty(PropertyName = "RevitVersionName")]
        public string RevitVersionName { get; set; }

        [JsonProperty(PropertyName = "AppVersion")]
        public string AppVersion { get; set; }
    }
}
