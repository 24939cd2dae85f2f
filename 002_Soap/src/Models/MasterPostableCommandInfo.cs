/*
 * Models one Revit postable command entry as a bindable object. Every setter ignores a value equal
 * to the current one, and otherwise stores it and raises a change notice through the base class,
 * so bound views refresh only on real edits. The UI-state flags are kept out of JSON, while the
 * stored fields map to fixed JSON names. The derived values Command and FriendlyCreatedDate are
 * notified alongside the field they read from. Acquire pulls the editable subset of fields from
 * another instance through the same setters.
 */
using System;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using Soap.MVVM;
using Soap.Utils;

namespace Soap.Models
{
    [Serializable]
    public class MasterPostableCommandInfo : NotifyPropertyBase
    {
        private bool _isAddedToConfig;
        private bool _isDirty;
        /// <summary>
        /// Starts true, so every new instance begins selected, including one Json.NET builds
        /// through the parameterless constructor; because IsSelected isn't in the JSON, a saved
        /// value can't override this.
        /// </summary>
        private bool _isSelected = true;
        private SaveAction _saveAction;
        private int? _id;
        private string _commandCode;
        private string _name;
        private int? _postableCommandEnumValue;
        private string _commandInterventionMessage;
        private string _createdByName;
        private DateTime? _createdDate;
        /// <summary>
        /// Each capture flag is a nullable bool, so null, false and true are three distinct states,
        /// and Nullable.Equals counts a move from null to false as a change.
        /// </summary>
        private bool? _isPartialProtection;
        private string _standardTransaction;
        private bool? _captureBeforeSelectedElementInfo;
        private bool? _captureAfterSelectedElementInfo;
        private bool? _captureBeforeScreenshot;
        private bool? _captureAfterScreenshot;
        private bool? _captureActiveViewInfo;
        private string _defaultMessage;
        private bool? _isCompanyLevel;
        private string _dontShowAfter;
        private string _messageRtf;
        private RTFReference _rtfReference;

        /// <summary>
        /// Excluded from JSON along with IsDirty, IsSelected and SaveAction, so these flags live
        /// only in memory and reset to their field defaults whenever an instance is loaded.
        /// </summary>
        [JsonIgnore]
        public bool IsAddedToConfig
        {
            get => _isAddedToConfig;
            set
            {
                // Returning early on an equal value stops a binding that writes back the value it
                // just read from raising a redundant notice.
                if(_isAddedToConfig == value) return;
                _isAddedToConfig = value;
                OnPropertyChanged(nameof(IsAddedToConfig));
            }
        }
    
        [JsonIgnore]
        public bool IsDirty
        {
            get => _isDirty;
            set
            {
                if(_isDirty == value) return;
                _isDirty = value;
                OnPropertyChanged(nameof(IsDirty));
            }
        }
    
        [JsonIgnore] public bool IsSelected { get => _isSelected; set { if(_isSelected == value) return; _isSelected = value; OnPropertyChanged(nameof(IsSelected)); } }
        [JsonIgnore] public SaveAction SaveAction { get => _saveAction; set { if(_saveAction == value) return; _saveAction = value; OnPropertyChanged(nameof(SaveAction)); } }
    
        /// <summary>
        /// Computed on each get and read-only: it returns an empty string while CreatedDate is
        /// null, and otherwise the locale helper's rendering of the date. The CreatedDate setter
        /// raises a notice for this name so bound labels update too.
        /// </summary>
        public string FriendlyCreatedDate
        {
            get
            {
                if(CreatedDate.HasValue)
                {
                    return DateTimeUtilsLocale.GetUserFriendlyDate(CreatedDate.Value, true);
                }

                return string.Empty;
            }
        }
        
        /// <summary>
        /// Casts the stored integer straight to the enum, so PostableCommandEnumValue must be set
        /// before this is read; with null, .Value throws InvalidOperationException. The cast
        /// doesn't check for a defined member, so an integer with no matching member still yields
        /// an enum value, one without a name.
        /// </summary>
        [JsonIgnore]
        public PostableCommand Command
        {
            get
            {
                return (PostableCommand)PostableCommandEnumValue.Value;
            }
        }
        
        /// <summary>
        /// Copies only the message, capture and RTF fields from the given instance. It leaves Id,
        /// CommandCode, PostableCommandEnumValue, creation data, IsPartialProtection,
        /// StandardTransaction, IsCompanyLevel, DontShowAfter and the UI flags untouched, so the
        /// entry keeps its identity. Each copy goes through a setter, so only fields that differ
        /// raise notices. A null argument throws on the first read.
        /// </summary>
        public void Acquire(MasterPostableCommandInfo updatedMasterPostableCommand)
        {
            Name = updatedMasterPostableCommand.Name;
            CommandInterventionMessage = updatedMasterPostableCommand.CommandInterventionMessage;
            CaptureBeforeScreenshot = updatedMasterPostableCommand.CaptureBeforeScreenshot;
            CaptureAfterScreenshot = updatedMasterPostableCommand.CaptureAfterScreenshot;
            CaptureActiveViewInfo = updatedMasterPostableCommand.CaptureActiveViewInfo;
            CaptureBeforeSelectedElementInfo = updatedMasterPostableCommand.CaptureBeforeSelectedElementInfo;
            CaptureAfterSelectedElementInfo = updatedMasterPostableCommand.CaptureAfterSelectedElementInfo;
            DefaultMessage = updatedMasterPostableCommand.DefaultMessage;

            MessageRtf = updatedMasterPostableCommand.MessageRtf;
            
            RTFReference = updatedMasterPostableCommand.RTFReference;
        }

