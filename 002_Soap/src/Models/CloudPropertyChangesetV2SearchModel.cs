/*
 * Holds one changeset row for a change search, mapped by Json.NET, with the change records
 * themselves in ChRecs. Short keys such as ChDt, TraNm, UNm and CN are used as they stand, so any
 * JSON producer must emit exactly these spellings.
 */
namespace Soap.Models
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    public class CloudPropertyChangesetV2SearchModel
    {
        public CloudPropertyChangesetV2SearchModel() { }

        /// <summary>
        /// All twelve parameters default to null. A call such as new
        /// CloudPropertyChangesetV2SearchModel(wSGuid: g, isConverted: true) leaves the other ten
        /// properties null, including WsGIUIPrsntd, which the class itself never sets to false.
        /// </summary>
        public CloudPropertyChangesetV2SearchModel(int? wSId = null, string wSGuid = null, string companyLicenseGuid = null, int? entityDBOwnerCompanyId = null, string chstCustGuid = null, DateTime? chDt = null, string traNm = null, IList<Soap.Models.CloudPropertyChangeRecordV2> chRecs = null, bool? wsGIUIPrsntd = null, string uNm = null, string cn = null, bool? isConverted = null)
        {
            this.WSId = wSId;
            this.WSGuid = wSGuid;
            this.CompanyLicenseGuid = companyLicenseGuid;
            this.EntityDBOwnerCompanyId = entityDBOwnerCompanyId;
            this.ChstCustGuid = chstCustGuid;
            this.ChDt = chDt;
            this.TraNm = traNm;
            this.ChRecs = chRecs;
            this.WsGIUIPrsntd = wsGIUIPrsntd;
            this.UNm = uNm;
            this.CN = cn;
            this.IsConverted = isConverted;
        }

        [JsonProperty(PropertyName = "WSId")]
        public int? WSId { get; set; }

        [JsonProperty(PropertyName = "WSGuid")]
        public string WSGuid { get; set; }

        [JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid { get; set; }

        /// <summary>
        /// The key carries an underscore, EntityDB_OwnerCompanyId, that the property name lacks, so
        /// changing the attribute string breaks binding with existing payloads.
        /// </summary>
        [JsonProperty(PropertyName = "EntityDB_OwnerCompanyId")]
        public int? EntityDBOwnerCompanyId { get; set; }

        [JsonProperty(PropertyName = "ChstCustGuid")]
        public string ChstCustGuid { get; set; }

        [JsonProperty(PropertyName = "ChDt")]
        public DateTime? ChDt { get; set; }

        [JsonProperty(PropertyName = "TraNm")]
        public string TraNm { get; set; }

        /// <summary>
        /// ChRecs keeps the list reference it is given, and callers see a null list and an empty
        /// one as different states.
        /// </summary>
        [JsonProperty(PropertyName = "ChRecs")]
        public IList<CloudPropertyChangeRecordV2> ChRecs { get; set; }

        /// <summary>
        /// no more web UI pagning method use for change already presented. default to false, in order to grab all
        /// </summary>
        [JsonProperty(PropertyName = "wsGIUIPrsntd")]
        public bool? WsGIUIPrsntd { get; set; }

        [JsonProperty(PropertyName = "UNm")]
        public string UNm { get; set; }

        /// <summary>
        /// specialized for converted revision info
        /// </summary>
        [JsonProperty(PropertyName = "CN")]
        public string CN { get; set; }

        [JsonProperty(PropertyName = "IsConverted")]
        public bool? IsConverted { get; set; }
    }
}
