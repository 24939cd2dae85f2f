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

        public SharedParameterInfo Clone()
        {
            return (SharedParameterInfo)MemberwiseClone();
        }

        /// <summary>
        /// Two shared parameters are the same when their GUIDs are.
        /// </summary>
        public bool AreEqual(SharedParameterInfo other)
        {
            return other != null && string.Equals(GuidValue, other.GuidValue, StringComparison.OrdinalIgnoreCase);
        }
    }
}
