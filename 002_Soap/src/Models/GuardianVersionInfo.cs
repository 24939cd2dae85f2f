using Newtonsoft.Json;

namespace Soap.Models;

/// <summary>
/// Weekly version counts: the outdated count and the total count for the same week.
/// </summary>
public class GuardianVersionInfo
{
    /// <summary>
    /// Initializes a new instance of the <see cref="GuardianVersionInfo" />
    /// class.
    /// </summary>
    public GuardianVersionInfo()
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="GuardianVersionInfo" />
    /// class.
    /// </summary>
    public GuardianVersionInfo(int? totalOutdatedVersionsPerWeekCount = default, int? totalVersionsPerWeekCount = default)
    {
        // Nothing enforces that outdated is at most total. Example: 3 outdated of 12 gives a 25%
        // share, and callers must guard against a total of 0 or null.
        TotalOutdatedVersionsPerWeekCount = totalOutdatedVersionsPerWeekCount;
        TotalVersionsPerWeekCount = totalVersionsPerWeekCount;
    }
    /// <summary>
    /// Gets or sets the total outdated versions per week count.
    /// </summary>
    [JsonProperty(PropertyName = "TotalOutdatedVersionsPerWeekCount")]
    public int? TotalOutdatedVersionsPerWeekCount { get; set; }

    /// <summary>
    /// Gets or sets the total versions per week count.
    /// </summary>
    [JsonProperty(PropertyName = "TotalVersionsPerWeekCount")]
    public int? TotalVersionsPerWeekCount { get; set; }

}
