/*
 * Records a change against an owner SubFamily. OSFInfo is the serialized value, and both
 * OwnerSubFamilyInfo and OwnerFamilyInfo read and write that same stored reference.
 */
using Newtonsoft.Json;

namespace Soap.Models {

    [System.Serializable]
    public class SubFamilyChangeRecord {

        public string GetFamilyNameInMainDocOrFamDocTitle() {
            // Yields null instead of throwing when no owner SubFamily is set.
            return this.OwnerSubFamilyInfo?.GetFamilyNameInMainDocOrFamDocTitle();
        }

        [JsonProperty(PropertyName = nameof(OSFInfo))]
        public SubFamily OSFInfo {
            get; set;
        }

        public SubFamily OwnerFamilyInfo {
            get { return this.OwnerSubFamilyInfo; }
            set { this.OwnerSubFamilyInfo = value; }
        }

        [JsonIgnore]
        public SubFamily OwnerSubFamilyInfo {
            get { return this.OSFInfo; }
            set { this.OSFInfo = value; }
        }

        public SubFamilyChangeRecord() {
        }

        public SubFamilyChangeRecord(SubFamily oSFInfo = null) {
            this.OSFInfo = oSFInfo;
        }
    }
}
