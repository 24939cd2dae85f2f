/*
 * Holds one approval record for a sync intent, serialized with Newtonsoft.Json under the names in
 * its JsonProperty attributes, including the underscore-prefixed id, _etag, _ts and _ttl entries.
 * Each setter returns early when the new value equals the stored one, so OnPropertyChanged runs
 * only on a real change. Create fills in a fresh GUID id and an expiry taken from LocalClock's
 * adjusted UTC now. TimeToLiveLocal derives a display time from that stored UTC value.
 */
using Newtonsoft.Json;
using Soap.Models;
using Soap.MVVM;
using Soap.Utils;
using System;

namespace Soap.Models
{
    public class SyncIntentApproval : NotifyPropertyBase
    {
        /// <summary>
        /// The double underscore on __etag, __ts and __ttl keeps these fields apart from the public
        /// _etag, _ts and _ttl properties that carry the stored names.
        /// </summary>
        private string _Id;
        private string __etag;
        private long? __ts;
        private int? __ttl;
        private string _SyncIntentGuid;
        private DateTime? _TimeToLiveUtc;

        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get => _Id;
            set
            {
                // Ordinal comparison is case-sensitive, so a value that differs only in letter
                // case still counts as a change and is notified.
                if (string.Equals(_Id, value, StringComparison.Ordinal))
                    return;

                _Id = value;
                OnPropertyChanged(nameof(Id));
            }
        }
        
        [JsonProperty(PropertyName = "_etag")]
        public string _etag
        {
            get => __etag;
            set
            {
                if (string.Equals(__etag, value, StringComparison.Ordinal))
                    return;

                __etag = value;
                OnPropertyChanged(nameof(_etag));
            }
        }
        
        [JsonProperty(PropertyName = "_ts")]
        public long? _ts
        {
            get => __ts;
            set
            {
                // Nullable equality treats null as equal to null, so going from null to any
                // number, or back, counts as a change.
                if (__ts == value)
                    return;

                __ts = value;
                OnPropertyChanged(nameof(_ts));
            }
        }
        
        [JsonProperty(PropertyName = "_ttl")]
        public int? _ttl
        {
            get => __ttl;
            set
            {
                if (__ttl == value)
                    return;

                __ttl = value;
                OnPropertyChanged(nameof(_ttl));
            }
        }

        [JsonProperty(PropertyName = "SyncIntentGuid")]
        public string SyncIntentGuid
        {
            get => _SyncIntentGuid;
            set
            {
                if (string.Equals(_SyncIntentGuid, value, StringComparison.Ordinal))
                    return;

                _SyncIntentGuid = value;
                OnPropertyChanged(nameof(SyncIntentGuid));
            }
        }

        [JsonProperty(PropertyName = "TimeToLiveUtc")]
        public DateTime? TimeToLiveUtc
        {
            get => _TimeToLiveUtc;
            set
            {
                if (_TimeToLiveUtc == value)
                    return;

                _TimeToLiveUtc = value;
                // TimeToLiveLocal has no setter and is computed from TimeToLiveUtc, so it must be
                // notified here; without this line, bound views would keep showing the old local
                // time.
                OnPropertyChanged(nameof(TimeToLiveLocal));
                OnPropertyChanged(nameof(TimeToLiveUtc));
            }
        }

        /// <summary>
        /// Kept out of JSON so that only the UTC value is stored. A null TimeToLiveUtc gives null;
        /// otherwise LocalClock adjusts the server time first, and DateTimeUtilsLocale then
        /// converts the result to local time.
        /// </summary>
        [JsonIgnore]
        public DateTime? TimeToLiveLocal
        {
            get => TimeToLiveUtc != null ? DateTimeUtilsLocale.ConvertToLocalTime(LocalClock.Instance.AdjustServerTimeForLocal((DateTime) TimeToLiveUtc)) : null;
        }

        /// <summary>
        /// The expiry is the adjusted UTC now plus approvalTimeoutMs; for example, 120000 expires
        /// the record two minutes after creation. _etag, _ts and _ttl stay null.
        /// </summary>
        public static SyncIntentApproval Create(string syncIntentGuid, int approvalTimeoutMs)
        {
            return new SyncIntentApproval
            {
                Id = Guid.NewGuid().ToString(),
                SyncIntentGuid = syncIntentGuid,
                TimeToLiveUtc = LocalClock.Instance.GetAdjustedUtcNow().AddMilliseconds(approvalTimeoutMs)
            };
        }

        /// <summary>
        /// A call written as new SyncIntentApproval() binds here rather than to the all-optional
        /// constructor, because C# prefers the overload that needs no default arguments.
        /// </summary>
        public SyncIntentApproval()
        {
        }

        /// <summary>
        /// Each argument goes through its setter, so every non-null argument raises its
        /// notification; this. is needed where parameter names match property names.
        /// </summary>
        public SyncIntentApproval(string id = null, string _etag = null, long? _ts = null, int? _ttl = null,
            string syncIntentGuid = null, DateTime? timeToLiveUtc = null)
        {
            Id = id;
            this._etag = _etag;
            this._ts = _ts;
            this._ttl = _ttl;
            SyncIntentGuid = syncIntentGuid;
            TimeToLiveUtc = timeToLiveUtc;
        }
    }
}
