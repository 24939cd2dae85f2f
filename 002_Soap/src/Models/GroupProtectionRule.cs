/*
 * Holds one group-protection rule: a condition tree that decides whether the rule applies, plus
 * the intervention mode, message, comment and email flags and an optional command override.
 * DoesPass evaluates the condition tree, and GetPostableCommandSettings turns the rule into the
 * settings object that carries the intervention. The caption properties derive display text from
 * ProtectionMode on each read. Create and CreateWithDefaultSettings build new rules, AquiredValue
 * copies another rule's fields into this instance, and Newtonsoft.Json serializes the public
 * properties.
 */
using Soap.CompanySettings;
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
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class GroupProtectionRule : NotifyPropertyBase, IOrderableRule
    {
        /// <summary>
        /// A null OrderNumber sorts as 0.
        /// </summary>
        public int OrderNumberValue => OrderNumber.GetValueOrDefault();

        public bool DoesPass(ConditionEvaluationContext conditionEvaluationContext, FeatureConditionSet featureSet)
        {
            // A rule without a condition tree never matches; otherwise the holder's evaluation
            // decides.
            if (NestedConditionHolder == null)
            {
                return false;
            }
            
            return NestedConditionHolder.Evaluate(conditionEvaluationContext, featureSet); 
        }

        /// <summary>
        /// A null ProtectionMode maps to the enum's default value, for the caption properties and
        /// GetPostableCommandSettings alike.
        /// </summary>
        [JsonIgnore]
        public InterventionModeType ProtectionModeEnum => (InterventionModeType)ProtectionMode.GetValueOrDefault();

        /// <summary>
        /// Any value outside the three matched members falls back to the enum's ToString, so an
        /// undefined stored number such as 7 shows as "7".
        /// </summary>
        [JsonIgnore]
        public string ProtectionModeCaptionLocale => ProtectionModeEnum switch {
            InterventionModeType.Monitor => Resources
                    .UserInteractionSettings_RevitCommand_ModeType_Monitor,
            InterventionModeType.Guide => Resources
                    .UserInteractionSettings_RevitCommand_ModeType_Guide,
            InterventionModeType.Prevent => Resources
                    .UserInteractionSettings_RevitCommand_ModeType_Prevent,
            _ => ProtectionModeEnum.ToString()
        };

        /// <summary>
        /// The snooze caption is left out when there is no override or the mode is Monitor. A null
        /// mode skips the Monitor test.
        /// </summary>
        [JsonIgnore]
        public string ModeCaptionWithSnoozeLocale => 
            CommandOverride is null ||
                (ProtectionMode is not null && ProtectionModeEnum == InterventionModeType.Monitor) ?
                    ProtectionModeCaptionLocale :
                    $"{ProtectionModeCaptionLocale}: {CommandOverride.SnoozeSettingCaption}";

        /// <summary>
        /// There is no JsonProperty attribute, so Newtonsoft serializes it under its own name.
        /// AquiredValue, the constructors and GetPostableCommandSettings leave it out.
        /// </summary>
        public bool? ManualRegistrationOnly { get; set; }

        /// <summary>
        /// The AND holder is non-null, so DoesPass evaluates the new rule's condition tree instead
        /// of returning false.
        /// </summary>
        public static GroupProtectionRule Create()
        {
            return new GroupProtectionRule
            {
                NestedConditionHolder = new NestedConditionHolder(LogicalOperatorType.AND)
            };
        }

        public static GroupProtectionRule CreateWithDefaultSettings()
        {
            SessionLightCache.Instance.GetDefaultOrFirstMappingConfig();
            SessionLightCache.Instance.GetDefaultOrFirstProjectConfig();
            
            var adminList = new List<AdminInfo>();
            var licInfo = SoapApplication.LicenseInfo;
            // The ?? false makes a missing license count as having no admin privileges.
            if (licInfo?.HasAdminPriviledges ?? false)
            {
                if (licInfo?.AutoAddAsAdminToProjects ?? false)
                {
                    // string.Equals with two strings is ordinal and case-sensitive, so the email
                    // must match exactly. FirstOrDefault gives null when nothing matches.
                    BackendlessAdminInfo thisUser =
                        SoapApplication.LicenseInfo?.BackendlessAdminsInfoList?.FirstOrDefault(
                            x => string.Equals(x.Email, licInfo.UserEmail));

                    adminList.AddSafeUnique(AdminInfo.Create(thisUser, DateTime.Now));
                }
            }
            
            // The returned rule matches what Create gives: an AND condition holder with every
            // other field null.
            return GroupProtectionRule.Create();
        }

        /// <summary>
        /// A null argument leaves this rule unchanged. NestedConditionHolder is a reference type,
        /// so after the copy both rules share the same condition tree. ManualRegistrationOnly is
        /// not copied. RefreshAllProperties runs only after every field is set, so it sees the
        /// complete copied state.
        /// </summary>
        public void AquiredValue(GroupProtectionRule rule)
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
        /// Null Message, MessageRtf, ReqComment and SendEmail become empty or false. A null
        /// ProtectionMode gives the default ModeType and a null Mode.
        /// </summary>
        public PostableCommandSettings GetPostableCommandSettings(string commandCode)
        {
            return new PostableCommandSettings
            {
                CommandCode = commandCode,
                CommandInterventionMessage = Resources.CommandInterventionMessage_Group_Elements_Protection + RuleName,
                CommandName = "Command: Group Protection",
                Message = Message ?? string.Empty,
                MessageRtf = MessageRtf ?? string.Empty,
                RTFReference = RTFReference,
                ModeType = ProtectionModeEnum,
                Mode = ProtectionMode,
                ReqComment = ReqComment ?? false,
                SendEmail = SendEmail ?? false,
                RuleName = RuleName,
                CommandOverride = CommandOverride,
                SettingsType = UserInteractionSettingsType.Group,
                RuleGuid = RuleGuid
            };
        }

        /// <summary>
        /// With no arguments, C# overload resolution picks this constructor over the all-optional
        /// one. Object initializers use it, and so does Newtonsoft when it deserializes.
        /// </summary>
        public GroupProtectionRule()
        {
        }

        /// <summary>
        /// Every parameter is optional, but this overload is reached only when at least one
        /// argument is given.
        /// </summary>
        public GroupProtectionRule(string? ruleName = null, int? orderNumber = default,
            NestedConditionHolder? nestedConditionHolder = null, int? protectionMode = default,
            bool? sendEmail = default, bool? reqComment = default, string? message = null,
            string? messageRtf = null, RTFReference? rTFReference = null, string? ruleGuid = null,
            CommandOverride? commandOverride = null)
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

        /// <summary>
        /// The explicit JSON names pin the stored keys, so renaming a C# property does not change
        /// serialized data.
        /// </summary>
        [JsonProperty(PropertyName = "RuleName")]
        public string? RuleName { get; set; }

        [JsonProperty(PropertyName = "OrderNumber")]
        public int? OrderNumber { get; set; }

        [JsonProperty(PropertyName = "NestedConditionHolder")]
        public NestedConditionHolder? NestedConditionHolder { get; set; }

        [JsonProperty(PropertyName = "ProtectionMode")]
        public int? ProtectionMode { get; set; }

        [JsonProperty(PropertyName = "SendEmail")]
        public bool? SendEmail { get; set; }

        [JsonProperty(PropertyName = "ReqComment")]
        public bool? ReqComment { get; set; }

        [JsonProperty(PropertyName = "Message")]
        public string? Message { get; set; }

        [JsonProperty(PropertyName = "MessageRtf")]
        public string? MessageRtf { get; set; }

        [JsonProperty(PropertyName = "RTFReference")]
        public RTFReference? RTFReference { get; set; }

        [JsonProperty(PropertyName = "RuleGuid")]
        public string? RuleGuid { get; set; }

        [JsonProperty(PropertyName = "CommandOverride")]
        public CommandOverride? CommandOverride { get; set; }
    }
}
