using Newtonsoft.Json;

using System.Collections.Generic;

namespace Soap.Models
{
    /// <summary>
    /// Defines the <see cref="PagedTokenResponseChangeset" />.
    /// </summary>
    public class PagedTokenResponseChangeset
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PagedTokenResponseChangeset"/> class.
        /// </summary>
        public PagedTokenResponseChangeset()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PagedTokenResponseChangeset"/> class.
        /// </summary>
        /// <param name="continuationToken">Defines the <see cref="string"/>.</param>
        /// <param name="customaPagingContinuationCode">Defines the <see cref="string"/>.</param>
        /// <param name="dataList">Defines the <see cref="IList{Changeset}"/>.</param>
        public PagedTokenResponseChangeset(string continuationToken = default, string customaPagingContinuationCode = default, IList<Changeset> dataList = default)
        {
            // One page of Changeset records. Neither token is checked here, and either may be null
            // when left at its default.
            ContinuationToken = continuationToken;
            CustomaPagingContinuationCode = customaPagingContinuationCode;
            // The list reference is kept, not copied, so later changes made by the caller show
            // through DataList.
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
        public IList<Changeset> DataList { get; set; }
    }
}
