/*
 * Stores the ordered view filter protection rules and turns a rule into command intervention
 * settings. ViewFilterProtectionSettings keeps the serialized RuleList and exposes it through
 * IRuleListContainer as IOrderableRule items for adding, removing and creating rules. Each
 * ViewFilterProtectionRule pairs a nested condition, tested by DoesPass, with a protection mode,
 * message, comment and email options and an optional command override. The property setters raise
 * change notifications, including for the captions derived from the mode and override, and the
 * AquiredValue methods copy another instance's values in place.
 */
using Newtonsoft.Json;
using Soap.CompanySettings;
using Soap.CustomEqualityComparison.Attributes;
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
using System;
using System.Collections.Generic;
using System.Linq;
using MelreNix.Model.NestedCondition.Comparison;
namespace Soap.Models
{
    [Serializable]
    public class ViewFilterProtectionSettings : NotifyPropertyBase, IRuleListContainer
    {
        public static ViewFilterProtectionSettings Create()
        {
            return new ViewFilterProtectionSettings
            {
                RuleList = new List<ViewFilterProtectionRule>()
            };
        }

        /// <summary>
        /// Built fresh on each read and null when RuleList is null; OfType also drops any null
        /// entries.
        /// </summary>
        public List<IOrderableRule> Rules => RuleList?.OfType<IOrderableRule>()?.ToList();
        [ComparerIgnore]
        public IOrderableRule CreateRule()
        {
            return ViewFilterProtectionRule.CreateWithDefaultSettings();
        }

        public void AddRuleToList(IOrderableRule orderableRule)
        {
            // Creates the list on first use. A rule that is not a ViewFilterProtectionRule becomes
            // null through the as cast and is stored as null.
            RuleList ??= new List<ViewFilterProtectionRule>();
            RuleList?.Add(orderableRule as ViewFilterProtectionRule);
        }

        public void DeleteRuleFromList(IOrderableRule orderableRule)
        {
            // Does nothing when RuleList is null or the rule is not in it.
            RuleList?.Remove(orderableRule as ViewFilterProtectionRule);
        }

        public void AquiredValue(ViewFilterProtectionSettings rule)
        {
            if (rule is not null)
            {
                // Shares the other instance's list object rather than copying its rules.
                RuleList = rule.RuleList;
                RefreshAllProperties();
            }
        }

        public ViewFilterProtectionSettings()
        {
        }

        public ViewFilterProtectionSettings(IList<ViewFilterProtectionRule> ruleList = null)
        {
            RuleList = ruleList;
        }

        private IList<ViewFilterProtectionRule> _ruleList;
        [JsonProperty(PropertyName = "RuleList")]
        public IList<ViewFilterProtectionRule> RuleList
        {
            get => _ruleList;
            set
            {
                // Assigning the same value again raises no notifications; otherwise Rules is
                // raised too because it is derived from this list.
                if (Equals(_ruleList, value)) return;
                _ruleList = value;
                OnPropertyChanged(nameof(Rules));
                OnPropertyChanged(nameof(RuleList));
            }
        }
    }

    [Serializable]
    public class ViewFilterProtectionRule : NotifyPropertyBase, IOrderableRule
    {

        /// <summary>
        /// A null OrderNumber sorts as 0.
        /// </summary>
        public int OrderNumberValue => OrderNumber ?? 0;

        public bool DoesPass(ConditionEvaluationContext conditionEvaluationContext, FeatureConditionSet featureSet)
        {
            // A rule without a condition holder never passes; otherwise the result is whatever the
            // holder's evaluation returns.
            return NestedConditionHolder is null ? false : NestedConditionHolder.Evaluate(conditionEvaluationContext, featureSet);
        }

        [JsonIgnore]
        public InterventionModeType ProtectionModeEnum => (InterventionModeType)ProtectionMode.GetValueOrDefault();

        [JsonIgnore]
        public string ProtectionModeCaptionLocale => ProtectionModeEnum switch
        {
            InterventionModeType.Monitor => Resources.UserInteractionSettings_RevitCommand_ModeType_Monitor,
            InterventionModeType.Guide => Resources.UserInteractionSettings_RevitCommand_ModeType_Guide,
            InterventionModeType.Prevent => Resources.UserInteractionSettings_RevitCommand_ModeType_Prevent,
            _ => ProtectionModeEnum.ToString()
        };

