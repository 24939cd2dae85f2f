using Newtonsoft.Json;
using System.Collections.Generic;

namespace Soap.Models;

/// <summary>
/// User activity overviews grouped under one project GUID held as a string.
/// </summary>
public class MultipleProjectUserActivityOverview
{
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="MultipleProjectUserActivityOverview" /> class.
    /// </summary>
    public MultipleProjectUserActivityOverview()
    {
    }
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="MultipleProjectUserActivityOverview" /> class.
    /// </summary>
    public MultipleProjectUserActivityOverview(string projectGuid = default, IList<UserActivityOverview> userActivites = default)
    {
        // The GUID is a string and is never parsed here, so its format is not checked.
        ProjectGuid = projectGuid;
        // "UserActivites" keeps that exact spelling because it is the JSON key; renaming it breaks
        // binding.
        UserActivites = userActivites;
    }
    /// <summary>
    /// Gets or sets the project unique identifier.
    /// </summary>
    [JsonProperty(PropertyName = "ProjectGuid")]
    public string ProjectGuid { get; set; }

    /// <summary>
    /// Gets or sets the user activites.
    /// </summary>
    [JsonProperty(PropertyName = "UserActivites")]
    public IList<UserActivityOverview> UserActivites { get; set; }

}
