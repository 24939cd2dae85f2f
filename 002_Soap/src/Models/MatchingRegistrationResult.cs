using Newtonsoft.Json;

namespace Soap.Models;

/// <summary>
/// Result of a registration match: a nullable flag plus the matched project information.
/// </summary>
public class MatchingRegistrationResult
{
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="MatchingRegistrationResult" /> class.
    /// </summary>
    public MatchingRegistrationResult()
    {
    }
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="MatchingRegistrationResult" /> class.
    /// </summary>
    public MatchingRegistrationResult(bool? autoApplyProjectGuid = default, ProjectInfo projectInfo = default)
    {
        // A null flag is sent as JSON null, so receivers cannot treat it as false without their
        // own rule.
        AutoApplyProjectGuid = autoApplyProjectGuid;
        this.ProjectInfo = projectInfo;
    }
    /// <summary>
    /// Gets or sets the automatic apply project unique identifier.
    /// </summary>
    [JsonProperty(PropertyName = "AutoApplyProjectGuid")]
    public bool? AutoApplyProjectGuid { get; set; }

    /// <summary>
    /// Gets or sets the project information.
    /// </summary>
    [JsonProperty(PropertyName = "ProjectInfo")]
    public ProjectInfo ProjectInfo { get; set; }

}
