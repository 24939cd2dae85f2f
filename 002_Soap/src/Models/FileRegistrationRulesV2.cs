using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Soap.MVVM;

namespace Soap.Models
{
    [Serializable]
    public class FileRegistrationRulesV2 : NotifyPropertyBase
    {
        [JsonProperty(PropertyName = "RuleList")]
        public List<FileRegistrationRuleV2> RuleList { get; set; }

        public static FileRegistrationRulesV2 Create()
        {
            return new FileRegistrationRulesV2 { RuleList = new List<FileRegistrationRuleV2>() };
        }
    }
}
