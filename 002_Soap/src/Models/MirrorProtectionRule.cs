/*
 * Holds one mirror-protection rule, an orderable rule that pairs a nested condition with a
 * protection mode and the prompt and notification settings used when that mode applies. DoesPass
 * evaluates the condition tree, and GetPostableCommandSettings then turns the rule into command
 * settings for the Mirror command. The numeric ProtectionMode is the stored value, and the enum
 * and the localized captions are computed from it on each read, so its setter also raises change
 * events for those computed properties. Each stored setter skips equal values and raises
 * PropertyChanged only on a real change, which keeps bound views and sorted lists in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Soap.CompanySettings;
using Soap.License;
using Soap.Mapping;
using Soap.MVVM;
using Soap.NestedCondition;
using Soap.NestedCondition.Dialogs;
using Soap.NestedCondition.Evaluation;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Soap.Utils;
using MelreNix.Model.NestedCondition.Comparison;

namespace Soap.Models
{
    /// <summary>
    /// JSON keys come from the JsonProperty names on the stored properties; the enum and caption
    /// properties are marked JsonIgnore because they are derived from ProtectionMode and
    /// CommandOverride on every read.
    /// </summary>
    [Serializable]
    public class MirrorProtectionRule : NotifyPropertyBase, IOrderableRule
    {
        /// <summary>
        ///     Value for sorting
        /// </summary>
        public int OrderNumberValue => OrderNumber.GetValueOrDefault();

        /// <summary>
        ///     Wenn die Filterregeln in NestedCondition WAHR sind, dann bekommt der Nutzer eine Aktion von SOAP zurück. Ist die
        ///     Nested Condition nicht, bekommt der Anwender keine Interaktion von SOAP
        /// </summary>
        public bool DoesPass(ConditionEvaluationContext conditionEvaluationContext, FeatureConditionSet featureSet)
        {
            // A rule without a condition holder never passes, so it never triggers any action.
            if (NestedConditionHolder == null)
                return false;

            // Evaluation of the AND/OR tree, including its use of the context and feature set, is
            // left entirely to the holder.
            return NestedConditionHolder.Evaluate(conditionEvaluationContext, featureSet);
        }

        /// <summary>
        ///     Setzt oder bestimmt die Schutzart für die Regeln
        /// </summary>
        [JsonIgnore]
        public InterventionModeType ProtectionModeEnum
        {
            // A null ProtectionMode is read as 0 and cast, so it maps to whatever enum member has
            // the value 0.
            get => (InterventionModeType)ProtectionMode.GetValueOrDefault();
        }

        /// <summary>
        ///     Die lokalisierte Übersetzung der Schutzart, auf der die Anwendung läuft.
        /// </summary>
        [JsonIgnore]
        public string ProtectionModeCaptionLocale
        {
            get
            {
                // Only the three known modes get a resource caption. Any other value falls back to
                // Enum.ToString, which gives the member name, or the digits for an int with no
                // named member.
                return ProtectionModeEnum switch
                {
                    InterventionModeType.Monitor =>
                        Resources.UserInteractionSettings_RevitCommand_ModeType_Monitor,
                    InterventionModeType.Guide => Resources.UserInteractionSettings_RevitCommand_ModeType_Guide,
                    InterventionModeType.Prevent => Resources.UserInteractionSettings_RevitCommand_ModeType_Prevent,
                    _ => ProtectionModeEnum.ToString()
                };
            }
        }

        [JsonIgnore]
        public string ModeCaptionWithSnoozeLocale
        {
            get
            {
                // The snooze suffix is left off when there is no override, or when a mode is
                // actually set to Monitor. A null ProtectionMode with an override still gets the
                // suffix, because HasValue is checked before the enum comparison.
                if (CommandOverride == null || (ProtectionMode.HasValue && ProtectionModeEnum == InterventionModeType.Monitor))
                {
                    return ProtectionModeCaptionLocale;
                }

                // For example, Guide with an override yields "<Guide caption>:
                // <SnoozeSettingCaption>".
                return $"{ProtectionModeCaptionLocale}: {CommandOverride.SnoozeSettingCaption}";
            }
        }

        /// <summary>
        /// This backing field is not set by either constructor and is not copied by AquiredValue.
        /// </summary>
        private bool? _manualRegistrationOnly;

        /// <summary>
        ///     Addable ohne requirement in der GUI
        /// </summary>
        public bool? ManualRegistrationOnly
        {
            get => _manualRegistrationOnly;
            set
            {
                if (_manualRegistrationOnly == value) return;
                _manualRegistrationOnly = value;
                OnPropertyChanged(nameof(ManualRegistrationOnly));
            }
        }

        /// <summary>
        ///     Create a rule
        /// </summary>
        public static MirrorProtectionRule Create()
        {
            // The starting condition is an empty AND group, so DoesPass has a holder to evaluate.
            // Every other property stays null.
            return new MirrorProtectionRule
            {
                NestedConditionHolder = new NestedConditionHolder(LogicalOperatorType.AND)
            };
        }

        /// <summary>
        ///     MirrorProtectionRule mit voreingestellten Parametern.
        /// </summary>
        /// <returns>
        ///     MirrorProtectionRule
        /// </returns>
        public static MirrorProtectionRule CreateWithDefaultSettings()
        {
            SessionLightCache.Instance.GetDefaultOrFirstMappingConfig();
            SessionLightCache.Instance.GetDefaultOrFirstProjectConfig();
            var admins = new List<AdminInfo>();
            var licInfo = SoapApplication.LicenseInfo;
            if (licInfo?.HasAdminPriviledges ?? false)
                if (licInfo?.AutoAddAsAdminToProjects ?? false)
                {
                    var backendlessAdmin =
                        licInfo?.BackendlessAdminsInfoList?.FirstOrDefault(x =>
                            string.Equals(x.Email, licInfo.UserEmail));
                    admins.AddSafeUnique(AdminInfo.Create(backendlessAdmin, DateTime.Now));
                }

            // The returned rule is the same as one from Create: an empty AND group, with every
            // other property unset.
            return Create();
        }

        /// <summary>
        ///     Aquire values from other rule
        /// </summary>
        public void AquiredValue(MirrorProtectionRule rule)
        {
            // A null source leaves this rule unchanged.
            if (rule != null)
            {
                // Each assignment goes through its setter, so only values that actually differ
                // raise PropertyChanged.
                OrderNumber = rule.OrderNumber;
                RuleName = rule.RuleName;
                NestedConditionHolder = rule.NestedConditionHolder;
                ProtectionMode = rule.ProtectionMode;
                SendEmail = rule.SendEmail;
                ReqComment = rule.ReqComment;
                Message = rule.Message;
                MessageRtf = rule.MessageRtf;
                RTFReference = rule.RTFReference;
                CommandOverride = rule.CommandOverride;
                RuleGuid = rule.RuleGuid;
                // Called after every field has been assigned, so the refresh sees the complete
                // copied state.
                RefreshAllProperties();
            }
        }

        /// <summary>
        ///     Convert MirrorProtectionRule to PostableCommandSettings
        /// </summary>
        public PostableCommandSettings GetPostableCommandSettings(string commandCode)
        {
            // Converts the rule for the Mirror command. Null Message and MessageRtf become empty
            // strings, and null ReqComment and SendEmail become false. The intervention message is
            // the resource text followed directly by RuleName, which adds nothing when the name is
            // null.
            return new PostableCommandSettings
            {
                CommandCode = commandCode,
                CommandInterventionMessage = Resources.CommandInterventionMessage_Mirror_Families_Protection + RuleName,
                CommandName = "Command: Mirror",
                Message = Message ?? string.Empty,
                MessageRtf = MessageRtf ?? string.Empty,
                RTFReference = RTFReference,
                ModeType = ProtectionModeEnum,
                Mode = ProtectionMode,
                ReqComment = ReqComment ?? false,
                SendEmail = SendEmail ?? false,
                RuleName = RuleName,
                CommandOverride = CommandOverride,
                SettingsType = UserInteractionSettingsType.MirrorFamily,
                RuleGuid = RuleGuid
            };
        }

        /// <summary>
        /// A call with no arguments binds here rather than to the all-optional constructor, because
        /// C# prefers the overload that needs no default arguments.
        /// </summary>
        public MirrorProtectionRule()
        {
        }

        /// <summary>
        /// Every parameter is assigned through its property setter. Nulls equal the fresh backing
        /// fields, so they raise no change events.
        /// </summary>
        public MirrorProtectionRule(string ruleName = null, int? orderNumber = null,
            NestedConditionHolder nestedConditionHolder = null, int? protectionMode = null,
            bool? sendEmail = null, bool? reqComment = null, string message = null, string messageRtf = null,
            RTFReference rTFReference = null, string ruleGuid = null, CommandOverride commandOverride = null)
        {
            RuleName = ruleName;
            OrderNumber = orderNumber;
            NestedConditionHolder = nestedConditionHolder;
            ProtectionMode = protectionMode;
            SendEmail = sendEmail;
            ReqComment = reqComment;
            Message = message;
            MessageRtf = messageRtf;
            RTFReference = rTFReference;
            RuleGuid = ruleGuid;
            CommandOverride = commandOverride;
        }


        private string _ruleName;

        /// <summary>
        ///     Sets or gets the value of the rule name.
        /// </summary>
        [JsonProperty(PropertyName = "RuleName")]
        public string RuleName
        {
            get => _ruleName;
            set
            {
                // string.Equals treats two nulls as equal, so setting null on a null name raises
                // no event.
                if (string.Equals(_ruleName, value)) return;
                _ruleName = value;
                OnPropertyChanged(nameof(RuleName));
            }
        }

        private int? _orderNumber;

        /// <summary>
        ///     Sets or gets the value of the order number.
        /// </summary>
        [JsonProperty(PropertyName = "OrderNumber")]
        public int? OrderNumber
        {
            get => _orderNumber;
            set
            {
                if (_orderNumber == value) return;
                _orderNumber = value;

                //Needed For sorting
                OnPropertyChanged(nameof(OrderNumberValue));
                OnPropertyChanged(nameof(OrderNumber));
            }
        }

        private NestedConditionHolder _nestedConditionHolder;

        /// <summary>
        ///     Sets or gets the value of the nested condition holder.
        /// </summary>
        [JsonProperty(PropertyName = "NestedConditionHolder")]
        public NestedConditionHolder NestedConditionHolder
        {
            get => _nestedConditionHolder;
            set
            {
                // The static Equals short-circuits identical references and two nulls before any
                // type-specific equality runs.
                if (Equals(_nestedConditionHolder, value)) return;
                _nestedConditionHolder = value;
                OnPropertyChanged(nameof(NestedConditionHolder));
            }
        }

        private int? _protectionMode;

        /// <summary>
        ///     Sets or gets the value of the protection mode.
        /// </summary>
        [JsonProperty(PropertyName = "ProtectionMode")]
        public int? ProtectionMode
        {
            get => _protectionMode;
            set
            {
                if (_protectionMode == value) return;
                _protectionMode = value;

                //Need for User prompt and report
                OnPropertyChanged(nameof(ProtectionModeEnum));
                OnPropertyChanged(nameof(ProtectionModeCaptionLocale));
                OnPropertyChanged(nameof(ModeCaptionWithSnoozeLocale));

                //Needed for internal logic
                OnPropertyChanged(nameof(ProtectionMode));
            }
        }

        private bool? _sendEmail;

        /// <summary>
        ///     Sets or gets the value of the send email.
        /// </summary>
        [JsonProperty(PropertyName = "SendEmail")]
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

        /// <summary>
        ///     Sets or gets the value of the requires comment.
        /// </summary>
        [JsonProperty(PropertyName = "ReqComment")]
        public bool? ReqComment
        {
            get => _reqComment;
            set
            {
                // The comparison reads the property getter, which returns the same backing field.
                if (ReqComment == value) return;
                _reqComment = value;
                OnPropertyChanged(nameof(ReqComment));
            }
        }

        private string _message;

        /// <summary>
        ///     Sets or gets the value of the message.
        /// </summary>
        [JsonProperty(PropertyName = "Message")]
        public string Message
        {
            get => _message;
            set
            {
                if (string.Equals(_message, value)) return;
                _message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        private string _messageRtf;

        /// <summary>
        ///     Sets or gets the value of the message_rtf.
        /// </summary>
        [JsonProperty(PropertyName = "MessageRtf")]
        public string MessageRtf
        {
            get => _messageRtf;
            set
            {
                if (_messageRtf == value) return;
                _messageRtf = value;
                OnPropertyChanged(nameof(MessageRtf));
            }
        }

        private RTFReference _rTFReference;
        /// <summary>
        /// Sets or gets the value of the rtf_reference.
        /// </summary>
        [JsonProperty(PropertyName = "RTFReference")]
        public RTFReference RTFReference
        {
            get => _rTFReference;
            set
            {
                if (Equals(_rTFReference, value)) return;
                _rTFReference = value;
                OnPropertyChanged(nameof(RTFReference));
            }
        }

        private string _ruleGuid;

        /// <summary>
        ///     Sets or gets the value of the rule_guid.
        /// </summary>
        [JsonProperty(PropertyName = "RuleGuid")]
        public string RuleGuid
        {
            get => _ruleGuid;
            set
            {
                if (_ruleGuid == value) return;
                _ruleGuid = value;
                OnPropertyChanged(nameof(RuleGuid));
            }
        }

        private CommandOverride _commandOverride;

        /// <summary>
        ///     Sets or gets the value of the command_override.
        /// </summary>
        [JsonProperty(PropertyName = "CommandOverride")]
        public CommandOverride CommandOverride
        {
            get => _commandOverride;
            set
            {
                if (Equals(_commandOverride, value)) return;
                _commandOverride = value;
                // The snooze caption depends on the override, so it is announced alongside
                // CommandOverride itself.
                OnPropertyChanged(nameof(ModeCaptionWithSnoozeLocale));
                OnPropertyChanged(nameof(CommandOverride));
            }
        }
    }
}