        public MasterPostableCommandInfo()
        {
        }

        /// <summary>
        /// Every parameter is optional, yet a call with no arguments binds to the parameterless
        /// constructor. Values are assigned through the properties, so each argument that differs
        /// from its field default raises a change notice.
        /// </summary>
        public MasterPostableCommandInfo(int? id = default, string commandCode = null, string name = null, int? postableCommandEnumValue = default, string commandInterventionMessage = null, string createdByName = null, DateTime? createdDate = default, bool? isPartialProtection = default, string standardTransaction = null, bool? captureBeforeSelectedElementInfo = default, bool? captureAfterSelectedElementInfo = default, bool? captureBeforeScreenshot = default, bool? captureAfterScreenshot = default, bool? captureActiveViewInfo = default, string defaultMessage = null, bool? isCompanyLevel = default, string dontShowAfter = null, string messageRtf = null, RTFReference rTFReference = null)
        {
            Id = id;
            CommandCode = commandCode;
            Name = name;
            PostableCommandEnumValue = postableCommandEnumValue;
            CommandInterventionMessage = commandInterventionMessage;
            CreatedByName = createdByName;
            CreatedDate = createdDate;
            IsPartialProtection = isPartialProtection;
            StandardTransaction = standardTransaction;
            CaptureBeforeSelectedElementInfo = captureBeforeSelectedElementInfo;
            CaptureAfterSelectedElementInfo = captureAfterSelectedElementInfo;
            CaptureBeforeScreenshot = captureBeforeScreenshot;
            CaptureAfterScreenshot = captureAfterScreenshot;
            CaptureActiveViewInfo = captureActiveViewInfo;
            DefaultMessage = defaultMessage;
            IsCompanyLevel = isCompanyLevel;
            DontShowAfter = dontShowAfter;
            MessageRtf = messageRtf;
            RTFReference = rTFReference;
        }

