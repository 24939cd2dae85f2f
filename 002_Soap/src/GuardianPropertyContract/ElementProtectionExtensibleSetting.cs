/*
 * Holds one element's protection record: who last changed it and when, which intervention mode
 * applies, whether the user is notified at once or must comment, and an administrator message in
 * plain and RTF form. Create seeds a record from a Revit element in Monitor mode with both flags
 * off. Each setter compares against the stored value and returns early when nothing changed. On a
 * real change it raises the property and every computed property that reads it, so bound views
 * refresh the tooltip, the local date and the mode caption without extra calls. Members marked
 * JsonIgnore are runtime state and are left out of the serialized form.
 */
using System;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Soap.Extensions;
using Soap.Mapping;
using Soap.MVVM;
using Soap.Revit.Applications;
using Soap.Utils;
using RTFReference = Soap.Models.RTFReference;
using Soap.Properties;
using System.Diagnostics.CodeAnalysis;

namespace Soap.GuardianPropertyContract
{
    public class ElementProtectionExtensibleSetting : NotifyPropertyBase
    {
        private string _elementGuid;
        private long _elementId;
        private string _username;
        private DateTime? _lastModifiedDateUTC;
        private int _interventionType;
        private bool _isInstantlyNotifyOnProtection;
        private bool _isRequireComment;
        private bool _isDirty;

        /// <summary>
        /// Runtime-only change flag, internal and excluded from JSON, so it is never persisted and
        /// reads false after deserialization.
        /// </summary>
        [JsonIgnore]
        internal bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                if (_isDirty == value)
                    return;

                _isDirty = value;
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        /// <summary>
        /// Plain cast of the stored int with no range check. An int that matches no named member
        /// still yields an enum value, which ModeCaptionLocale then shows as its number.
        /// </summary>
        [JsonIgnore]
        public InterventionModeType InterventionTypeEnum
        {
            get
            {
                return (InterventionModeType)InterventionType;
            }
        }

        /// <summary>
        /// Only Monitor gives false; Guide, Prevent and any unnamed value give true.
        /// </summary>
        [JsonIgnore]
        public bool IsNotMonitorModeType
        {
            get
            {
                return InterventionTypeEnum != InterventionModeType.Monitor;
            }
        }

        /// <summary>
        /// Runtime-only deletion mark that is not serialized; its backing field is declared at the
        /// end of the class.
        /// </summary>
        [JsonIgnore] 
        public bool IsDeleted
        {
            get
            {
                return _isDeleted;
            }
            set
            {
                if (_isDeleted == value)
                    return;
                
                _isDeleted = value;
                RaisePropertyChanged(nameof(IsDeleted));
            }
        }

        /// <summary>
        /// Builds a fresh record from a Revit element: UniqueId becomes ElementGuid, the numeric id
        /// comes through GetIdValue, and the time is the current UTC moment. Username is null when
        /// no license info is loaded. The object initializer runs each setter, so notifications
        /// fire before any listener can be attached.
        /// </summary>
        public static ElementProtectionExtensibleSetting Create(Autodesk.Revit.DB.Element element)
        {
            return new ElementProtectionExtensibleSetting()
            {
                LastModifiedDateUTC = DateTime.UtcNow, 
                ElementGuid = element.UniqueId,
                ElementId = element.Id.GetIdValue(),
                Username = SoapApplication.LicenseInfo?.UserName,
                InterventionType = (int) InterventionModeType.Monitor, 
                IsInstantlyNotifyOnProtection = false, 
                IsRequireComment = false
            };
        }
        
        /// <summary>
        /// Ordinal comparison, so a change of letter case counts as a new value, while null
        /// assigned over null raises nothing.
        /// </summary>
        public string ElementGuid
        {
            get { return _elementGuid; }
            set
            {
                if (string.Equals(_elementGuid, value, StringComparison.Ordinal)) return;

                _elementGuid = value;
                RaisePropertyChanged(nameof(ElementGuid));
            }
        }

        public long ElementId
        {
            get { return _elementId; }
            set
            {
                if (_elementId == value) return;

                _elementId = value;
                RaisePropertyChanged(nameof(ElementId));
            }
        }
        
        /// <summary>
        /// TooltipText embeds the name, so it is raised here too.
        /// </summary>
        public string Username
        {
            get { return _username; }
            set
            {
                if (string.Equals(_username, value, StringComparison.Ordinal)) return;

                _username = value;
                RaisePropertyChanged(nameof(TooltipText));
                RaisePropertyChanged(nameof(Username));
            }
        }

        /// <summary>
        /// Three computed properties read this value, so each is raised before the property itself;
        /// Nullable.Equals treats null and null as equal.
        /// </summary>
        public DateTime? LastModifiedDateUTC
        {
            get { return _lastModifiedDateUTC; }
            set
            {
                if (Nullable.Equals(_lastModifiedDateUTC, value)) return;

                _lastModifiedDateUTC = value;
                RaisePropertyChanged(nameof(LastModifiedDateLocalTime));
                RaisePropertyChanged(nameof(FriendlyLastModifiedDate));
                RaisePropertyChanged(nameof(TooltipText));
                RaisePropertyChanged(nameof(LastModifiedDateUTC));
            }
        }
        
