using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class WorksetManagerSetting
    {
        [JsonProperty(PropertyName = "SetsSettings")]
        public List<SetsSetting> SetsSettings { get; set; }

        public static WorksetManagerSetting GetDefault()
        {
            return new WorksetManagerSetting();
        }
    }
}
