using Newtonsoft.Json;

namespace Soap.Models;

/// <summary>
/// Per-project statistics; its JSON keys are camelCase, unlike most models here.
/// </summary>
public class Project
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Project" /> class.
    /// </summary>
    public Project()
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="Project" /> class.
    /// </summary>
    public Project(string projectName = default, string propertyCount = default, string commandCount = default, bool? isSettingsOverridden = default, int? totalOfPrjPropertiesRemovedAndAddedPerWeek = default, int? totalOfPrjCommandCanceledAndCompletedPerWeek = default)
    {
        // Property and command counts are strings, so numeric use requires parsing and may fail on
        // a non-numeric value.
        ProjectName = projectName;
        PropertyCount = propertyCount;
        CommandCount = commandCount;
        IsSettingsOverridden = isSettingsOverridden;
        // The weekly totals are int? and null when absent, which is not the same as zero activity.
        TotalOfPrjPropertiesRemovedAndAddedPerWeek = totalOfPrjPropertiesRemovedAndAddedPerWeek;
        TotalOfPrjCommandCanceledAndCompletedPerWeek = totalOfPrjCommandCanceledAndCompletedPerWeek;
    }
    /// <summary>
    /// Gets or sets the name of the project.
    /// </summary>
    [JsonProperty(PropertyName = "projectName")]
    public string ProjectName { get; set; }

    /// <summary>
    /// Gets or sets the property count.
    /// </summary>
    [JsonProperty(PropertyName = "propertyCount")]
    public string PropertyCount { get; set; }

    /// <summary>
    /// Gets or sets the command count.
    /// </summary>
    [JsonProperty(PropertyName = "commandCount")]
    public string CommandCount { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is settings
    /// overridden.
    /// </summary>
    [JsonProperty(PropertyName = "isSettingsOverridden")]
    public bool? IsSettingsOverridden { get; set; }

    /// <summary>
    /// Gets or sets the total of PRJ properties removed and added per week.
    /// </summary>
    [JsonProperty(PropertyName = "totalOfPrjPropertiesRemovedAndAddedPerWeek")
    ]
    public int? TotalOfPrjPropertiesRemovedAndAddedPerWeek { get; set; }

    /// <summary>
    /// Gets or sets the total of PRJ command canceled and completed per week.
    /// </summary>
    [JsonProperty(PropertyName = "totalOfPrjCommandCanceledAndCompletedPerWeek"
    )]
    public int? TotalOfPrjCommandCanceledAndCompletedPerWeek { get; set; }

}
