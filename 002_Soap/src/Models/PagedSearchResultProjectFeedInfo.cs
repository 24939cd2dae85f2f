/*
 * One page of project feed entries from a search, with continuation values for fetching the next
 * page, top and skip counts, and total counts, all serialized under their property names.
 */
using Newtonsoft.Json;
using Soap.MVVM;
using System.Collections.Generic;


namespace Soap.Models
{
    public class PagedSearchResultProjectFeedInfo : IPagedDataResponse<ProjectFeedInfo>
    {
        [JsonProperty(PropertyName = nameof(ContinuationToken))]
        public string ContinuationToken { get; set; }

        [JsonProperty(PropertyName = nameof(CustomaPagingContinuationCode))]
        public string CustomaPagingContinuationCode { get; set; }

        [JsonProperty(PropertyName = nameof(ResultTopCount))]
        public int? ResultTopCount { get; set; }
        /// <summary>
        /// Non-null view of ResultTopCount: it reads 0 when the count is null and writes straight
        /// through, so setting Top to 20 makes ResultTopCount 20.
        /// </summary>
        public int Top
        {
            get => this.ResultTopCount ?? 0;
            set => this.ResultTopCount = value;
        }

        [JsonProperty(PropertyName = nameof(ResultSkippedCount))]
        public int? ResultSkippedCount { get; set; }
        /// <summary>
        /// Same mapping as Top, over ResultSkippedCount: a missing count reads as 0.
        /// </summary>
        public int Skip
        {
            get => this.ResultSkippedCount ?? 0;
            set => this.ResultSkippedCount = value;
        }

        [JsonProperty(PropertyName = nameof(TotalRecordCount))]
        public long? TotalRecordCount { get; set; }

        [JsonProperty(PropertyName = nameof(TotalDefaultFilteredRecords))]
        public long? TotalDefaultFilteredRecords { get; set; }

        [JsonProperty(PropertyName = nameof(DataList))]
        public IList<ProjectFeedInfo> DataList { get; set; }
        /// <summary>
        /// Returns the DataList reference itself, which is null when no list was set.
        /// </summary>
        public IList<ProjectFeedInfo> GetDataList()
        {
            return this.DataList;
        }

        public PagedSearchResultProjectFeedInfo() { }
        /// <summary>
        /// Every argument is optional and is stored as given; Top and Skip need no setting because
        /// they read from the nullable counts.
        /// </summary>
        public PagedSearchResultProjectFeedInfo(
            string continuationToken = null,
            string customaPagingContinuationCode = null,
            int? resultTopCount = null,
            int? resultSkippedCount = null,
            long? totalRecordCount = null,
            long? totalDefaultFilteredRecords = null,
            IList<ProjectFeedInfo> dataList = null)
        {
            this.ContinuationToken = continuationToken;
            this.CustomaPagingContinuationCode = customaPagingContinuationCode;
            this.ResultTopCount = resultTopCount;
            this.ResultSkippedCount = resultSkippedCount;
            this.TotalRecordCount = totalRecordCount;
            this.TotalDefaultFilteredRecords = totalDefaultFilteredRecords;
            this.DataList = dataList;
        }
    }
}
