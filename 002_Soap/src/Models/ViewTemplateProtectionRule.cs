/*
 * Describes one view template protection rule: a nested condition that decides whether the rule
 * applies, a protection mode stored as a nullable integer, messages, and an optional command
 * override. DoesPass evaluates the condition, and GetPostableCommandSettings turns the rule into a
 * PostableCommandSettings object tagged with the ViewTemplate settings type. AquiredValue copies
 * another rule's values onto this instance. The mode integer is also exposed as an enum and as
 * localized captions. The setters for the mode, OrderNumber and CommandOverride announce the
 * derived properties that read them, so bound views refresh together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Soap.NestedCondition;
using Soap.NestedCondition.Dialogs;
using Soap.NestedCondition.Evaluation;
using Soap.CompanySettings;
using Soap.Mapping;
using Soap.MVVM;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Soap.Utils;
using Soap.License;
using MelreNix.Model.NestedCondition.Comparison;

namespace Soap.Models
{
    [Serializable]
    public class ViewTemplateProtectionRule : NotifyPropertyBase, IOrderableRule
    {
        /// <summary>
        /// A missing order number reads as 0, so an unnumbered rule gets the same value as a rule
        /// numbered 0.
        /// </summary>
        public int OrderNumberValue => OrderNumber.GetValueOrDefault();
        public bool DoesPass(ConditionEvaluationContext conditionEvaluationContext, FeatureConditionSet featureSet)
        {
            // A rule with no condition holder never passes. Otherwise the result is whatever the
            // holder's Evaluate returns for the given context and feature set.
            if (this.NestedConditionHolder == null)
                return false;

            return this.NestedConditionHolder.Evaluate(conditionEvaluationContext, featureSet);
        }

        #region ProtectionModeEnum

        /// <summary>
        /// A null ProtectionMode casts from 0. An integer with no matching enum member still casts
        /// without error, so callers can receive values outside the named members.
        /// </summary>
        [JsonIgnore]
        public InterventionModeType ProtectionModeEnum => (InterventionModeType)ProtectionMode.GetValueOrDefault();

        [JsonIgnore]
        public string ProtectionModeCaptionLocale
        {
            get
            {
                switch (ProtectionModeEnum)
                {
                    case InterventionModeType.Monitor:
                        return Soap.Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Monitor;
                    case InterventionModeType.Guide:
                        return Soap.Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Guide;
                    case InterventionModeType.Prevent:
                        return Soap.Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Prevent;
                    // An undefined mode such as 7 falls through to here and shows as the text "7",
                    // because Enum.ToString prints the number when no member matches.
                    default:
                        return ProtectionModeEnum.ToString();
                }
            }
        }

        [JsonIgnore]
        public string ModeCaptionWithSnoozeLocale
        {
            get
            {
                // The snooze part is added only when an override exists and the mode is not an
                // explicitly set Monitor. A null mode with an override still gets the suffix,
                // giving "<mode caption>: <snooze caption>".
                if (CommandOverride == null || (ProtectionMode.HasValue && ProtectionModeEnum == InterventionModeType.Monitor))
                    return ProtectionModeCaptionLocale;
                return $"{ProtectionModeCaptionLocale}: {CommandOverride.SnoozeSettingCaption}";
            }
        }
        #endregion

        private bool? _ManualRegistrationOnly;
        /// <summary>
        /// Unlike the other stored values, this one is not set by the full constructor, not copied
        /// by AquiredValue and not passed into GetPostableCommandSettings.
        /// </summary>
        public bool? ManualRegistrationOnly
        {
            get => _ManualRegistrationOnly;
            set
            {
                // Lifted == on bool? treats null and null as equal and treats null and false as
                // different, so only a real change raises the notification.
                if (_ManualRegistrationOnly == value)
                    return;

                _ManualRegistrationOnly = value;
                RaisePropertyChanged(nameof(ManualRegistrationOnly));
            }
        }

        /// <summary>
        /// The holder starts empty with AND as its operator. DoesPass on a fresh rule therefore
        /// depends on how an empty AND holder evaluates, rather than returning false.
        /// </summary>
        public static ViewTemplateProtectionRule Create() => new ViewTemplateProtectionRule() { NestedConditionHolder = new NestedConditionHolder(LogicalOperatorType.AND) };
        public static ViewTemplateProtectionRule CreateWithDefaultSettings()
        {
            var mappingSettings = SessionLightCache.Instance.GetDefaultOrFirstMappingConfig();
            var guardianProjectSettings = SessionLightCache.Instance.GetDefaultOrFirstProjectConfig();

            var roleList = new List<AdminInfo>();

            LicenseInfo licInfo = SoapApplication.LicenseInfo;
            // Both checks use ?? false, so a missing license or a null flag counts as no admin
            // rights.
            if (licInfo?.HasAdminPriviledges ?? false)
            {
                if (licInfo?.AutoAddAsAdminToProjects ?? false)
                {
                    // The admin entry is matched by exact, case-sensitive email. When none
                    // matches, adminInfo is null, and that null is what AdminInfo.Create receives.
                    var adminInfo = SoapApplication.LicenseInfo?.BackendlessAdminsInfoList?.FirstOrDefault(x => string.Equals(x.Email, licInfo.UserEmail));
                    roleList.AddSafeUnique(AdminInfo.Create(adminInfo, DateTime.Now));
                }
            }

            return Create();
        }
        /// <summary>
        /// A null rule leaves this instance untouched. Otherwise each listed value is assigned
        /// through its setter, so each one that differs raises its own notifications, and
        /// RefreshAllProperties is called afterwards. The condition holder and the command override
        /// end up as the same objects the source rule holds, not clones.
        /// </summary>
        public void AquiredValue(ViewTemplateProtectionRule rule)
        {
            if (rule != null)
            {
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

                RefreshAllProperties();
            }
        }
        public PostableCommandSettings GetPostableCommandSettings(string commandCode)
        {
            // Null Message and MessageRtf become empty strings, and null ReqComment and SendEmail
            // become false. Mode keeps the raw nullable value while ModeType gets the cast enum.
            // The intervention message is the resource text with RuleName appended directly, with
            // no separator. A null RuleName adds nothing.
            return
                new PostableCommandSettings()
                {
                    CommandCode = commandCode,
                    CommandInterventionMessage = $"{Soap.Properties.Resources.CommandInterventionMessage_ViewTemplate_Protection}{RuleName}",
                    CommandName = "Command: View Template Protection",
                    Message = Message ?? string.Empty,
                    MessageRtf = MessageRtf ?? string.Empty,
                    RTFReference = this.RTFReference,
                    ModeType = this.ProtectionModeEnum,
                    Mode = ProtectionMode,
                    ReqComment = ReqComment ?? false,
                    SendEmail = SendEmail ?? false,
                    RuleName = RuleName,
                    CommandOverride = CommandOverride,
                    SettingsType = UserInteractionSettingsType.ViewTemplate,
                    RuleGuid = RuleGuid
                };
        }
        /// <summary>
        /// Constructs a new <see cref="Soap.Models.ViewTemplateProtectionRule"/>.
        /// </summary>
        public ViewTemplateProtectionRule()
        {

        }
        /// <summary>
        /// Constructs a new <see cref="Soap.Models.ViewTemplateProtectionRule"/>.
        /// </summary>
        /// <param name="ruleName"></param>
        /// <param name="orderNumber"></param>
        /// <param name="nestedConditionHolder"></param>
        /// <param name="protectionMode"></param>
        /// <param name="sendEmail"></param>
        /// <param name="reqComment"></param>
        /// <param name="message"></param>
        /// <param name="messageRtf"></param>
        /// <param name="rTFReference"></param>
        /// <param name="ruleGuid"></param>
        /// <param name="commandOverride"></param>
        public ViewTemplateProtectionRule(string ruleName = default, int? orderNumber = default, NestedConditionHolder nestedConditionHolder = default, int? protectionMode = default, bool? sendEmail = default, bool? reqComment = default, string message = default, string messageRtf = default, RTFReference rTFReference = default, string ruleGuid = default, CommandOverride commandOverride = default)
        {
            // Every parameter defaults to null, so a call with no arguments binds to the
            // parameterless constructor. A call that names only some arguments leaves the rest
            // null, and a null NestedConditionHolder makes DoesPass return false until one is set.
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
        private string _RuleName;
        /// <summary>
        /// The RuleName.
        /// </summary>
        [JsonProperty(PropertyName = "RuleName")]
        public string RuleName
        {
            get { return _RuleName; }
            set
            {
                // string.Equals is ordinal and case-sensitive, so a change in letter case alone
                // counts as a change, while null to null does not.
                if (!string.Equals(_RuleName, value))
                {
                    _RuleName = value;
                    RaisePropertyChanged(nameof(RuleName));
                }
            }
        }
        private int? _OrderNumber;
        /// <summary>
        /// The OrderNumber.
        /// </summary>
        [JsonProperty(PropertyName = "OrderNumber")]
        public int? OrderNumber
        {
            get { return _OrderNumber; }
            set
            {
                if (!Equals(_OrderNumber, value))
                {
                    _OrderNumber = value;
                    // OrderNumberValue reads this field, so it is announced alongside OrderNumber
                    // on any real change, including a change to or from null.
                    RaisePropertyChanged(nameof(OrderNumberValue));
                    RaisePropertyChanged(nameof(OrderNumber));
                }
            }
        }
        private NestedConditionHolder _NestedConditionHolder;
        /// <summary>
        /// The NestedConditionHolder.
        /// </summary>
        [JsonProperty(PropertyName = "NestedConditionHolder")]
        public NestedConditionHolder NestedConditionHolder
        {
            get { return _NestedConditionHolder; }
            set
            {
                // Unless NestedConditionHolder overrides Equals, this is a reference comparison,
                // so edits made inside the same holder instance raise no notification here.
                if (!Equals(_NestedConditionHolder, value))
                {
                    _NestedConditionHolder = value;
                    RaisePropertyChanged(nameof(NestedConditionHolder));
                }
            }
        }
        private int? _ProtectionMode;
        /// <summary>
        /// The ProtectionMode.
        /// </summary>
        [JsonProperty(PropertyName = "ProtectionMode")]
        public int? ProtectionMode
        {
            get { return _ProtectionMode; }
            set
            {
                if (!Equals(_ProtectionMode, value))
                {
                    _ProtectionMode = value;
                    // ProtectionModeEnum, ProtectionModeCaptionLocale and
                    // ModeCaptionWithSnoozeLocale all derive from this field and have no setters,
                    // so their changes are announced here. ModeCaptionWithSnoozeLocale is also
                    // announced by the CommandOverride setter.
                    RaisePropertyChanged(nameof(ProtectionModeEnum));
                    RaisePropertyChanged(nameof(ProtectionModeCaptionLocale));
                    RaisePropertyChanged(nameof(ModeCaptionWithSnoozeLocale));
                    RaisePropertyChanged(nameof(ProtectionMode));
                }
            }
        }
        private bool? _SendEmail;
        /// <summary>
        /// The SendEmail.
        /// </summary>
        [JsonProperty(PropertyName = "SendEmail")]
        public bool? SendEmail
        {
            get { return _SendEmail; }
            set
            {
                // Equals on boxed nullable booleans treats two nulls as equal and null versus
                // false as different, so moving from unset to false raises a notification.
                if (!Equals(_SendEmail, value))
                {
                    _SendEmail = value;
                    RaisePropertyChanged(nameof(SendEmail));
                }
            }
        }
        private bool? _ReqComment;
        /// <summary>
        /// The ReqComment.
        /// </summary>
        [JsonProperty(PropertyName = "ReqComment")]
        public bool? ReqComment
        {
            get { return _ReqComment; }
            set
            {
                if (!Equals(_ReqComment, value))
                {
                    _ReqComment = value;
                    RaisePropertyChanged(nameof(ReqComment));
                }
            }
        }
        private string _Message;
        /// <summary>
        /// The Message.
        /// </summary>
        [JsonProperty(PropertyName = "Message")]
        public string Message
        {
            get { return _Message; }
            set
            {
                if (!string.Equals(_Message, value))
                {
                    _Message = value;
                    RaisePropertyChanged(nameof(Message));
                }
            }
        }
        private string _MessageRtf;
        /// <summary>
        /// The MessageRtf.
        /// </summary>
        [JsonProperty(PropertyName = "MessageRtf")]
        public string MessageRtf
        {
            get { return _MessageRtf; }
            set
            {
                // MessageRtf is stored independently of Message, and nothing in this class keeps
                // the two texts in step.
                if (!string.Equals(_MessageRtf, value))
                {
                    _MessageRtf = value;
                    RaisePropertyChanged(nameof(MessageRtf));
                }
            }
        }
        private RTFReference _RTFReference;
        /// <summary>
        /// The RTFReference.
        /// </summary>
        [JsonProperty(PropertyName = "RTFReference")]
        public RTFReference RTFReference
        {
            get { return _RTFReference; }
            set
            {
                if (!Equals(_RTFReference, value))
                {
                    _RTFReference = value;
                    RaisePropertyChanged(nameof(RTFReference));
                }
            }
        }
        private string _RuleGuid;
        /// <summary>
        /// The RuleGuid.
        /// </summary>
        [JsonProperty(PropertyName = "RuleGuid")]
        public string RuleGuid
        {
            get { return _RuleGuid; }
            set
            {
                // The identifier is held as a plain string and copied as-is into the postable
                // settings; nothing here parses or generates it.
                if (!string.Equals(_RuleGuid, value))
                {
                    _RuleGuid = value;
                    RaisePropertyChanged(nameof(RuleGuid));
                }
            }
        }
        private CommandOverride _CommandOverride;
        /// <summary>
        /// The CommandOverride.
        /// </summary>
        [JsonProperty(PropertyName = "CommandOverride")]
        public CommandOverride CommandOverride
        {
            get { return _CommandOverride; }
            set
            {
                if (!Equals(_CommandOverride, value))
                {
                    _CommandOverride = value;
                    // ModeCaptionWithSnoozeLocale reads CommandOverride, so it is announced along
                    // with the property itself.
                    RaisePropertyChanged(nameof(ModeCaptionWithSnoozeLocale));
                    RaisePropertyChanged(nameof(CommandOverride));
                }
            }
        }
    }
}
