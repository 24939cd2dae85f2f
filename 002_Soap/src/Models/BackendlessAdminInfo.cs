using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SOAPBackendlessAPI;
using Soap.MVVM;
using Soap.Properties;
using Soap.Utils;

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

        /// <summary>The admin roles by RoleValue: company admin 0 and, when asked, project admin 1.</summary>
        public static Dictionary<int, string> GetAdminRoleList(bool includeProjectAdmin)
        {
            var roles = new Dictionary<int, string> { { 0, Resources.CompanyAdmin_Previlage } };
            if (includeProjectAdmin)
                roles.Add(1, Resources.ProjectAdmin_Previlage);
            return roles;
        }

        /// <summary>The company's admins as the sign-in service lists them; empty when it cannot be reached.</summary>
        public static Task<List<BackendlessAdminInfo>> GetBackendlessAdminListAsync()
        {
            return Task.Run(() =>
            {
                var companyId = Revit.Applications.SoapApplication.LicenseInfo?.CompanyId;
                try
                {
                    License.AppManager.ConnectApp();
                    var admins = Backendless.CustomService.Invoke<List<Dictionary<string, object>>>("admin", "getAdminUsersOfCompany", new object[] { companyId });
                    return admins?.Select(Create).ToList() ?? new List<BackendlessAdminInfo>();
                }
                catch (Exception ex)
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => "GetBackendlessAdminListAsync failed: " + ex.Message);
                    return new List<BackendlessAdminInfo>();
                }
            });
        }

        /// <summary>An admin from the fields the admin service sends for it (the ones it is edited with).</summary>
        private static BackendlessAdminInfo Create(Dictionary<string, object> admin)
        {
            T Read<T>(string key) => admin.TryGetValue(key, out var value) && value is T typed ? typed : default;
            var isProjectAdmin = Read<bool>("isProjectAdmin");
            var firstName = BackendlessUtils.GetEscapedOrUnescapedValue(Read<string>("firstName"), false);
            var lastName = BackendlessUtils.GetEscapedOrUnescapedValue(Read<string>("lastName"), false);
            return new BackendlessAdminInfo
            {
                UserId = Read<string>("objectId"),
                Email = Read<string>("email"),
                OriginalEmail = Read<string>("email"),
                FirstName = firstName,
                LastName = lastName,
                Name = $"{firstName} {lastName}".Trim(),
                IsProjectAdminValue = isProjectAdmin,
                RoleValue = isProjectAdmin ? 1 : 0,
                AutoAddAsAdminToProjects = Read<bool>("autoAddAsAdminToProjects"),
                AllowAddAsAdminToProjects = Read<bool>("allowAddAsAdminToProjects"),
                IsDeletedValue = Read<bool>("isDeleted"),
            };
        }
    }
}
