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

        /// <summary>A new rule with no name and no conditions yet.</summary>
        public static FileTypeRule CreateDefault()
        {
            return new FileTypeRule { Conditions = new List<PathBasedCondition>() };
        }
    }
}
