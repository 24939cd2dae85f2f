namespace Soap.Models
{
    using Newtonsoft.Json;
    
    /// <summary>
    /// Request options for MySentBroadcastMessage
    /// </summary>
    public class RequestOptionMySentBroadcastMessage
    {
        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionMySentBroadcastMessage class.
        /// </summary>
        public RequestOptionMySentBroadcastMessage() { }

        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionMySentBroadcastMessage class.
        /// </summary>
        public RequestOptionMySentBroadcastMessage(string username = default(string), string continuationToken = default(string), int? pageSize = default(int?))
        {
            // Paging here uses a continuation token, not a skip count. Pass null for the first
            // page, then pass the token returned by the previous page.
            Username = username;
            ContinuationToken = continuationToken;
            // PageSize is not checked here. Null is sent as JSON null.
            PageSize = pageSize;
        }

        /// <summary>
        /// The JSON name matches the property name exactly. Changing the attribute string changes
        /// the wire contract.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "ContinuationToken")]
        public string ContinuationToken { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "PageSize")]
        public int? PageSize { get; set; }

    }
}
