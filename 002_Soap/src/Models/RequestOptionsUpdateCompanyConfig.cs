using Newtonsoft.Json;
using System.Collections.Generic;

namespace Soap.Models;

/// <summary>
/// Request body for saving company-wide configuration, with optional replacement of mapping sets.
/// </summary>
public class RequestOptionsUpdateCompanyConfig
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsUpdateCompanyConfig" /> class.
    /// </summary>
    public RequestOptionsUpdateCompanyConfig()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsUpdateCompanyConfig" /> class.
    /// </summary>
    /// <param name="userName">userName, required=false.</param>
    /// <param name="companyConfigContainer">companyConfigContainer.</param>
    /// <param name="includeSharedParameterTransitiveMappings">includeSharedParameterTransitiveMappings</param>
    /// <param name="deleteAndReplaceMappingsetIdList">deleteAndReplaceMappingsetIdList.</param>
    /// <param name="replaceMappingConfigId">replaceMappingConfigId.</param>
    /// <param name="isVersion3O3OrLater">isVersion3O3OrLater</param>
    public RequestOptionsUpdateCompanyConfig(string userName = default(string), CompanyConfigContainer companyConfigContainer = default(CompanyConfigContainer), bool? includeSharedParameterTransitiveMappings = default(bool?), IList<MappingConfigReplacementInfo> deleteAndReplaceMappingsetIdList = default(IList<MappingConfigReplacementInfo>), int? replaceMappingConfigId = default(int?), bool? isVersion3O3OrLater = default(bool?))
    {
        // The user name is documented as optional and is not checked.
        this.UserName = userName;
        // The container is sent whole and is held by reference.
        this.CompanyConfigContainer = companyConfigContainer;
        this.IncludeSharedParameterTransitiveMappings = includeSharedParameterTransitiveMappings;
        // The replacement list and ReplaceMappingConfigId are separate fields. No rule here ties
        // one to the other, so both or neither can be sent.
        this.DeleteAndReplaceMappingsetIdList = deleteAndReplaceMappingsetIdList;
        this.ReplaceMappingConfigId = replaceMappingConfigId;
        // These flags are nullable, and null is sent explicitly rather than left out.
        this.IsVersion3O3OrLater = isVersion3O3OrLater;
    }

    /// <summary>
    /// Gets or Sets UserName
    /// </summary>
    [JsonProperty(PropertyName = "UserName")]
    public string UserName { get; set; }

    /// <summary>
    /// Gets or Sets CompanyConfigContainer
    /// </summary>
    [JsonProperty(PropertyName = "CompanyConfigContainer")]
    public CompanyConfigContainer CompanyConfigContainer { get; set; }

    /// <summary>
    /// Gets or Sets IncludeSharedParameterTransitiveMappings
    /// </summary>
    [JsonProperty(PropertyName = "IncludeSharedParameterTransitiveMappings")]
    public bool? IncludeSharedParameterTransitiveMappings { get; set; }

    /// <summary>
    /// Gets or Sets DeleteAndReplaceMappingsetIdList
    /// </summary>
    [JsonProperty(PropertyName = "DeleteAndReplaceMappingsetIdList")]
    public IList<MappingConfigReplacementInfo> DeleteAndReplaceMappingsetIdList { get; set; }

    /// <summary>
    /// Gets or Sets ReplaceMappingConfigId
    /// </summary>
    [JsonProperty(PropertyName = "ReplaceMappingConfigId")]
    public int? ReplaceMappingConfigId { get; set; }

    /// <summary>
    /// Gets or Sets IsVersion3O3OrLater
    /// </summary>
    [JsonProperty(PropertyName = "IsVersion3O3OrLater")]
    public bool? IsVersion3O3OrLater { get; set; }
}
