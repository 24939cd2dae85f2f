using Newtonsoft.Json;
using System.Collections.Generic;

namespace Soap.Models;

/// <summary>
/// One page of activity feed results with both token-based and count-based paging fields.
/// </summary>
public class PagedSearchResultActivityFeedSearchModel
{
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="PagedSearchResultActivityFeedSearchModel" /> class.
    /// </summary>
    public PagedSearchResultActivityFeedSearchModel()
    {
    }
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="PagedSearchResultActivityFeedSearchModel" /> class.
    /// </summary>
    public PagedSearchResultActivityFeedSearchModel(string continuationToken = default, string customaPagingContinuationCode = default, int? resultTopCount = default, int? resultSkippedCount = default, long? totalRecordCount = default, long? totalDefaultFilteredRecords = default, IList<ActivityFeedSearchModel> dataList = default)
    {
        // "CustomaPagingContinuationCode" is spelled as the JSON key needs; correcting the
        // spelling stops it from binding.
        ContinuationToken = continuationToken;
        CustomaPagingContinuationCode = customaPagingContinuationCode;
        // Counts are int? while totals are long?, so totals above int.MaxValue still fit. Example:
        // 3,000,000,000 records fit in TotalRecordCount but not in ResultTopCount.
        ResultTopCount = resultTopCount;
        ResultSkippedCount = resultSkippedCount;
        TotalRecordCount = totalRecordCount;
        // The filtered total is separate from TotalRecordCount, and nothing here ties the two
        // values together.
        TotalDefaultFilteredRecords = totalDefaultFilteredRecords;
        DataList = dataList;
    }
    /// <summary>
    /// Gets or sets the continuation token.
    /// </summary>
    [JsonProperty(PropertyName = "ContinuationToken")]
    public string ContinuationToken { get; set; }

    /// <summary>
    /// Gets or sets the customa paging continuation code.
    /// </summary>
    [JsonProperty(PropertyName = "CustomaPagingContinuationCode")]
    public string CustomaPagingContinuationCode { get; set; }

    /// <summary>
    /// Gets or sets the result top count.
    /// </summary>
    [JsonProperty(PropertyName = "ResultTopCount")]
    public int? ResultTopCount { get; set; }

    /// <summary>
    /// Gets or sets the result skipped count.
    /// </summary>
    [JsonProperty(PropertyName = "ResultSkippedCount")]
    public int? ResultSkippedCount { get; set; }

    /// <summary>
    /// Gets or sets the total record count.
    /// </summary>
    [JsonProperty(PropertyName = "TotalRecordCount")]
    public long? TotalRecordCount { get; set; }

    /// <summary>
    /// Gets or sets the total default filtered records.
    /// </summary>
    [JsonProperty(PropertyName = "TotalDefaultFilteredRecords")]
    public long? TotalDefaultFilteredRecords { get; set; }

    /// <summary>
    /// Gets or sets the data list.
    /// </summary>
    [JsonProperty(PropertyName = "DataList")]
    public IList<ActivityFeedSearchModel> DataList { get; set; }

}
