using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class PropertyBasicInfo
    {
        /// <summary>The modification date as users read it; empty without one.</summary>
        [JsonIgnore]
        public string FriendlyModifiedDate => ModifiedDateUtc.HasValue ? Soap.Utils.DateTimeUtilsLocale.GetUserFriendlyDate(ModifiedDateUtc.Value, true) : string.Empty;

        [JsonProperty(PropertyName = "IsDeleted")]
        public bool IsDeleted { get; set; }

        [JsonProperty(PropertyName = "PropertyName")]
        public string PropertyName { get; set; }

        [JsonProperty(PropertyName = "RevitVersion")]
        public string RevitVersion { get; set; }

        [JsonProperty(PropertyName = "CreatedBy")]
        public string CreatedBy { get; set; }

        [JsonProperty(PropertyName = "ModifedBy")]
        public string ModifedBy { get; set; }

        [JsonProperty(PropertyName = "CreatedDateUtc")]
        public DateTime? CreatedDateUtc { get; set; }

        [JsonProperty(PropertyName = "ModifiedDateUtc")]
        public DateTime? ModifiedDateUtc { get; set; }

        [JsonProperty(PropertyName = "PreviewImageUrl")]
        public string PreviewImageUrl { get; set; }
    }
}
