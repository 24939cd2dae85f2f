/*
 * Plain data classes that Newtonsoft.Json maps to the camelCase keys named in each JsonProperty
 * attribute. The Company client methods send three of them as POST bodies and read BasicCacheData
 * back as the response body. The classes are partial, so other members may be declared elsewhere.
 * Nullable members can be left unset, while non-nullable ones always hold a value.
 */
using Newtonsoft.Json;
using System;
using System.Linq.Expressions;

namespace Soap.Models
{
    public partial class RequestOptionBasicCacheData
    {
        
        /// <summary>
        /// Nullable, so a caller can leave it unset, unlike BackdateDate, which always carries a
        /// number.
        /// </summary>
        [JsonProperty(PropertyName = "backdate")]
        public bool? Backdate { get; set; }

        
        /// <summary>
        /// A plain long has no unset state, so it is serialized as 0 when never assigned.
        /// </summary>
        [JsonProperty(PropertyName = "backdateDate")]
        public long BackdateDate { get; set; }
    }

    public partial class BasicCacheData
    {

        /// <summary>
        /// Both computer counts are float rather than int, so a JSON number with a fractional part
        /// deserializes here without error.
        /// </summary>
        [JsonProperty(PropertyName = "licensedComputers")]
        public float? LicensedComputers { get; set; }

        [JsonProperty(PropertyName = "availableComputers")]
        public float? AvailableComputers { get; set; }


        [JsonProperty(PropertyName = "premium")]
        public bool? Premium { get; set; }

        /// <summary>
        /// Parsed from the JSON date value according to the client's DeserializationSettings; null
        /// when the key is absent or null.
        /// </summary>
        [JsonProperty(PropertyName = "premiumDate")]
        public DateTime? PremiumDate { get; set; }

        [JsonProperty(PropertyName = "adminNotificationStatus")]
        public int? AdminNotificationStatus { get; set; }

        [JsonProperty(PropertyName = "userNotificationStatus")]
        public int? UserNotificationStatus { get; set; }

        [JsonProperty(PropertyName = "adminAnnouncement")]
        public string AdminAnnouncement { get; set; }

        [JsonProperty(PropertyName = "adminLastUpdate")]
        public DateTime? AdminLastUpdate { get; set; }

        [JsonProperty(PropertyName = "ignoreVersion")]
        public bool? IgnoreVersion { get; set; }

        [JsonProperty(PropertyName = "currentVersion")]
        public int? CurrentVersion { get; set; }

        [JsonProperty(PropertyName = "lockVersion")]
        public bool? LockVersion { get; set; }

        /// <summary>
        /// Read as a nullable int code, not as an exception object.
        /// </summary>
        [JsonProperty(PropertyName = "taskContinuationException")]
        public int? TaskContinuationException { get; set; }

    }

    public partial class RequestOptionsRefreshBasicCacheData
    {
        [JsonProperty(PropertyName = "checkTBA")]
        public bool? CheckTBA { get; set; }

        [JsonProperty(PropertyName = "restartAutomateTBA")]
        public bool? RestartAutomateTBA { get; set; }

        [JsonProperty(PropertyName = "checkTimeSheets")]
        public bool? CheckTimeSheets { get; set; }

        [JsonProperty(PropertyName = "checkClockIn")]
        public bool? CheckClockIn { get; set; }

        [JsonProperty(PropertyName = "checkClockOut")]
        public bool? CheckClockOut { get; set; }
    }

    public partial class RequestOptionsAdminChanges
    {
        /// <summary>
        /// Non-nullable, so the counter is always present in the request body, defaulting to 0.
        /// </summary>
        [JsonProperty(PropertyName = "updateCounter")]
        public int UpdateCounter { get; set; }

        [JsonProperty(PropertyName = "everyoneTab")]
        public bool? EveryoneTab { get; set; }

        /// <summary>
        /// The wire key comes from the attribute, not the property name, so renaming
        /// EveryoneProdDatase leaves the JSON key "everyoneProdDatabase" unchanged.
        /// </summary>
        [JsonProperty(PropertyName = "everyoneProdDatabase")]
        public bool? EveryoneProdDatase { get; set; }

        [JsonProperty(PropertyName = "everyoneTestDatabase")]
        public bool? EveryoneTestDatabase { get; set; }

        [JsonProperty(PropertyName = "systemMessageTab")]
        public bool? SystemMessageTab { get; set; }

        [JsonProperty(PropertyName = "systemMessageEnabled")]
        public bool? SystemMessageEnabled { get; set; }

        [JsonProperty(PropertyName = "systemMessageAnnounce")]
        public bool? SystemMessageAnnounce { get; set; }

        /// <summary>
        /// Free text sent as a JSON string; null when not set.
        /// </summary>
        [JsonProperty(PropertyName = "systemMessageMessage")]
        public string SystemMessageMessage { get; set; }
    }


}
