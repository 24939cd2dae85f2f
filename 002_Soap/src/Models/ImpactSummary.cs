using Newtonsoft.Json;

namespace Soap.Models;

/// <summary>
/// Aggregated cache figures; times appear both as display strings and as seconds, the latter with
/// private setters.
/// </summary>
public class ImpactSummary
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ImpactSummary" />
    /// class.
    /// </summary>
    public ImpactSummary()
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="ImpactSummary" />
    /// class.
    /// </summary>
    public ImpactSummary(string caption = default, int? numberOfKeyGroups = default, int? numberOfKeys = default, int? totalDataLoads = default, string totalDataLoadTime = default, double? totalDataLoadInSeconds = default, int? totalTouches = default, string totalCacheFetchTime = default, double? totalCacheFetchTimeInSeconds = default, string totalApproxTimeSaved = default, int? totalInvalidations = default)
    {
        Caption = caption;
        NumberOfKeyGroups = numberOfKeyGroups;
        NumberOfKeys = numberOfKeys;
        TotalDataLoads = totalDataLoads;
        TotalDataLoadTime = totalDataLoadTime;
        // The seconds values are set independently of their string forms here, so the two are not
        // kept consistent.
        TotalDataLoadInSeconds = totalDataLoadInSeconds;
        TotalTouches = totalTouches;
        TotalCacheFetchTime = totalCacheFetchTime;
        // Example: a total cache fetch of 90 seconds may show as a formatted string while the
        // double holds 90.0; the string's format is not defined here.
        TotalCacheFetchTimeInSeconds = totalCacheFetchTimeInSeconds;
        TotalApproxTimeSaved = totalApproxTimeSaved;
        TotalInvalidations = totalInvalidations;
    }
    /// <summary>
    /// Gets or sets the caption.
    /// </summary>
    [JsonProperty(PropertyName = "Caption")]
    public string Caption { get; set; }

    /// <summary>
    /// Gets or sets the number of key groups.
    /// </summary>
    [JsonProperty(PropertyName = "NumberOfKeyGroups")]
    public int? NumberOfKeyGroups { get; set; }

    /// <summary>
    /// Gets or sets the number of keys.
    /// </summary>
    [JsonProperty(PropertyName = "NumberOfKeys")]
    public int? NumberOfKeys { get; set; }

    /// <summary>
    /// Gets or sets the total data loads.
    /// </summary>
    [JsonProperty(PropertyName = "TotalDataLoads")]
    public int? TotalDataLoads { get; set; }

    /// <summary>
    /// Gets or sets the total data load time.
    /// </summary>
    [JsonProperty(PropertyName = "TotalDataLoadTime")]
    public string TotalDataLoadTime { get; set; }

    /// <summary>
    /// Gets the total data load in seconds.
    /// </summary>
    [JsonProperty(PropertyName = "TotalDataLoadInSeconds")]
    public double? TotalDataLoadInSeconds { get; private set; }

    /// <summary>
    /// Gets or sets the total touches.
    /// </summary>
    [JsonProperty(PropertyName = "TotalTouches")]
    public int? TotalTouches { get; set; }

    /// <summary>
    /// Gets or sets the total cache fetch time.
    /// </summary>
    [JsonProperty(PropertyName = "TotalCacheFetchTime")]
    public string TotalCacheFetchTime { get; set; }

    /// <summary>
    /// Gets the total cache fetch time in seconds.
    /// </summary>
    [JsonProperty(PropertyName = "TotalCacheFetchTimeInSeconds")]
    public double? TotalCacheFetchTimeInSeconds { get; private set; }

    /// <summary>
    /// Gets or sets the total approximate time saved.
    /// </summary>
    [JsonProperty(PropertyName = "TotalApproxTimeSaved")]
    public string TotalApproxTimeSaved { get; set; }

    /// <summary>
    /// Gets or sets the total invalidations.
    /// </summary>
    [JsonProperty(PropertyName = "TotalInvalidations")]
    public int? TotalInvalidations { get; set; }

}
