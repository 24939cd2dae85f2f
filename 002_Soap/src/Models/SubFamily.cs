/*
 * Holds one sub-family's data as a serializable model. Each value lives in a short-named property
 * that is written to JSON under that short name. A long-named alias marked JsonIgnore reads and
 * writes the same value, so the value is never emitted twice. Helper members derive a display name
 * and split the stored path into directory and file-name parts through SoapCommonUtils. Clone
 * gives a shallow copy, and the optional-argument constructor fills every short-named property in
 * one call.
 */
using Newtonsoft.Json;
using Soap.Utils;

namespace Soap.Models {

    [System.Serializable]
    public class SubFamily {

        /// <summary>
        /// Falls back to Title when FNmInMD is null or empty, so FNmInMD "" with Title "Door"
        /// yields "Door". The result is null only when FNmInMD is null or empty and Title is null.
        /// </summary>
        public string GetFamilyNameInMainDocOrFamDocTitle() {
            if (string.IsNullOrEmpty(this.FamilyNameInMainDoc)) {
                return this.Title;
            }
            return this.FamilyNameInMainDoc;
        }

        public string Path_DirectoryPart {
            get {
                if (!string.IsNullOrEmpty(this.PathName)) {
                    // The utility is only reached for a non-empty path; a null or empty PathName
                    // yields string.Empty instead, and Path_FileNamePart uses the same guard.
                    return SoapCommonUtils.GetProjectPathDirectory(this.PathName, true);
                }
                return string.Empty;
            }
        }

        public string Path_FileNamePart {
            get {
                if (!string.IsNullOrEmpty(this.PathName)) {
                    return SoapCommonUtils.GetProjectPathFileName(this.PathName);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// A shallow copy. Every property is a string or a nullable value type, so assigning new
        /// values on the copy leaves the original's values unchanged.
        /// </summary>
        public SubFamily Clone() {
            return this.MemberwiseClone() as SubFamily;
        }

        [JsonProperty(PropertyName = nameof(ADbPrntPrjId))]
        public string ADbPrntPrjId {
            get; set;
        }

        [JsonIgnore]
        public string AnalyticsDBParentProjectId {
            get { return this.ADbPrntPrjId; }
            set { this.ADbPrntPrjId = value; }
        }

        [JsonProperty(PropertyName = nameof(Title))]
        public string Title {
            get; set;
        }

        [JsonProperty(PropertyName = nameof(FNmInMD))]
        public string FNmInMD {
            get; set;
        }

        [JsonIgnore]
        public string FamilyNameInMainDoc {
            get { return this.FNmInMD; }
            set { this.FNmInMD = value; }
        }

        [JsonProperty(PropertyName = nameof(PthNm))]
        public string PthNm {
            get; set;
        }

        [JsonIgnore]
        public string PathName {
            get { return this.PthNm; }
            set { this.PthNm = value; }
        }

        [JsonProperty(PropertyName = nameof(IsShrd))]
        public bool? IsShrd {
            get; set;
        }

        [JsonIgnore]
        public bool? IsShared {
            get { return this.IsShrd; }
            set { this.IsShrd = value; }
        }

        [JsonProperty(PropertyName = nameof(FCatID))]
        public long? FCatID {
            get; set;
        }

        [JsonIgnore]
        public long? FamilyCategoryId {
            get { return this.FCatID; }
            set { this.FCatID = value; }
        }

        public SubFamily() {
        }

        public SubFamily(
            string aDbPrntPrjId = null,
            string title = null,
            string fNmInMD = null,
            string pthNm = null,
            bool? isShrd = null,
            long? fCatID = null
        ) {
            this.ADbPrntPrjId = aDbPrntPrjId;
            this.Title = title;
            this.FNmInMD = fNmInMD;
            this.PthNm = pthNm;
            this.IsShrd = isShrd;
            this.FCatID = fCatID;
        }
    }
}
