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

        /// <summary>The mapping's earlier versions, as the back end keeps them.</summary>
        [JsonProperty(PropertyName = "History")]
        public IList<MappingChangeHistoryDetailInfo> History { get; set; }

        [JsonIgnore]
        public string SourceParentSuffix => SourcePropertyIdentifier?.ParentItemSuffix;

        [JsonIgnore]
        public string DestParentSuffix => DestinationPropertyIdentifier?.ParentItemSuffix;

        [JsonProperty(PropertyName = "IsDeleted")]
        public bool? IsDeleted { get; set; }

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

        public static MappingInfo Create()
        {
            return new MappingInfo
            {
                CreatedDate = DateTime.UtcNow,
                IsModelDirty = true
            };
        }

        public MappingInfo Clone()
        {
            var clone = (MappingInfo)MemberwiseClone();
            clone.SourcePropertyIdentifier = SourcePropertyIdentifier?.Clone();
            clone.DestinationPropertyIdentifier = DestinationPropertyIdentifier?.Clone();
            return clone;
        }

        /// <summary>
        /// Takes the stored values of another copy of this mapping.
        /// </summary>
        public void AcquireValues(MappingInfo other)
        {
            if (other == null)
                return;
            ActionType = other.ActionType;
            CreatedByName = other.CreatedByName;
            CreatedDate = other.CreatedDate;
            DestinationPIDescription = other.DestinationPIDescription;
            DestinationPropertyIdentifier = other.DestinationPropertyIdentifier;
            IsDeleted = other.IsDeleted;
            IsOneTimeMapping = other.IsOneTimeMapping;
            IsRenamedByUser = other.IsRenamedByUser;
            MappingId = other.MappingId;
            MappingPropertyType = other.MappingPropertyType;
            ModifiedByName = other.ModifiedByName;
            ModifiedDate = other.ModifiedDate;
            SourcePropertyIdentifier = other.SourcePropertyIdentifier;
            VersionNo = other.VersionNo;
            RefreshAllProperties();
        }

        /// <summary>
        /// Returns whether the destination or the action changed.
        /// </summary>
        public bool SetDesitnation(PropertyIdentifier destinationPropertyIdentifier, int? actionType = null)
        {
            if (ReferenceEquals(DestinationPropertyIdentifier, destinationPropertyIdentifier) && ActionType == actionType)
                return false;
            DestinationPropertyIdentifier = destinationPropertyIdentifier;
            ActionType = actionType;
            IsModelDirty = true;
            RefreshProperty(nameof(DestinationPropertyIdentifier));
            return true;
        }

        public void SetIsDeleted(bool isDeleted)
        {
            IsDeleted = isDeleted;
            IsModelDirty = true;
            RefreshProperty(nameof(IsDeleted));
        }

        public void SetIsOneTimeMappingWithoutDirtyFlag(bool isOneTimeMapping)
        {
            IsOneTimeMapping = isOneTimeMapping;
            RefreshProperty(nameof(IsOneTimeMapping));
        }

        public bool IsSourceAndDestSame()
        {
            return PropertyIdentifier.AreConceptuallyEqual(SourcePropertyIdentifier, DestinationPropertyIdentifier);
        }

        public static bool AreConceptuallyEqual(MappingInfo one, MappingInfo two, bool ignoreCase = false)
        {
            if (one == null || two == null)
                return false;
            return one.ActionType == two.ActionType
                && PropertyIdentifier.AreConceptuallyEqual(one.SourcePropertyIdentifier, two.SourcePropertyIdentifier, ignoreCase)
                && PropertyIdentifier.AreConceptuallyEqual(one.DestinationPropertyIdentifier, two.DestinationPropertyIdentifier, ignoreCase);
        }
    }
}
