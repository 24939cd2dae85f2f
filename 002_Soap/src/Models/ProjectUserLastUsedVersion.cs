/*
 * Groups, for one company license guid and one project guid, a list of UserLastUsedVersionInfo
 * entries, sent or read as JSON under the attribute keys.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    public class ProjectUserLastUsedVersion
    {
        [JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid { get; set; }
        [JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid { get; set; }
        [JsonProperty(PropertyName = "UserWiseList")]
        public IList<UserLastUsedVersionInfo> UserWiseList { get; set; }


        public ProjectUserLastUsedVersion() { }
        /// <summary>
        /// Arguments default to null and are stored as given; the list reference is kept rather
        /// than copied, so later changes by the caller show through UserWiseList.
        /// </summary>
        public ProjectUserLastUsedVersion(string companyLicenseGuid = null,string projectGuid = null,IList<UserLastUsedVersionInfo> userWiseList = null)
        {
            CompanyLicenseGuid = companyLicenseGuid;
            ProjectGuid = projectGuid;
            UserWiseList = userWiseList;
        }
    }
}