        [JsonProperty(PropertyName = "Id")]
        public int? Id
        {
            get => _id;
            set
            {
                // Nullable.Equals treats two nulls as equal and otherwise compares the values. So
                // null to null, or 5 to 5, does nothing, while null to 0 counts as a change.
                if(Nullable.Equals(_id, value)) return;
                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        [JsonProperty(PropertyName = "CommandCode")]
        public string CommandCode
        {
            get => _commandCode;
            set
            {
                // The ordinal comparison is case- and culture-sensitive: "Abc" to "ABC" counts as
                // a change. Null and an empty string are also different values, so moving between
                // them notifies.
                if(string.Equals(_commandCode, value, StringComparison.Ordinal)) return;
                _commandCode = value;
                OnPropertyChanged(nameof(CommandCode));
            }
        }

        [JsonProperty(PropertyName = "Name")]
        public string Name
        {
            get => _name;
            set
            {
                if(string.Equals(_name, value, StringComparison.Ordinal)) return;
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        [JsonProperty(PropertyName = "PostableCommandEnumValue")]
        public int? PostableCommandEnumValue
        {
            get => _postableCommandEnumValue;
            set
            {
                if(Nullable.Equals(_postableCommandEnumValue, value)) return;
                _postableCommandEnumValue = value;
                // Command is derived from this value, so its notice is raised too. Both notices go
                // out only after the field is stored, so a handler that reads Command sees the new
                // value.
                OnPropertyChanged(nameof(Command));
                OnPropertyChanged(nameof(PostableCommandEnumValue));
            }
        }

        [JsonProperty(PropertyName = "CommandInterventionMessage")]
        public string CommandInterventionMessage
        {
            get => _commandInterventionMessage;
            set
            {
                if(string.Equals(_commandInterventionMessage, value, StringComparison.Ordinal)) return;
                _commandInterventionMessage = value;
                OnPropertyChanged(nameof(CommandInterventionMessage));
            }
        }

        [JsonProperty(PropertyName = "CreatedByName")]
        public string CreatedByName
        {
            get => _createdByName;
            set
            {
                if(string.Equals(_createdByName, value, StringComparison.Ordinal)) return;
                _createdByName = value;
                OnPropertyChanged(nameof(CreatedByName));
            }
        }

        [JsonProperty(PropertyName = "CreatedDate")]
        public DateTime? CreatedDate
        {
            get => _createdDate;
            set
            {
                // DateTime equality compares ticks only, so a new value with the same ticks but a
                // different Kind counts as equal and is not stored.
                if(Nullable.Equals(_createdDate, value)) return;
                _createdDate = value;
                // FriendlyCreatedDate reads this field, so its notice goes out as well.
                OnPropertyChanged(nameof(FriendlyCreatedDate));
                OnPropertyChanged(nameof(CreatedDate));
            }
        }

        [JsonProperty(PropertyName = "IsPartialProtection")]
        public bool? IsPartialProtection
        {
            get => _isPartialProtection;
            set
            {
                if(Nullable.Equals(_isPartialProtection, value)) return;
                _isPartialProtection = value;
                OnPropertyChanged(nameof(IsPartialProtection));
            }
        }

        [JsonProperty(PropertyName = "StandardTransaction")]
        public string StandardTransaction
        {
            get => _standardTransaction;
            set
            {
                if(string.Equals(_standardTransaction, value, StringComparison.Ordinal)) return;
                _standardTransaction = value;
                OnPropertyChanged(nameof(StandardTransaction));
            }
        }

        [JsonProperty(PropertyName = "CaptureBeforeSelectedElementInfo")]
        public bool? CaptureBeforeSelectedElementInfo
        {
            get => _captureBeforeSelectedElementInfo;
            set
            {
                if(Nullable.Equals(_captureBeforeSelectedElementInfo, value)) return;
                _captureBeforeSelectedElementInfo = value;
                OnPropertyChanged(nameof(CaptureBeforeSelectedElementInfo));
            }
        }

        [JsonProperty(PropertyName = "CaptureAfterSelectedElementInfo")]
        public bool? CaptureAfterSelectedElementInfo
        {
            get => _captureAfterSelectedElementInfo;
            set
            {
                if(Nullable.Equals(_captureAfterSelectedElementInfo, value)) return;
                _captureAfterSelectedElementInfo = value;
                OnPropertyChanged(nameof(CaptureAfterSelectedElementInfo));
            }
        }

        [JsonProperty(PropertyName = "CaptureBeforeScreenshot")]
        public bool? CaptureBeforeScreenshot
        {
            get => _captureBeforeScreenshot;
            set
            {
                if(Nullable.Equals(_captureBeforeScreenshot, value)) return;
                _captureBeforeScreenshot = value;
                OnPropertyChanged(nameof(CaptureBeforeScreenshot));
            }
        }

        [JsonProperty(PropertyName = "CaptureAfterScreenshot")]
        public bool? CaptureAfterScreenshot
        {
            get => _captureAfterScreenshot;
            set
            {
                if(Nullable.Equals(_captureAfterScreenshot, value)) return;
                _captureAfterScreenshot = value;
                OnPropertyChanged(nameof(CaptureAfterScreenshot));
            }
        }

        [JsonProperty(PropertyName = "CaptureActiveViewInfo")]
        public bool? CaptureActiveViewInfo
        {
            get => _captureActiveViewInfo;
            set
            {
                if(Nullable.Equals(_captureActiveViewInfo, value)) return;
                _captureActiveViewInfo = value;
                OnPropertyChanged(nameof(CaptureActiveViewInfo));
            }
        }

        [JsonProperty(PropertyName = "DefaultMessage")]
        public string DefaultMessage
        {
            get => _defaultMessage;
            set
            {
                if(string.Equals(_defaultMessage, value, StringComparison.Ordinal)) return;
                _defaultMessage = value;
                OnPropertyChanged(nameof(DefaultMessage));
            }
        }

        [JsonProperty(PropertyName = "IsCompanyLevel")]
        public bool? IsCompanyLevel
        {
            get => _isCompanyLevel;
            set
            {
                if(Nullable.Equals(_isCompanyLevel, value)) return;
                _isCompanyLevel = value;
                OnPropertyChanged(nameof(IsCompanyLevel));
            }
        }

        /// <summary>
        /// Kept as plain text; nothing in this class parses or checks it.
        /// </summary>
        [JsonProperty(PropertyName = "DontShowAfter")]
        public string DontShowAfter
        {
            get => _dontShowAfter;
            set
            {
                if(string.Equals(_dontShowAfter, value, StringComparison.Ordinal)) return;
                _dontShowAfter = value;
                OnPropertyChanged(nameof(DontShowAfter));
            }
        }

        [JsonProperty(PropertyName = "MessageRtf")]
        public string MessageRtf
        {
            get => _messageRtf;
            set
            {
                if(string.Equals(_messageRtf, value, StringComparison.Ordinal)) return;
                _messageRtf = value;
                OnPropertyChanged(nameof(MessageRtf));
            }
        }

        [JsonProperty(PropertyName = "RTFReference")]
        public RTFReference RTFReference
        {
            get => _rtfReference;
            set
            {
                // The static object.Equals treats two nulls as equal and otherwise calls the
                // stored object's Equals, which is reference identity unless RTFReference
                // overrides it. With reference identity, assigning a different instance with the
                // same content still notifies.
                if(Equals(_rtfReference, value)) return;
                _rtfReference = value;
                OnPropertyChanged(nameof(RTFReference));
            }
        }
    }
}
