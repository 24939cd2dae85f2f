using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Soap.Mapping;
using Soap.MVVM;
using Newtonsoft.Json;
using Soap.Revit.Applications;
using Soap.Utils;
using Soap.SessionCaching;
using Soap.CompanySettings;
using Soap.NestedCondition;
using Soap.NestedCondition.Dialogs;
using Soap.NestedCondition.Evaluation;
using MelreNix.Model.NestedCondition.Comparison;
using Soap.Properties;
using Soap.CustomEqualityComparison.Attributes;
using Console = System.Diagnostics.Debug;
using MessageBox = System.Windows.MessageBox;

namespace Soap.Models
{
    /// <summary> HideElementsInView user interaction setting. </summary>
    [Serializable]
    public class HideElementsInViewSettings : NotifyPropertyBase, IRuleListContainer
    {
        /// <summary> Data for hide elements in view rules. </summary>
        private IList<HideElementsInViewRule> ruleList;

        /// <summary>Gets the rules.</summary>
        /// <value>The rules.</value>
        public List<IOrderableRule> Rules => RuleList?.OfType<IOrderableRule>().ToList();

        /// <summary>Creates this instance.</summary>
        /// <returns>A HideElementsInViewSettings.</returns>
        public static HideElementsInViewSettings Create()
        {
            return new HideElementsInViewSettings
            {
                RuleList = new List<HideElementsInViewRule>(),
            };
        }

        /// <summary>Creates a rule.</summary>
        /// <returns>The new rule.</returns>
        [ComparerIgnore]
        public IOrderableRule CreateRule()
        {
            return HideElementsInViewRule.CreateWithDefaultSettings();
        }

        /// <summary>Adds the rule to list.</summary>
        /// <param name="orderableRule">The orderable rule.</param>
        public void AddRuleToList(IOrderableRule orderableRule)
        {
            // A settings object made by the parameterless constructor, or deserialized without the
            // property, has a null RuleList, so the first add creates it.
            if (RuleList is null)
            {
                RuleList = new List<HideElementsInViewRule>();
            }

            // A rule of another IOrderableRule type becomes null through the "as" cast and is
            // added as a null entry.
            RuleList?.Add(orderableRule as HideElementsInViewRule);
        }
        
        /// <summary>Delete rule from list.</summary>
        /// <param name="orderableRule">The orderable rule.</param>
        public void DeleteRuleFromList(IOrderableRule orderableRule)
        {
	        if (RuleList is not null)
	        {
                // Removal uses the rule's Equals; a rule of another type casts to null and removes
                // the first null entry, if there is one.
                RuleList?.Remove(orderableRule as HideElementsInViewRule);
	        }
        }
        
        /// <summary>
        /// Takes the other settings' list instance itself, not a copy, so later edits through
        /// either object show in both.
        /// </summary>
        public void AquiredValue(HideElementsInViewSettings rule)
        {
            if (rule is null)
                return;
            RuleList = rule.RuleList;
            // Re-announces every property, because the list setter stays silent when both objects
            // already share the same list.
            RefreshAllProperties();
        }

        /// <summary> Initializes a new instance of the <see cref="HideElementsInViewSettings" /> class. </summary>
        public HideElementsInViewSettings() { }

        /// <summary> Initializes a new instance of the <see cref="HideElementsInViewSettings" /> class. </summary>
        /// <param name="ruleList"> Data for hide elements in view rules. </param>
        public HideElementsInViewSettings(IList<HideElementsInViewRule> ruleList = null)
        {
            // Leaving ruleList as null keeps RuleList null; callers that add rules rely on
            // AddRuleToList to create the list.
            RuleList = ruleList;
        }

        /// <summary>
        /// Gets or sets data for hide elements in view rules.
        /// </summary>
        /// <value> Data for hide elements in view rules. </value>
        [JsonProperty(PropertyName = "RuleList")]
        public IList<HideElementsInViewRule> RuleList
        {
            get => ruleList;
            set
            {
                // Reference equality on the list, so assigning the same instance raises nothing,
                // while an equal but separate list always raises both notifications.
                if (Equals(ruleList, value))
                    return;

                ruleList = value;
                // Rules is a fresh projection of RuleList, so bindings to it are told to re-read
                // before RuleList itself is announced.
                OnPropertyChanged(nameof(Rules));
                OnPropertyChanged(nameof(RuleList));
            }
        }
    }

