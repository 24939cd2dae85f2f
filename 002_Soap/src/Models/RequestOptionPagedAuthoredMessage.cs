namespace Soap.Models
{
    using Newtonsoft.Json;
    
    /// <summary>
    /// Request options for PagedAuthoredMessage
    /// </summary>
    public class RequestOptionPagedAuthoredMessage
    {
        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionPagedAuthoredMessage class.
        /// </summary>
        public RequestOptionPagedAuthoredMessage() { }

        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionPagedAuthoredMessage class.
        /// </summary>
        public RequestOptionPagedAuthoredMessage(string username = default(string), string continuationToken = default(string), int? pageSize = default(int?))
        {
            // Same shape as the sent broadcast message options. Paging is by continuation token,
            // with null for the first page.
            Username = username;
            ContinuationToken = continuationToken;
            // PageSize is not checked, and null is serialized as JSON null.
            PageSize = pageSize;
        }

        /// <summary>
        /// The JSON names match the property names. Renaming a property is safe while the attribute
        /// stays in place.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "ContinuationToken")]
        public string ContinuationToken { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "PageSize")]
        public int? PageSize { get; set; }

    }
}
