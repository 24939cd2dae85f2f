using Newtonsoft.Json;


namespace Soap.Models
{
    
    /// <summary>
    /// Response carrying a nullable result flag and a status string.
    /// </summary>
    public class ResponseMFA
    {
        /// <summary>
        /// Initializes a new instance of the ResponseMFA class.
        /// </summary>
        public ResponseMFA() { }

        /// <summary>
        /// Initializes a new instance of the ResponseMFA class.
        /// </summary>
        public ResponseMFA(bool? result = null, string status = null)
        {
            Result = result;
            Status = status;
        }
        
        /// <summary>
        /// Null here means the result field was absent or null in the JSON, which is not the same
        /// as false.
        /// </summary>
        [JsonProperty(PropertyName = "Result")]
        public bool? Result { get; set; }

        [JsonProperty(PropertyName = "Status")]
        public string Status { get; set; }

    }
}
