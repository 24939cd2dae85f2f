/*
 * Describes a pre-approval record that pairs a SyncIntentGuid with an IgnoreUserActiveTime flag
 * and a TimeToLiveUtc moment. It also carries id, _etag, _ts and _ttl members whose JSON keys keep
 * the lowercase and underscore forms.
 */
using Newtonsoft.Json;
using System;


namespace Soap.Models
{
    
    public class SyncIntentPreApproval
    {
        /// <summary>
        /// Initializes a new instance of the SyncIntentPreApproval class.
        /// </summary>
        public SyncIntentPreApproval() { }

        /// <summary>
        /// Initializes a new instance of the SyncIntentPreApproval class.
        /// </summary>
        public SyncIntentPreApproval(string id = null, string _etag = null, long? _ts = null, int? _ttl = null, string syncIntentGuid = null, bool? ignoreUserActiveTime = null, System.DateTime? timeToLiveUtc = null)
        {
            Id = id;
            // The parameters share the property names, so this. is required; without it each line
            // would assign the parameter to itself and leave the property null.
            this._etag = _etag;
            this._ts = _ts;
            this._ttl = _ttl;
            SyncIntentGuid = syncIntentGuid;
            IgnoreUserActiveTime = ignoreUserActiveTime;
            TimeToLiveUtc = timeToLiveUtc;
        }
        
        /// <summary>
        /// Serialized as lowercase id although the C# property is Id; the attribute keeps that key
        /// fixed if the property is renamed.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "_etag")]
        public string _etag { get; set; }

        [JsonProperty(PropertyName = "_ts")]
        public long? _ts { get; set; }

        [JsonProperty(PropertyName = "_ttl")]
        public int? _ttl { get; set; }

        [JsonProperty(PropertyName = "SyncIntentGuid")]
        public string SyncIntentGuid { get; set; }

        [JsonProperty(PropertyName = "IgnoreUserActiveTime")]
        public bool? IgnoreUserActiveTime { get; set; }

        [JsonProperty(PropertyName = "TimeToLiveUtc")]
        public System.DateTime? TimeToLiveUtc { get; set; }

    }
}
