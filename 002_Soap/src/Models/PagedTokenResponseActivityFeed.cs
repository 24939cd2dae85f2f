using System.Collections.Generic;
using Newtonsoft.Json;
using Soap.MVVM;

namespace Soap.Models
{
    /// <summary>
    /// Token-paged feed. Top and Skip always read 0 and ignore writes, so paging goes only through
    /// the continuation token.
    /// </summary>
    public class PagedTokenResponseActivityFeed : IPagedDataResponse<ActivityFeed>
	{
        //Give feedback for search query
        [JsonProperty(PropertyName = "ContinuationToken")]
        public string ContinuationToken { get; set; }

        [JsonProperty(PropertyName = "CustomaPagingContinuationCode")]
        public string CustomaPagingContinuationCode { get; set; }

        /// <summary>
        ///     Feedbacka bout the code how many items are displayed on the server. Currently not needed for evaluation on the
        ///     client
        /// </summary>
        public int Top { get => 0; set { } }

        public int Skip { get => 0; set { } }

        /// <summary>
        /// Carries no JsonProperty attribute, so Newtonsoft binds it by its member name.
        /// </summary>
        public long? TotalRecordCount { get; set; }

        [JsonProperty(PropertyName = "DataList")]
        public IList<ActivityFeed> DataList { get; set; }

        public IList<ActivityFeed> GetDataList()
		{
			return DataList;
		}

		public PagedTokenResponseActivityFeed(
			string continuationToken = null,
			string customaPagingContinuationCode = null,
			IList<ActivityFeed> dataList = null)
		{
			ContinuationToken = continuationToken;
			CustomaPagingContinuationCode = customaPagingContinuationCode;
			DataList = dataList;
		}

		public PagedTokenResponseActivityFeed()
        {
        }
    }
}
