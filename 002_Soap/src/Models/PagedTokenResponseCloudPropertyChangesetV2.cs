using Newtonsoft.Json;
using System.Collections.Generic;

namespace Soap.Models;

/// <summary>
/// Token-only page of cloud property changesets, with the same fields as the changeset search page.
/// </summary>
public class PagedTokenResponseCloudPropertyChangesetV2
{
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="PagedTokenResponseCloudPropertyChangesetV2" /> class.
    /// </summary>
    public PagedTokenResponseCloudPropertyChangesetV2()
    {
    }
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="PagedTokenResponseCloudPropertyChangesetV2" /> class.
    /// </summary>
    public PagedTokenResponseCloudPropertyChangesetV2(string continuationToken = default, string customaPagingContinuationCode = default, IList<CloudPropertyChangesetV2> dataList = default)
    {
        // The JSON keys must match the other paged types so the same paging code can read them.
        ContinuationToken = continuationToken;
        CustomaPagingContinuationCode = customaPagingContinuationCode;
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
    /// Gets or sets the data list.
    /// </summary>
    [JsonProperty(PropertyName = "DataList")]
    public IList<CloudPropertyChangesetV2> DataList { get; set; }

}
