using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class SharedParameterInfo
    {
        [JsonProperty(PropertyName = "CategoryCaption")]
        public string CategoryCaption { get; set; }

        [JsonProperty(PropertyName = "CategoryCode")]
        public long CategoryCode { get; set; }

        [JsonProperty(PropertyName = "GroupCaption")]
        public string GroupCaption { get; set; }

        [JsonProperty(PropertyName = "GuidValue")]
        public string GuidValue { get; set; }

        [JsonProperty(PropertyName = "ParameterTypeCaption")]
        public string ParameterTypeCaption { get; set; }

        [JsonProperty(PropertyName = "ParameterTypeForgeTypeId")]
        public string ParameterTypeForgeTypeId { get; set; }

        [JsonProperty(PropertyName = "WorkspaceId")]
        public int? WorkspaceId { get; set; }
    }
}
