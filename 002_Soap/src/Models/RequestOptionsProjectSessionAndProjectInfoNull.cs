/*
 * Gathers a project and session snapshot into one flat JSON body: identifying GUIDs, local and UTC
 * timestamps, log text, version strings, names and a dependency flag. Every field is optional, so
 * any subset can be sent, and the two dates are stored separately rather than one being derived
 * from the other.
 */
using System;
using Newtonsoft.Json;

namespace Soap.Models
{
    public class RequestOptionsProjectSessionAndProjectInfoNull
    {
        public RequestOptionsProjectSessionAndProjectInfoNull() { }
        /// <summary>
        /// Thirteen optional parameters, each assigned to its own property; the log arguments are
        /// plain strings, so a large log is sent inline in the body with no size limit applied
        /// here.
        /// </summary>
        public RequestOptionsProjectSessionAndProjectInfoNull(string companyLicenseGuid = null, string projectGuid = null, Nullable<DateTime> localDate = null, Nullable<DateTime> utcDate = null, string syncLogs = null, string localClockOffset = null, string revitVersion = null, string guardianVersion = null, string projectName = null, string userName = null, string companyName = null, Nullable<bool> isForDependency = null, string diagnosticLogs = null)
        {
            this.CompanyLicenseGuid = companyLicenseGuid;
            this.ProjectGuid = projectGuid;
            // LocalDate and UtcDate are independent values, and nothing here checks that they
            // describe the same instant.
            this.LocalDate = localDate;
            this.UtcDate = utcDate;
            this.SyncLogs = syncLogs;
            // A string rather than a TimeSpan, so its format is whatever the caller supplies.
            this.LocalClockOffset = localClockOffset;
            this.RevitVersion = revitVersion;
            this.GuardianVersion = guardianVersion;
            this.ProjectName = projectName;
            this.UserName = userName;
            this.CompanyName = companyName;
            this.IsForDependency = isForDependency;
            this.DiagnosticLogs = diagnosticLogs;
        }
        [JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid { get; set; }

        [JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid { get; set; }

        [JsonProperty(PropertyName = "LocalDate")]
        public Nullable<DateTime> LocalDate { get; set; }

        [JsonProperty(PropertyName = "UtcDate")]
        public Nullable<DateTime> UtcDate { get; set; }

        [JsonProperty(PropertyName = "SyncLogs")]
        public string SyncLogs { get; set; }

        [JsonProperty(PropertyName = "LocalClockOffset")]
        public string LocalClockOffset { get; set; }

        [JsonProperty(PropertyName = "RevitVersion")]
        public string RevitVersion { get; set; }

        [JsonProperty(PropertyName = "GuardianVersion")]
        public string GuardianVersion { get; set; }

        [JsonProperty(PropertyName = "ProjectName")]
        public string ProjectName { get; set; }

        [JsonProperty(PropertyName = "UserName")]
        public string UserName { get; set; }

        [JsonProperty(PropertyName = "CompanyName")]
        public string CompanyName { get; set; }

        /// <summary>
        /// Nullable, so "not supplied" and false stay distinct in the object.
        /// </summary>
        [JsonProperty(PropertyName = "IsForDependency")]
        public Nullable<bool> IsForDependency { get; set; }

        [JsonProperty(PropertyName = "DiagnosticLogs")]
        public string DiagnosticLogs { get; set; }
    }
}
