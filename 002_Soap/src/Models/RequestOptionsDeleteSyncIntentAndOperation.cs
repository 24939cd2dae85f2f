using Newtonsoft.Json;


namespace Soap.Models
{
    /// <summary>
    /// Request options class used to delete a sync intent and operation.
    ///Calling service DeleteSyncIntentAndOperation
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionsDeleteSyncIntentAndOperation
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization. All five values start as null.
        /// </summary>
        public RequestOptionsDeleteSyncIntentAndOperation()
        {}
        /// <summary>
        /// The intent and operation identifiers are separate strings. Either may be left null, and
        /// the constructor does not enforce that they belong to the same project.
        /// </summary>
        public RequestOptionsDeleteSyncIntentAndOperation(string companyLicenseGuid = default(string),
                                                          string projectGuid = default(string),
                                                          string syncIntentId = default(string),
                                                          string syncOperationId = default(string),
                                                          int? statusToRelay = default(int?)
                                                          )
        {
            this.CompanyLicenseGuid = companyLicenseGuid;
            this.ProjectGuid = projectGuid;
            this.SyncIntentId = syncIntentId;
            this.SyncOperationId = syncOperationId;
            // StatusToRelay is a nullable int, so omitted and 0 are distinct on the wire. Keep it
            // nullable.
            this.StatusToRelay = statusToRelay;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets CompanyLicenseGuid
        /// </summary>
        [JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid { get; set; }

        /// <summary>
        /// Gets or Sets ProjectGuid
        /// </summary>
        [JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid { get; set; }

        /// <summary>
        /// Gets or Sets SyncIntentId
        /// </summary>
        [JsonProperty(PropertyName = "SyncIntentId")]
        public string SyncIntentId { get; set; }

        /// <summary>
        /// Gets or Sets SyncOperationId
        /// </summary>
        [JsonProperty(PropertyName = "SyncOperationId")]
        public string SyncOperationId { get; set; }

        /// <summary>
        /// Gets or Sets StatusToRelay
        /// </summary>
        [JsonProperty(PropertyName = "StatusToRelay")]
        public int? StatusToRelay { get; set; }
        #endregion
    }
}