        /// <summary>
        /// Recomputed from the UTC value on every read; null in gives null out.
        /// </summary>
        [JsonIgnore]
        public DateTime? LastModifiedDateLocalTime
        {
            get
            {
                var lastModifiedDateUTC = LastModifiedDateUTC;
                return lastModifiedDateUTC != null
                    ? DateTimeUtilsLocale.ConvertToLocalTime(lastModifiedDateUTC.Value)
                    : (DateTime?)null;
            }
        }
        
        /// <summary>
        /// Empty string when no date is set, so TooltipText still formats without a null check.
        /// </summary>
        [JsonIgnore]
        public string FriendlyLastModifiedDate
        {
            get
            {
                if (LastModifiedDateLocalTime != null)
                    return DateTimeUtilsLocale.GetUserFriendlyDate(LastModifiedDateLocalTime.Value);
                
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Interpolated on each read. With Username null and no date the result is ", " because the
        /// null and empty parts render as nothing.
        /// </summary>
        [JsonIgnore]
        public string TooltipText => $"{Username}, {FriendlyLastModifiedDate}";
        
        /// <summary>
        /// Stored as an int, so the serialized form holds the raw number. The setter first raises
        /// the enum view, the Monitor check and the caption, which all derive from this value, then
        /// the property itself, and then calls RefreshProperty for both the int and enum names.
        /// </summary>
        public int InterventionType
        {
            get { return _interventionType; }
            set
            {
                if (_interventionType == value) return;

                _interventionType = value;
                RaisePropertyChanged(nameof(InterventionTypeEnum));
                RaisePropertyChanged(nameof(IsNotMonitorModeType));
                RaisePropertyChanged(nameof(ModeCaptionLocale));
                RaisePropertyChanged(nameof(InterventionType));
                RefreshProperty(nameof(InterventionType));
                RefreshProperty(nameof(InterventionTypeEnum));
            }
        }
        
        /// <summary>
        /// Maps each named mode to its localized resource caption. Any other value falls back to
        /// the enum's ToString, so an int with no named member, say 7, gives "7".
        /// </summary>
        [JsonIgnore]
        public string ModeCaptionLocale
        {
            get
            {
                return InterventionTypeEnum switch
                {
                    InterventionModeType.Monitor => Resources
                        .UserInteractionSettings_RevitCommand_ModeType_Monitor,
                    InterventionModeType.Guide => Resources
                        .UserInteractionSettings_RevitCommand_ModeType_Guide,
                    InterventionModeType.Prevent => Resources
                        .UserInteractionSettings_RevitCommand_ModeType_Prevent,
                    _ => InterventionTypeEnum.ToString()
                };
            }
        }

        /// <summary>
        /// After a real change, this setter and the following option setters both raise the change
        /// and call RefreshProperty; an unchanged value does neither.
        /// </summary>
        public bool IsInstantlyNotifyOnProtection
        {
            get { return _isInstantlyNotifyOnProtection; }
            set
            {
                if (_isInstantlyNotifyOnProtection == value) return;

                _isInstantlyNotifyOnProtection = value;
                RaisePropertyChanged(nameof(IsInstantlyNotifyOnProtection));
                RefreshProperty(nameof(IsInstantlyNotifyOnProtection));
            }
        }
        
        public bool IsRequireComment
        {
            get { return _isRequireComment; }
            set
            {
                if (_isRequireComment == value) return;

                _isRequireComment = value;
                RaisePropertyChanged(nameof(IsRequireComment));
                RefreshProperty(nameof(IsRequireComment));
            }
        }

        /// <summary>
        /// Compared with object.Equals, so two nulls, or an object equal to the current one, leave
        /// state and notifications unchanged.
        /// </summary>
        public RTFReference Reference
        {
            get { return _reference; }
            set
            {
                if (Equals(_reference, value)) return;

                _reference = value;
                RaisePropertyChanged(nameof(Reference));
                RefreshProperty(nameof(Reference));
            }
        }
        
        /// <summary>
        /// Plain and RTF comment text are stored separately, and neither setter updates the other;
        /// the Create factories of the protected-data classes assign both.
        /// </summary>
        public string AdminComment
        {
            get { return _adminComment; }
            set
            {
                if (string.Equals(_adminComment, value, StringComparison.Ordinal)) return;

                _adminComment = value;
                RaisePropertyChanged(nameof(AdminComment));
                RefreshProperty(nameof(AdminComment));
            }
        }

        public string AdminCommentRtf
        {
            get { return _adminCommentRtf; }
            set
            {
                if (string.Equals(_adminCommentRtf, value, StringComparison.Ordinal)) return;

                _adminCommentRtf = value;
                RaisePropertyChanged(nameof(AdminCommentRtf));
                RefreshProperty(nameof(AdminCommentRtf));
            }
        }
        
        /// <summary>
        /// Public backing field for Reference; the attribute only silences the naming rule for its
        /// underscore name.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public RTFReference _reference;
        private string _adminComment;
        private string _adminCommentRtf;
        private bool _isDeleted;
    }
}
