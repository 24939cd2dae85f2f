namespace Soap.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// This has the same single member and key as RequestOptionsGetAuthoredMessage, but it is a
    /// distinct type, so the two do not convert into each other.
    /// </summary>
    public class RequestOptionsGetMessages
    {
        /// <summary>
        /// Initializes a new instance of the RequestOptionsGetMessages class.
        /// </summary>
        public RequestOptionsGetMessages()
        {
        }

        /// <summary>
        /// Initializes a new instance of the RequestOptionsGetMessages class.
        /// </summary>
        public RequestOptionsGetMessages(string authoredMessageGuid = null)
        {
            AuthoredMessageGuid = authoredMessageGuid;
        }

        /// <summary>
        /// The JSON key matches the authored-message request, so both produce identical bodies for
        /// the same GUID.
        /// </summary>
        [JsonProperty(PropertyName = "AuthoredMessageGuid")]
        public string AuthoredMessageGuid { get; set; }
    }
}