    [Serializable]
    public class HideElementsInViewRule : NotifyPropertyBase, IOrderableRule
    {
        /// <summary>
        /// Rules without an order number sort as 0, together with any rule that is explicitly
        /// numbered 0.
        /// </summary>
        public int OrderNumberValue => OrderNumber ?? 0;

        public bool DoesPass(ConditionEvaluationContext conditionEvaluationContext, FeatureConditionSet featureSet)
        {
            // A rule with no condition never passes, so a rule that has not been configured cannot
            // match anything.
            if (NestedConditionHolder is null)
            {
                return false;
            }

            return NestedConditionHolder.Evaluate(conditionEvaluationContext, featureSet);
        }

        [JsonIgnore]
        public InterventionModeType ProtectionModeEnum => (InterventionModeType)ProtectionMode.GetValueOrDefault();

        /// <summary> Gets the value of the protection mode caption locale. </summary>
        /// <value> The value of the protection mode caption locale. </value>
        [JsonIgnore]
        public string ProtectionModeCaptionLocale =>
            ProtectionModeEnum switch
            {
                InterventionModeType.Monitor => Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Monitor,
                InterventionModeType.Guide => Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Guide,
                InterventionModeType.Prevent => Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Prevent,
                _ => ProtectionModeEnum.ToString()
            };

        [JsonIgnore]
        public string ModeCaptionWithSnoozeLocale
        {
            get
            {
                // With no override there is no snooze caption to append.
                if (CommandOverride is null)
                {
                    return ProtectionModeCaptionLocale;
                }

                // Monitor mode shows no snooze suffix; every other mode shows "Mode: snooze
                // caption".
                if (ProtectionMode is not null && ProtectionModeEnum == InterventionModeType.Monitor)
                {
                    return ProtectionModeCaptionLocale;
                }
                else
                {
                    return $@"{ProtectionModeCaptionLocale}: {CommandOverride.SnoozeSettingCaption}";
                }
            }
        }

        private bool? manualRegistrationOnly;
        public bool? ManualRegistrationOnly
        {
            get => manualRegistrationOnly;
            set
            {
                // Nullable.Equals treats two nulls as equal, so clearing an already cleared value
                // raises nothing.
                if (Nullable.Equals(manualRegistrationOnly, value))
                    return;

                manualRegistrationOnly = value;
                OnPropertyChanged(nameof(ManualRegistrationOnly));
            }
        }

        /// <summary>Creates this instance.</summary>
        /// <returns>A HideElementsInViewRule.</returns>
        public static HideElementsInViewRule Create()
        {
            // New rules start with an empty AND group, so DoesPass evaluates the group instead of
            // returning false straight away.
            return new HideElementsInViewRule
            {
                NestedConditionHolder = new NestedConditionHolder(LogicalOperatorType.AND),
            };
        }

        public static HideElementsInViewRule CreateWithDefaultSettings()
        {
            // These lookups and the admin list are built here, but the returned rule is the same
            // one that Create gives.
            var mappingConfig = SessionLightCache.Instance.GetDefaultOrFirstMappingConfig();
            var projectConfig = SessionLightCache.Instance.GetDefaultOrFirstProjectConfig();
            var adminInfo = new List<AdminInfo>();
            if (SoapApplication.LicenseInfo?.HasAdminPriviledges ?? false)
            {
                if (SoapApplication.LicenseInfo?.AutoAddAsAdminToProjects ?? false)
                {
	                // Picks the admin entry whose e-mail matches the licensed user exactly, using
	                // a case-sensitive ordinal comparison; licAdminInfo is null when none matches.
	                BackendlessAdminInfo licAdminInfo = SoapApplication.LicenseInfo?.BackendlessAdminsInfoList?.FirstOrDefault(x => string.Equals(x.Email, SoapApplication.LicenseInfo.UserEmail));
	                adminInfo.AddSafeUnique(AdminInfo.Create(licAdminInfo, DateTime.Now));
                }
            }

            return Create();
        }

        public void AquiredValue(HideElementsInViewRule rule)
        {
            if (rule is null)
                return;

            // Copies references for the condition holder, RTF reference and command override, so
            // both rules share those objects afterwards. ManualRegistrationOnly is not copied.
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
            // Re-announces every property, since setters stay silent for values that are already
            // equal.
            RefreshAllProperties();
        }

