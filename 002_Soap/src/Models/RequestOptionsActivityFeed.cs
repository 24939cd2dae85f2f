using Newtonsoft.Json;


namespace Soap.Models
{
    /// <summary>
    /// Request options class used pass information for FanOutForNotificationByReferredId service call
    ///Calling services InsertRevitLogsV2 & InsertProjectLinkAccess.
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionsActivityFeed
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization and object initializers.
        /// </summary>
        public RequestOptionsActivityFeed()
        {}
        /// <summary>
        /// ReferredSubId and ReferredDocumentType may be left null when only ReferredId applies.
        /// </summary>
        public RequestOptionsActivityFeed(string referredId = default(string),
                                          string referredSubId = default(string),
                                          int? referredDocumentType = default(int?)
                                          )
        {
            this.ReferredId = referredId;
            this.ReferredSubId = referredSubId;
            // The document type is a nullable int, so null (omitted) differs from 0. Keep the type
            // nullable to preserve that.
            this.ReferredDocumentType = referredDocumentType;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets ReferredId
        /// </summary>
        [JsonProperty(PropertyName = "ReferredId")]
        public string ReferredId { get; set; }

        /// <summary>
        /// Gets or Sets ReferredSubId
        /// </summary>
        [JsonProperty(PropertyName = "ReferredSubId")]
        public string ReferredSubId { get; set; }

        /// <summary>
        /// Gets or Sets ReferredDocumentType
        /// </summary>
        [JsonProperty(PropertyName = "ReferredDocumentType")]
        public int? ReferredDocumentType { get; set; }
        #endregion
    }
}
