using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class FileTypeRule
    {
        [JsonProperty(PropertyName = "Conditions")]
        public List<PathBasedCondition> Conditions { get; set; }

        [JsonProperty(PropertyName = "RuleName")]
        public string RuleName { get; set; }
    }
}
