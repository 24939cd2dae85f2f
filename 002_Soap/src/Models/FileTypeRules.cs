using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>
    /// The rule list of a file type protection setup.
    /// </summary>
    [Serializable]
    public class FileTypeRules
    {
        [JsonProperty(PropertyName = "RuleList")]
        public IList<FileTypeRule> RuleList { get; set; }
    }
}
