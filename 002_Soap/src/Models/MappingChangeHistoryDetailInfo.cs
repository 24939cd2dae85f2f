using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class MappingChangeHistoryDetailInfo
    {
        [JsonProperty(PropertyName = "ActionType")]
        public int? ActionType { get; set; }

        [JsonProperty(PropertyName = "DestinationPropertyIdentifier")]
        public PropertyIdentifier DestinationPropertyIdentifier { get; set; }

        [JsonProperty(PropertyName = "HistoryCreatedByName")]
        public string HistoryCreatedByName { get; set; }

        [JsonProperty(PropertyName = "HistoryCreatedDate")]
        public DateTime? HistoryCreatedDate { get; set; }

        [JsonProperty(PropertyName = "VersionNo")]
        public int? VersionNo { get; set; }
    }
}
