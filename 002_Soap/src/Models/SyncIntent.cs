/*
 * Defines the model for one sync queue entry, which is exchanged as JSON through Newtonsoft.Json
 * and notifies data bindings when it changes. The properties in the USER WRITABLE region map to
 * JSON names and hold the server's data. The JsonIgnore helpers derive status text, completion,
 * local time and approval validity from that data and from the LocalClock-adjusted current time.
 * Approvals come in through SetApproval or AcquireAllValues, which also stamp a local receive
 * time, and the IsApprovalValid family checks status and time-to-live. SyncIntentPositionTimer is
 * a timer that also carries a queue position and a time.
 */
using Newtonsoft.Json;
using Soap.CustomControls;
using Soap.MVVM;
using Soap.Utils;
using System;
using System.Runtime.Serialization;
using System.Text;

namespace Soap.Models
{
    /// <summary>
    /// Every setter returns early when the new value equals the old one, so notifications go out
    /// only on a real change. Derived read-only properties have no setter to notify for them, so
    /// the setters of the values they read send those notifications instead.
    /// </summary>
    public class SyncIntent : NotifyPropertyBase, ITimeSensitive
    {
        #region Public HelperFunctions

        /// <summary>
        /// Typed view over the nullable integer Status; writing it stores the integer, so only
        /// Status reaches the JSON.
        /// </summary>
        [JsonIgnore]
        public SyncIntentStatus StatusEnum
        {
            // A null Status reads as InQueue, so an intent built without a status shows as queued.
            get => (SyncIntentStatus) (Status ?? (int) SyncIntentStatus.InQueue);
            set
            {
                if (StatusEnum == value) return;
                // Writing Status goes through its own setter, which already notifies StatusEnum,
                // StatusText and IsInCompletedState; RefreshStatusProperties and the calls after
                // it then refresh the status properties again, along with IsUserSignedOut.
                Status = (int) value;
                RefreshStatusProperties();
                OnPropertyChanged(nameof(StatusText));
                OnPropertyChanged(nameof(IsInCompletedState));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// User-facing label for the current status; it depends on the clock as well as on the
        /// stored data, so it can change without any setter running.
        /// </summary>
        [JsonIgnore]
        public string StatusText
        {
            get
            {
                switch (StatusEnum)
                {
                    case SyncIntentStatus.InQueue:
                        // IsInBlockingState is nullable and only true counts, so null and false
                        // both fall through to the time checks.
                        if (IsInBlockingState == true)
                            return "Blocked";
                        else
                        if (HasSyncTimePassed)
                            return "Pending";
                        else
                        if (WhenLocal != null)
                        {
                            // Reached only when the sync time has not passed. For a WhenLocal
                            // later today the "t" format gives the short time in the current
                            // culture, for example "14:30". If WhenLocal is not later than
                            // DateTime.Now even though HasSyncTimePassed is false, the label falls
                            // back to "Scheduled".
                            if (WhenLocal.Value > DateTime.Now)
                                return WhenLocal.Value.ToString("t");
                        }

                        // Also returned when WhenUtc is null, because HasSyncTimePassed is then
                        // false and WhenLocal is null.
                        return "Scheduled";
                    // Both approval stages show the same label, and a blocking flag takes priority
                    // over it.
                    case SyncIntentStatus.ApprovedAndAwaiting:
                    case SyncIntentStatus.PreApproval:
                        if (IsInBlockingState == true)
                            return "Blocked";
                        return "Waiting for user";
                    case SyncIntentStatus.Cancelled:
                        return "Cancelled by user";
                    case SyncIntentStatus.Suspended:
                        return "Suspended";
                    case SyncIntentStatus.SyncStarted:
                        return "Syncing";
                    case SyncIntentStatus.SyncCompleted:
                        return "Completed";
                    case SyncIntentStatus.SyncHalted:
                        return "Cleared from queue";
                    // Integers that match no named status land here; Enum.ToString then gives the
                    // number as digits.
                    default:
                        return StatusEnum.ToString();
                }
            }
        }

        /// <summary>Whether the intent is the signed-in user's own.</summary>
        [JsonIgnore]
        public bool IsMyUserId => string.Equals(Username, Mapping.MelreNixAppHelper.Instance.Username, StringComparison.OrdinalIgnoreCase);

        /// <summary>Whether the intent is another user's.</summary>
        [JsonIgnore]
        public bool IsOthers => !IsMyUserId;

        /// <summary>The intent's place in the project's sync queue, as the server gives it.</summary>
        [JsonProperty(PropertyName = "Position")]
        public int? Position { get; set; }

        /// <summary>The last queue position this client received for the intent.</summary>
        [JsonIgnore]
        public int? LastProjectPosition { get; set; }

        /// <summary>Times the wait at the current queue position, when one runs.</summary>
        [JsonIgnore]
        public SyncIntentPositionTimer PositionTimer { get; set; }

        /// <summary>Where the model stands for the intent, for example "localSave".</summary>
        [JsonIgnore]
        public string Modelconst { get; set; }

        /// <summary>
        /// True for the four statuses that end an intent's run; InQueue, PreApproval,
        /// ApprovedAndAwaiting and SyncStarted give false, and so does a null Status, because it
        /// reads as InQueue.
        /// </summary>
        [JsonIgnore]
        public bool IsInCompletedState
        {
            get
            {
                return
                    (StatusEnum == SyncIntentStatus.SyncCompleted) ||
                    (StatusEnum == SyncIntentStatus.SyncHalted) ||
                    (StatusEnum == SyncIntentStatus.Cancelled) ||
                    (StatusEnum == SyncIntentStatus.Suspended);
            }
        }

        /// <summary>
        /// Takes the server UTC time, shifts it with LocalClock's correction for the local clock,
        /// then converts it to local time; a null WhenUtc gives null.
        /// </summary>
        [JsonIgnore]
        public DateTime? WhenLocal => WhenUtc.HasValue
                        ? DateTimeUtilsLocale.ConvertToLocalTime(LocalClock.Instance.AdjustServerTimeForLocal(WhenUtc.Value))
                        : (DateTime?) null;

        /// <summary>
        /// First eight characters of Id, or null when Id is null; a non-null Id must be at least
        /// eight characters long, because Substring throws otherwise.
        /// </summary>
        [IgnoreDataMember]
        [JsonIgnore]
        public string ShortId => Id?.Substring(0, 8);

        /// <summary>
        /// When this SI is used for Push Model, you need
        /// pask this true so that preapproval is not attempted.
        /// </summary>
        [JsonIgnore]
        public bool IgnorePreApproval
        {
            get { return ignorePreApproval; }
            set
            {
                if (ignorePreApproval == value) return;
                ignorePreApproval = value; 
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set to true by SetApproval. It is not serialized, so it reflects only what this client
        /// has seen.
        /// </summary>
        [JsonIgnore]
        public bool HasReceivedApproval
        {
            get { return hasReceivedApproval; }
            set
            {
                if (hasReceivedApproval == value) return;
                hasReceivedApproval = value; 
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Not serialized; no code in this class sets it, so it changes only through callers.
        /// </summary>
        [JsonIgnore]
        public bool HasReceivedPreApproval
        {
            get { return hasReceivedPreApproval; }
            set
            {
                if (hasReceivedPreApproval == value) return;
                hasReceivedPreApproval = value; 
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Inidicates wheter or not the provided .When time has passed.
        /// </summary>
        [JsonIgnore]
        public bool HasSyncTimePassed
        {
            get
            {
                // Without a scheduled time the intent never counts as due, so StatusText keeps
                // showing it as scheduled.
                if (WhenUtc.HasValue == false) return false;
                // Uses the same adjusted UTC clock as the TTL checks, so "due" and "expired" are
                // judged against one time base.
                return WhenUtc.Value < LocalClock.Instance.GetAdjustedUtcNow();
            }
        }

        /// <summary>
        /// Time of when the SyncIntent approval was received locally
        /// </summary>
        [JsonIgnore]
        public DateTime? SyncIntentApprovalTimeLocal
        {
            get { return syncIntentApprovalTimeLocal; }
            set
            {
                // Nullable.Equals treats two nulls as equal, so clearing an already empty time
                // sends no notification.
                if (Nullable.Equals(syncIntentApprovalTimeLocal, value)) return;
                syncIntentApprovalTimeLocal = value; 
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Indicates which sync operation is taking up the queue item. If there is any.
        /// </summary>
        [JsonIgnore]
        public SyncOperation RelatedSyncOperation
        {
            get { return relatedSyncOperation; }
            set
            {
                // The static Equals uses SyncOperation's own Equals; if that is not overridden,
                // this is a reference comparison.
                if (Equals(relatedSyncOperation, value)) return;
                relatedSyncOperation = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// A pre-approval counts only while the status is PreApproval and its TimeToLiveUtc is set
        /// and still ahead of the adjusted UTC now. The comparison is strict, so a TTL equal to now
        /// counts as expired.
        /// </summary>
        public bool IsPreApprovalValid()
        {
            if ((StatusEnum == SyncIntentStatus.PreApproval) &&
                (SyncIntentPreApproval?.TimeToLiveUtc != null))
            {
                if (SyncIntentPreApproval.TimeToLiveUtc > LocalClock.Instance.GetAdjustedUtcNow())
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Private flag read by IsApprovalValid. In this class only ShortCircuitApprovalValidity
        /// sets it, and it sets it to true.
        /// </summary>
        private bool IsApprovalAccepted
        {
            get { return isApprovalAccepted; }
            set
            {
                if (isApprovalAccepted == value) return;
                isApprovalAccepted = value; 
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Marks the approval as accepted, after which IsApprovalValid returns false for this
        /// instance while IsApprovalValid_regardlessOfAcceptedOrNot can still return true.
        /// </summary>
        public void ShortCircuitApprovalValidity()
        {
            IsApprovalAccepted = true;
        }



        /// <summary>
        /// True only when the status is ApprovedAndAwaiting or SyncStarted, the approval has a TTL,
        /// the approval has not been accepted through ShortCircuitApprovalValidity, and the TTL is
        /// strictly later than the adjusted UTC now.
        /// </summary>
        public bool IsApprovalValid()
        {
            if ((StatusEnum == SyncIntentStatus.ApprovedAndAwaiting || StatusEnum == SyncIntentStatus.SyncStarted) &&
                (SyncIntentApproval?.TimeToLiveUtc != null))
            {
                if (IsApprovalAccepted == false)
                {
                    if (SyncIntentApproval.TimeToLiveUtc > LocalClock.Instance.GetAdjustedUtcNow())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same status and TTL checks as IsApprovalValid, but it ignores the accepted flag and
        /// allows five seconds of grace. Example: with a TTL of 12:00:00 and an adjusted now of
        /// 12:00:03, this returns true while IsApprovalValid returns false.
        /// </summary>
        public bool IsApprovalValid_regardlessOfAcceptedOrNot()
        {
            if ((StatusEnum == SyncIntentStatus.ApprovedAndAwaiting || StatusEnum == SyncIntentStatus.SyncStarted) &&
                (SyncIntentApproval?.TimeToLiveUtc != null))
            {
                if (SyncIntentApproval.TimeToLiveUtc.Value.AddSeconds(5) > LocalClock.Instance.GetAdjustedUtcNow())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The &amp;&amp; binds tighter than ||, so this reads (ApprovedAndAwaiting and
        /// IsApprovalValid) or IsPreApprovalValid. A SyncStarted intent with a live approval
        /// therefore gives false here, although IsApprovalValid alone would give true.
        /// </summary>
        public bool IsApprovalOrPreApprovalValid()
        {
            return StatusEnum == SyncIntentStatus.ApprovedAndAwaiting && IsApprovalValid() || IsPreApprovalValid();
        }

        /// <summary>
        /// Names are passed as strings, so renaming one of these properties needs a matching change
        /// here. This is called by the StatusEnum setter, AcquireAllValues and
        /// TimeCheckpointPassed.
        /// </summary>
        internal void RefreshStatusProperties()
        {
            RefreshProperty("IsUserSignedOut");
            RefreshProperty("StatusText");
            RefreshProperty("StatusEnum");
            RefreshProperty("Status");
        }

        /// <summary>
        /// Statuses before any approval exists; a null Status counts, because it reads as InQueue.
        /// </summary>
        internal bool IsInBeforeApprovalState() => StatusEnum == SyncIntentStatus.InQueue || StatusEnum == SyncIntentStatus.PreApproval;

        /// <summary>
        /// Copies only Username, WhenUtc, Status, IsUserSignedOut and SyncIntentApproval from
        /// another intent. Id, the pre-approval, Position, the flags and everything else keep their
        /// current values. A null source leaves the intent unchanged.
        /// </summary>
        internal void AcquireAllValues(SyncIntent syncIntent)
        {
            if (syncIntent == null) return;

            Username = syncIntent.Username;
            WhenUtc = syncIntent.WhenUtc;
            Status = syncIntent.Status;
            IsUserSignedOut = syncIntent.IsUserSignedOut;
            SyncIntentApproval = syncIntent.SyncIntentApproval;
            // The receive time is stamped whenever the source carries an approval, even if it is
            // the same approval as before, so each copy restarts the local approval time.
            if (syncIntent.SyncIntentApproval != null)
            {
                SyncIntentApprovalTimeLocal = DateTime.Now;
            }

            RefreshStatusProperties();
        }

        /// <summary>
        /// This function link the parameter SyncIntentApproval as 
        /// the approval for this SyncIntent. Once you call this
        /// it will automatically reset the local approval time counter so
        /// that such an approval would not be instantly denied after (immediately) 
        /// having been accpeted. 
        /// </summary>
        /// <param name="approval"></param>
        public void SetApproval(SyncIntentApproval approval)
        {
            // The status is set first, so the status notifications fire before the approval object
            // and its receive time are in place.
            StatusEnum = SyncIntentStatus.ApprovedAndAwaiting;
            SyncIntentApproval = approval;
            HasReceivedApproval = true;
            SyncIntentApprovalTimeLocal = DateTime.Now;
        }

        /// <summary>
        /// StatusText and HasSyncTimePassed depend on the current time and have no setter of their
        /// own to notify for them, so a time checkpoint only needs to refresh the status
        /// properties.
        /// </summary>
        public void TimeCheckpointPassed()
        {
            RefreshStatusProperties();
        }

        /// <summary>
        /// Builds one tab-separated diagnostic line: id, UTC and local When passed through
        /// StringUtils.FixedWidth at width 30, the status label at width 18, and whether a sync
        /// operation is attached.
        /// </summary>
        public string EmitShort()
        {
            var sb = new StringBuilder();
            sb.Append($"{Id}");
            sb.Append("\t");
            sb.Append($"{StringUtils.FixedWidth($"When u: {WhenUtc}", 30)}");
            sb.Append("\t");
            sb.Append($"{StringUtils.FixedWidth($"When l: {WhenLocal}", 30)}");
            sb.Append("\t");
            sb.Append($"{StringUtils.FixedWidth($"{StatusText}", 18)}");
            sb.Append("\t");
            sb.Append($"RelatedSO: {RelatedSyncOperation != null}");
            return sb.ToString();   
        }

        /// <summary>
        /// Longer diagnostic line with the same layout idea. It adds the username, the raw
        /// StatusEnum name (width 21) next to the user-facing StatusText, the presence and TTLs of
        /// both approvals, the flags and the local approval time.
        /// </summary>
        public string Emit()
        {
            var sb = new StringBuilder();
            sb.Append($"{Id}");
            sb.Append("\t");
            sb.Append($"{StringUtils.FixedWidth(Username, 15)}");
            sb.Append("\t");
            sb.Append($"{StringUtils.FixedWidth($"When u: {WhenUtc}", 30)}");
            sb.Append("\t");
            sb.Append($"{StringUtils.FixedWidth($"When l: {WhenLocal}", 30)}");
            sb.Append("\t");
            sb.Append($"{StringUtils.FixedWidth($"{StatusEnum}", 21)}");
            sb.Append("\t");
            // A second tab follows, so the Approval column starts one tab stop further on.
            sb.Append("\t");
            sb.Append($"Approval: {SyncIntentApproval != null}");
            sb.Append("\t");
            sb.Append($"PreApproval: {SyncIntentPreApproval != null}");
            sb.Append("\t");
            sb.Append($"IgnorePA: { IgnorePreApproval}");
            sb.Append("\t");
            sb.Append($"IsBlocking: {IsInBlockingState}");
            sb.Append("\t");
            sb.Append($"{StringUtils.FixedWidth($"{StatusText}", 18)}");
            sb.Append("\t");
            sb.Append($"approval time: {SyncIntentApprovalTimeLocal}");
            sb.Append("\t");
            sb.Append($"RelatedSO: {RelatedSyncOperation != null}");
            sb.Append("\t");
            sb.Append($"Approval ttl: {SyncIntentApproval?.TimeToLiveUtc}");
            sb.Append("\t");
            sb.Append($"PreApproval ttl: {SyncIntentPreApproval?.TimeToLiveUtc}");
            return sb.ToString();
        }

        #endregion

        #region Construct / Destruct


        /// <summary>
        /// Newtonsoft.Json uses a public parameterless constructor by default, then fills the
        /// JsonProperty members through their setters.
        /// </summary>
        public SyncIntent()
        {

        }

        /// <summary>
        /// Every argument is optional and is assigned through its property setter, so construction
        /// runs the same change checks and notifications as later updates.
        /// </summary>
        public SyncIntent(
            string id = null,
            string _etag = null,
            long? _ts = null,
            int? _ttl = null,
            string companyLicenseGuid = null,
            string projectGuid = null,
            string userSessionGuid = null,
            string projectSessionGuid = null,
            string username = null,
            DateTime? whenUtc = null,
            long? queueSerialNumber = null,
            int? preApprovalRescheduledCount = null,
            bool? isUserInitiated = null,
            int? approvalTimeoutMs = null,
            int? status = null,
            bool? ignoreUsersActiveTime = null,
            SyncIntentPreApproval syncIntentPreApproval = null,
            SyncIntentApproval syncIntentApproval = null,
            bool? isInBlockingState = null,
            HealthCheckTrail healthCheckTrail = null,
            bool? isUserSignedOut = null,
            int? priority = null
        )
        {
            Id = id;
            // The this qualifier is needed because the parameters _etag, _ts and _ttl have the
            // same names as the properties.
            this._etag = _etag;
            this._ts = _ts;
            this._ttl = _ttl;
            CompanyLicenseGuid = companyLicenseGuid;
            ProjectGuid = projectGuid;
            UserSessionGuid = userSessionGuid;
            ProjectSessionGuid = projectSessionGuid;
            Username = username;
            WhenUtc = whenUtc;
            QueueSerialNumber = queueSerialNumber;
            PreApprovalRescheduledCount = preApprovalRescheduledCount;
            IsUserInitiated = isUserInitiated;
            ApprovalTimeoutMs = approvalTimeoutMs;
            Status = status;
            IgnoreUsersActiveTime = ignoreUsersActiveTime;
            SyncIntentPreApproval = syncIntentPreApproval;
            SyncIntentApproval = syncIntentApproval;
            IsInBlockingState = isInBlockingState;
            HealthCheckTrail = healthCheckTrail;
            IsUserSignedOut = isUserSignedOut;
            Priority = priority;
        }

        #endregion

        // Fields

        private bool ignorePreApproval;
        private bool hasReceivedApproval;
        private bool hasReceivedPreApproval;
        /// <summary>
        /// Time of when the SyncIntent approval was received locally
        /// </summary>
        private DateTime? syncIntentApprovalTimeLocal;
        private SyncOperation relatedSyncOperation;
        /// <summary>
        /// Has no public setter; ShortCircuitApprovalValidity is the only way to change it from
        /// outside.
        /// </summary>
        private bool isApprovalAccepted;
        private string id;
        private string etag;
        private long? ts;
        private int? ttl;
        private string companyLicenseGuid;
        private string projectGuid;
        private string userSessionGuid;
        private string projectSessionGuid;
        private string username;
        private DateTime? whenUtc;
        private long? queueSerialNumber;
        private int? preApprovalRescheduledCount;
        private bool? isUserInitiated;
        private int? approvalTimeoutMs;
        private int? status;
        private bool? ignoreUsersActiveTime;
        private SyncIntentPreApproval syncIntentPreApproval;
        private SyncIntentApproval syncIntentApproval;
        private bool? isInBlockingState;
        private HealthCheckTrail healthCheckTrail;
        private bool? isUserSignedOut;
        private int? priority;

        #region USER WRITABLE

        /// <summary>
        /// Changing Id also notifies ShortId, which is derived from it.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get { return id; }
            set
            {
                if (string.Equals(id, value, StringComparison.Ordinal)) return;
                id = value; 
                OnPropertyChanged(nameof(ShortId));
                OnPropertyChanged();
            }
        }

        [JsonProperty(PropertyName = "_etag")]
        public string _etag
        {
            get { return etag; }
            set
            {
                if (string.Equals(etag, value, StringComparison.Ordinal)) return;
                etag = value; 
                OnPropertyChanged();
            }
        }

        [JsonProperty(PropertyName = "_ts")]
        public long? _ts
        {
            get { return ts; }
            set
            {
                if (Nullable.Equals(ts, value)) return;
                ts = value; 
                OnPropertyChanged();
            }
        }

        [JsonProperty(PropertyName = "_ttl")]
        public int? _ttl
        {
            get { return ttl; }
            set
            {
                if (Nullable.Equals(ttl, value)) return;
                ttl = value; 
                OnPropertyChanged();
            }
        }

        [JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid
        {
            get { return companyLicenseGuid; }
            set
            {
                if (string.Equals(companyLicenseGuid, value, StringComparison.Ordinal)) return;
                companyLicenseGuid = value; 
                OnPropertyChanged();
            }
        }

        [JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid
        {
            get { return projectGuid; }
            set
            {
                if (string.Equals(projectGuid, value, StringComparison.Ordinal)) return;
                projectGuid = value; 
                OnPropertyChanged();
            }
        }

        [JsonProperty(PropertyName = "UserSessionGuid")]
        public string UserSessionGuid
        {
            get { return userSessionGuid; }
            set
            {
                if (string.Equals(userSessionGuid, value, StringComparison.Ordinal)) return;
                userSessionGuid = value;
                OnPropertyChanged();
            }
        }

        [JsonProperty(PropertyName = "ProjectSessionGuid")]
        public string ProjectSessionGuid
        {
            get { return projectSessionGuid; }
            set
            {
                if (string.Equals(projectSessionGuid, value, StringComparison.Ordinal)) return;
                projectSessionGuid = value;
                OnPropertyChanged();
            }
        }

        [JsonProperty(PropertyName = "Username")]
        public string Username
        {
            get { return username; }
            set
            {
                // The setter compares with ordinal case, but IsMyUserId ignores case, so a
                // case-only change notifies here without changing ownership.
                if (string.Equals(username, value, StringComparison.Ordinal)) return;
                username = value; 
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// WhenLocal, StatusText and HasSyncTimePassed are all derived from WhenUtc, so each gets a
        /// notification along with it.
        /// </summary>
        [JsonProperty(PropertyName = "WhenUtc")]
        public DateTime? WhenUtc
        {
            get { return whenUtc; }
            set
            {
                if (Nullable.Equals(whenUtc, value)) return;
                whenUtc = value; 
                OnPropertyChanged("WhenLocal"); 
                OnPropertyChanged("StatusText");
                OnPropertyChanged("HasSyncTimePassed");
                OnPropertyChanged();
            }
        }

        [JsonProperty(PropertyName = "QueueSerialNumber")]
        public long? QueueSerialNumber
        {
            get { return queueSerialNumber; }
            set
            {
                if (Nullable.Equals(queueSerialNumber, value)) return;
                queueSerialNumber = value; 
                OnPropertyChanged();
            }
        }

        [JsonProperty(PropertyName = "PreApprovalRescheduledCount")]
        public int? PreApprovalRescheduledCount
        {
            get { return preApprovalRescheduledCount; }
            set
            {
                if (Nullable.Equals(preApprovalRescheduledCount, value)) return;
                preApprovalRescheduledCount = value; 
                OnPropertyChanged();
            }
        }

        [JsonProperty(PropertyName = "IsUserInitiated")]
        public bool? IsUserInitiated
        {
            get { return isUserInitiated; }
            set
            {
                if (Nullable.Equals(isUserInitiated, value)) return;
                isUserInitiated = value; 
                OnPropertyChanged();
            }
        }

        [JsonProperty(PropertyName = "ApprovalTimeoutMs")]
        public int? ApprovalTimeoutMs
        {
            get { return approvalTimeoutMs; }
            set
            {
                if (Nullable.Equals(approvalTimeoutMs, value)) return;
                approvalTimeoutMs = value; 
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The stored integer behind StatusEnum; a change also notifies the three properties
        /// derived from it.
        /// </summary>
        [JsonProperty(PropertyName = "Status")]
        public int? Status
        {
            get { return status; }
            set
            {
                if (Nullable.Equals(status, value)) return;
                status = value; 
                OnPropertyChanged("StatusEnum"); 
                OnPropertyChanged("StatusText");
                OnPropertyChanged("IsInCompletedState");
                OnPropertyChanged();
            }
        }

        [JsonProperty(PropertyName = "IgnoreUsersActiveTime")]
        public bool? IgnoreUsersActiveTime
        {
            get { return ignoreUsersActiveTime; }
            set
            {
                if (Nullable.Equals(ignoreUsersActiveTime, value)) return;
                ignoreUsersActiveTime = value; 
                OnPropertyChanged();
            }
        }

        [JsonProperty(PropertyName = "SyncIntentPreApproval")]
        public SyncIntentPreApproval SyncIntentPreApproval
        {
            get { return syncIntentPreApproval; }
            set
            {
                if (Equals(syncIntentPreApproval, value)) return;
                syncIntentPreApproval = value; 
                OnPropertyChanged();
            }
        }

        [JsonProperty(PropertyName = "SyncIntentApproval")]
        public SyncIntentApproval SyncIntentApproval
        {
            get { return syncIntentApproval; }
            set
            {
                if (Equals(syncIntentApproval, value)) return;
                syncIntentApproval = value; 
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// A change notifies StatusText, since the blocking flag overrides the queue and approval
        /// labels.
        /// </summary>
        [JsonProperty(PropertyName = "IsInBlockingState")]
        public bool? IsInBlockingState
        {
            get { return isInBlockingState; }
            set
            {
                if (Nullable.Equals(isInBlockingState, value)) return;
                isInBlockingState = value; 
                OnPropertyChanged("StatusText");
                OnPropertyChanged();
            }
        }

        [JsonProperty(PropertyName = "HealthCheckTrail")]
        public HealthCheckTrail HealthCheckTrail
        {
            get { return healthCheckTrail; }
            set
            {
                if (Equals(healthCheckTrail, value)) return;
                healthCheckTrail = value; 
                OnPropertyChanged();
            }
        }

        [JsonProperty(PropertyName = "IsUserSignedOut")]
        public bool? IsUserSignedOut
        {
            get { return isUserSignedOut; }
            set
            {
                if (Nullable.Equals(isUserSignedOut, value)) return;
                isUserSignedOut = value; 
                OnPropertyChanged();
            }
        }

        [JsonProperty(PropertyName = "Priority")]
        public int? Priority
        {
            get { return priority; }
            set
            {
                if (Nullable.Equals(priority, value)) return;
                priority = value; 
                OnPropertyChanged();
            }
        }

        #endregion
    }

    /// <summary>Timer of the wait at one queue position: the position and when it was received.</summary>
    public class SyncIntentPositionTimer : System.Timers.Timer
    {
        public bool SoapWasHere { get; set; }
        public int? Position { get; set; }
        public DateTime? WhenUtc { get; set; }

        /// <summary>
        /// Stops the timer and leaves Enabled false, so it raises no further Elapsed events until
        /// it is started again.
        /// </summary>
        public void StopProperly()
        {
            Stop();
            Enabled = false;
        }
    }
}
