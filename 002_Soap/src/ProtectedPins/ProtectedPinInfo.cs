/*
 * Holds the state of one protected pinned element so a view can bind to it and Newtonsoft.Json can
 * persist part of it. Every settable property compares the new value with the stored one and
 * returns early when they match; otherwise it stores the value and raises change notifications,
 * both for itself and for the computed properties that read it. For example, setting DateUTC
 * notifies DateLocalTime, FriendlyDate and TooltipText. Members marked JsonIgnore stay out of JSON
 * under Newtonsoft's default opt-out serialization. These are the element identity, the Revit
 * element, the pin, delete and dirty flags, and the derived display values.
 */
using Newtonsoft.Json;
using Soap.Models;
using Soap.Properties;
using Soap.Utils;
using System;
using Soap.MVVM;
using Soap.Mapping;

namespace Soap.ProtectedPins
{
    /// <summary>
    /// Info about a pinned element.
    /// </summary>
    public class ProtectedPinInfo : NotifyPropertyBase
    {
        #region Fields
        /// <summary>
        /// ElementGuid, ElementId, Name and the Revit element identify the pinned element; their
        /// properties are JsonIgnore, so they are not written with the protection data.
        /// </summary>
        private string _ElementGuid = null;
        private long _ElementId = 0;
        private string _Name = null;
        private string _protectedBy = null;
        private string _adminComment = null;
        private string _adminCommentRtf = null;
        /// <summary>
        /// Null means no date is recorded; DateLocalTime then returns null, FriendlyDate returns an
        /// empty string and TooltipText has nothing after its comma.
        /// </summary>
        private DateTime? _dateUTC = null;
        private RTFReference _rtfReference = null;
        private Autodesk.Revit.DB.Element _element = null;

        private bool _isRequireCommentForUnpin = false;
        private bool _isInstantlyNotifyOnUnpin = false;
        /// <summary>
        /// Kept as a raw int that is serialized as-is; ProtectionModeType casts it to
        /// InterventionModeType on every read.
        /// </summary>
        private int _protectionMode;
        private bool _isPinned = false;
        private bool _isShouldPinnedColumnEnable;
        private bool _isDeleted = false;
        private bool _isDirty = false;
        #endregion

        /// <summary>
        /// ElementGuid
        /// </summary>
        [JsonIgnore]
        public string ElementGuid
        {
            get
            {
                return _ElementGuid;
            }
            set
            {
                // The static string.Equals treats two nulls as equal, so assigning null over null
                // raises no notification.
                if (string.Equals(_ElementGuid, value) == true)
                    return;
                _ElementGuid = value;
                RaisePropertyChanged(nameof(ElementGuid));
            }
        }

        /// <summary>
        /// ElementId
        /// </summary>
        [JsonIgnore]
        public long ElementId
        {
            get
            {
                return _ElementId;
            }
            set
            {
                if (_ElementId == value)
                    return;
                _ElementId = value;
                RaisePropertyChanged(nameof(ElementId));
            }
        }

        /// <summary>
        /// Name
        /// </summary>
        [JsonIgnore]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                if (string.Equals(_Name, value) == true)
                    return;
                _Name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// ProtectedBy
        /// </summary>
        public string ProtectedBy
        {
            get
            {
                return _protectedBy;
            }
            set
            {
                if (string.Equals(_protectedBy, value) == true)
                    return;
                _protectedBy = value;
                // TooltipText is built from ProtectedBy, so bindings to it are notified before
                // ProtectedBy's own change.
                RaisePropertyChanged(nameof(TooltipText));
                RaisePropertyChanged(nameof(ProtectedBy));
            }
        }

        /// <summary>
        /// AdminComment
        /// </summary>
        public string AdminComment
        {
            get
            {
                return _adminComment;
            }
            set
            {
                if (string.Equals(value, _adminComment) == true)
                    return;
                _adminComment = value;
                RaisePropertyChanged(nameof(AdminComment));
            }
        }

