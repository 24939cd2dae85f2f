using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Soap.MVVM;

namespace Soap.Models
{
    [Serializable]
    public class MappingInfo : NotifyPropertyBase
    {
        [JsonProperty(PropertyName = "ActionType")]
        public int? ActionType { get; set; }

        [JsonProperty(PropertyName = "CreatedByName")]
        public string CreatedByName { get; set; }

        [JsonProperty(PropertyName = "CreatedDate")]
        public DateTime? CreatedDate { get; set; }

        [JsonProperty(PropertyName = "DestinationPIDescription")]
        public string DestinationPIDescription { get; set; }

        [JsonProperty(PropertyName = "DestinationPropertyIdentifier")]
        public PropertyIdentifier DestinationPropertyIdentifier { get; set; }

        [JsonProperty(PropertyName = "IsDeleted")]
        public bool IsDeleted { get; set; }

        [JsonIgnore]
        public bool IsModelDirty { get; set; }

        [JsonProperty(PropertyName = "IsOneTimeMapping")]
        public bool IsOneTimeMapping { get; set; }

        [JsonProperty(PropertyName = "IsRenamedByUser")]
        public bool IsRenamedByUser { get; set; }

        [JsonProperty(PropertyName = "MappingId")]
        public int? MappingId { get; set; }

        [JsonProperty(PropertyName = "MappingPropertyType")]
        public MelreNix.Model.PropertyType? MappingPropertyType { get; set; }

        [JsonProperty(PropertyName = "ModifiedByName")]
        public string ModifiedByName { get; set; }

        [JsonProperty(PropertyName = "ModifiedDate")]
        public DateTime? ModifiedDate { get; set; }

        [JsonProperty(PropertyName = "ModifiedFriendlyDate")]
        public string ModifiedFriendlyDate { get; set; }

        [JsonProperty(PropertyName = "SourcePropertyIdentifier")]
        public PropertyIdentifier SourcePropertyIdentifier { get; set; }

        [JsonProperty(PropertyName = "VersionNo")]
        public int? VersionNo { get; set; }
    }
}
