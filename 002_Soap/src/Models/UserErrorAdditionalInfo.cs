using Newtonsoft.Json;


namespace Soap.Models
{
    
    /// <summary>
    /// Extra exception detail attached to a UserError: message, type and stack trace, all as
    /// strings.
    /// </summary>
    public class UserErrorAdditionalInfo
    {
        /// <summary>
        /// Initializes a new instance of the UserErrorAdditionalInfo class.
        /// </summary>
        public UserErrorAdditionalInfo() { }

        /// <summary>
        /// Initializes a new instance of the UserErrorAdditionalInfo class.
        /// </summary>
        public UserErrorAdditionalInfo(string errorMessage = null, string errorType = null, string errorStackTrace = null)
        {
            ErrorMessage = errorMessage;
            ErrorType = errorType;
            ErrorStackTrace = errorStackTrace;
        }
        
        [JsonProperty(PropertyName = "ErrorMessage")]
        public string ErrorMessage { get; set; }

        [JsonProperty(PropertyName = "ErrorType")]
        public string ErrorType { get; set; }

        /// <summary>
        /// This may be long. No length limit is applied here.
        /// </summary>
        [JsonProperty(PropertyName = "ErrorStackTrace")]
        public string ErrorStackTrace { get; set; }

    }
}
