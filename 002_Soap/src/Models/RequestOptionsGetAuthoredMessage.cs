namespace Soap.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Request that selects one authored message by its GUID string. The GUID is not parsed or
    /// validated here.
    /// </summary>
    public class RequestOptionsGetAuthoredMessage
    {
        /// <summary>
        /// Initializes a new instance of the RequestOptionsGetAuthoredMessage
        /// class.
        /// </summary>
        public RequestOptionsGetAuthoredMessage()
        {
        }

        /// <summary>
        /// Initializes a new instance of the RequestOptionsGetAuthoredMessage
        /// class.
        /// </summary>
        public RequestOptionsGetAuthoredMessage(string authoredMessageGuid = null)
        {
            AuthoredMessageGuid = authoredMessageGuid;
        }

        [JsonProperty(PropertyName = "AuthoredMessageGuid")]
        public string AuthoredMessageGuid { get; set; }
    }
}
