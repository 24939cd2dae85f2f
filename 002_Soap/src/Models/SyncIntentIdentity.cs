using Newtonsoft.Json;


namespace Soap.Models
{
    
    /// <summary>
    /// Key that identifies a sync intent by licence, project and intent id. All three are strings
    /// as they appear in the JSON.
    /// </summary>
    public class SyncIntentIdentity
    {
        /// <summary>
        /// Initializes a new instance of the SyncIntentIdentity class.
        /// </summary>
        public SyncIntentIdentity() { }

        /// <summary>
        /// Initializes a new instance of the SyncIntentIdentity class.
        /// </summary>
        public SyncIntentIdentity(string companyLicenseGuid = null, string projectGuid = null, string syncIntentId = null)
        {
            CompanyLicenseGuid = companyLicenseGuid;
            ProjectGuid = projectGuid;
            SyncIntentId = syncIntentId;
        }
        
        /// <summary>
        /// This keeps the same JSON name as the matching field in SyncOperationIdentity, so the two
        /// shapes line up on the wire.
        /// </summary>
        [JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid { get; set; }

        [JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid { get; set; }

        [JsonProperty(PropertyName = "SyncIntentId")]
        public string SyncIntentId { get; set; }

    }
}
