/*
 * Holds the copy protection configuration as a bindable object: an intervention mode, email and
 * comment flags, a plain and an RTF message with its RTF reference, and the per-element selection.
 * Each setter ignores an unchanged value and otherwise raises a change notification, so bound
 * views refresh only on real edits. ProtectionModeEnum and ReqPwd are computed from the integer
 * ProtectionMode and have no storage of their own.
 */
using Soap.MVVM;
using Soap.Mapping;
using Soap.Models;

namespace Soap.CompanySettings
{
    public class CopyProtectionSetting : NotifyPropertyBase
    {
        /// <summary>
        /// Casts the stored number to the enum, so reading it while ProtectionMode is null throws
        /// and callers need a mode set first. It is kept out of JSON, so only the integer form is
        /// written.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public InterventionModeType ProtectionModeEnum => (InterventionModeType) ProtectionMode.Value;
        
        private int? _protectionMode;
        public int? ProtectionMode
        {
            get => _protectionMode;
            set
            {
                if (_protectionMode == value) return;
                _protectionMode = value;
                // Both derived properties are announced along with ProtectionMode because they are
                // computed from it and have no setters of their own to raise the event.
                OnPropertyChanged(nameof(ProtectionModeEnum));
                OnPropertyChanged(nameof(ReqPwd));
                OnPropertyChanged(nameof(ProtectionMode));
            }
        }
        
        private bool? _sendEmail;
        public bool? SendEmail
        {
            get => _sendEmail;
            set
            {
                if (_sendEmail == value) return;
                _sendEmail = value;
                OnPropertyChanged(nameof(SendEmail));
            }
        }
        
        private bool? _reqComment;
        public bool? ReqComment
        {
            get => _reqComment;
            set
            {
                if (_reqComment == value) return;
                _reqComment = value;
                OnPropertyChanged(nameof(ReqComment));
            }
        }
        
        /// <summary>
        /// True only in Prevent mode; false while ProtectionMode is null.
        /// </summary>
        public bool? ReqPwd => ProtectionMode == (int)InterventionModeType.Prevent;

        private string _message;

        public string Message
        {
            get => _message;
            set
            {
                // string.Equals treats two nulls as equal and compares ordinally, so assigning
                // null over null or identical text raises nothing.
                if (string.Equals(_message, value)) return;
                _message = value;
                OnPropertyChanged(nameof(Message));
            }
        }
        
        private string _messageRtf;

        public string MessageRtf
        {
            get => _messageRtf;
            set
            {
                if (string.Equals(_messageRtf, value)) return;
                _messageRtf = value;
                OnPropertyChanged(nameof(MessageRtf));
            }
        }

        private RTFReference _rtfReference;

        public RTFReference RTFReference
        {
            get => _rtfReference;
            set
            {
                if (Equals(_rtfReference, value)) return;
                _rtfReference = value;
                OnPropertyChanged(nameof(RTFReference));
            }
        }

        private CopyProtectionElementSelection _copyProtectionElementSelection;

        public CopyProtectionElementSelection CopyProtectionElementSelection
        {
            get => _copyProtectionElementSelection;
            set
            {
                if (Equals(_copyProtectionElementSelection, value)) return;
                _copyProtectionElementSelection = value;
                OnPropertyChanged(nameof(CopyProtectionElementSelection));
            }
        }
    }
}
