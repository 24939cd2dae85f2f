using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class ProtectionSetting
    {
        [JsonProperty(PropertyName = "Message")]
        public string Message { get; set; }

        [JsonProperty(PropertyName = "MessageRtf")]
        public string MessageRtf { get; set; }

        [JsonProperty(PropertyName = "ProtectionMode")]
        public int? ProtectionMode { get; set; }

        [JsonProperty(PropertyName = "ProtectionFileType")]
        public File.ProtectionFileType ProtectionFileType { get; set; }

        [JsonProperty(PropertyName = "RTFReference")]
        public RTFReference RTFReference { get; set; }

        [JsonProperty(PropertyName = "ReqComment")]
        public bool? ReqComment { get; set; }

        [JsonProperty(PropertyName = "SendEmail")]
        public bool? SendEmail { get; set; }
    }
}
