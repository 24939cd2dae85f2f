namespace Soap.Models
{
	using System.Collections.Generic;
	using Newtonsoft.Json;

    /// <summary>
    /// Cloud Property points to Cloud Property Duplicate Set via PK. WE do this to limitat a sctronger assurance of no dupliciate set check. PK_CPDP in SQLS 
    /// 
    /// Pay sepcial attention to index. Must enable for UX to click on it<
    /// </summary>
    public class CloudPropertyDuplicateSet
    {
        public CloudPropertyDuplicateSet() { }

        public CloudPropertyDuplicateSet(string id = null, string _etag = null, long? _ts = null, int? _ttl = null, string companyLicenseGuid = null, string workspaceGuid = null, int? propertyType = null, IList<string> duplicateCloudPropertyGuids = null)
        {
            this.Id = id;
            this._etag = _etag;
            this._ts = _ts;
            this._ttl = _ttl;
            this.CompanyLicenseGuid = companyLicenseGuid;
            this.WorkspaceGuid = workspaceGuid;
            this.PropertyType = propertyType;
            this.DuplicateCloudPropertyGuids = duplicateCloudPropertyGuids;
        }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "_etag")]
        public string _etag { get; set; }

        /// <summary>
        /// _ts is a long and _ttl an int; both stay null when the payload omits them.
        /// </summary>
        [JsonProperty(PropertyName = "_ts")]
        public long? _ts { get; set; }

        [JsonProperty(PropertyName = "_ttl")]
        public int? _ttl { get; set; }

        [JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid { get; set; }

        [JsonProperty(PropertyName = "WorkspaceGuid")]
        public string WorkspaceGuid { get; set; }

        /// <summary>
        /// int500 = 'SystemParam', = 1000'ProjectParam', 2000'SharedParam'
        /// </summary>
        [JsonProperty(PropertyName = "PropertyType")]
        public int? PropertyType { get; set; }

        [JsonProperty(PropertyName = "DuplicateCloudPropertyGuids")]
        public IList<string> DuplicateCloudPropertyGuids { get; set; }
    }
}
