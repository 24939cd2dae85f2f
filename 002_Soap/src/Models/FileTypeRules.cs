using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>The path rules of one file kind's opening protection.</summary>
    [Serializable]
    public class FileTypeRules
    {
        [JsonProperty(PropertyName = "RuleList")]
        public IList<FileTypeRule> RuleList { get; set; }
    }
}
