using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class WorksetRules
    {
        [JsonProperty(PropertyName = "RuleName")]
        public string RuleName { get; set; }
    }
}
