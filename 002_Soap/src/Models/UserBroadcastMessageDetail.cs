/*
 * Holds one record that ties a user name to a broadcast message and a target, with the date the
 * message was seen and an expiry moment. Its id, _etag, _ts and _ttl members use the same JSON
 * keys as in SyncIntentPreApproval and UserError, and every other property is serialized under its
 * own name. All values are nullable, so a record can carry a null MessageSeenDate or ExpiryUTC.
 */
using Newtonsoft.Json;
using System;


namespace Soap.Models
{
    
    public class UserBroadcastMessageDetail
    {
        /// <summary>
        /// Initializes a new instance of the UserBroadcastMessageDetail class.
        /// </summary>
        public UserBroadcastMessageDetail() { }

        /// <summary>
        /// Initializes a new instance of the UserBroadcastMessageDetail class.
        /// </summary>
        public UserBroadcastMessageDetail(string id = null, string _etag = null, long? _ts = null, int? _ttl = null, string userBroadcastMessageDetailGuid = null, string companyLicenseGuid = null, string broadcastMessageGuid = null, string targetGuid = null, int? targetType = null, string userName = null, System.DateTime? messageSeenDate = null, System.DateTime? expiryUTC = null)
        {
            Id = id;
            // this. is needed because the parameter has the same name as the property; dropping it
            // would assign the parameter to itself.
            this._etag = _etag;
            this._ts = _ts;
            this._ttl = _ttl;
            UserBroadcastMessageDetailGuid = userBroadcastMessageDetailGuid;
            CompanyLicenseGuid = companyLicenseGuid;
            BroadcastMessageGuid = broadcastMessageGuid;
            TargetGuid = targetGuid;
            // TargetType is a plain int?, so no set of allowed values is enforced here; any
            // integer or null is accepted.
            TargetType = targetType;
            UserName = userName;
            MessageSeenDate = messageSeenDate;
            ExpiryUTC = expiryUTC;
        }
        
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "_etag")]
        public string _etag { get; set; }

        [JsonProperty(PropertyName = "_ts")]
        public long? _ts { get; set; }

        [JsonProperty(PropertyName = "_ttl")]
        public int? _ttl { get; set; }

        [JsonProperty(PropertyName = "UserBroadcastMessageDetailGuid")]
        public string UserBroadcastMessageDetailGuid { get; set; }

        [JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid { get; set; }

        [JsonProperty(PropertyName = "BroadcastMessageGuid")]
        public string BroadcastMessageGuid { get; set; }

        [JsonProperty(PropertyName = "TargetGuid")]
        public string TargetGuid { get; set; }

        [JsonProperty(PropertyName = "TargetType")]
        public int? TargetType { get; set; }

        [JsonProperty(PropertyName = "UserName")]
        public string UserName { get; set; }

        /// <summary>
        /// DateTime? values go through Newtonsoft.Json's date handling; the type itself does not
        /// force UTC, for ExpiryUTC or any other date.
        /// </summary>
        [JsonProperty(PropertyName = "MessageSeenDate")]
        public System.DateTime? MessageSeenDate { get; set; }

        [JsonProperty(PropertyName = "ExpiryUTC")]
        public System.DateTime? ExpiryUTC { get; set; }

    }
}
