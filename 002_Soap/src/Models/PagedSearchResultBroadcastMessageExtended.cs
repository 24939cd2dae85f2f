using Newtonsoft.Json;
using System.Collections.Generic;

namespace Soap.Models;

/// <summary>
/// One page of broadcast messages, shaped like the activity feed page but without the filtered
/// total.
/// </summary>
public class PagedSearchResultBroadcastMessageExtended
{
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="PagedSearchResultBroadcastMessageExtended" /> class.
    /// </summary>
    public PagedSearchResultBroadcastMessageExtended()
    {
    }
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="PagedSearchResultBroadcastMessageExtended" /> class.
    /// </summary>
    public PagedSearchResultBroadcastMessageExtended(string continuationToken = default, string customaPagingContinuationCode = default, int? resultTopCount = default, int? resultSkippedCount = default, long? totalRecordCount = default, IList<BroadcastMessageExtended> dataList = default)
    {
        // The continuation token and the custom code are kept separately; either can be null by
        // itself.
        ContinuationToken = continuationToken;
        CustomaPagingContinuationCode = customaPagingContinuationCode;
        ResultTopCount = resultTopCount;
        // Counts stay int? and the total stays long?, matching the activity feed page.
        ResultSkippedCount = resultSkippedCount;
        TotalRecordCount = totalRecordCount;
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
    /// Gets or sets the data list.
    /// </summary>
    [JsonProperty(PropertyName = "DataList")]
    public IList<BroadcastMessageExtended> DataList { get; set; }

}
