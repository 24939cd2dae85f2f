using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class FileOpenProtectionSetup
    {
        [JsonProperty(PropertyName = "FamilyProtectionSetup")]
        public FileTypeProtectionSetup FamilyProtectionSetup { get; set; }

        [JsonProperty(PropertyName = "NonWorksharedProtectionSetup")]
        public FileTypeProtectionSetup NonWorksharedProtectionSetup { get; set; }

        [JsonProperty(PropertyName = "TemplateProtectionSetup")]
        public FileTypeProtectionSetup TemplateProtectionSetup { get; set; }

        [JsonProperty(PropertyName = "WorksharedProtectionSetup")]
        public FileTypeProtectionSetup WorksharedProtectionSetup { get; set; }
    }
}
