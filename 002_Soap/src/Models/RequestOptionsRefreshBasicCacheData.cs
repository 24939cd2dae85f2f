using Newtonsoft.Json;
using System.Collections.Generic;

namespace Soap.Models;

/// <summary>
/// Request body for refreshing cached project and mapset data. The Get* flags choose which sections
/// the call asks for.
/// </summary>
public partial class RequestOptionsRefreshBasicCacheData
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsRefreshBasicCacheData" /> class.
    /// </summary>
    public RequestOptionsRefreshBasicCacheData()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsRefreshBasicCacheData" /> class.
    /// </summary>
    /// <param name="licenseGuid">licenseGuid, required=false.</param>
    /// <param name="currentDefaultMapsetForProjects">currentDefaultMapsetForProjects (default to null)</param>
    /// <param name="currentDefaultMapsetForFamilies">currentDefaultMapsetForFamilies (default to null)</param>
    /// <param name="projectIds">projectIds.</param>
    /// <param name="mapsetIdsForDetails">mapsetIdsForDetails.</param>
    /// <param name="getProjects">getProjects</param>
    /// <param name="getMapsets">getMapsets</param>
    /// <param name="getWorkspaceInfo">getWorkspaceInfo</param>
    /// <param name="includeSharedParameterTransitiveMappings">includeSharedParameterTransitiveMappings</param>
    /// <param name="isVersion3O3OrLater">isVersion3O3OrLater</param>
    public RequestOptionsRefreshBasicCacheData(string licenseGuid = default(string), int? currentDefaultMapsetForProjects = default(int?), int? currentDefaultMapsetForFamilies = default(int?), IList<int?> projectIds = default(IList<int?>), IList<int?> mapsetIdsForDetails = default(IList<int?>), bool? getProjects = default(bool?), bool? getMapsets = default(bool?), bool? getWorkspaceInfo = default(bool?), bool? includeSharedParameterTransitiveMappings = default(bool?), bool? isVersion3O3OrLater = default(bool?))
    {
        // The license GUID is documented as optional, and it is passed through unchecked.
        this.LicenseGuid = licenseGuid;
        // This property and the next are serialized in camelCase while every other key is
        // PascalCase. The JSON names are part of the wire contract and must not be normalized.
        this.CurrentDefaultMapsetForProjects = currentDefaultMapsetForProjects;
        this.CurrentDefaultMapsetForFamilies = currentDefaultMapsetForFamilies;
        // The id lists use nullable ints, so null entries can appear inside the arrays as well as
        // the lists themselves being null.
        this.ProjectIds = projectIds;
        this.MapsetIdsForDetails = mapsetIdsForDetails;
        // Each flag is a nullable bool, so it has three states: true, false and null. A null flag
        // is sent as JSON null, not as false.
        this.GetProjects = getProjects;
        this.GetMapsets = getMapsets;
        this.GetWorkspaceInfo = getWorkspaceInfo;
        this.IncludeSharedParameterTransitiveMappings = includeSharedParameterTransitiveMappings;
        // This flag and IncludeSharedParameterTransitiveMappings also appear on the register and
        // company-config requests. Callers must set them the same way for all three.
        this.IsVersion3O3OrLater = isVersion3O3OrLater;
    }

    /// <summary>
    /// Gets or Sets LicenseGuid
    /// </summary>
    [JsonProperty(PropertyName = "LicenseGuid")]
    public string LicenseGuid { get; set; }

    /// <summary>
    /// Gets or Sets CurrentDefaultMapsetForProjects
    /// </summary>
    [JsonProperty(PropertyName = "currentDefaultMapsetForProjects")]
    public int? CurrentDefaultMapsetForProjects { get; set; }

    /// <summary>
    /// Gets or Sets CurrentDefaultMapsetForFamilies
    /// </summary>
    [JsonProperty(PropertyName = "currentDefaultMapsetForFamilies")]
    public int? CurrentDefaultMapsetForFamilies { get; set; }

    /// <summary>
    /// Gets or Sets ProjectIds
    /// </summary>
    [JsonProperty(PropertyName = "ProjectIds")]
    public IList<int?> ProjectIds { get; set; }

    /// <summary>
    /// Gets or Sets MapsetIdsForDetails
    /// </summary>
    [JsonProperty(PropertyName = "MapsetIdsForDetails")]
    public IList<int?> MapsetIdsForDetails { get; set; }

    /// <summary>
    /// Gets or Sets GetProjects
    /// </summary>
    [JsonProperty(PropertyName = "GetProjects")]
    public bool? GetProjects { get; set; }

    /// <summary>
    /// Gets or Sets GetMapsets
    /// </summary>
    [JsonProperty(PropertyName = "GetMapsets")]
    public bool? GetMapsets { get; set; }

    /// <summary>
    /// Gets or Sets GetWorkspaceInfo
    /// </summary>
    [JsonProperty(PropertyName = "GetWorkspaceInfo")]
    public bool? GetWorkspaceInfo { get; set; }

    /// <summary>
    /// Gets or Sets IncludeSharedParameterTransitiveMappings
    /// </summary>
    [JsonProperty(PropertyName = "IncludeSharedParameterTransitiveMappings")]
    public bool? IncludeSharedParameterTransitiveMappings { get; set; }

    /// <summary>
    /// Gets or Sets IsVersion3O3OrLater
    /// </summary>
    [JsonProperty(PropertyName = "IsVersion3O3OrLater")]
    public bool? IsVersion3O3OrLater { get; set; }
}
