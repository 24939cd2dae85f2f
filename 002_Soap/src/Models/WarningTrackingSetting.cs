/*
 * Holds a warning's failure definition id, group, name, priority, mode, comment and email flags,
 * message texts and an optional command override, raising each change to bound views. Create
 * builds a default entry from a MasterWarningInfo, and the constructors assign through the same
 * setters. Mode is the stored number; ModeType, the three captions and IsNotMonitorModeType are
 * derived from it, so the Mode and CommandOverride setters announce the derived names as well. The
 * selection, default and dirty flags, PriorityType and WarningDescription are marked
 * ComparerIgnore. GetHashCode mixes Priority, SendEmail and FailureDefiniationId.
 */
using MelreNix.Model;
using Soap.Mapping;
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Soap.CustomEqualityComparison.Attributes;
using Soap.MVVM;
using Soap.Properties;
using Soap.Utils;

namespace Soap.Models
{
    [Serializable]
    [MetadataType(typeof (PostableCommandSettingsMetadata))]
    public class WarningTrackingSetting : NotifyPropertyBase
    {
        #region Fields

        /// <summary>
        /// The selection, default and dirty flags are view state only: each is kept out of JSON and
        /// marked ComparerIgnore.
        /// </summary>
        private bool _isSelected;
        private bool _isDefault;
        private bool _isDirty;
        /// <summary>
        /// Backing value for ModeType; the getter rewrites it from Mode on each read.
        /// </summary>
        private InterventionModeType _modeType;
        private string _warningDescription;
        private string _failureDefiniationId;
        private string _groupName;
        private string _name;
        private int? _priority;
        private bool? _sendEmail;
        private int? _mode;
        private bool? _reqComment;
        /// <summary>
        /// Message and MessageRtf are separate fields; Create fills both with the same plain text.
        /// </summary>
        private string _message;
        private string _messageRtf;
        private RTFReference _rTFReference;
        private CommandOverride _commandOverride;

        #endregion

        #region Properties

        [JsonIgnore]
        [ComparerIgnore]
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value)
                {
                    return;
                }
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        [JsonIgnore]
        [ComparerIgnore]
        public bool IsDefault
        {
            get => _isDefault;
            set
            {
                if (_isDefault == value)
                {
                    return;
                }
                _isDefault = value;
                RaisePropertyChanged(nameof(IsDefault));
            }
        }

