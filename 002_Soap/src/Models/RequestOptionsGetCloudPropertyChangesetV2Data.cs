/*
 * Pages through cloud property changeset data like the non-V2 request, adding Top and Skip to the
 * continuation token, continuation code and page size. Each property is nullable and is written
 * under the name in its JsonProperty attribute. The second constructor stores its five arguments
 * as given.
 */
namespace Soap.Models
{
    using Newtonsoft.Json;

    public class RequestOptionsGetCloudPropertyChangesetV2Data
    {
        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionsGetCloudPropertyChangesetV2Data class.
        /// </summary>
        public RequestOptionsGetCloudPropertyChangesetV2Data()
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionsGetCloudPropertyChangesetV2Data class.
        /// </summary>
        public RequestOptionsGetCloudPropertyChangesetV2Data(string continuationToken = null, string customPagingContinuationCode = null, int? pageSize = null, int? top = null, int? skip = null)
        {
            ContinuationToken = continuationToken;
            CustomPagingContinuationCode = customPagingContinuationCode;
            PageSize = pageSize;
            Top = top;
            Skip = skip;
        }

        [JsonProperty(PropertyName = "ContinuationToken")]
        public string ContinuationToken { get; set; }

        [JsonProperty(PropertyName = "CustomPagingContinuationCode")]
        public string CustomPagingContinuationCode { get; set; }

        [JsonProperty(PropertyName = "PageSize")]
        public int? PageSize { get; set; }

        /// <summary>
        /// Top and Skip are independent int? values; nothing here ties them to PageSize or rejects
        /// negative numbers, so the request sends whatever combination the caller set.
        /// </summary>
        [JsonProperty(PropertyName = "Top")]
        public int? Top { get; set; }

        [JsonProperty(PropertyName = "Skip")]
        public int? Skip { get; set; }
    }
}
