/*
 * Bundles a company license GUID, a project config GUID and modification details as JSON-mapped
 * fields; the GUIDs are plain strings, so their format is not checked here.
 */
using System;
using Newtonsoft.Json;

namespace Soap.Models
{
    public class RequestOptionsGetProjectConfig
    {
        public RequestOptionsGetProjectConfig() { }
        public RequestOptionsGetProjectConfig(string companyLicenseGuid = null, string projectConfigGuid = null, string modifiedBy = null, Nullable<DateTime> modifiedDateUtc = null)
        {
            this.CompanyLicenseGuid = companyLicenseGuid;
            this.ProjectConfigGuid = projectConfigGuid;
            this.ModifiedBy = modifiedBy;
            this.ModifiedDateUtc = modifiedDateUtc;
        }
        [JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid { get; set; }

        [JsonProperty(PropertyName = "ProjectConfigGuid")]
        public string ProjectConfigGuid { get; set; }

        [JsonProperty(PropertyName = "ModifiedBy")]
        public string ModifiedBy { get; set; }

        /// <summary>
        /// The setter accepts any DateTimeKind, and the serializer writes the value with whatever
        /// kind it carries.
        /// </summary>
        [JsonProperty(PropertyName = "ModifiedDateUtc")]
        public Nullable<DateTime> ModifiedDateUtc { get; set; }
    }
}
