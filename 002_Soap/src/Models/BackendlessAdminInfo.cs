using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Soap.MVVM;

namespace Soap.Models
{
    [Serializable]
    public class BackendlessAdminInfo : NotifyPropertyBase
    {
        [JsonProperty(PropertyName = "AllowAddAsAdminToProjects")]
        public bool AllowAddAsAdminToProjects { get; set; }

        [JsonProperty(PropertyName = "AutoAddAsAdminToProjects")]
        public bool AutoAddAsAdminToProjects { get; set; }

        [JsonProperty(PropertyName = "Email")]
        public string Email { get; set; }

        [JsonProperty(PropertyName = "FirstName")]
        public string FirstName { get; set; }

        [JsonProperty(PropertyName = "IsDeletedValue")]
        public bool IsDeletedValue { get; set; }

        [JsonIgnore]
        public bool IsModelDirty { get; set; }

        [JsonProperty(PropertyName = "IsProjectAdminValue")]
        public bool IsProjectAdminValue { get; set; }

        [JsonProperty(PropertyName = "LastName")]
        public string LastName { get; set; }

        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "OriginalEmail")]
        public string OriginalEmail { get; set; }

        [JsonProperty(PropertyName = "Password")]
        public string Password { get; set; }

        [JsonProperty(PropertyName = "RoleValue")]
        public int RoleValue { get; set; }

        [JsonProperty(PropertyName = "UserId")]
        public string UserId { get; set; }

        [JsonIgnore]
        public bool IsDeleted => IsDeletedValue;

        [JsonIgnore]
        public bool IsProjectAdmin => IsProjectAdminValue;
    }
}
