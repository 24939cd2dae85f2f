using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Soap.MVVM;

namespace Soap.Models
{
    [Serializable]
    public class FileTypeRule : NotifyPropertyBase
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

        /// <summary>
        /// A rule approves a path only when the path passes all its conditions, so it needs at
        /// least one condition, each with a value; a rule without one would approve every path.
        /// </summary>
        public bool IsInValidState() => (Conditions?.Any() ?? false) && Conditions.All(x => x.IsInValidState);
    }
}
