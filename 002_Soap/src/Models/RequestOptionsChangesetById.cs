using Newtonsoft.Json;


namespace Soap.Models
{
    /// <summary>
    /// Request options class to get a changeset by guid.
    ///Calling services GetChangesetByChangesetId
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionsChangesetById
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization and object initializers.
        /// </summary>
        public RequestOptionsChangesetById()
        {}
        public RequestOptionsChangesetById(string projectGuid = default(string),
                                           string changesetCustGuid = default(string)
                                           )
        {
            this.ProjectGuid = projectGuid;
            // Both identifiers are strings and are stored as given, without format checks or
            // trimming.
            this.ChangesetCustGuid = changesetCustGuid;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets ProjectGuid
        /// </summary>
        [JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid { get; set; }

        /// <summary>
        /// Gets or Sets ChangesetCustGuid
        /// </summary>
        [JsonProperty(PropertyName = "ChangesetCustGuid")]
        public string ChangesetCustGuid { get; set; }
        #endregion
    }
}
