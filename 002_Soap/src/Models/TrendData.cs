using System;
using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>
    /// One week of a trend; Value is null for a week without data.
    /// </summary>
    [Serializable]
    public class TrendData
    {
        [JsonProperty(PropertyName = "WeekStartDate")]
        public DateTime? WeekStartDate { get; set; }

        [JsonProperty(PropertyName = "Value")]
        public double? Value { get; set; }
    }
}
