using System.Collections.Generic;
using Newtonsoft.Json;
using Soap.MVVM;

namespace Soap.Models
{
    /// <summary>
    /// Token-paged cloud properties. Top and Skip are plain stored values here, unlike the feed
    /// response.
    /// </summary>
    public class PagedTokenResponseCloudProperty : IPagedDataResponse<CloudProperty>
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
        public int Top { get; set; }
        public int Skip { get; set; }
        public long? TotalRecordCount { get; set; }

        [JsonProperty(PropertyName = "DataList")]
        public IList<CloudProperty> DataList { get; set; }

        /// <summary>
        /// Returns the list itself, so callers share it with this object.
        /// </summary>
        public IList<CloudProperty> GetDataList()
		{
			return DataList;
		}

		public PagedTokenResponseCloudProperty(
			string continuationToken = null,
			string customaPagingContinuationCode = null,
			IList<CloudProperty> dataList = null)
		{
			ContinuationToken = continuationToken;
			CustomaPagingContinuationCode = customaPagingContinuationCode;
			DataList = dataList;
		}

		public PagedTokenResponseCloudProperty()
        {
        }

    }
}
