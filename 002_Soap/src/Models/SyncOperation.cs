/**********************************************************************************************************************/
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using System.Text;
using Soap.Utils;
using Soap.MVVM;

namespace Soap.Models
{
    /// <summary>
    /// Holds a sync operation record whose JSON property names map one to one onto its properties.
    /// Each setter ignores a value equal to the current one, so assigning the same value twice
    /// causes no second refresh. The derived read-only views (ShortId, StatusEnum, StatusText) are
    /// refreshed by the setters of the values they read.
    /// </summary>
    public class SyncOperation : NotifyPropertyBase
    {
        #region Fields
        /// -------------------------------------------------------------------------------------------------------
        private string _Id;
        private string _Etag;
        /// <summary>
        /// Nullable so that a value absent from the JSON stays null instead of becoming 0.
        /// </summary>
        private long? _Ts;
        private int? _Ttl;
        private string _CompanyLicenseGuid;
        private string _ProjectGuid;
        private string _UserSessionGuid;
        private string _ProjectSessionGuid;
        private string _SyncIntentGuid;
        private string _SyncIntentApprovalGuid;
        private bool? _IsBlocked;
        private DateTime? _LastHeartBeat;
        private int? _Status;
        private SyncActivity _SyncActivity;
        #endregion


        #region Constructors
        /// -------------------------------------------------------------------------------------------------------
        public SyncOperation()
        {
        }

        /// <summary>
        /// Every parameter defaults to null, so a call with no arguments resolves to the
        /// parameterless constructor and not this one. Values go through the property setters, so
        /// each non-null argument triggers its refresh during construction.
        /// </summary>
        public SyncOperation(string id = null, string _etag = null, long? _ts = null, int? _ttl = null,
            string companyLicenseGuid = null, string projectGuid = null, string userSessionGuid = null,
            string projectSessionGuid = null, string syncIntentGuid = null, string syncIntentApprovalGuid = null,
            bool? isBlocked = null, DateTime? lastHeartBeat = null, int? status = null, SyncActivity syncActivity = null)
        {
            Id = id;
            // The parameters share the names of the _etag, _ts and _ttl properties, so "this." is
            // what makes these lines assign the properties rather than assigning each parameter to
            // itself.
            this._etag = _etag;
            this._ts = _ts;
            this._ttl = _ttl;
            CompanyLicenseGuid = companyLicenseGuid;
            ProjectGuid = projectGuid;
            UserSessionGuid = userSessionGuid;
            ProjectSessionGuid = projectSessionGuid;
            SyncIntentGuid = syncIntentGuid;
            SyncIntentApprovalGuid = syncIntentApprovalGuid;
            IsBlocked = isBlocked;
            LastHeartBeat = lastHeartBeat;
            Status = status;
            SyncActivity = syncActivity;
        }
        #endregion


        #region Properties
        /// -------------------------------------------------------------------------------------------------------
        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get => _Id;
            set
            {
                // The ordinal comparison treats two nulls as equal, so clearing an Id that is
                // already null does nothing.
                if (string.Equals(_Id, value, StringComparison.Ordinal)) return;

                _Id = value;
                // ShortId is the first 8 characters of Id, or null when Id is null, and Substring
                // throws for a non-null Id shorter than 8 characters. It is refreshed here because
                // it is computed from Id.
                RefreshProperty(nameof(ShortId));
                RefreshProperty(nameof(Id));
            }
        }

        [JsonProperty(PropertyName = "_etag")]
        public string _etag
        {
            get => _Etag;
            set
            {
                if (string.Equals(_Etag, value, StringComparison.Ordinal)) return;

                _Etag = value;
                RefreshProperty(nameof(_etag));
            }
        }

        [JsonProperty(PropertyName = "_ts")]
        public long? _ts
        {
            get => _Ts;
            set
            {
                // Nullable.Equals counts two nulls as equal and otherwise compares the underlying
                // values; the other nullable setters follow the same pattern.
                if (Nullable.Equals(_Ts, value)) return;

                _Ts = value;
                RefreshProperty(nameof(_ts));
            }
        }

        [JsonProperty(PropertyName = "_ttl")]
        public int? _ttl
        {
            get => _Ttl;
            set
            {
                if (Nullable.Equals(_Ttl, value)) return;

                _Ttl = value;
                RefreshProperty(nameof(_ttl));
            }
        }

