using Newtonsoft.Json;

namespace Soap.Models;

public class ProjectConfigReplacementInfo
{
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="ProjectConfigReplacementInfo" /> class.
    /// </summary>
    public ProjectConfigReplacementInfo()
    {
    }
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="ProjectConfigReplacementInfo" /> class.
    /// </summary>
    public ProjectConfigReplacementInfo(string deleteConfigGuid = default, string replaceConfigGuid = default)
    {
        DeleteConfigGuid = deleteConfigGuid;
        ReplaceConfigGuid = replaceConfigGuid;
    }
    /// <summary>
    /// Gets or sets the delete configuration unique identifier.
    /// </summary>
    [JsonProperty(PropertyName = "DeleteConfigGuid")]
    public string DeleteConfigGuid { get; set; }

    /// <summary>
    /// Gets or sets the replace configuration unique identifier.
    /// </summary>
    [JsonProperty(PropertyName = "ReplaceConfigGuid")]
    public string ReplaceConfigGuid { get; set; }

}
