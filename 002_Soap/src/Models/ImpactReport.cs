using Newtonsoft.Json;
using System.Collections.Generic;
namespace Soap.Models;

/// <summary>
/// Cache impact report holding one overall summary, summaries per key group, and per-key
/// statistics.
/// </summary>
public class ImpactReport
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ImpactReport" /> class.
    /// </summary>
    public ImpactReport()
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="ImpactReport" /> class.
    /// </summary>
    public ImpactReport(ImpactSummary summary = default, IList<ImpactSummary> keyGroupSummary = default, IList<ImpactStats> impactStats = default)
    {
        // The collections are stored by reference and may be null when absent.
        Summary = summary;
        KeyGroupSummary = keyGroupSummary;
        this.ImpactStats = impactStats;
    }
    /// <summary>
    /// Gets or sets the summary.
    /// </summary>
    [JsonProperty(PropertyName = "Summary")]
    public ImpactSummary Summary { get; set; }

    /// <summary>
    /// Gets or sets the key group summary.
    /// </summary>
    [JsonProperty(PropertyName = "KeyGroupSummary")]
    public IList<ImpactSummary> KeyGroupSummary { get; set; }

    /// <summary>
    /// Gets or sets the impact stats.
    /// </summary>
    [JsonProperty(PropertyName = "ImpactStats")]
    public IList<ImpactStats> ImpactStats { get; set; }

}
