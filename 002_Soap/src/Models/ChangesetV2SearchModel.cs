/*
 * Describes one changeset search entry as flat, nullable fields mapped by Newtonsoft.Json to the
 * key named in each JsonProperty attribute. It also holds lists of ChangeRecordV2 and
 * SubFamilyChangeRecord objects, which Json.NET fills from nested JSON arrays. An instance can be
 * created empty, which is the path deserialization takes. It can also be filled in one call
 * through the constructor, whose twenty-eight arguments all default to null. Nothing is validated,
 * so any property or list may be absent.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System;

namespace Soap.Models
{
    public class ChangesetV2SearchModel
    {
        public ChangesetV2SearchModel()
        {

        }

        /// <summary>
        /// Each argument is assigned as is. For the three lists this stores the caller's list
        /// object itself, so later changes the caller makes to that list are also seen through this
        /// model.
        /// </summary>
        public ChangesetV2SearchModel(
            string aDbPrjId = null,
            string eDbPrjGuid = null,
            string companyLicenseGuid = null,
            int? entityDBOwnerCompanyId = null,
            string chstCustGuid = null,
            string pth = null,
            long? fSize = null,
            DateTime? fMdDtUtc = null,
            string localPth = null,
            string cn = null,
            bool? isWS = null,
            bool? isConverted = null,
            DateTime? chDt = null,
            IList<string> ts = null,
            IList<ChangeRecordV2> chRecs = null,
            IList<SubFamilyChangeRecord> sFChRecs = null,
            bool? isMonT = null,
            bool? wsGIUIPrsntd = null,
            string partialRfGuid = null,
            string projectSessionGuid = null,
            string uNm = null,
            bool? wSIsSynced = null,
            int? wSWVerN = null,
            string wSWVerGuid = null,
            int? wSSyncedVN = null,
            string wSSyncedVGuid = null,
            int? wSCVerN = null,
            string wSCVerGuid = null
        )
        {
            ADbPrjId = aDbPrjId;
            EDbPrjGuid = eDbPrjGuid;
            CompanyLicenseGuid = companyLicenseGuid;
            EntityDBOwnerCompanyId = entityDBOwnerCompanyId;
            ChstCustGuid = chstCustGuid;
            Pth = pth;
            FSize = fSize;
            FMdDtUtc = fMdDtUtc;
            LocalPth = localPth;
            CN = cn;
            IsWS = isWS;
            IsConverted = isConverted;
            ChDt = chDt;
            Ts = ts;
            ChRecs = chRecs;
            SFChRecs = sFChRecs;
            IsMonT = isMonT;
            WsGIUIPrsntd = wsGIUIPrsntd;
            PartialRfGuid = partialRfGuid;
            ProjectSessionGuid = projectSessionGuid;
            UNm = uNm;
            WSIsSynced = wSIsSynced;
            WSWVerN = wSWVerN;
            WSWVerGuid = wSWVerGuid;
            WSSyncedVN = wSSyncedVN;
            WSSyncedVGuid = wSSyncedVGuid;
            WSCVerN = wSCVerN;
            WSCVerGuid = wSCVerGuid;
        }


        [JsonProperty(PropertyName = "ADbPrjId")]
        public string ADbPrjId { get; set; }
        [JsonProperty(PropertyName = "EDbPrjGuid")]
        public string EDbPrjGuid { get; set; }
        [JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid { get; set; }
        /// <summary>
        /// The JSON key has an underscore, EntityDB_OwnerCompanyId, that the property name lacks;
        /// keep the attribute if the property is renamed.
        /// </summary>
        [JsonProperty(PropertyName = "EntityDB_OwnerCompanyId")]
        public int? EntityDBOwnerCompanyId { get; set; }
        [JsonProperty(PropertyName = "ChstCustGuid")]
        public string ChstCustGuid { get; set; }
        [JsonProperty(PropertyName = "Pth")]
        public string Pth { get; set; }
        /// <summary>
        /// FSize is the only 64-bit number here; the other counts and version numbers are int?.
        /// </summary>
        [JsonProperty(PropertyName = "FSize")]
        public long? FSize { get; set; }
        [JsonProperty(PropertyName = "FMdDtUtc")]
        public DateTime? FMdDtUtc { get; set; }
        [JsonProperty(PropertyName = "LocalPth")]
        public string LocalPth { get; set; }
        [JsonProperty(PropertyName = "CN")]
        public string CN { get; set; }
        [JsonProperty(PropertyName = "IsWS")]
        public bool? IsWS { get; set; }
        [JsonProperty(PropertyName = "IsConverted")]
        public bool? IsConverted { get; set; }
        [JsonProperty(PropertyName = "ChDt")]
        public DateTime? ChDt { get; set; }
        /// <summary>
        /// After deserialization, null and empty are different: a missing or null JSON value leaves
        /// the property null, while [] gives an empty list. Readers must therefore check for null
        /// before enumerating.
        /// </summary>
        [JsonProperty(PropertyName = "Ts")]
        public IList<string> Ts { get; set; }
        [JsonProperty(PropertyName = "ChRecs")]
        public IList<ChangeRecordV2> ChRecs { get; set; }
        [JsonProperty(PropertyName = "SFChRecs")]
        public IList<SubFamilyChangeRecord> SFChRecs { get; set; }
        [JsonProperty(PropertyName = "IsMonT")]
        public bool? IsMonT { get; set; }
        /// <summary>
        /// This key starts with a lower-case w while the property starts with W. Json.NET falls
        /// back to case-insensitive matching when reading, but it writes the attribute's exact
        /// spelling.
        /// </summary>
        [JsonProperty(PropertyName = "wsGIUIPrsntd")]
        public bool? WsGIUIPrsntd { get; set; }
        [JsonProperty(PropertyName = "PartialRfGuid")]
        public string PartialRfGuid { get; set; }
        [JsonProperty(PropertyName = "ProjectSessionGuid")]
        public string ProjectSessionGuid { get; set; }
        [JsonProperty(PropertyName = "UNm")]
        public string UNm { get; set; }

        /// <summary>
        /// The WS-prefixed values below come in number and Guid pairs (WVer, SyncedV, CVer). Each
        /// half is nullable on its own, so one can be set without the other.
        /// </summary>
        [JsonProperty(PropertyName = "WSIsSynced")]
        public bool? WSIsSynced { get; set; }
        [JsonProperty(PropertyName = "WSWVerN")]
        public int? WSWVerN { get; set; }
        [JsonProperty(PropertyName = "WSWVerGuid")]
        public string WSWVerGuid { get; set; }
        [JsonProperty(PropertyName = "WSSyncedVN")]
        public int? WSSyncedVN { get; set; }
        [JsonProperty(PropertyName = "WSSyncedVGuid")]
        public string WSSyncedVGuid { get; set; }
        [JsonProperty(PropertyName = "WSCVerN")]
        public int? WSCVerN { get; set; }
        [JsonProperty(PropertyName = "WSCVerGuid")]
        public string WSCVerGuid { get; set; }
    }
}
