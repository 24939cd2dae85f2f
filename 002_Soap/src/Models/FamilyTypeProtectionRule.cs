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
    public class FamilyTypeProtectionRule : NotifyPropertyBase, IOrderableRule
    {
        public int OrderNumberValue => OrderNumber.GetValueOrDefault();

        public bool DoesPass(ConditionEvaluationContext conditionEvaluationContext, FeatureConditionSet featureSet)
        {
            if (NestedConditionHolder == null)
            {
                return false;
            }

            return NestedConditionHolder.Evaluate(conditionEvaluationContext, featureSet);
        }

        [JsonIgnore]
        public InterventionModeType ProtectionModeEnum => (InterventionModeType)ProtectionMode.GetValueOrDefault();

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

        [JsonIgnore]
        public string ModeCaptionWithSnoozeLocale =>
            CommandOverride is null ||
                (ProtectionMode is not null && ProtectionModeEnum == InterventionModeType.Monitor) ?
                    ProtectionModeCaptionLocale :
                    $"{ProtectionModeCaptionLocale}: {CommandOverride.SnoozeSettingCaption}";

        public bool? ManualRegistrationOnly { get; set; }

        public static FamilyTypeProtectionRule Create()
        {
            return new FamilyTypeProtectionRule
            {
                NestedConditionHolder = new NestedConditionHolder(LogicalOperatorType.AND)
            };
        }

        public static FamilyTypeProtectionRule CreateWithDefaultSettings()
        {
            return Create();
        }

        public void AquiredValue(FamilyTypeProtectionRule rule)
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
            return new PostableCommandSettings
            {
                CommandCode = commandCode,
                CommandInterventionMessage = RuleName,
                CommandName = "Command: Family Type Protection",
                Message = Message ?? string.Empty,
                MessageRtf = MessageRtf ?? string.Empty,
                RTFReference = RTFReference,
                ModeType = ProtectionModeEnum,
                Mode = ProtectionMode,
                ReqComment = ReqComment ?? false,
                SendEmail = SendEmail ?? false,
                RuleName = RuleName,
                CommandOverride = CommandOverride,
                SettingsType = UserInteractionSettingsType.FamilyType,
                RuleGuid = RuleGuid
            };
        }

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
