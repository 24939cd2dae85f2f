using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class WeeklyTrend
    {
        [JsonProperty(PropertyName = "TrendDataList")]
        public List<TrendData> TrendDataList { get; set; }
    }
}