        [JsonIgnore]
        [ComparerIgnore]
        public bool IsDirty
        {
            get => _isDirty;
            set
            {
                if (_isDirty == value)
                {
                    return;
                }
                _isDirty = value;
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        /// <summary>
        /// A null Priority reads as 0, the value Create sets when the source has none.
        /// </summary>
        [JsonIgnore]//For Binding Usage Purpose
        [ComparerIgnore]
        public WarningPriorityType PriorityType => (WarningPriorityType)(Priority ?? 0);

        //Do not make this property as [JsonProperty] because this is an own built type
        public InterventionModeType ModeType
        {
            // Reading has a side effect: a null Mode is first set to 2 through the Mode setter,
            // which raises its notifications, and only then is Mode cast to the enum, so a freshly
            // built setting reports Mode 2 after its first ModeType read.
            get
            {
                if (Mode == null)
                {
                    Mode = 2;
                }
                _modeType = (InterventionModeType)Mode;
                return _modeType;
            }
            set
            {
                // The setter compares against and stores only the backing field, then announces
                // the captions and IsNotMonitorModeType that depend on the mode.
                if (_modeType == value)
                {
                    return;
                }
                _modeType = value;
                RaisePropertyChanged(nameof(ModeCaption));
                RaisePropertyChanged(nameof(ModeCaptionLocale));
                RaisePropertyChanged(nameof(ModeCaptionWithSnoozeLocale));
                RaisePropertyChanged(nameof(IsNotMonitorModeType));
                RaisePropertyChanged(nameof(ModeType));
                RefreshProperty("ModeType");//Force refresh - do not remove -
                RefreshProperty("IsNotMonitorModeType");//Force refresh, Used for UI Binding(-Command Overrules -) - do not remove - 
            }
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the plain mode name is used when there is no
        /// CommandOverride, or when Mode is set and the mode is Monitor; otherwise the snooze
        /// caption is appended, e.g. "Guide: " followed by CommandOverride.SnoozeSettingCaption.
        /// With a CommandOverride and a null Mode the test fails, and the ModeType read in the
        /// second branch sets Mode to 2.
        /// </summary>
        [JsonIgnore]
        public string
            ModeCaption => (CommandOverride == null || Mode is { } && ModeType == InterventionModeType.Monitor) ? ModeType.ToString() : $"{ModeType.ToString()}: {CommandOverride.SnoozeSettingCaption}";

        [JsonIgnore]
        public string ModeCaptionLocale
        {
            get
            {
                // Maps the three named modes to localized resource strings; any other value falls
                // back to the enum's own name.
                switch (ModeType)
                {
                    case InterventionModeType.Monitor:
                        return Resources.UserInteractionSettings_RevitCommand_ModeType_Monitor;
                    case InterventionModeType.Guide:
                        return Resources.UserInteractionSettings_RevitCommand_ModeType_Guide;
                    case InterventionModeType.Prevent:
                        return Resources.UserInteractionSettings_RevitCommand_ModeType_Prevent;
                    default:
                        return ModeType.ToString();
                }
            }
        }

        /// <summary>
        /// Same rule as ModeCaption, but with the localized caption as the prefix.
        /// </summary>
        [JsonIgnore]
        public string ModeCaptionWithSnoozeLocale => (CommandOverride == null || Mode is { } && ModeType == InterventionModeType.Monitor) ? ModeCaptionLocale: $"{ModeCaptionLocale}: {CommandOverride.SnoozeSettingCaption}";

        /// <summary>
        /// Changes whenever Mode or ModeType changes, which is why both setters announce it.
        /// </summary>
        public bool IsNotMonitorModeType => ModeType != InterventionModeType.Monitor;

        #endregion

        #region PostableCommandSettings

        [ComparerIgnore]
        [JsonIgnore]
        public string WarningDescription
        {
            get => _warningDescription;
            set
            {
                if (string.Equals(_warningDescription, value, StringComparison.Ordinal))
                {
                    return;
                }
                _warningDescription = value;
                RaisePropertyChanged(nameof(WarningDescription));
            }
        }

        public static WarningTrackingSetting Create(MasterWarningInfo masterWarningInfo)
        {
            // The tooltip lookup may return null, which becomes an empty string so the message
            // keeps its shape; the message joins the warning name, that text and a closing note
            // with CRLF breaks.
            string failureDefinitionInfo = RevitUtils.GetWarningTooltip(masterWarningInfo?.FailureDefinitionId) ?? string.Empty;
            string message = $"Warning: {masterWarningInfo.WarningName}\r\n{failureDefinitionInfo}" +
                             $"\r\n Contact your project administrator and/or leave a comment as to the changes you have made.";

            // Defaults for a new entry: Priority 0 when the source has none, SendEmail false and
            // Mode 2; both message fields start with the same text, while ReqComment, RTFReference
            // and CommandOverride stay null.
            return new WarningTrackingSetting
                   {
                           FailureDefiniationId = masterWarningInfo.FailureDefinitionId, 
                           GroupName = masterWarningInfo.WarningGroup, 
                           Name = masterWarningInfo.WarningName, 
                           Priority = masterWarningInfo.Priority ?? 0, 
                           SendEmail = false,
                           Mode = 2,
                           Message = message,
                           MessageRtf = message
                   };
        }

        public override int GetHashCode()
        {
            // unchecked lets the arithmetic wrap instead of throwing on overflow. Example:
            // Priority 3 and SendEmail false give 187 + 3 = 190, then 190 * 17 + 0 = 3230, then
            // 3230 * 17 plus the hash of the id. A null Priority counts as 0, a null SendEmail as
            // false, and a null id hashes as an empty string.
            unchecked
            {
                var hash = (11 * 17) + Priority.GetValueOrDefault();
                hash = hash * 17 + SendEmail.GetValueOrDefault().GetHashCode();
                hash = hash * 17 + (FailureDefiniationId ?? string.Empty).GetHashCode();
                return hash;
            }
        }

        #endregion PostableCommandSettings

        #region Public Constructors

        /// <summary>
        /// An argumentless new WarningTrackingSetting() binds here, not to the all-optional
        /// constructor, so every field keeps its default and Mode stays null until ModeType is
        /// read.
        /// </summary>
        public WarningTrackingSetting()
        {
        }

        public WarningTrackingSetting(
                string failureDefiniationId = null, 
                string groupName = null, 
                string name = null, 
                int? priority = null, 
                bool? sendEmail = null,
                int? mode = null, 
                bool? reqComment = null, 
                string message = null, 
                string messageRtf = null, 
                RTFReference rTFReference = null,
                CommandOverride commandOverride = null)
        {
            // Each value goes through its setter, so construction raises change notifications;
            // passing no mode leaves Mode null.
            FailureDefiniationId = failureDefiniationId;
            GroupName = groupName;
            Name = name;
            Priority = priority;
            SendEmail = sendEmail;
            Mode = mode;
            ReqComment = reqComment;
            Message = message;
            MessageRtf = messageRtf;
            RTFReference = rTFReference;
            CommandOverride = commandOverride;
        }

        #endregion Public Constructors

        #region Public Properties

        [JsonProperty(PropertyName = "FailureDefiniationId")]
        public string FailureDefiniationId
        {
            get => _failureDefiniationId;
            set
            {
                // Ordinal comparison, so strings that differ only in case count as a change.
                if (string.Equals(_failureDefiniationId, value, StringComparison.Ordinal))
                {
                    return;
                }
                _failureDefiniationId = value;
                RaisePropertyChanged(nameof(FailureDefiniationId));
            }
        }

        [JsonProperty(PropertyName = "GroupName")]
        public string GroupName
        {
            get => _groupName;
            set
            {
                if (string.Equals(_groupName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _groupName = value;
                RaisePropertyChanged(nameof(GroupName));
            }
        }

        [JsonProperty(PropertyName = "Name")]
        public string Name
        {
            get => _name;
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal))
                {
                    return;
                }
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        [JsonProperty(PropertyName = "Priority")]
        public int? Priority
        {
            get => _priority;
            set
            {
                // Equals on the boxed nullable compares values, so setting the same number again
                // raises nothing; a real change also announces PriorityType, which is derived from
                // Priority.
                if (Equals(_priority, value))
                {
                    return;
                }
                _priority = value;
                RaisePropertyChanged(nameof(PriorityType));
                RaisePropertyChanged(nameof(Priority));
            }
        }

        [JsonProperty(PropertyName = "SendEmail")]
        public bool? SendEmail
        {
            get => _sendEmail;
            set
            {
                if (Equals(_sendEmail, value))
                {
                    return;
                }
                _sendEmail = value;
                RaisePropertyChanged(nameof(SendEmail));
            }
        }

        [JsonProperty(PropertyName = "Mode")]
        public int? Mode
        {
            get => _mode;
            set
            {
                if (Equals(_mode, value))
                {
                    return;
                }
                // Announces every name derived from Mode before Mode itself, so the captions and
                // IsNotMonitorModeType rebind together with it.
                _mode = value;
                RaisePropertyChanged(nameof(ModeType));
                RaisePropertyChanged(nameof(ModeCaption));
                RaisePropertyChanged(nameof(ModeCaptionLocale));
                RaisePropertyChanged(nameof(ModeCaptionWithSnoozeLocale));
                RaisePropertyChanged(nameof(IsNotMonitorModeType));
                RaisePropertyChanged(nameof(Mode));
            }
        }

        [JsonProperty(PropertyName = "ReqComment")]
        public bool? ReqComment
        {
            get => _reqComment;
            set
            {
                if (Equals(_reqComment, value))
                {
                    return;
                }
                _reqComment = value;
                RaisePropertyChanged(nameof(ReqComment));
            }
        }

        [JsonProperty(PropertyName = "Message")]
        public string Message
        {
            get => _message;
            set
            {
                if (string.Equals(_message, value, StringComparison.Ordinal))
                {
                    return;
                }
                _message = value;
                RaisePropertyChanged(nameof(Message));
            }
        }

        [JsonProperty(PropertyName = "MessageRtf")]
        public string MessageRtf
        {
            get => _messageRtf;
            set
            {
                if (string.Equals(_messageRtf, value, StringComparison.Ordinal))
                {
                    return;
                }
                _messageRtf = value;
                RaisePropertyChanged(nameof(MessageRtf));
            }
        }

        [JsonProperty(PropertyName = "RTFReference")]
        public RTFReference RTFReference
        {
            get => _rTFReference;
            set
            {
                if (Equals(_rTFReference, value))
                {
                    return;
                }
                _rTFReference = value;
                RaisePropertyChanged(nameof(RTFReference));
            }
        }

        [JsonProperty(PropertyName = "CommandOverride")]
        public CommandOverride CommandOverride
        {
            get => _commandOverride;
            set
            {
                if (Equals(_commandOverride, value))
                {
                    return;
                }
                // Announces only the two captions that include the snooze text; ModeCaptionLocale
                // does not read CommandOverride and is left out.
                _commandOverride = value;
                RaisePropertyChanged(nameof(ModeCaption));
                RaisePropertyChanged(nameof(ModeCaptionWithSnoozeLocale));
                RaisePropertyChanged(nameof(CommandOverride));
            }
        }

        #endregion Public Properties
    }
}
