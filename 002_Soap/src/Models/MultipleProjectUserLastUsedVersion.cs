using Newtonsoft.Json;
using System.Collections.Generic;
namespace Soap.Models;

/// <summary>
/// Last-used version per user for one project, keyed by a project GUID kept as a string.
/// </summary>
public class MultipleProjectUserLastUsedVersion
{
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="MultipleProjectUserLastUsedVersion" /> class.
    /// </summary>
    public MultipleProjectUserLastUsedVersion()
    {
    }
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="MultipleProjectUserLastUsedVersion" /> class.
    /// </summary>
    public MultipleProjectUserLastUsedVersion(string projectGuid = default, IList<UserLastUsedVersionInfo> userWiseList = default)
    {
        // Stored without validation; the GUID format and duplicate users in the list are not
        // checked.
        ProjectGuid = projectGuid;
        UserWiseList = userWiseList;
    }
    /// <summary>
    /// Gets or sets the project unique identifier.
    /// </summary>
    [JsonProperty(PropertyName = "ProjectGuid")]
    public string ProjectGuid { get; set; }

    /// <summary>
    /// Gets or sets the user wise list.
    /// </summary>
    [JsonProperty(PropertyName = "UserWiseList")]
    public IList<UserLastUsedVersionInfo> UserWiseList { get; set; }

}