        /// <summary>
        /// AdminCommentRtf
        /// </summary>
        public string AdminCommentRtf
        {
            get
            {
                return _adminCommentRtf;
            }
            set
            {
                if (string.Equals(value, _adminCommentRtf) == true)
                    return;
                _adminCommentRtf = value;
                RaisePropertyChanged(nameof(AdminCommentRtf));
            }
        }

        /// <summary>
        /// DateUTC
        /// </summary>
        public DateTime? DateUTC
        {
            get
            {
                return _dateUTC;
            }
            set
            {
                // Nullable Equals returns true when both are null and otherwise compares the
                // wrapped DateTime, so setting the same instant again does nothing.
                if (_dateUTC.Equals(value) == true)
                    return;
                _dateUTC = value;
                // The three derived properties read DateUTC and have no setters of their own, so
                // this setter is the only place that notifies them.
                RaisePropertyChanged(nameof(DateLocalTime));
                RaisePropertyChanged(nameof(FriendlyDate));
                RaisePropertyChanged(nameof(TooltipText));
                RaisePropertyChanged(nameof(DateUTC));
            }
        }

        /// <summary>
        /// RTFReference
        /// </summary>
        public RTFReference RTFReference
        {
            get
            {
                return _rtfReference;
            }
            set
            {
                // object.Equals counts two nulls as equal and otherwise defers to RTFReference's
                // Equals, so an equal but distinct instance is not stored.
                if (object.Equals(_rtfReference, value) == true)
                    return;
                _rtfReference = value;
                RaisePropertyChanged(nameof(RTFReference));
            }
        }

        public ProtectedPinInfo() { }

        /// <summary>
        /// RevitElement
        /// </summary>
        [JsonIgnore]
        public Autodesk.Revit.DB.Element RevitElement
        {
            get
            {
                return _element;
            }
            set
            {
                if (object.Equals(_element, value))
                    return;
                _element = value;
                RaisePropertyChanged(nameof(RevitElement));
            }
        }

        /// <summary>
        /// Date local time.
        /// </summary>
        [JsonIgnore]
        public DateTime? DateLocalTime
        {
            get
            {
                // Converts only when a UTC value exists and otherwise passes null through, so
                // callers can check HasValue instead of comparing against a default date.
                return DateUTC.HasValue == true ? (DateTime?)DateTimeUtilsLocale.ConvertToLocalTime(DateUTC.Value) : null;
            }
        }

        /// <summary>
        /// FriendlyDate.
        /// </summary>
        [JsonIgnore]
        public string FriendlyDate
        {
            get
            {
                // The friendly text is built from the local time, not the raw UTC value; the false
                // argument is passed through to the utility unchanged.
                return DateLocalTime.HasValue == true ? DateTimeUtilsLocale.GetUserFriendlyDate(DateLocalTime.Value , false) : string.Empty;
            }
        }

        [JsonIgnore]
        public InterventionModeType ProtectionModeType
        {
            get
            {
                // The cast does no range check, so any stored int becomes an InterventionModeType,
                // including values without a named member.
                return (InterventionModeType)this.ProtectionMode;
            }
        }

        [JsonIgnore]
        public bool IsNotMonitorModeType
        {
            get
            {
                // True for Guide, Prevent and any unnamed value; only Monitor gives false.
                return this.ProtectionModeType != InterventionModeType.Monitor;
            }
        }

        public bool IsRequireCommentForUnpin
        {
            get
            {
                return this._isRequireCommentForUnpin;
            }
            set
            {
                if (this._isRequireCommentForUnpin == value)
                {
                    return;
                }
                this._isRequireCommentForUnpin = value;
                this.RaisePropertyChanged(nameof(IsRequireCommentForUnpin));
                this.RefreshProperty("IsRequireCommentForUnpin");
            }
        }

