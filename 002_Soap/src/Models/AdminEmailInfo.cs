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

        /// <summary>The projects the admin was added to or removed from.</summary>
        [JsonProperty(PropertyName = "ProjectNames")]
        public List<string> ProjectNames { get; set; }

        [JsonProperty(PropertyName = "CompanyName")]
        public string CompanyName { get; set; }

        /// <summary>Who made the change.</summary>
        [JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }

        /// <summary>The mail entry for a project admin added to or (isRemoved) removed from a project.</summary>
        public static AdminEmailInfo Create(Soap.CompanySettings.AdminInfo projectAdminInfo, string projectName, string companyName, string userName, bool isRemoved)
        {
            return new AdminEmailInfo
            {
                Email = projectAdminInfo?.Email,
                ProjectNames = new List<string> { projectName },
                CompanyName = companyName,
                Username = userName,
                IsProjectAdminAdded = !isRemoved,
                IsProjectAdminRemoved = isRemoved
            };
        }

        /// <summary>The mail entry for a company admin.</summary>
        public static AdminEmailInfo Create(BackendlessAdminInfo admin, string companyName, string userName)
        {
            return new AdminEmailInfo
            {
                Email = admin?.Email,
                CompanyName = companyName,
                Username = userName,
                IsDeleted = admin?.IsDeletedValue == true
            };
        }
    }
}
