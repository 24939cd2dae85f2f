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

        /// <summary>A record of the mapping as it stands now; not saved, so it has no history date.</summary>
        public static MappingChangeHistoryDetailInfo CreateMappingChangeHistoryDetailInfo(MappingInfo mapping)
        {
            if (mapping == null)
                return null;
            return new MappingChangeHistoryDetailInfo
            {
                ActionType = mapping.ActionType,
                DestinationPropertyIdentifier = mapping.DestinationPropertyIdentifier,
                HistoryCreatedByName = mapping.ModifiedByName ?? mapping.CreatedByName,
                VersionNo = mapping.VersionNo
            };
        }

        /// <summary>A not yet saved copy of a history record under another version number (a restore).</summary>
        public static MappingChangeHistoryDetailInfo CreateMappingChangeHistoryDetailInfo(MappingChangeHistoryDetailInfo detail, int versionNo)
        {
            if (detail == null)
                return null;
            return new MappingChangeHistoryDetailInfo
            {
                ActionType = detail.ActionType,
                DestinationPropertyIdentifier = detail.DestinationPropertyIdentifier,
                HistoryCreatedByName = detail.HistoryCreatedByName,
                VersionNo = versionNo
            };
        }

        /// <summary>Same action and conceptually the same destination; two nulls are the same.</summary>
        public static bool AreSame(MappingChangeHistoryDetailInfo one, MappingChangeHistoryDetailInfo two)
        {
            if (one == null || two == null)
                return one == two;
            return one.ActionType == two.ActionType
                   && PropertyIdentifier.AreConceptuallyEqual(one.DestinationPropertyIdentifier, two.DestinationPropertyIdentifier);
        }
    }
}
