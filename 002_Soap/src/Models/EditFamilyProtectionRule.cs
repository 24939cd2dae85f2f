/*
 * Holds one family-edit protection rule as a bindable, JSON-serializable object. A nested
 * condition set decides whether the rule matches, and an intervention mode, message, comment and
 * email flags and an optional command override are carried into the command settings. DoesPass
 * runs the condition holder against a caller's evaluation context, and GetPostableCommandSettings
 * copies the rule into a PostableCommandSettings for an EditFamily command. Each setter returns
 * early when the value is unchanged and otherwise raises change notifications, including for the
 * computed captions that read it. AquiredValue copies another rule's values in and refreshes
 * bindings, while Create starts a rule with an AND condition holder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Soap.CompanySettings;
using Soap.License;
using Soap.Mapping;
using Soap.MVVM;
using Soap.NestedCondition.Dialogs;
using Soap.NestedCondition.Evaluation;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Soap.Utils;

namespace Soap.Models
{
    [Serializable]
    public class EditFamilyProtectionRule : NotifyPropertyBase, IOrderableRule
    {
        #region Private Fields

        private bool? manualRegistrationOnly;
        private string _ruleName;
        private int? _orderNumber;
        private NestedConditionHolder _nestedConditionHolder;
        /// <summary>
        /// Raw number behind ProtectionModeEnum; null means no mode has been chosen, which the
        /// caption properties turn into an empty caption.
        /// </summary>
        private int? _protectionMode;
        private bool? _sendEmail;
        private bool? _reqComment;
        private string _message;
        private string _messageRtf;
        private RTFReference _rTFReference;
        private string _ruleGuid;
        private CommandOverride _commandOverride;

        #endregion


        #region --==Interfaces==--

        /// <summary>
        /// Sort key for ordering rules: a missing OrderNumber counts as 0, so an unnumbered rule
        /// sorts alongside any rule numbered 0.
        /// </summary>
        public int OrderNumberValue => OrderNumber ?? 0;

        /// <summary>
        /// A rule with no condition holder never matches; otherwise the holder's own evaluation of
        /// the context and feature set is the answer.
        /// </summary>
        public bool DoesPass(ConditionEvaluationContext conditionEvaluationContext, Soap.NestedCondition.FeatureConditionSet featureSet)
        {
            if (NestedConditionHolder == null)
                return false;

            return NestedConditionHolder.Evaluate(conditionEvaluationContext, featureSet);
        }

        /// <summary>
        /// Casts without a null check, so reading this while ProtectionMode is null throws. The
        /// captions check for a missing mode first; callers must set a mode before they post the rule.
        /// </summary>
        [JsonIgnore]
        public InterventionModeType ProtectionModeEnum => (InterventionModeType)ProtectionMode;

        /// <summary>
        /// Maps the three known modes to localized resource strings. Any other value falls back to
        /// the enum's ToString, so if 7 had no named member it would show as "7".
        /// </summary>
        [JsonIgnore]
        public string ProtectionModeCaptionLocale
        {
            get
            {
                if (ProtectionMode == null)
                    return string.Empty;
                switch (ProtectionModeEnum)
                {
                    case InterventionModeType.Monitor: return Resources.UserInteractionSettings_RevitCommand_ModeType_Monitor;
                    case InterventionModeType.Guide: return Resources.UserInteractionSettings_RevitCommand_ModeType_Guide;
                    case InterventionModeType.Prevent: return Resources.UserInteractionSettings_RevitCommand_ModeType_Prevent;
                }
                return ProtectionModeEnum.ToString();
            }
        }

        [JsonIgnore]
        public string ModeCaptionWithSnoozeLocale
        {
            get
            {
                // The snooze text is left off when there is no override or when the mode is
                // Monitor. The null check comes first so a rule with no mode but with an override
                // still gets to the caption getter, which gives an empty caption for a missing mode.
                if (CommandOverride == null || (ProtectionMode != null && ProtectionModeEnum == InterventionModeType.Monitor))
                    return ProtectionModeCaptionLocale;

                // Example: Guide mode with an override gives the Guide caption, then a colon and a
                // space, then the override's snooze caption.
                return $"{ProtectionModeCaptionLocale}: {CommandOverride.SnoozeSettingCaption}";
            }
        }
        /// <summary>
        /// Raises a notification only when the nullable value really changes; null and false count
        /// as different values here.
        /// </summary>
        public bool? ManualRegistrationOnly
        {
            get => manualRegistrationOnly;
            set
            {
                if (manualRegistrationOnly == value)
                    return;

                manualRegistrationOnly = value;
                OnPropertyChanged(nameof(ManualRegistrationOnly));
            }
        }

        #endregion

        /// <summary>
        /// Starts a rule whose condition holder combines its conditions with AND. Every other
        /// property is left null, so ProtectionMode must be set before ProtectionModeEnum or
        /// GetPostableCommandSettings is used.
        /// </summary>
        public static EditFamilyProtectionRule Create()
        {
            return new EditFamilyProtectionRule
            {
                NestedConditionHolder = new NestedConditionHolder(MelreNix.Model.NestedCondition.Comparison.LogicalOperatorType.AND)
            };
        }

        public static EditFamilyProtectionRule CreateWithDefaultSettings()
        {
            SessionLightCache.Instance.GetDefaultOrFirstMappingConfig();
            SessionLightCache.Instance.GetDefaultOrFirstProjectConfig();
            var adminInfos = new List<AdminInfo>();

            // Get current user license info
            var licInfo = SoapApplication.LicenseInfo;
            // Check if admin priviledge is granted
            if (licInfo?.HasAdminPriviledges ?? false)
            {
                // Check if auto add admin is enabled
                if (licInfo?.AutoAddAsAdminToProjects ?? false)
                {
                    // Get admin account info
                    var backendlessAccountInfo = SoapApplication.LicenseInfo?.BackendlessAdminsInfoList?
                        .FirstOrDefault(x => string.Equals(x.Email, licInfo.UserEmail));
                    // Add current login account as admin account
                    adminInfos.AddSafeUnique(AdminInfo.Create(backendlessAccountInfo, DateTime.Now));
                }
            }

            return Create();
        }

        /// <summary>
        /// Copies the other rule's values through the setters, so each one that differs raises its
        /// own notification, and then calls RefreshAllProperties. A null argument leaves this rule
        /// untouched.
        /// </summary>
        public void AquiredValue(EditFamilyProtectionRule rule)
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

        /// <summary>
        /// Builds the settings for the given command code. A null Message or MessageRtf becomes an
        /// empty string and a null ReqComment or SendEmail becomes false, while ModeType reads
        /// ProtectionModeEnum and so needs a mode. The intervention message appends RuleName to a
        /// resource text, and a null RuleName adds nothing.
        /// </summary>
        public PostableCommandSettings GetPostableCommandSettings(string commandCode)
        {
            return new PostableCommandSettings
            {
                CommandCode = commandCode,
                CommandInterventionMessage = Resources.CommandInterventionMessage_Overwrite_Families_Protection + this.RuleName,
                CommandName = "Command: Overwrite Families Protection",
                Message = Message ?? string.Empty,
                MessageRtf = MessageRtf ?? string.Empty,
                RTFReference = this.RTFReference,
                ModeType = this.ProtectionModeEnum,
                Mode = this.ProtectionMode,
                ReqComment = ReqComment ?? false,
                SendEmail = SendEmail ?? false,
                RuleName = this.RuleName,
                CommandOverride = this.CommandOverride,
                SettingsType = UserInteractionSettingsType.EditFamily,
                RuleGuid = this.RuleGuid
            };
        }
        /// <summary>
        /// Chosen for new EditFamilyProtectionRule() with no arguments, since C# prefers the
        /// overload that needs no default values filled in; Json.NET can also use it when
        /// deserializing.
        /// </summary>
        public EditFamilyProtectionRule() { }
        /// <summary>
        /// Assigns through the property setters, so each non-null argument raises change
        /// notifications; an argument left at null finds the field already null and returns early.
        /// </summary>
        public EditFamilyProtectionRule(string ruleName = null, int? orderNumber = null, NestedConditionHolder nestedConditionHolder = null, int? protectionMode = null, bool? sendEmail = null, bool? reqComment = null, string message = null, string messageRtf = null, RTFReference rTFReference = null, string ruleGuid = null, CommandOverride commandOverride = null)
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

        #region --==Properties==--

        [JsonProperty(PropertyName = nameof(RuleName))]
        public string RuleName
        {
            get => _ruleName;
            set
            {
                // string.Equals here is ordinal and case-sensitive, so a change of case alone
                // still counts as a change and notifies.
                if (string.Equals(_ruleName, value))
                    return;

                _ruleName = value;
                this.OnPropertyChanged(nameof(RuleName));
            }
        }

        [JsonProperty(PropertyName = nameof(OrderNumber))]
        public int? OrderNumber
        {
            get => _orderNumber;
            set
            {
                if (_orderNumber == value)
                    return;

                _orderNumber = value;
                // Also raises OrderNumberValue so anything bound to the sort key refreshes with
                // it.
                this.OnPropertyChanged(nameof(OrderNumberValue), nameof(OrderNumber));
            }
        }

        [JsonProperty(PropertyName = nameof(NestedConditionHolder))]
        public NestedConditionHolder NestedConditionHolder
        {
            get => _nestedConditionHolder;
            set
            {
                // object.Equals is true for the same instance or for two nulls, and otherwise
                // defers to the type's own Equals, so a distinct holder that type counts as equal
                // does not replace the current one.
                if (Equals(_nestedConditionHolder, value))
                    return;

                _nestedConditionHolder = value;
                this.OnPropertyChanged(nameof(NestedConditionHolder));
            }
        }

        [JsonProperty(PropertyName = nameof(ProtectionMode))]
        public int? ProtectionMode
        {
            get => _protectionMode;
            set
            {
                if (_protectionMode == value)
                    return;

                _protectionMode = value;
                // Lists every property computed from the mode, so the enum and both captions
                // refresh along with the raw value.
                this.OnPropertyChanged(nameof(ProtectionModeEnum), nameof(ProtectionModeCaptionLocale), nameof(ModeCaptionWithSnoozeLocale), nameof(ProtectionMode));
            }
        }

        [JsonProperty(PropertyName = nameof(SendEmail))]
        public bool? SendEmail
        {
            get => _sendEmail;
            set
            {
                if (_sendEmail == value)
                    return;

                _sendEmail = value;
                this.OnPropertyChanged(nameof(SendEmail));
            }
        }

        [JsonProperty(PropertyName = nameof(ReqComment))]
        public bool? ReqComment
        {
            get => _reqComment;
            set
            {
                if (_reqComment == value)
                    return;

                _reqComment = value;
                this.OnPropertyChanged(nameof(ReqComment));
            }
        }

        [JsonProperty(PropertyName = nameof(Message))]
        public string Message
        {
            get => _message;
            set
            {
                if (string.Equals(_message, value))
                    return;

                _message = value;
                this.OnPropertyChanged(nameof(Message));
            }
        }

        [JsonProperty(PropertyName = nameof(MessageRtf))]
        public string MessageRtf
        {
            get => _messageRtf;
            set
            {
                if (string.Equals(_messageRtf, value))
                    return;

                _messageRtf = value;
                this.OnPropertyChanged(nameof(MessageRtf));
            }
        }

        [JsonProperty(PropertyName = nameof(RTFReference))]
        public RTFReference RTFReference
        {
            get => _rTFReference;
            set
            {
                if (Equals(_rTFReference, value))
                    return;

                _rTFReference = value;
                this.OnPropertyChanged(nameof(RTFReference));
            }
        }

        [JsonProperty(PropertyName = nameof(RuleGuid))]
        public string RuleGuid
        {
            get => _ruleGuid;
            set
            {
                if (string.Equals(_ruleGuid, value))
                    return;

                _ruleGuid = value;
                this.OnPropertyChanged(nameof(RuleGuid));
            }
        }

        [JsonProperty(PropertyName = nameof(CommandOverride))]
        public CommandOverride CommandOverride
        {
            get => _commandOverride;
            set
            {
                if (Equals(_commandOverride, value))
                    return;

                _commandOverride = value;
                // The snooze caption reads the override, so its computed property is refreshed
                // too; ProtectionModeCaptionLocale does not read the override and is not raised.
                this.OnPropertyChanged(nameof(ModeCaptionWithSnoozeLocale), nameof(CommandOverride));
            }
        }

        #endregion
    }
}
