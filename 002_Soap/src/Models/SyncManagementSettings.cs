/*
 * Holds sync-management settings: protection mode, blocking message text and RTF, reminder text
 * with a list of SyncReminderSettings, approval timeout, auto-sync, snooze and compact-model
 * options, each serialized by Newtonsoft.Json under its own name. Every setter skips both the
 * store and the notification when the value is unchanged, and ProtectionMode also notifies the
 * derived ProtectionModeEnum. AreEqual compares two instances setting by setting and then compares
 * their reminder lists. AcquireValues copies another instance's values into this one through the
 * same setters. GetDefaultSyncManagementSettings returns a filled-in starting instance, and
 * GetCompactCount maps a compact frequency to a count.
 */
using Newtonsoft.Json;
using Soap.Mapping;
using Soap.MVVM;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.Models
{
    /// <summary>
    /// Settings for the Sync Management feature in Guardian
    /// 
    /// Contains the protection mode, messages, reminder settings,
    /// approval timeout and compact model options.
    /// </summary>
    [Serializable]
    public class SyncManagementSettings : NotifyPropertyBase
    {
        /// <summary>
        /// Every setting is nullable, so an unset value stays distinct from false or zero; the
        /// all-optional constructor leaves any omitted setting null.
        /// </summary>
        private int? _ProtectionMode;
        private bool? _SendEmail;
        private bool? _ReqComment;
        private string _Message;
        private string _MessageRtf;
        private RTFReference _RTFReference;
        private bool? _EnableSyncReminderSettings;
        private string _ReminderMessage;
        private string _ReminderMessageRtf;
        private RTFReference _ReminderRTFReference;
        private IList<SyncReminderSettings> _SyncReminderSettingsList;
        private int? _ApprovalTimeoutMs;
        private bool? _AutoSyncAfterTimeOut;
        private bool? _PreventSnoozingLastReminder;
        private bool? _EnableCompactModelOption;
        private int? _CompactModelOptionAfterNSync;

        /// <summary>
        /// Casts ProtectionMode straight to the enum. Reading it while ProtectionMode is null
        /// throws InvalidOperationException from .Value, and a number with no matching member still
        /// casts without error. JsonIgnore keeps it out of JSON, because ProtectionMode already
        /// stores the value.
        /// </summary>
        [JsonIgnore]
        public InterventionModeType ProtectionModeEnum => (InterventionModeType) ProtectionMode.Value;

        /// <summary>
        /// Returns true when both are null and false when only one is. Otherwise each scalar
        /// setting is compared with ==, which for strings compares values case-sensitively and for
        /// nullables treats null as equal only to null. The reminder lists must then match as well.
        /// RTFReference and ReminderRTFReference are not compared, so two instances that differ
        /// only there count as equal.
        /// </summary>
        internal static bool AreEqual(SyncManagementSettings one, SyncManagementSettings two)
        {
            var result = false;

            if (one != null && two != null)
            {
                var settingsResult = one.Message == two.Message &&
                                     one.ReqComment == two.ReqComment &&
                                     one.SendEmail == two.SendEmail &&
                                     one.MessageRtf == two.MessageRtf &&
                                     one.EnableSyncReminderSettings == two.EnableSyncReminderSettings &&
                                     one.ProtectionMode == two.ProtectionMode &&
                                     one.ApprovalTimeoutMs == two.ApprovalTimeoutMs &&
                                     one.ReminderMessage == two.ReminderMessage &&
                                     one.ReminderMessageRtf == two.ReminderMessageRtf &&
                                     one.AutoSyncAfterTimeOut == two.AutoSyncAfterTimeOut &&
                                     one.PreventSnoozingLastReminder == two.PreventSnoozingLastReminder &&
                                     one.EnableCompactModelOption == two.EnableCompactModelOption &&
                                     one.CompactModelOptionAfterNSync == two.CompactModelOptionAfterNSync;

                // A null SyncReminderSettingsList matches only another null list, as
                // SyncReminderSettings.AreEqual compares them.
                var remindersMatch = SyncReminderSettings.AreEqual(one.SyncReminderSettingsList?.ToList(),
                    two.SyncReminderSettingsList?.ToList());

                // Both operands are already computed booleans, so the non-short-circuit & gives
                // the same result as &&.
                result = settingsResult & remindersMatch;
            }
            else if (one == null && two == null)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Copies each setting from clonedSettings through its setter, so only values that actually
        /// differ raise change notifications on this instance. A null argument leaves everything
        /// unchanged. RTFReference and ReminderRTFReference are reference types, so after the copy
        /// both instances point to the same objects. The reminder list is instead passed through
        /// SoapCommonUtils.DeepClone.
        /// </summary>
        internal void AcquireValues(SyncManagementSettings clonedSettings)
        {
            if (clonedSettings != null)
            {
                ProtectionMode = clonedSettings.ProtectionMode;
                SendEmail = clonedSettings.SendEmail;
                ReqComment = clonedSettings.ReqComment;
                Message = clonedSettings.Message;
                MessageRtf = clonedSettings.MessageRtf;
                RTFReference = clonedSettings.RTFReference;
                EnableSyncReminderSettings = clonedSettings.EnableSyncReminderSettings;
                ReminderMessage = clonedSettings.ReminderMessage;
                ReminderMessageRtf = clonedSettings.ReminderMessageRtf;
                ReminderRTFReference = clonedSettings.ReminderRTFReference;
                ApprovalTimeoutMs = clonedSettings.ApprovalTimeoutMs;
                AutoSyncAfterTimeOut = clonedSettings.AutoSyncAfterTimeOut;
                PreventSnoozingLastReminder = clonedSettings.PreventSnoozingLastReminder;
                EnableCompactModelOption = clonedSettings.EnableCompactModelOption;
                CompactModelOptionAfterNSync = clonedSettings.CompactModelOptionAfterNSync;

                // When the source list is null, the list already held here is kept rather than
                // cleared. In that case the two instances can still differ in
                // SyncReminderSettingsList afterwards, and AreEqual on them returns false.
                if (clonedSettings.SyncReminderSettingsList != null)
                {
                    SyncReminderSettingsList = SoapCommonUtils.DeepClone(clonedSettings.SyncReminderSettingsList);
                }
            }
        }

        /// <summary>
        /// Builds a new instance on every call, so a caller can change the result without affecting
        /// later defaults. Reminders are enabled with one entry, OrderNo 1 with Interval 3600000,
        /// and the approval timeout is 120000. Read as milliseconds, these are one hour and two
        /// minutes. ReminderMessageRtf holds the same plain text as ReminderMessage rather than RTF
        /// markup. CompactModelOptionAfterNSync takes GetHashCode of SyncCompactModelFrequency.Ten;
        /// for an int-based enum that equals the member's numeric value.
        /// </summary>
        public static SyncManagementSettings GetDefaultSyncManagementSettings()
        {
            return new SyncManagementSettings
            {
                ProtectionMode = 2,
                SendEmail = false,
                ReqComment = false,
                Message = "Another user is currently synchronizing the same file. Select Add to Queue to be notified when the file is free to be synced.",
                MessageRtf = "{\\rtf1\\ansi\\ansicpg1252\\uc1\\htmautsp\\deff2{\\fonttbl{\\f0\\fcharset0 Times New Roman;}{\\f2\\fcharset0 Segoe UI;}}{\\colortbl\\red0\\green0\\blue0;\\red255\\green255\\blue255;}\\loch\\hich\\dbch\\pard\\plain\\ltrpar\\itap0{\\lang1033\\fs18\\f2\\cf0 \\cf0\\qc{\\f2 {\\lang16393\\ltrch Another user is currently synchronizing the same file. Select }{\\lang16393\\b\\ltrch Add to Queue}{\\lang16393\\ltrch  to be notified when the file is free to be synced.}\\li0\\ri0\\sa180\\sb0\\fi0\\qc\\par}\r\n}\r\n}",
                EnableSyncReminderSettings = true,
                ReminderMessage = "This is a reminder to synchronize the file with the central model. It is important to synchronize frequently to prevent extended sync times.",
                ReminderMessageRtf = "This is a reminder to synchronize the file with the central model. It is important to synchronize frequently to prevent extended sync times.",
                ApprovalTimeoutMs = 120000,
                AutoSyncAfterTimeOut = false,
                PreventSnoozingLastReminder = false,
                EnableCompactModelOption = false,
                CompactModelOptionAfterNSync = SyncCompactModelFrequency.Ten.GetHashCode(),
                SyncReminderSettingsList = new List<SyncReminderSettings>
                {
                    new SyncReminderSettings { OrderNo = 1, Interval = 3600000 }
                }
            };
        }

        /// <summary>
        /// Five gives 20, Ten gives 50, Thirty gives 100, Fifty gives 200, and any other value,
        /// including an undefined number cast to the enum, gives 0. The counts differ from the
        /// numbers in the member names; for example, Ten yields 50.
        /// </summary>
        public static int GetCompactCount(SyncCompactModelFrequency syncCompactModelFrequency)
        {
            if (syncCompactModelFrequency == SyncCompactModelFrequency.Five)
                return 20;

            if (syncCompactModelFrequency == SyncCompactModelFrequency.Ten)
                return 50;

            if (syncCompactModelFrequency == SyncCompactModelFrequency.Thirty)
                return 100;

            if (syncCompactModelFrequency == SyncCompactModelFrequency.Fifty)
                return 200;

            return 0;
        }

        /// <summary>
        /// new SyncManagementSettings() with no arguments binds here, because C# prefers this
        /// overload to the all-optional one below, which would need default arguments.
        /// </summary>
        public SyncManagementSettings()
        {
        }

        /// <summary>
        /// Each argument goes through its setter, so every non-null argument raises a notification
        /// during construction. The list argument is stored as the same reference the caller
        /// passed, not copied.
        /// </summary>
        public SyncManagementSettings(
            int? protectionMode = null,
            bool? sendEmail = null,
            bool? reqComment = null,
            string message = null,
            string messageRtf = null,
            RTFReference rTFReference = null,
            bool? enableSyncReminderSettings = null,
            string reminderMessage = null,
            string reminderMessageRtf = null,
            RTFReference reminderRTFReference = null,
            IList<SyncReminderSettings> syncReminderSettingsList = null,
            int? approvalTimeoutMs = null,
            bool? autoSyncAfterTimeOut = null,
            bool? preventSnoozingLastReminder = null,
            bool? enableCompactModelOption = null,
            int? compactModelOptionAfterNSync = null)
        {
            ProtectionMode = protectionMode;
            SendEmail = sendEmail;
            ReqComment = reqComment;
            Message = message;
            MessageRtf = messageRtf;
            RTFReference = rTFReference;
            EnableSyncReminderSettings = enableSyncReminderSettings;
            ReminderMessage = reminderMessage;
            ReminderMessageRtf = reminderMessageRtf;
            ReminderRTFReference = reminderRTFReference;
            SyncReminderSettingsList = syncReminderSettingsList;
            ApprovalTimeoutMs = approvalTimeoutMs;
            AutoSyncAfterTimeOut = autoSyncAfterTimeOut;
            PreventSnoozingLastReminder = preventSnoozingLastReminder;
            EnableCompactModelOption = enableCompactModelOption;
            CompactModelOptionAfterNSync = compactModelOptionAfterNSync;
        }

        [JsonProperty(PropertyName = "ProtectionMode")]
        public int? ProtectionMode
        {
            get => _ProtectionMode;
            set
            {
                if (_ProtectionMode == value)
                    return;

                _ProtectionMode = value;
                // ProtectionModeEnum is computed from this value, so it is notified first. If the
                // new value is null, a listener that reads ProtectionModeEnum in response gets an
                // exception.
                OnPropertyChanged(nameof(ProtectionModeEnum));
                OnPropertyChanged(nameof(ProtectionMode));
            }
        }

        [JsonProperty(PropertyName = "SendEmail")]
        public bool? SendEmail
        {
            get => _SendEmail;
            set
            {
                if (_SendEmail == value)
                    return;

                _SendEmail = value;
                OnPropertyChanged(nameof(SendEmail));
            }
        }

        [JsonProperty(PropertyName = "ReqComment")]
        public bool? ReqComment
        {
            get => _ReqComment;
            set
            {
                if (_ReqComment == value)
                    return;

                _ReqComment = value;
                OnPropertyChanged(nameof(ReqComment));
            }
        }

        [JsonProperty(PropertyName = "Message")]
        public string Message
        {
            get => _Message;
            set
            {
                // Ordinal comparison matches the case-sensitive string == used in AreEqual, so the
                // setter and AreEqual agree on what counts as a change.
                if (string.Equals(_Message, value, StringComparison.Ordinal))
                    return;

                _Message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        [JsonProperty(PropertyName = "MessageRtf")]
        public string MessageRtf
        {
            get => _MessageRtf;
            set
            {
                if (string.Equals(_MessageRtf, value, StringComparison.Ordinal))
                    return;

                _MessageRtf = value;
                OnPropertyChanged(nameof(MessageRtf));
            }
        }

        [JsonProperty(PropertyName = "RTFReference")]
        public RTFReference RTFReference
        {
            get => _RTFReference;
            set
            {
                // object.Equals treats null as equal only to null; for two instances it defers to
                // RTFReference's own Equals. That decides whether a new instance with the same
                // content raises a notification.
                if (Equals(_RTFReference, value))
                    return;

                _RTFReference = value;
                OnPropertyChanged(nameof(RTFReference));
            }
        }

        [JsonProperty(PropertyName = "EnableSyncReminderSettings")]
        public bool? EnableSyncReminderSettings
        {
            get => _EnableSyncReminderSettings;
            set
            {
                if (_EnableSyncReminderSettings == value)
                    return;

                _EnableSyncReminderSettings = value;
                OnPropertyChanged(nameof(EnableSyncReminderSettings));
            }
        }

        [JsonProperty(PropertyName = "ReminderMessage")]
        public string ReminderMessage
        {
            get => _ReminderMessage;
            set
            {
                if (string.Equals(_ReminderMessage, value, StringComparison.Ordinal))
                    return;

                _ReminderMessage = value;
                OnPropertyChanged(nameof(ReminderMessage));
            }
        }

        [JsonProperty(PropertyName = "ReminderMessageRtf")]
        public string ReminderMessageRtf
        {
            get => _ReminderMessageRtf;
            set
            {
                if (string.Equals(_ReminderMessageRtf, value, StringComparison.Ordinal))
                    return;

                _ReminderMessageRtf = value;
                OnPropertyChanged(nameof(ReminderMessageRtf));
            }
        }

        [JsonProperty(PropertyName = "ReminderRTFReference")]
        public RTFReference ReminderRTFReference
        {
            get => _ReminderRTFReference;
            set
            {
                if (Equals(_ReminderRTFReference, value))
                    return;

                _ReminderRTFReference = value;
                OnPropertyChanged(nameof(ReminderRTFReference));
            }
        }

        [JsonProperty(PropertyName = "SyncReminderSettingsList")]
        public IList<SyncReminderSettings> SyncReminderSettingsList
        {
            get => _SyncReminderSettingsList;
            set
            {
                // For a List<T>, object.Equals compares references. Assigning the same list again
                // is ignored, and adding or removing items in place raises no notification for
                // this property.
                if (Equals(_SyncReminderSettingsList, value))
                    return;

                _SyncReminderSettingsList = value;
                OnPropertyChanged(nameof(SyncReminderSettingsList));
            }
        }

        [JsonProperty(PropertyName = "ApprovalTimeoutMs")]
        public int? ApprovalTimeoutMs
        {
            get => _ApprovalTimeoutMs;
            set
            {
                // Null and any number count as different, so clearing a timeout that was set is
                // notified like any other change.
                if (_ApprovalTimeoutMs == value)
                    return;

                _ApprovalTimeoutMs = value;
                OnPropertyChanged(nameof(ApprovalTimeoutMs));
            }
        }

        [JsonProperty(PropertyName = "AutoSyncAfterTimeOut")]
        public bool? AutoSyncAfterTimeOut
        {
            get => _AutoSyncAfterTimeOut;
            set
            {
                if (_AutoSyncAfterTimeOut == value)
                    return;

                _AutoSyncAfterTimeOut = value;
                OnPropertyChanged(nameof(AutoSyncAfterTimeOut));
            }
        }

        [JsonProperty(PropertyName = "PreventSnoozingLastReminder")]
        public bool? PreventSnoozingLastReminder
        {
            get => _PreventSnoozingLastReminder;
            set
            {
                if (_PreventSnoozingLastReminder == value)
                    return;

                _PreventSnoozingLastReminder = value;
                OnPropertyChanged(nameof(PreventSnoozingLastReminder));
            }
        }

        [JsonProperty(PropertyName = "EnableCompactModelOption")]
        public bool? EnableCompactModelOption
        {
            get => _EnableCompactModelOption;
            set
            {
                if (_EnableCompactModelOption == value)
                    return;

                _EnableCompactModelOption = value;
                OnPropertyChanged(nameof(EnableCompactModelOption));
            }
        }

        [JsonProperty(PropertyName = "CompactModelOptionAfterNSync")]
        public int? CompactModelOptionAfterNSync
        {
            get => _CompactModelOptionAfterNSync;
            set
            {
                // The stored value is a raw int. GetCompactCount takes the enum itself, so this
                // number must be cast back to SyncCompactModelFrequency before it is passed there.
                if (_CompactModelOptionAfterNSync == value)
                    return;

                _CompactModelOptionAfterNSync = value;
                OnPropertyChanged(nameof(CompactModelOptionAfterNSync));
            }
        }
    }
}
