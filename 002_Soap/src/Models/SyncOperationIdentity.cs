using Newtonsoft.Json;


namespace Soap.Models
{
    
    /// <summary>
    /// Key that identifies a sync operation. It has the same shape as SyncIntentIdentity but uses
    /// SyncOperationId as its last field.
    /// </summary>
    public class SyncOperationIdentity
    {
        /// <summary>
        /// Initializes a new instance of the SyncOperationIdentity class.
        /// </summary>
        public SyncOperationIdentity() { }

        /// <summary>
        /// Initializes a new instance of the SyncOperationIdentity class.
        /// </summary>
        public SyncOperationIdentity(string companyLicenseGuid = null, string projectGuid = null, string syncOperationId = null)
        {
            CompanyLicenseGuid = companyLicenseGuid;
            ProjectGuid = projectGuid;
            SyncOperationId = syncOperationId;
        }
        
        [JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid { get; set; }

        [JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid { get; set; }

        /// <summary>
        /// This maps to "SyncOperationId". Swapping this class with SyncIntentIdentity would drop
        /// this field during deserialization.
        /// </summary>
        [JsonProperty(PropertyName = "SyncOperationId")]
        public string SyncOperationId { get; set; }

    }
}
