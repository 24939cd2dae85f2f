using Newtonsoft.Json;
using System.Collections.Generic;
using System;
namespace Soap.Models;

/// <summary>
/// Cache statistics for one key; several properties have private setters, so Newtonsoft fills them
/// only because [JsonProperty] lets it use non-public setters.
/// </summary>
public class ImpactStats
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ImpactStats" /> class.
    /// </summary>
    public ImpactStats()
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="ImpactStats" /> class.
    /// </summary>
    public ImpactStats(string key = default, string companyGuidFromKey = default, string keyBase = default, IList<DateTime?> createdDateList = default, IList<string> dataLoadTimeList = default, string defaultTimeout = default, IList<string> cacheFetchTimeList = default, int? totalTouches = default, IList<DateTime?> touchDateList = default, string averageDataLoadTime = default, string approxTimeSaved = default, IList<DateTime?> invalidatedDateList = default)
    {
        // Only the constructor or deserialization can set the private-setter fields, so callers
        // cannot change them once the object is built.
        Key = key;
        CompanyGuidFromKey = companyGuidFromKey;
        KeyBase = keyBase;
        CreatedDateList = createdDateList;
        // Load and fetch times are strings, while the date lists hold nullable DateTime, so time
        // lists need parsing before any math.
        DataLoadTimeList = dataLoadTimeList;
        DefaultTimeout = defaultTimeout;
        CacheFetchTimeList = cacheFetchTimeList;
        // TotalTouches is stored separately and is not derived from TouchDateList, so the two may
        // differ.
        TotalTouches = totalTouches;
        TouchDateList = touchDateList;
        AverageDataLoadTime = averageDataLoadTime;
        ApproxTimeSaved = approxTimeSaved;
        InvalidatedDateList = invalidatedDateList;
    }
    /// <summary>
    /// Gets or sets the key.
    /// </summary>
    [JsonProperty(PropertyName = "Key")]
    public string Key { get; set; }

    /// <summary>
    /// Gets the company unique identifier from key.
    /// </summary>
    [JsonProperty(PropertyName = "CompanyGuidFromKey")]
    public string CompanyGuidFromKey { get; private set; }

    /// <summary>
    /// Gets the key base.
    /// </summary>
    [JsonProperty(PropertyName = "KeyBase")]
    public string KeyBase { get; private set; }

    /// <summary>
    /// Gets the created date list.
    /// </summary>
    [JsonProperty(PropertyName = "CreatedDateList")]
    public IList<DateTime?> CreatedDateList { get; private set; }

    /// <summary>
    /// Gets or sets the data load time list.
    /// </summary>
    [JsonProperty(PropertyName = "DataLoadTimeList")]
    public IList<string> DataLoadTimeList { get; set; }

    /// <summary>
    /// Gets or sets the default timeout.
    /// </summary>
    [JsonProperty(PropertyName = "DefaultTimeout")]
    public string DefaultTimeout { get; set; }

    /// <summary>
    /// Gets or sets the cache fetch time list.
    /// </summary>
    [JsonProperty(PropertyName = "CacheFetchTimeList")]
    public IList<string> CacheFetchTimeList { get; set; }

    /// <summary>
    /// Gets the total touches.
    /// </summary>
    [JsonProperty(PropertyName = "TotalTouches")]
    public int? TotalTouches { get; private set; }

    /// <summary>
    /// Gets or sets the touch date list.
    /// </summary>
    [JsonProperty(PropertyName = "TouchDateList")]
    public IList<DateTime?> TouchDateList { get; set; }

    /// <summary>
    /// Gets the average data load time.
    /// </summary>
    [JsonProperty(PropertyName = "AverageDataLoadTime")]
    public string AverageDataLoadTime { get; private set; }

    /// <summary>
    /// Gets the approximate time saved.
    /// </summary>
    [JsonProperty(PropertyName = "ApproxTimeSaved")]
    public string ApproxTimeSaved { get; private set; }

    /// <summary>
    /// Gets the invalidated date list.
    /// </summary>
    [JsonProperty(PropertyName = "InvalidatedDateList")]
    public IList<DateTime?> InvalidatedDateList { get; private set; }

}
