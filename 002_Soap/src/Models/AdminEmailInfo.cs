using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class AdminEmailInfo
    {
        [JsonProperty(PropertyName = "Email")]
        public string Email { get; set; }

        [JsonProperty(PropertyName = "IsProjectAdminAdded")]
        public bool IsProjectAdminAdded { get; set; }

        [JsonProperty(PropertyName = "IsProjectAdminRemoved")]
        public bool IsProjectAdminRemoved { get; set; }

        [JsonProperty(PropertyName = "IsDeleted")]
        public bool IsDeleted { get; set; }
    }
}
