using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class RevitActiveUser
    {
        [JsonProperty(PropertyName = "IsActive")]
        public bool IsActive { get; set; }

        [JsonProperty(PropertyName = "IsArchived")]
        public bool? IsArchived { get; set; }

        [JsonProperty(PropertyName = "IsFamilyProject")]
        public bool IsFamilyProject { get; set; }

        [JsonProperty(PropertyName = "OpenedTime")]
        public DateTime? OpenedTime { get; set; }

        [JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid { get; set; }

        [JsonProperty(PropertyName = "SoapProjectCookieId")]
        public int? SoapProjectCookieId { get; set; }

        [JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }
    }
}
