using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>
    /// Request options class for SignalRService method ClearUnsyncLocalChangesIfExists.
    ///Calling services ClearUnsyncLocalChangesIfExists
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionsClearUnsyncChangesets
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization and object initializers.
        /// </summary>
        public RequestOptionsClearUnsyncChangesets()
        {}
        public RequestOptionsClearUnsyncChangesets(string userName = default(string),
                                                   DocumentInformation docInfoWithLocalPath = default(DocumentInformation)
                                                   )
        {
            this.UserName = userName;
            // The document info is stored by reference. Its local path is serialized with whatever
            // value it holds when the request is sent.
            this.DocInfoWithLocalPath = docInfoWithLocalPath;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets UserName
        /// </summary>
        [JsonProperty(PropertyName = "UserName")]
        public string UserName { get; set; }

        /// <summary>
        /// Gets or Sets DocInfoWithLocalPath
        /// </summary>
        [JsonProperty(PropertyName = "DocInfoWithLocalPath")]
        public DocumentInformation DocInfoWithLocalPath { get; set; }
        #endregion
    }
}
