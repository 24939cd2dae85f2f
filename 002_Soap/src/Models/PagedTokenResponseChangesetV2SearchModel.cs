using Newtonsoft.Json;
using System.Collections.Generic;

namespace Soap.Models;

/// <summary>
/// Token-only page of changeset search models, with no counts or totals.
/// </summary>
public class PagedTokenResponseChangesetV2SearchModel
{
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="PagedTokenResponseChangesetV2SearchModel" /> class.
    /// </summary>
    public PagedTokenResponseChangesetV2SearchModel()
    {
    }
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="PagedTokenResponseChangesetV2SearchModel" /> class.
    /// </summary>
    public PagedTokenResponseChangesetV2SearchModel(string continuationToken = default, string customaPagingContinuationCode = default, IList<ChangesetV2SearchModel> dataList = default)
    {
        // Paging relies on the tokens only; a caller cannot work out the total from this type.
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
    public IList<ChangesetV2SearchModel> DataList { get; set; }

}
