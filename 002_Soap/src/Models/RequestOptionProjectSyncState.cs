using Newtonsoft.Json;


namespace Soap.Models
{
    /// <summary>
    /// Request options class used for SignalRService calls to UpsertProjectSyncState
    ///Calling service UpsertProjectSyncState
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionProjectSyncState
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization and object initializers. Every
        /// property stays null until set.
        /// </summary>
        public RequestOptionProjectSyncState()
        {}
        /// <summary>
        /// All parameters are optional and default to null, so callers can name only the fields a
        /// call needs. Omitted values stay null rather than zero or empty.
        /// </summary>
        public RequestOptionProjectSyncState(string companyLicenseGuid = default(string), 
                                             string projectGuid = default(string),
                                             string signalrConnectionId = default(string),
                                             int? attemptCount = default(int?),
                                             int? prevBackoffIntervalInSec = default(int?)
                                             )
        {
            this.CompanyLicenseGuid = companyLicenseGuid;
            this.ProjectGuid = projectGuid;
            this.SignalrConnectionId = signalrConnectionId;
            // AttemptCount and PrevBackoffIntervalInSec are nullable, so null (not sent) is
            // distinct from 0. Keep them nullable to preserve that difference on the wire.
            this.AttemptCount = attemptCount;
            this.PrevBackoffIntervalInSec = prevBackoffIntervalInSec;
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
        /// Gets or Sets SignalrConnectionId
        /// </summary>
        [JsonProperty(PropertyName = "SignalrConnectionId")]
        public string SignalrConnectionId { get; set; }

        /// <summary>
        /// Gets or Sets AttemptCount
        /// </summary>
        [JsonProperty(PropertyName = "AttemptCount")]
        public int? AttemptCount { get; set; }

        /// <summary>
        /// Gets or Sets PrevBackoffIntervalInSec
        /// </summary>
        [JsonProperty(PropertyName = "PrevBackoffIntervalInSec")]
        public int? PrevBackoffIntervalInSec { get; set; }

        #endregion
    }
}
