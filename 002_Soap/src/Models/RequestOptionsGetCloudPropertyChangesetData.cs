/*
 * Holds the paging state for one request for cloud property changeset data: a continuation token,
 * a second continuation code and a page size, each written under the name in its JsonProperty
 * attribute. All three are optional and stay null when not supplied.
 */
namespace Soap.Models
{
    using Newtonsoft.Json;

    public class RequestOptionsGetCloudPropertyChangesetData
    {
        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionsGetCloudPropertyChangesetData class.
        /// </summary>
        public RequestOptionsGetCloudPropertyChangesetData()
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionsGetCloudPropertyChangesetData class.
        /// </summary>
        public RequestOptionsGetCloudPropertyChangesetData(string continuationToken = null, string customPagingContinuationCode = null, int? pageSize = null)
        {
            ContinuationToken = continuationToken;
            CustomPagingContinuationCode = customPagingContinuationCode;
            PageSize = pageSize;
        }

        [JsonProperty(PropertyName = "ContinuationToken")]
        public string ContinuationToken { get; set; }

        [JsonProperty(PropertyName = "CustomPagingContinuationCode")]
        public string CustomPagingContinuationCode { get; set; }

        /// <summary>
        /// Not range-checked here; zero or a negative size is sent as given.
        /// </summary>
        [JsonProperty(PropertyName = "PageSize")]
        public int? PageSize { get; set; }
    }
}
