using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class ChangeRecordV2
    {
        [JsonIgnore]
        public bool IsChangeTypeAdded => ChangeType == (int)MelreNix.Analytics.POCO.ChangeType.Added;

        [JsonIgnore]
        public bool IsChangeTypeDeleted => ChangeType == (int)MelreNix.Analytics.POCO.ChangeType.Deleted;

        [JsonIgnore]
        public bool IsChangeTypeModified => ChangeType == (int)MelreNix.Analytics.POCO.ChangeType.Modified;

        [JsonProperty(PropertyName = "ChangeType")]
        public int? ChangeType { get; set; }

        [JsonProperty(PropertyName = "InOriginalScope")]
        public bool InOriginalScope { get; set; }

        [JsonProperty(PropertyName = "IsAllowThisTime")]
        public bool IsAllowThisTime { get; set; }

        [JsonProperty(PropertyName = "IsMappingProcessed")]
        public bool IsMappingProcessed { get; set; }
    }
}
