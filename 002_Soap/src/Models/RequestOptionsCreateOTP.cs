using Newtonsoft.Json;


namespace Soap.Models
{
    /// <summary>
    /// Request options class used to hold data related to creating a OTP.
    ///Calling service CreateOTP
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionsCreateOTP
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization and object initializers.
        /// </summary>
        public RequestOptionsCreateOTP()
        {}
        /// <summary>
        /// All three values are plain strings that default to null. The constructor requires none
        /// of them.
        /// </summary>
        public RequestOptionsCreateOTP(string operationToken = default(string),
                                       string workspaceGuid = default(string),
                                       string username = default(string)
                                       )
        {
            this.OperationToken = operationToken;
            this.WorkspaceGuid = workspaceGuid;
            // Values are stored as given, without trimming or validation.
            this.Username = username;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets OperationToken
        /// </summary>
        [JsonProperty(PropertyName = "OperationToken")]
        public string OperationToken { get; set; }

        /// <summary>
        /// Gets or Sets WorkspaceGuid
        /// </summary>
        [JsonProperty(PropertyName = "WorkspaceGuid")]
        public string WorkspaceGuid { get; set; }

        /// <summary>
        /// Gets or Sets Username
        /// </summary>
        [JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }
        #endregion
    }
}