        [JsonIgnore]
        public string ModeCaptionWithSnoozeLocale => CommandOverride == null || (ProtectionMode.HasValue && ProtectionModeEnum == InterventionModeType.Monitor)
            ? ProtectionModeCaptionLocale
            : ProtectionModeCaptionLocale + ": " + CommandOverride.SnoozeSettingCaption;

        private bool? _manualRegistrationOnly;
        /// <summary>
        /// The constructor leaves this null and AquiredValue leaves it unchanged, since neither
        /// sets it.
        /// </summary>
        public bool? ManualRegistrationOnly
        {
            get => _manualRegistrationOnly;
            set
            {
                if (Equals(_manualRegistrationOnly, value)) return;
                _manualRegistrationOnly = value;
                OnPropertyChanged(nameof(ManualRegistrationOnly));
            }
        }

        public static ViewFilterProtectionRule Create()
        {
            return new ViewFilterProtectionRule
            {
                NestedConditionHolder = new NestedConditionHolder(LogicalOperatorType.AND)
            };
        }
        public static ViewFilterProtectionRule CreateWithDefaultSettings()
        {
            SessionLightCache.Instance.GetDefaultOrFirstMappingConfig();
            SessionLightCache.Instance.GetDefaultOrFirstProjectConfig();
            var projectAdmins = new List<AdminInfo>();

            var licInfo = SoapApplication.LicenseInfo;
            bool hasLocalAdminPriv = licInfo?.HasAdminPriviledges ?? false;

            // Only a user with local admin privileges and the auto-add flag gets an admin entry:
            // the license admin list is searched for an exact, case-sensitive email match, and
            // FirstOrDefault yields null when none matches, which is still passed to
            // AdminInfo.Create with the current local time.
            if (hasLocalAdminPriv && licInfo?.AutoAddAsAdminToProjects == true)
            {
                var tmp = SoapApplication.LicenseInfo?.BackendlessAdminsInfoList
                    ?.FirstOrDefault(x => string.Equals(x.Email, licInfo.UserEmail));
                projectAdmins.AddSafeUnique(AdminInfo.Create(tmp, DateTime.Now));
            }

            return Create();
        }

