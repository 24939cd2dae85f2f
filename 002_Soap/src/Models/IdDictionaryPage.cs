using Newtonsoft.Json;
using System.Collections.Generic;
namespace Soap.Models;

/// <summary>
/// One stored ID dictionary document; the lowercase "id" and the underscore-prefixed keys are kept
/// verbatim so the JSON round-trips with the service's document fields.
/// </summary>
public class IdDictionaryPage
{
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="IdDictionaryPage" /> class.
    /// </summary>
    public IdDictionaryPage()
    {
    }
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="IdDictionaryPage" /> class.
    /// </summary>
    public IdDictionaryPage(string id = default, string _etag = default, long? _ts = default, int? _ttl = default, string companyLicenseGuid = default, int? entityDBOwnerCompanyId = default, string entityDBProjectGuid = default, IList<PropertyIdentityInfo> elementInfoList = default)
    {
        // Every argument defaults to null, so callers may pass only the fields they know and the
        // rest serialize as JSON null.
        Id = id;
        // "this." is required for the underscore members because the parameters carry the same
        // names and would otherwise assign to themselves.
        this._etag = _etag;
        this._ts = _ts;
        this._ttl = _ttl;
        CompanyLicenseGuid = companyLicenseGuid;
        EntityDBOwnerCompanyId = entityDBOwnerCompanyId;
        EntityDBProjectGuid = entityDBProjectGuid;
        // The list reference is kept, not copied, so later edits through the caller's list show in
        // this page.
        ElementInfoList = elementInfoList;
    }
    /// <summary>
    /// Gets or sets the id.
    /// </summary>
    [JsonProperty(PropertyName = "id")]
    public string Id { get; set; }

    /// <summary>
    /// Gets or sets the etag.
    /// </summary>
    [JsonProperty(PropertyName = "_etag")]
    public string _etag { get; set; }

    /// <summary>
    /// Gets or sets the ts.
    /// </summary>
    [JsonProperty(PropertyName = "_ts")]
    public long? _ts { get; set; }

    /// <summary>
    /// Gets or sets the ttl.
    /// </summary>
    [JsonProperty(PropertyName = "_ttl")]
    public int? _ttl { get; set; }

    /// <summary>
    /// Gets or sets the company license guid.
    /// </summary>
    [JsonProperty(PropertyName = "CompanyLicenseGuid")]
    public string CompanyLicenseGuid { get; set; }

    /// <summary>
    /// Gets or sets the entity database owner company id.
    /// </summary>
    [JsonProperty(PropertyName = "EntityDB_OwnerCompanyId")]
    public int? EntityDBOwnerCompanyId { get; set; }

    /// <summary>
    /// Gets or sets the entity database project guid.
    /// </summary>
    [JsonProperty(PropertyName = "EntityDB_ProjectGuid")]
    public string EntityDBProjectGuid { get; set; }

    /// <summary>
    /// Gets or sets the element information list.
    /// </summary>
    [JsonProperty(PropertyName = "ElementInfoList")]
    public IList<PropertyIdentityInfo> ElementInfoList { get; set; }

}