        [JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid
        {
            get => _CompanyLicenseGuid;
            set
            {
                if (string.Equals(_CompanyLicenseGuid, value, StringComparison.Ordinal)) return;

                _CompanyLicenseGuid = value;
                RefreshProperty(nameof(CompanyLicenseGuid));
            }
        }

        [JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid
        {
            get => _ProjectGuid;
            set
            {
                if (string.Equals(_ProjectGuid, value, StringComparison.Ordinal)) return;

                _ProjectGuid = value;
                RefreshProperty(nameof(ProjectGuid));
            }
        }

        [JsonProperty(PropertyName = "UserSessionGuid")]
        public string UserSessionGuid
        {
            get => _UserSessionGuid;
            set
            {
                if (string.Equals(_UserSessionGuid, value, StringComparison.Ordinal)) return;

                _UserSessionGuid = value;
                RefreshProperty(nameof(UserSessionGuid));
            }
        }

        [JsonProperty(PropertyName = "ProjectSessionGuid")]
        public string ProjectSessionGuid
        {
            get => _ProjectSessionGuid;
            set
            {
                if (string.Equals(_ProjectSessionGuid, value, StringComparison.Ordinal)) return;

                _ProjectSessionGuid = value;
                RefreshProperty(nameof(ProjectSessionGuid));
            }
        }

        [JsonProperty(PropertyName = "SyncIntentGuid")]
        public string SyncIntentGuid
        {
            get => _SyncIntentGuid;
            set
            {
                if (string.Equals(_SyncIntentGuid, value, StringComparison.Ordinal)) return;

                _SyncIntentGuid = value;
                RefreshProperty(nameof(SyncIntentGuid));
            }
        }

        [JsonProperty(PropertyName = "SyncIntentApprovalGuid")]
        public string SyncIntentApprovalGuid
        {
            get => _SyncIntentApprovalGuid;
            set
            {
                if (string.Equals(_SyncIntentApprovalGuid, value, StringComparison.Ordinal)) return;

                _SyncIntentApprovalGuid = value;
                RefreshProperty(nameof(SyncIntentApprovalGuid));
            }
        }

        [JsonProperty(PropertyName = "IsBlocked")]
        public bool? IsBlocked
        {
            get => _IsBlocked;
            set
            {
                if (Nullable.Equals(_IsBlocked, value)) return;

                _IsBlocked = value;
                RefreshProperty(nameof(IsBlocked));
            }
        }

        [JsonProperty(PropertyName = "LastHeartBeat")]
        public DateTime? LastHeartBeat
        {
            get => _LastHeartBeat;
            set
            {
                if (Nullable.Equals(_LastHeartBeat, value)) return;

                _LastHeartBeat = value;
                RefreshProperty(nameof(LastHeartBeat));
            }
        }

        [JsonProperty(PropertyName = "Status")]
        public int? Status
        {
            get => _Status;
            set
            {
                if (Nullable.Equals(_Status, value)) return;

                _Status = value;
                // StatusEnum and StatusText are both read from Status, so a change here must
                // refresh them too. Setting StatusEnum also routes back through this setter.
                RefreshProperty(nameof(StatusEnum));
                RefreshProperty(nameof(StatusText));
                RefreshProperty(nameof(Status));
            }
        }

        [JsonProperty(PropertyName = "SyncActivity")]
        public SyncActivity SyncActivity
        {
            get => _SyncActivity;
            set
            {
                // The static object.Equals skips the assignment when both sides are the same
                // reference or both are null; otherwise the result rests on SyncActivity's own
                // Equals.
                if (Equals(_SyncActivity, value)) return;

                _SyncActivity = value;
                RefreshProperty(nameof(SyncActivity));
            }
        }
        #endregion


        #region Copy
        /// -------------------------------------------------------------------------------------------------------
        public void AcquireAllValues(SyncOperation other)
        {
            // A null source leaves this instance untouched and causes no refresh.
            if (other is null)
            {
                return;
            }
            // Only Id, the intent and approval guids, the activity, the status and the blocked
            // flag are taken. The etag, timestamps, license, project and session guids and the
            // heartbeat keep their current values.
            Id = other.Id;
            SyncIntentGuid = other.SyncIntentGuid;
            SyncIntentApprovalGuid = other.SyncIntentApprovalGuid;
            SyncActivity = other.SyncActivity;
            Status = other.Status;
            IsBlocked = other.IsBlocked;
            // The Status setter stays silent when the incoming status equals the current one, so
            // this call makes sure the status properties are refreshed after every copy.
            RefreshStatusProperties();
        }
        #endregion


        #region Id set partials 
        /// -------------------------------------------------------------------------------------------------------
        [IgnoreDataMember]
        [JsonIgnore]
        public string ShortId => Id?.Substring(0, 8);
        #endregion


        #region Status 
        /// -------------------------------------------------------------------------------------------------------
        [IgnoreDataMember]
        [JsonIgnore]
        public SyncOperationStatus StatusEnum
        {
            // A null Status reads as None. Any other int is cast without a range check, so a
            // number with no named member still yields an enum value, and StatusText then prints
            // it as digits through ToString.
            get => Status == null ? SyncOperationStatus.None : (SyncOperationStatus)Status;
            set
            {
                // Comparing against the current enum first means that setting None on a null
                // Status stores nothing, so Status stays null instead of becoming 0.
                if (StatusEnum == value) return;

                // This assignment goes through the Status setter, which already refreshes
                // StatusEnum, StatusText and Status.
                Status = (int)value;

                RefreshProperty(nameof(StatusEnum));
                RefreshProperty(nameof(StatusText));
                RefreshProperty(nameof(StatusEnum));
            }
        }

        [JsonIgnore]
        public string StatusText
        {
            get
            {
                // Several end states collapse to one label: Failed, Cancelled and Killed all show
                // "Cleared from queue", so StatusText alone cannot tell them apart, while
                // StatusEnum keeps the distinction.
                switch (StatusEnum)
                {
                    case SyncOperationStatus.Started:
                        return "Syncing";

                    case SyncOperationStatus.Succeeded:
                        return "Completed";

                    case SyncOperationStatus.Failed:
                    case SyncOperationStatus.Cancelled:
                    case SyncOperationStatus.Killed:
                        return "Cleared from queue";

                    case SyncOperationStatus.None:
                        return string.Empty;

                    // Any other member falls back to its enum name, and an unnamed number falls
                    // back to its digits.
                    default:
                        return StatusEnum.ToString();
                }
            }
        }

        /// <summary>
        /// Refreshes all three status views without changing any value. AcquireAllValues calls it
        /// after copying, so the views refresh even when the copied status equals the current one.
        /// </summary>
        public void RefreshStatusProperties()
        {
            RefreshProperty(nameof(Status));
            RefreshProperty(nameof(StatusEnum));
            RefreshProperty(nameof(StatusText));
        }
        #endregion


        #region Methods
        /// -------------------------------------------------------------------------------------------------------
        public bool HasJustCompleted()
        {
            // Delegates to the attached SyncActivity and returns false when there is none, so an
            // operation without an activity never counts as just completed.
            return SyncActivity?.HasJustFinished() ?? false;
        }
        #endregion


        #region Emission 
        /// -------------------------------------------------------------------------------------------------------

        public string EmitShort()
        {
            // Builds one tab-separated line. With a null SyncActivity the start and end labels are
            // still written, followed by nothing, because a null interpolated value becomes an
            // empty string.
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(Id);
            stringBuilder.Append("\t");
            stringBuilder.Append($"intent: {SyncIntentGuid}");
            stringBuilder.Append("\t");
            stringBuilder.Append($"approval: {SyncIntentApprovalGuid}");
            stringBuilder.Append("\t");
            // The status text goes through StringUtils.FixedWidth with width 28, the same width
            // Emit uses for its status text.
            stringBuilder.Append(StringUtils.FixedWidth(StatusText, 28));
            stringBuilder.Append("\t");
            stringBuilder.Append($"Start l: {SyncActivity?.StartTimeLocal}");
            stringBuilder.Append("\t");
            stringBuilder.Append($"End l: {SyncActivity?.FinishTimeLocal}");

            return stringBuilder.ToString();
        }

        public string Emit()
        {
            // Extends the EmitShort layout with the user name, the raw enum name, the PC name, and
            // the StartTime and FinishTime values next to their Local counterparts. After the Id
            // the field order differs from EmitShort, so the two formats do not share column
            // positions.
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(Id);
            stringBuilder.Append("\t");
            stringBuilder.Append(StringUtils.FixedWidth(SyncActivity?.Username, 15));
            stringBuilder.Append("\t");
            stringBuilder.Append($"intent: {SyncIntentGuid}");
            stringBuilder.Append("\t");
            stringBuilder.Append($"approval: {SyncIntentApprovalGuid}");
            stringBuilder.Append("\t");
            // Both the enum name and the mapped text are written, so Failed, Cancelled and Killed
            // stay distinguishable even though StatusText merges them.
            stringBuilder.Append(StringUtils.FixedWidth(StatusEnum.ToString(), 21));
            stringBuilder.Append("\t");
            stringBuilder.Append(StringUtils.FixedWidth(StatusText, 28));
            stringBuilder.Append("\t");
            stringBuilder.Append(StringUtils.FixedWidth(SyncActivity?.PCName, 15));
            stringBuilder.Append("\t");
            stringBuilder.Append($"Start u: {SyncActivity?.StartTime}");
            stringBuilder.Append("\t");
            stringBuilder.Append($"Start l: {SyncActivity?.StartTimeLocal}");
            stringBuilder.Append("\t");
            stringBuilder.Append($"End u: {SyncActivity?.FinishTime}");
            stringBuilder.Append("\t");
            stringBuilder.Append($"End l: {SyncActivity?.FinishTimeLocal}");

            return stringBuilder.ToString();
        }
        #endregion
    }
}
/**********************************************************************************************************************/
