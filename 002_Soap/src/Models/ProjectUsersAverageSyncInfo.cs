/*
 * Same shape as the last-used-version record: a company license guid and a project guid keying a
 * list, here of UserAverageSyncInfo entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    public class ProjectUsersAverageSyncInfo
    {
        [JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid { get; set; }
        [JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid { get; set; }
        [JsonProperty(PropertyName = "UserSyncInfoList")]
        public IList<UserAverageSyncInfo> UserSyncInfoList { get; set; }


        public ProjectUsersAverageSyncInfo() { }
        /// <summary>
        /// Called with no arguments it leaves every property null; a null UserSyncInfoList is
        /// therefore distinct from an empty list, and readers must check for null.
        /// </summary>
        public ProjectUsersAverageSyncInfo(string companyLicenseGuid = null,string projectGuid = null,IList<UserAverageSyncInfo> userSyncInfoList = null)
        {
            CompanyLicenseGuid = companyLicenseGuid;
            ProjectGuid = projectGuid;
            UserSyncInfoList = userSyncInfoList;
        }
    }
}
