using Newtonsoft.Json;
using System.Collections.Generic;

namespace Soap.Models;

/// <summary>
/// Request body for a batch edit of project configs: updates, deletions, replace-on-delete, and the
/// config selected for the open projects.
/// </summary>
public class RequestOptionsUpdateProjectConfigs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsUpdateProjectConfigs" /> class.
    /// </summary>
    public RequestOptionsUpdateProjectConfigs()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsUpdateProjectConfigs" /> class.
    /// </summary>
    /// <param name="dataAccessToken">dataAccessToken</param>
    /// <param name="updatedProjectConfigList">updatedProjectConfigList</param>
    /// <param name="deletedProjectConfigGuids">deletedProjectConfigGuids</param>
    /// <param name="deleteAndReplaceProjectConfigGuidList">deleteAndReplaceProjectConfigGuidList</param>
    /// <param name="replaceProjectConfig">replaceProjectConfig</param>
    /// <param name="selectedConfigGuid">selectedConfigGuid</param>
    /// <param name="selectedConfigName">selectedConfigName</param>
    /// <param name="openProjectCookies">openProjectCookies</param>
    /// <param name="userName">userName</param>
    public RequestOptionsUpdateProjectConfigs(string dataAccessToken = default(string), IList<ProjectConfig> updatedProjectConfigList = default(IList<ProjectConfig>), IList<string> deletedProjectConfigGuids = default(IList<string>), IList<ProjectConfigReplacementInfo> deleteAndReplaceProjectConfigGuidList = default(IList<ProjectConfigReplacementInfo>), ProjectConfig replaceProjectConfig = default(ProjectConfig), string selectedConfigGuid = default(string), string selectedConfigName = default(string), IList<string> openProjectCookies = default(IList<string>), string userName = default(string))
    {
        // The token is serialized in plain text along with the rest of the body.
        this.DataAccessToken = dataAccessToken;
        // Updated configs and deleted GUIDs are sent as independent lists. Overlap between them is
        // not checked here.
        this.UpdatedProjectConfigList = updatedProjectConfigList;
        this.DeletedProjectConfigGuids = deletedProjectConfigGuids;
        // Each replacement entry is forwarded as given, and ReplaceProjectConfig is a separate
        // single value beside it.
        this.DeleteAndReplaceProjectConfigGuidList = deleteAndReplaceProjectConfigGuidList;
        this.ReplaceProjectConfig = replaceProjectConfig;
        // SelectedConfigGuid and SelectedConfigName are set separately. Nothing checks that the
        // name belongs to the GUID.
        this.SelectedConfigGuid = selectedConfigGuid;
        this.SelectedConfigName = selectedConfigName;
        // The cookie list is stored by reference. A null list and an empty list serialize
        // differently.
        this.OpenProjectCookies = openProjectCookies;
        this.UserName = userName;
    }

    /// <summary>
    /// Gets or Sets DataAccessToken
    /// </summary>
    [JsonProperty(PropertyName = "DataAccessToken")]
    public string DataAccessToken { get; set; }

    /// <summary>
    /// Gets or Sets UpdatedProjectConfigList
    /// </summary>
    [JsonProperty(PropertyName = "UpdatedProjectConfigList")]
    public IList<ProjectConfig> UpdatedProjectConfigList { get; set; }

    /// <summary>
    /// Gets or Sets DeletedProjectConfigGuids
    /// </summary>
    [JsonProperty(PropertyName = "DeletedProjectConfigGuids")]
    public IList<string> DeletedProjectConfigGuids { get; set; }

    /// <summary>
    /// Gets or Sets DeleteAndReplaceProjectConfigGuidList
    /// </summary>
    [JsonProperty(PropertyName = "DeleteAndReplaceProjectConfigGuidList")]
    public IList<ProjectConfigReplacementInfo> DeleteAndReplaceProjectConfigGuidList { get; set; }

    /// <summary>
    /// Gets or Sets ReplaceProjectConfig
    /// </summary>
    [JsonProperty(PropertyName = "ReplaceProjectConfig")]
    public ProjectConfig ReplaceProjectConfig { get; set; }

    /// <summary>
    /// Gets or Sets SelectedConfigGuid
    /// </summary>
    [JsonProperty(PropertyName = "SelectedConfigGuid")]
    public string SelectedConfigGuid { get; set; }

    /// <summary>
    /// Gets or Sets SelectedConfigName
    /// </summary>
    [JsonProperty(PropertyName = "SelectedConfigName")]
    public string SelectedConfigName { get; set; }

    /// <summary>
    /// Gets or Sets OpenProjectCookies
    /// </summary>
    [JsonProperty(PropertyName = "OpenProjectCookies")]
    public IList<string> OpenProjectCookies { get; set; }

    /// <summary>
    /// Gets or Sets UserName
    /// </summary>
    [JsonProperty(PropertyName = "UserName")]
    public string UserName { get; set; }
}
