using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class FileRegistrationSetupV2
    {
        [JsonProperty(PropertyName = "FamilyRules")]
        public FileRegistrationRulesV2 FamilyRules { get; set; }

        [JsonProperty(PropertyName = "NonWorksharedRules")]
        public FileRegistrationRulesV2 NonWorksharedRules { get; set; }

        [JsonProperty(PropertyName = "TemplateRules")]
        public FileRegistrationRulesV2 TemplateRules { get; set; }

        [JsonProperty(PropertyName = "WorksharedRules")]
        public FileRegistrationRulesV2 WorksharedRules { get; set; }

        [JsonProperty(PropertyName = "CopyRegistrationPeference")]
        public CopyRegistrationPreference CopyRegistrationPeference { get; set; }

        /// <summary>
        /// A full copy through JSON, so edits to it leave this setup unchanged.
        /// </summary>
        public FileRegistrationSetupV2 DeepClone()
        {
            return JsonConvert.DeserializeObject<FileRegistrationSetupV2>(JsonConvert.SerializeObject(this));
        }
    }
}
