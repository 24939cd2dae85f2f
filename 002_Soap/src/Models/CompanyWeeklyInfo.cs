/*
 * Gathers one company's record for a window from StartDate to EndDate, with licence Guid, region,
 * expiration, admin list and version usage, in a Json.NET-mapped shape. The class only stores
 * values. It does not check that StartDate precedes EndDate, or compare Expiration against either
 * date.
 */
namespace Soap.Models
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    public class CompanyWeeklyInfo
    {
        public CompanyWeeklyInfo() { }

        /// <summary>
        /// Fourteen optional parameters map one-to-one onto the properties; for example, passing
        /// only companyId: 7 and a region leaves the other twelve properties null.
        /// </summary>
        public CompanyWeeklyInfo(DateTime? startDate = null, DateTime? endDate = null, string dataAccessToken = null, string id = null, string _etag = null, long? _ts = null, int? _ttl = null, string companyName = null, int? companyId = null, string companyLicenseGuid = null, DateTime? expiration = null, string region = null, IList<Soap.Models.BackendlessAdminInfo> adminList = null, Soap.Models.GuardianVersionInfo versionUsageInfo = null)
        {
            this.StartDate = startDate;
            this.EndDate = endDate;
            this.DataAccessToken = dataAccessToken;
            this.Id = id;
            this._etag = _etag;
            this._ts = _ts;
            this._ttl = _ttl;
            this.CompanyName = companyName;
            this.CompanyId = companyId;
            this.CompanyLicenseGuid = companyLicenseGuid;
            this.Expiration = expiration;
            this.Region = region;
            this.AdminList = adminList;
            this.VersionUsageInfo = versionUsageInfo;
        }

        [JsonProperty(PropertyName = "StartDate")]
        public DateTime? StartDate { get; set; }

        [JsonProperty(PropertyName = "EndDate")]
        public DateTime? EndDate { get; set; }

        [JsonProperty(PropertyName = "DataAccessToken")]
        public string DataAccessToken { get; set; }

        /// <summary>
        /// The keys id, _etag, _ts and _ttl are lowercase or start with an underscore, unlike the
        /// other keys, and must keep that exact form for payloads to bind. Of these, _ts is a long
        /// and _ttl an int, both nullable.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "_etag")]
        public string _etag { get; set; }

        [JsonProperty(PropertyName = "_ts")]
        public long? _ts { get; set; }

        [JsonProperty(PropertyName = "_ttl")]
        public int? _ttl { get; set; }

        [JsonProperty(PropertyName = "CompanyName")]
        public string CompanyName { get; set; }

        /// <summary>
        /// CompanyId is a nullable int and CompanyLicenseGuid a string. They are kept as separate
        /// fields, and nothing checks that they refer to the same company.
        /// </summary>
        [JsonProperty(PropertyName = "CompanyId")]
        public int? CompanyId { get; set; }

        [JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid { get; set; }

        [JsonProperty(PropertyName = "Expiration")]
        public DateTime? Expiration { get; set; }

        [JsonProperty(PropertyName = "Region")]
        public string Region { get; set; }

        [JsonProperty(PropertyName = "AdminList")]
        public IList<BackendlessAdminInfo> AdminList { get; set; }

        [JsonProperty(PropertyName = "VersionUsageInfo")]
        public GuardianVersionInfo VersionUsageInfo { get; set; }
    }
}
