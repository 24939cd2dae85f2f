using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class FileTypeProtectionSetup
    {
        [JsonProperty(PropertyName = "ProtectionSetting")]
        public FileTypeProtectionSetting ProtectionSetting { get; set; }

        [JsonProperty(PropertyName = "Rules")]
        public FileTypeRules Rules { get; set; }
    }
}