        public PostableCommandSettings GetPostableCommandSettings(string commandCode)
        {
            return new PostableCommandSettings
            {
                CommandCode = commandCode,
                CommandInterventionMessage = $"{Soap.Properties.Resources.CommandInterventionMessage_Hide_Elements_in_View}{RuleName}",
                CommandName = $"Command: Hide Elements In View",
                Message = Message ?? string.Empty,
                MessageRtf = MessageRtf ?? string.Empty,
                RTFReference = RTFReference,
                ModeType = ProtectionModeEnum,
                Mode = ProtectionMode,
                ReqComment = ReqComment ?? false,
                SendEmail = SendEmail ?? false,
                RuleName = RuleName,
                CommandOverride = CommandOverride,
                SettingsType = UserInteractionSettingsType.HideElementsInView,
                RuleGuid = RuleGuid,
            };
        }

        /// <summary> Initializes a new instance of the <see cref="HideElementsInViewRule" /> class. </summary>
        public HideElementsInViewRule() { }

        /// <summary> Initializes a new instance of the <see cref="HideElementsInViewRule" /> class. </summary>
        /// <param name="ruleName"> The value of the rule name. </param>
        /// <param name="orderNumber"> The value of the order number. </param>
        /// <param name="protectionMode"> The value of the protection mode. </param>
        /// <param name="sendEmail"> The value of the send email. </param>
        /// <param name="reqComment"> The value of the req comment. </param>
        /// <param name="message"> The value of the message. </param>
        /// <param name="messageRtf"> The value of the message rtf. </param>
        /// <param name="rTFReference"> The value of the rtf reference. </param>
        /// <param name="ruleGuid"> The value of the rule guid. </param>
        /// <param name="nestedConditionHolder"> The value of the nested condition holder. </param>
        /// <param name="commandOverride"> Commands that are associated with a global command code. </param>
        public HideElementsInViewRule(string ruleName = null,
            int? orderNumber = null,
            int? protectionMode = null,
            bool? sendEmail = null,
            bool? reqComment = null,
            string message = null,
            string messageRtf = null,
            RTFReference rTFReference = null,
            string ruleGuid = null,
            NestedConditionHolder nestedConditionHolder = null,
            CommandOverride commandOverride = null
        )
        {
            RuleName = ruleName;
            OrderNumber = orderNumber;
            ProtectionMode = protectionMode;
            SendEmail = sendEmail;
            ReqComment = reqComment;
            Message = message;
            MessageRtf = messageRtf;
            RTFReference = rTFReference;
            RuleGuid = ruleGuid;
            NestedConditionHolder = nestedConditionHolder;
            CommandOverride = commandOverride;
        }
        /// <summary> The value of the rule name. </summary>
        private string ruleName;
        /// <summary> The value of the order number. </summary>
        private int? orderNumber;
        /// <summary> The value of the protection mode. </summary>
        private int? protectionMode;
        /// <summary> The value of the send email. </summary>
        private bool? sendEmail;
        /// <summary> The value of the req comment. </summary>
        private bool? reqComment;
        /// <summary> The value of the message. </summary>
        private string message;
        /// <summary> The value of the message rtf. </summary>
        private string messageRtf;
        /// <summary> The value of the rtf reference. </summary>
        private RTFReference rTFReference;
        /// <summary> The value of the rule guid. </summary>
        private string ruleGuid;
        /// <summary> The value of the nested condition holder. </summary>
        private NestedConditionHolder nestedConditionHolder;
        /// <summary> Commands that are associated with a global command code. </summary>
        private CommandOverride commandOverride;

        /// <summary>
        /// Gets or sets the value of the rule name.
        /// </summary>
        /// <value> The value of the rule name. </value>
        [JsonProperty(PropertyName = "RuleName")]
        public string RuleName
        {
            get => ruleName;
            set
            {
                // string.Equals is ordinal and case-sensitive, so a change in letter case alone
                // still counts as a change.
                if (string.Equals(ruleName, value))
                    return;

                ruleName = value;
                OnPropertyChanged(nameof(RuleName));
            }
        }

        /// <summary>
        /// Gets or sets the value of the order number.
        /// </summary>
        /// <value> The value of the order number. </value>
        [JsonProperty(PropertyName = "OrderNumber")]
        public int? OrderNumber
        {
            get => orderNumber;
            set
            {
                if (Nullable.Equals(orderNumber, value))
                    return;

                orderNumber = value;
                // OrderNumberValue is derived from this field, so its binding is refreshed
                // together with it.
                OnPropertyChanged(nameof(OrderNumberValue));
                OnPropertyChanged(nameof(OrderNumber));
            }
        }

