using Newtonsoft.Json;

using System.Collections.Generic;

namespace Soap.Models
{
    /// <summary>
    /// Defines the <see cref="PagedTokenResponseCloudPropertyChangeset" />.
    /// </summary>
    public class PagedTokenResponseCloudPropertyChangeset
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PagedTokenResponseCloudPropertyChangeset"/> class.
        /// </summary>
        public PagedTokenResponseCloudPropertyChangeset()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PagedTokenResponseCloudPropertyChangeset"/> class.
        /// </summary>
        /// <param name="continuationToken">Defines the <see cref="string"/>.</param>
        /// <param name="customaPagingContinuationCode">Defines the <see cref="string"/>.</param>
        /// <param name="dataList">Defines the <see cref="IList{CloudPropertyChangeset}"/>.</param>
        public PagedTokenResponseCloudPropertyChangeset(string continuationToken = default, string customaPagingContinuationCode = default, IList<CloudPropertyChangeset> dataList = default)
        {
            // Same wire shape as PagedTokenResponseChangeset, but holding CloudPropertyChangeset
            // items. The tokens are stored unchecked and may be null when left at their defaults.
            ContinuationToken = continuationToken;
            CustomaPagingContinuationCode = customaPagingContinuationCode;
            // DataList shares the caller's list instead of copying it, so edits on either side are
            // visible to both.
            DataList = dataList;
        }

        /// <summary>
        /// Gets or sets the ContinuationToken.
        /// </summary>
        [JsonProperty(PropertyName = "ContinuationToken")]
        public string ContinuationToken { get; set; }

        /// <summary>
        /// Gets or sets the CustomaPagingContinuationCode.
        /// </summary>
        [JsonProperty(PropertyName = "CustomaPagingContinuationCode")]
        public string CustomaPagingContinuationCode { get; set; }

        /// <summary>
        /// Gets or sets the DataList.
        /// </summary>
        [JsonProperty(PropertyName = "DataList")]
        public IList<CloudPropertyChangeset> DataList { get; set; }
    }
}
