namespace Soap.Models
{
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Soap.MVVM;

    /// <summary>
    /// A class for paged query result for BroadcastMessageWithContent
    /// </summary>
    /// <seealso cref="Soap.MVVM.IPagedDataResponse{Soap.Models.BroadcastMessageWithContent}"/>
    public partial class PagedSearchResultBroadcastMessageWithContent : IPagedDataResponse<BroadcastMessageWithContent>
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public PagedSearchResultBroadcastMessageWithContent() { }

        /// <summary>
        /// Constructor for paged query base class.
        /// </summary>
        /// <param name="continuationToken"></param>
        /// <param name="customaPagingContinuationCode"></param>
        /// <param name="resultTopCount"></param>
        /// <param name="resultSkippedCount"></param>
        /// <param name="totalRecordCount"></param>
        /// <param name="totalDefaultFilteredRecords"></param>
        /// <param name="dataList"></param>
        public PagedSearchResultBroadcastMessageWithContent(string continuationToken = null,
                                                   string customaPagingContinuationCode = null,
                                                   int? resultTopCount = default(int?),
                                                   int? resultSkippedCount = default(int?),
                                                   long? totalRecordCount = default(long?),
                                                   long? totalDefaultFilteredRecords = default(long?),
                                                   IList<BroadcastMessageWithContent> dataList = null)
        {
            // Every argument defaults to null, so any value the service leaves out stays null here
            // rather than becoming zero or empty.
            this.ContinuationToken = continuationToken;
            this.CustomaPagingContinuationCode = customaPagingContinuationCode;
            // ResultTopCount and ResultSkippedCount are nullable and separate from the int Top and
            // Skip, which this constructor never sets and which start at 0.
            this.ResultTopCount = resultTopCount;
            this.ResultSkippedCount = resultSkippedCount;
            this.TotalRecordCount = totalRecordCount;
            this.TotalDefaultFilteredRecords = totalDefaultFilteredRecords;
            // The caller's list is kept by reference, not copied.
            this.DataList = dataList;
        }

        /// <summary>
        /// Gets or sets ContinuationToken.
        /// </summary>
        [JsonProperty(PropertyName = "ContinuationToken")]
        public string ContinuationToken { get; set; }

        /// <summary>
        /// Gets or sets CustomaPagingContinuationCode.
        /// </summary>
        [JsonProperty(PropertyName = "CustomaPagingContinuationCode")]
        public string CustomaPagingContinuationCode { get; set; }

        /// <summary>
        /// Gets or sets ResultTopCount.
        /// </summary>
        [JsonProperty(PropertyName = "ResultTopCount")]
        public int? ResultTopCount { get; set; }

        /// <summary>
        /// Gets or sets ResultSkippedCount.
        /// </summary>
        [JsonProperty(PropertyName = "ResultSkippedCount")]
        public int? ResultSkippedCount { get; set; }

        /// <summary>
        /// Gets or sets TotalRecordCount.
        /// </summary>
        [JsonProperty(PropertyName = "TotalRecordCount")]
        public long? TotalRecordCount { get; set; }

        /// <summary>
        /// Gets or sets TotalDefaultFilteredRecords.
        /// </summary>
        [JsonProperty(PropertyName = "TotalDefaultFilteredRecords")]
        public long? TotalDefaultFilteredRecords { get; set; }

        /// <summary>
        /// Gets or sets DataList.
        /// </summary>
        [JsonProperty(PropertyName = "DataList")]
        public IList<BroadcastMessageWithContent> DataList { get; set; }
    }
}