        public void AquiredValue(ViewFilterProtectionRule rule)
        {
            if (rule is not null)
            {
                // Copies every serialized value; reference-type values such as
                // NestedConditionHolder, RTFReference and CommandOverride are shared with the
                // source rule, not cloned.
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
        /// Null Message and MessageRtf become empty strings and null ReqComment and SendEmail
        /// become false; the intervention message joins the rule name without a space, so a rule
        /// named Walls gives View Filter Protection:Walls.
        /// </summary>
        public PostableCommandSettings GetPostableCommandSettings(string commandCode) => new()
        {
            CommandCode = commandCode,
            CommandInterventionMessage = $"View Filter Protection:{RuleName}",
            CommandName = "Command: View Filter Protection",
            Message = Message ?? string.Empty,
            MessageRtf = MessageRtf ?? string.Empty,
            RTFReference = RTFReference,
            ModeType = ProtectionModeEnum,
            Mode = ProtectionMode,
            ReqComment = ReqComment ?? false,
            SendEmail = SendEmail ?? false,
            RuleName = RuleName,
            CommandOverride = CommandOverride,
            SettingsType = UserInteractionSettingsType.ViewTemplate,
            RuleGuid = RuleGuid
        };

        public ViewFilterProtectionRule()
        {
        }

        public ViewFilterProtectionRule(string ruleName = null, int? orderNumber = default, NestedConditionHolder nestedConditionHolder = null, int? protectionMode = default, bool? sendEmail = default, bool? reqComment = default, string message = null, string messageRtf = null, RTFReference rTFReference = null, string ruleGuid = null, CommandOverride commandOverride = null)
        {
            // Each argument goes through its property setter, so change notifications fire during
            // construction.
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
        /// JsonProperty names fix the JSON keys for this and each serialized property below, so
        /// renaming a property keeps existing data readable.
        /// </summary>
        [JsonProperty(PropertyName = "RuleName")]
        public string RuleName
        {
            get => _ruleName;
            set
            {
                // Ordinal comparison: a change in letter case alone counts as a new name and
                // raises the notification.
                if (string.Equals(_ruleName, value, StringComparison.Ordinal)) return;
                _ruleName = value;
                OnPropertyChanged(nameof(RuleName));
            }
        }

        private int? _orderNumber;
        [JsonProperty(PropertyName = "OrderNumber")]
        public int? OrderNumber
        {
            get => _orderNumber;
            set
            {
                if (Equals(_orderNumber, value)) return;
                _orderNumber = value;
                // Also raises OrderNumberValue, which is computed from this value.
                OnPropertyChanged(nameof(OrderNumberValue));
                OnPropertyChanged(nameof(OrderNumber));
            }
        }

        private NestedConditionHolder _nestedConditionHolder;
        [JsonProperty(PropertyName = "NestedConditionHolder")]
        public NestedConditionHolder NestedConditionHolder
        {
            get => _nestedConditionHolder;
            set
            {
                // Reassigning the same holder raises nothing.
                if (Equals(_nestedConditionHolder, value)) return;
                _nestedConditionHolder = value;
                OnPropertyChanged(nameof(NestedConditionHolder));
            }
        }

        private int? _protectionMode;
        [JsonProperty(PropertyName = "ProtectionMode")]
        public int? ProtectionMode
        {
            get => _protectionMode;
            set
            {
                if (Equals(_protectionMode, value)) return;
                _protectionMode = value;
                // Raises the enum and both caption properties first because all three are computed
                // from this number.
                OnPropertyChanged(nameof(ProtectionModeEnum));
                OnPropertyChanged(nameof(ProtectionModeCaptionLocale));
                OnPropertyChanged(nameof(ModeCaptionWithSnoozeLocale));
                OnPropertyChanged(nameof(ProtectionMode));
            }
        }

        private bool? _sendEmail;
        [JsonProperty(PropertyName = "SendEmail")]
        public bool? SendEmail
        {
            get => _sendEmail;
            set
            {
                if (Equals(_sendEmail, value)) return;
                _sendEmail = value;
                OnPropertyChanged(nameof(SendEmail));
            }
        }

        private bool? _reqComment;
        [JsonProperty(PropertyName = "ReqComment")]
        public bool? ReqComment
        {
            get => _reqComment;
            set
            {
                if (Equals(_reqComment, value)) return;
                _reqComment = value;
                OnPropertyChanged(nameof(ReqComment));
            }
        }

        private string _message;
        [JsonProperty(PropertyName = "Message")]
        public string Message
        {
            get => _message;
            set
            {
                if (string.Equals(_message, value, StringComparison.Ordinal)) return;
                _message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        private string _messageRtf;
        [JsonProperty(PropertyName = "MessageRtf")]
        public string MessageRtf
        {
            get => _messageRtf;
            set
            {
                if (string.Equals(_messageRtf, value, StringComparison.Ordinal)) return;
                _messageRtf = value;
                OnPropertyChanged(nameof(MessageRtf));
            }
        }

        private RTFReference _rtfReference;
        [JsonProperty(PropertyName = "RTFReference")]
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

        private string _ruleGuid;
        [JsonProperty(PropertyName = "RuleGuid")]
        public string RuleGuid
        {
            get => _ruleGuid;
            set
            {
                if (string.Equals(_ruleGuid, value, StringComparison.Ordinal)) return;
                _ruleGuid = value;
                OnPropertyChanged(nameof(RuleGuid));
            }
        }

        private CommandOverride _commandOverride;
        [JsonProperty(PropertyName = "CommandOverride")]
        public CommandOverride CommandOverride
        {
            get => _commandOverride;
            set
            {
                if (Equals(_commandOverride, value)) return;
                _commandOverride = value;
                // ModeCaptionWithSnoozeLocale depends on whether an override exists, so it is
                // raised as well.
                OnPropertyChanged(nameof(ModeCaptionWithSnoozeLocale));
                OnPropertyChanged(nameof(CommandOverride));
            }
        }
    }
}
