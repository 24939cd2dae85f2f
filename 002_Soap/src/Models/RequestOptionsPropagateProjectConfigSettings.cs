using Newtonsoft.Json;
using System.Collections.Generic;

namespace Soap.Models;

/// <summary>
/// Request body for copying settings from one project config to a list of destination configs.
/// </summary>
public class RequestOptionsPropagateProjectConfigSettings
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsPropagateProjectConfigSettings" /> class.
    /// </summary>
    public RequestOptionsPropagateProjectConfigSettings()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsPropagateProjectConfigSettings" /> class.
    /// </summary>
    /// <param name="dataAccessToken">dataAccessToken</param>
    /// <param name="destinationProjectConfigList">destinationProjectConfigList</param>
    /// <param name="userName">userName</param>
    /// <param name="sourceProjectConfig">sourceProjectConfig</param>
    /// <param name="propagateSettingsOptions">propagateSettingsOptions</param>
    public RequestOptionsPropagateProjectConfigSettings(string dataAccessToken = default(string), IList<ProjectConfig> destinationProjectConfigList = default(IList<ProjectConfig>), string userName = default(string), ProjectConfig sourceProjectConfig = default(ProjectConfig), PropagateSettingsOptions propagateSettingsOptions = default(PropagateSettingsOptions))
    {
        // The token is kept as given and serialized in plain text with the rest of the body.
        this.DataAccessToken = dataAccessToken;
        // The list is stored by reference, not copied. A null list is sent as null and an empty
        // list as [], and the service may treat these two differently.
        this.DestinationProjectConfigList = destinationProjectConfigList;
        this.UserName = userName;
        // Nothing here stops SourceProjectConfig from also appearing in
        // DestinationProjectConfigList.
        this.SourceProjectConfig = sourceProjectConfig;
        this.PropagateSettingsOptions = propagateSettingsOptions;
    }

    /// <summary>
    /// Gets or Sets DataAccessToken
    /// </summary>
    [JsonProperty(PropertyName = "DataAccessToken")]
    public string DataAccessToken { get; set; }

    /// <summary>
    /// Gets or Sets DestinationProjectConfigList
    /// </summary>
    [JsonProperty(PropertyName = "DestinationProjectConfigList")]
    public IList<ProjectConfig> DestinationProjectConfigList { get; set; }

    /// <summary>
    /// Gets or Sets UserName
    /// </summary>
    [JsonProperty(PropertyName = "UserName")]
    public string UserName { get; set; }

    /// <summary>
    /// Gets or Sets SourceProjectConfig
    /// </summary>
    [JsonProperty(PropertyName = "SourceProjectConfig")]
    public ProjectConfig SourceProjectConfig { get; set; }

    /// <summary>
    /// Gets or Sets PropagateSettingsOptions
    /// </summary>
    [JsonProperty(PropertyName = "PropagateSettingsOptions")]
    public PropagateSettingsOptions PropagateSettingsOptions { get; set; }
}