        /// <summary>
        /// Gets or sets the value of the protection mode.
        /// </summary>
        /// <value> The value of the protection mode. </value>
        [JsonProperty(PropertyName = "ProtectionMode")]
        public int? ProtectionMode
        {
            get => protectionMode;
            set
            {
                if (Nullable.Equals(protectionMode, value))
                    return;

                protectionMode = value;
                // All three mode captions derive from this field and are announced before the
                // field itself.
                OnPropertyChanged(nameof(ProtectionModeEnum));
                OnPropertyChanged(nameof(ProtectionModeCaptionLocale));
                OnPropertyChanged(nameof(ModeCaptionWithSnoozeLocale));
                OnPropertyChanged(nameof(ProtectionMode));
            }
        }

        /// <summary>
        /// Gets or sets the value of the send email.
        /// </summary>
        /// <value> The value of the send email. </value>
        [JsonProperty(PropertyName = "SendEmail")]
        public bool? SendEmail
        {
            get => sendEmail;
            set
            {
                if (Nullable.Equals(sendEmail, value))
                    return;

                sendEmail = value;
                OnPropertyChanged(nameof(SendEmail));
            }
        }

        /// <summary>
        /// Gets or sets the value of the req comment.
        /// </summary>
        /// <value> The value of the req comment. </value>
        [JsonProperty(PropertyName = "ReqComment")]
        public bool? ReqComment
        {
            get => reqComment;
            set
            {
                if (Nullable.Equals(reqComment, value))
                    return;

                reqComment = value;
                OnPropertyChanged(nameof(ReqComment));
            }
        }

        /// <summary>
        /// Gets or sets the value of the message.
        /// </summary>
        /// <value> The value of the message. </value>
        [JsonProperty(PropertyName = "Message")]
        public string Message
        {
            get => message;
            set
            {
                if (string.Equals(message, value))
                    return;

                message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        /// <summary>
        /// Gets or sets the value of the message rtf.
        /// </summary>
        /// <value> The value of the message rtf. </value>
        [JsonProperty(PropertyName = "MessageRtf")]
        public string MessageRtf
        {
            get => messageRtf;
            set
            {
                if (string.Equals(messageRtf, value))
                    return;

                messageRtf = value;
                OnPropertyChanged(nameof(MessageRtf));
            }
        }

        /// <summary>
        /// Gets or sets the value of the rtf reference.
        /// </summary>
        /// <value> The value of the rtf reference. </value>
        [JsonProperty(PropertyName = "RTFReference")]
        public RTFReference RTFReference
        {
            get => rTFReference;
            set
            {
                if (Equals(rTFReference, value))
                    return;

                rTFReference = value;
                OnPropertyChanged(nameof(RTFReference));
            }
        }

        /// <summary>
        /// Gets or sets the value of the rule guid.
        /// </summary>
        /// <value> The value of the rule guid. </value>
        [JsonProperty(PropertyName = "RuleGuid")]
        public string RuleGuid
        {
            get => ruleGuid;
            set
            {
                if (string.Equals(ruleGuid, value))
                    return;

                ruleGuid = value;
                OnPropertyChanged(nameof(RuleGuid));
            }
        }

        /// <summary>
        /// Gets or sets the value of the nested condition holder.
        /// </summary>
        /// <value> The value of the nested condition holder. </value>
        [JsonProperty(PropertyName = "NestedConditionHolder")]
        public NestedConditionHolder NestedConditionHolder
        {
            get => nestedConditionHolder;
            set
            {
                if (Equals(nestedConditionHolder, value))
                    return;

                nestedConditionHolder = value;
                OnPropertyChanged(nameof(NestedConditionHolder));
            }
        }

        /// <summary>Gets or sets the command override.</summary>
        /// <value>Commands that are associated with a global command code.</value>
        [JsonProperty(PropertyName = "CommandOverride")]
        public CommandOverride CommandOverride
        {
            get => commandOverride;
            set
            {
                if (Equals(commandOverride, value))
                    return;

                commandOverride = value;
                // Only the snooze caption depends on the override; the plain mode caption does not
                // change.
                OnPropertyChanged(nameof(ModeCaptionWithSnoozeLocale));
                OnPropertyChanged(nameof(CommandOverride));
            }
        }
    }
}