        public bool IsInstantlyNotifyOnUnpin
        {
            get
            {
                return this._isInstantlyNotifyOnUnpin;
            }
            set
            {
                if (this._isInstantlyNotifyOnUnpin == value)
                {
                    return;
                }
                this._isInstantlyNotifyOnUnpin = value;
                this.RaisePropertyChanged(nameof(IsInstantlyNotifyOnUnpin));
                this.RefreshProperty("IsInstantlyNotifyOnUnpin");
            }
        }

        /// <summary>
        /// ProtectionMode
        /// </summary>
        public int ProtectionMode
        {
            get
            {
                return this._protectionMode;
            }
            set
            {
                if (this._protectionMode == value)
                {
                    return;
                }
                this._protectionMode = value;
                // ProtectionModeType, IsNotMonitorModeType and ModeCaptionLocale all derive from
                // ProtectionMode, so each is notified whenever it changes.
                this.RaisePropertyChanged(nameof(ProtectionModeType));
                this.RaisePropertyChanged(nameof(IsNotMonitorModeType));
                this.RaisePropertyChanged(nameof(ModeCaptionLocale));
                this.RaisePropertyChanged(nameof(ProtectionMode));
                this.RefreshProperty("ProtectionMode");
                this.RefreshProperty("ModeCaptionLocale");
            }
        }

        [JsonIgnore]
        public bool IsPinned
        {
            get
            {
                return this._isPinned;
            }
            set
            {
                if (this._isPinned == value)
                {
                    return;
                }
                this._isPinned = value;
                this.RaisePropertyChanged(nameof(IsPinned));
                this.RefreshProperty("IsPinned");
            }
        }

        /// <summary>
        /// ShouldPinnedColumnEnable
        /// </summary>
        [JsonIgnore]
        public bool ShouldPinnedColumnEnable
        {
            get
            {
                return _isShouldPinnedColumnEnable;
            }
            set
            {
                if (this._isShouldPinnedColumnEnable == value)
                {
                    return;
                }
                this._isShouldPinnedColumnEnable = value;
                this.RaisePropertyChanged(nameof(ShouldPinnedColumnEnable));
            }
        }

        [JsonIgnore]
        public string TooltipText
        {
            get
            {
                // String.Format writes a null argument as empty, so a null ProtectedBy with no
                // date gives ", ". The "d" format is the current culture's short date, for example
                // "admin, 5/3/2024" under en-US.
                return string.Format("{0}, {1}", this.ProtectedBy, this.DateLocalTime.HasValue ? this.DateLocalTime.Value.ToString("d") : string.Empty);
            }
        }

        [JsonIgnore]
        public bool IsDeleted
        {
            get
            {
                return this._isDeleted;
            }
            set
            {
                if (this._isDeleted == value)
                {
                    return;
                }
                this._isDeleted = value;
                this.RaisePropertyChanged(nameof(IsDeleted));
            }
        }

        [JsonIgnore]
        public bool IsDirty
        {
            get
            {
                return this._isDirty;
            }
            set
            {
                if (this._isDirty == value)
                {
                    return;
                }
                this._isDirty = value;
                this.RaisePropertyChanged(nameof(IsDirty));
            }
        }

        [JsonIgnore]
        public string ModeCaptionLocale
        {
            get
            {
                // Maps the three named modes to localized captions from the resource class.
                InterventionModeType protectionModeType = this.ProtectionModeType;
                switch (protectionModeType)
                {
                    case InterventionModeType.Monitor:
                        return Resources.UserInteractionSettings_RevitCommand_ModeType_Monitor;
                    case InterventionModeType.Guide:
                        return Resources.UserInteractionSettings_RevitCommand_ModeType_Guide;
                    case InterventionModeType.Prevent:
                        return Resources.UserInteractionSettings_RevitCommand_ModeType_Prevent;
                    // For a value with no named member, Enum.ToString returns the number as text,
                    // so a stored mode of 7 shows "7".
                    default:
                        protectionModeType = this.ProtectionModeType;
                        return protectionModeType.ToString();
                }
            }
        }
    }
}
