/*
 * Models one delete-protection rule: a nested condition that decides whether the rule applies, an
 * intervention mode, message texts and flags, and an optional command override. Every stored
 * property raises change notifications only when its value really changes, and also raises the
 * computed captions that depend on it, so bound views stay current. DoesPass evaluates the
 * condition against a context and feature set. GetPostableCommandSettings turns the rule into the
 * settings for one command. Create and CreateWithDefaultSettings produce a new rule whose
 * condition holder has an AND root, and AquiredValue copies another rule's stored values into this
 * one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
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

namespace Soap.Models
{
    [Serializable]
    public class DeleteProtectionRule
        : NotifyPropertyBase, IOrderableRule
    {
        /// <summary>
        /// A null OrderNumber sorts as 0. The OrderNumber setter raises this property as well.
        /// </summary>
        public int OrderNumberValue => this.OrderNumber ?? 0;

        /// <summary>
        /// A rule with no condition holder never passes; otherwise the result comes entirely from
        /// the holder's Evaluate.
        /// </summary>
        public bool DoesPass(ConditionEvaluationContext conditionEvaluationContext, FeatureConditionSet featureSet)
        {
            if (this.NestedConditionHolder == null)
            {
                return false;
            }

            return this.NestedConditionHolder.Evaluate(conditionEvaluationContext, featureSet);
        }

        [JsonIgnore]
        public InterventionModeType ProtectionModeEnum
        {
            get
            {
                // A null ProtectionMode maps to the enum's default value; this
                // also affects the captions and GetPostableCommandSettings.
                return (InterventionModeType)this.ProtectionMode.GetValueOrDefault();
            }
        }

        [JsonIgnore]
        public string ProtectionModeCaptionLocale
        {
            // Monitor, Guide and Prevent map to localized captions. Any other value falls back to
            // the enum's ToString, which for an int with no named member gives its digits, for
            // example "7".
            get
            {
                var modeType = this.ProtectionModeEnum;
                switch (modeType)
                {
                    case InterventionModeType.Monitor:
                        return Resources.UserInteractionSettings_RevitCommand_ModeType_Monitor;

                    case InterventionModeType.Guide:
                        return Resources.UserInteractionSettings_RevitCommand_ModeType_Guide;

                    case InterventionModeType.Prevent:
                        return Resources.UserInteractionSettings_RevitCommand_ModeType_Prevent;

                    default:
                        return this.ProtectionModeEnum.ToString();
                }
            }
        }

        [JsonIgnore]
        public string ModeCaptionWithSnoozeLocale
        {
            get
            {
                // The caption stands alone when there is no override or when a stored mode is
                // Monitor; otherwise it becomes "caption: snooze caption". The HasValue test means
                // that a null mode never takes the short path on that ground, even if its default
                // enum value happens to be Monitor.
                if (this.CommandOverride == null || (this.ProtectionMode.HasValue && this.ProtectionModeEnum == InterventionModeType.Monitor))
                {
                    return this.ProtectionModeCaptionLocale;
                }

                return this.ProtectionModeCaptionLocale + ": " + this.CommandOverride.SnoozeSettingCaption;
            }
        }

        private bool? manualRegistrationOnly;

        /// <summary>
        /// Has no JsonProperty attribute and is not set by the constructors.
        /// </summary>
        public bool? ManualRegistrationOnly
        {
            get
            {
                return manualRegistrationOnly;
            }

            set
            {
                // As in every setter here, an equal value returns early, so no change notification
                // is raised for a no-op assignment.
                if (object.Equals(this.manualRegistrationOnly, value))
                {
                    return;
                }

                this.manualRegistrationOnly = value;
                this.RefreshProperty(() => this.ManualRegistrationOnly);
            }
        }

        /// <summary>
        /// The AND root holder makes DoesPass evaluate conditions instead of returning false for a
        /// missing holder.
        /// </summary>
        public static DeleteProtectionRule Create()
        {
            return new DeleteProtectionRule
            {
                NestedConditionHolder = new NestedConditionHolder(MelreNix.Model.NestedCondition.Comparison.LogicalOperatorType.AND),
            };
        }

        public static DeleteProtectionRule CreateWithDefaultSettings()
        {
            var mappingConfig = SessionLightCache.Instance.GetDefaultOrFirstMappingConfig();
            var projectConfig = SessionLightCache.Instance.GetDefaultOrFirstProjectConfig();

            var adminInfos = new List<AdminInfo>();
            var lincenseInfo = SoapApplication.LicenseInfo;
            // Both license checks treat a null license as false. An admin entry is built only when
            // the license has admin privileges and auto-add is on.
            if (lincenseInfo?.HasAdminPriviledges ?? false)
            {
                if (lincenseInfo?.AutoAddAsAdminToProjects ?? false)
                {
                    // Matches the email with exact, case-sensitive equality. If no admin matches,
                    // the null result is passed on to AdminInfo.Create as it is.
                    var adminInfo = SoapApplication.LicenseInfo?.BackendlessAdminsInfoList?.FirstOrDefault(x => string.Equals(x.Email, lincenseInfo.UserEmail));
                    adminInfos.AddSafeUnique(AdminInfo.Create(adminInfo, DateTime.Now));
                }
            }

            return Create();
        }

        /// <summary>
        /// A null source leaves this rule unchanged. Each value goes through its setter, so changed
        /// fields raise their own notifications, and a full refresh then follows.
        /// </summary>
        public void AquiredValue(DeleteProtectionRule rule)
        {
            if (rule != null)
            {
                this.OrderNumber = rule.OrderNumber;
                this.RuleName = rule.RuleName;
                this.NestedConditionHolder = rule.NestedConditionHolder;
                this.ProtectionMode = rule.ProtectionMode;
                this.SendEmail = rule.SendEmail;
                this.ReqComment = rule.ReqComment;
                this.Message = rule.Message;
                this.MessageRtf = rule.MessageRtf;
                this.RTFReference = rule.RTFReference;
                this.CommandOverride = rule.CommandOverride;
                this.RuleGuid = rule.RuleGuid;

                this.RefreshAllProperties();
            }
        }

        /// <summary>
        /// Builds the intervention settings for one command. Null messages become empty strings and
        /// null flags become false; a null mode becomes the default mode type.
        /// </summary>
        public PostableCommandSettings GetPostableCommandSettings(string commandCode)
        {
            // If RuleName is null, the concatenation yields just the resource text. Mode keeps the
            // raw nullable int, while ModeType carries the mapped enum.
            return new PostableCommandSettings
            {
                CommandCode = commandCode,
                CommandInterventionMessage = Resources.CommandInterventionMessage_Delete_Elements_Protection + this.RuleName,
                CommandName = Resources.GuardianInterventionView_DeleteDependents_CommandName,
                Message = this.Message ?? string.Empty,
                MessageRtf = this.MessageRtf ?? string.Empty,
                RTFReference = this.RTFReference,
                ModeType = this.ProtectionModeEnum,
                Mode = this.ProtectionMode,
                ReqComment = this.ReqComment.GetValueOrDefault(),
                SendEmail = this.SendEmail.GetValueOrDefault(),
                RuleName = this.RuleName,
                CommandOverride = this.CommandOverride,
                SettingsType = UserInteractionSettingsType.DeleteDependents,
                RuleGuid = this.RuleGuid,
            };
        }

        #region Constructors

        public DeleteProtectionRule()
        {
        }

        /// <summary>
        /// The values go through the setters, so notifications fire during construction. A call
        /// with no arguments binds to the parameterless constructor.
        /// </summary>
        public DeleteProtectionRule(string ruleName = null, int? orderNumber = default(int?), NestedConditionHolder nestedConditionHolder = null, int? protectionMode = default(int?), bool? sendEmail = default(bool?), bool? reqComment = default(bool?), string message = null, string messageRtf = null, RTFReference rTFReference = null, string ruleGuid = null, CommandOverride commandOverride = null)
        {
            this.RuleName = ruleName;
            this.OrderNumber = orderNumber;
            this.NestedConditionHolder = nestedConditionHolder;
            this.ProtectionMode = protectionMode;
            this.SendEmail = sendEmail;
            this.ReqComment = reqComment;
            this.Message = message;
            this.MessageRtf = messageRtf;
            this.RTFReference = rTFReference;
            this.RuleGuid = ruleGuid;
            this.CommandOverride = commandOverride;
        }

        #endregion Constructors

        private string ruleName;

        [JsonProperty(PropertyName = "RuleName")]
        public string RuleName
        {
            get
            {
                return ruleName;
            }

            set
            {
                // string.Equals here is ordinal and case-sensitive, so changing "Rule" to "rule"
                // counts as a change and notifies.
                if (string.Equals(this.ruleName, value))
                {
                    return;
                }

                ruleName = value;
                this.RefreshProperty(() => this.RuleName);
            }
        }

        private int? orderNumber;

        [JsonProperty(PropertyName = "OrderNumber")]
        public int? OrderNumber
        {
            get
            {
                return orderNumber;
            }

            set
            {
                if (object.Equals(this.orderNumber, value))
                {
                    return;
                }

                orderNumber = value;
                // OrderNumberValue is raised before OrderNumber, so listeners of either property
                // see the new value.
                this.RefreshProperty(() => this.OrderNumberValue);
                this.RefreshProperty(() => this.OrderNumber);
            }
        }

        private NestedConditionHolder nestedConditionHolder;

        [JsonProperty(PropertyName = "NestedConditionHolder")]
        public NestedConditionHolder NestedConditionHolder
        {
            get
            {
                return nestedConditionHolder;
            }

            set
            {
                // The comparison uses the holder type's Equals, so assigning an equal object
                // raises nothing.
                if (object.Equals(this.nestedConditionHolder, value))
                {
                    return;
                }

                nestedConditionHolder = value;
                this.RefreshProperty(() => this.NestedConditionHolder);
            }
        }

        private int? protectionMode;

        [JsonProperty(PropertyName = "ProtectionMode")]
        public int? ProtectionMode
        {
            get
            {
                return protectionMode;
            }

            set
            {
                if (object.Equals(this.protectionMode, value))
                {
                    return;
                }

                // Raises the enum and both captions before the raw value, because all three are
                // computed from protectionMode.
                protectionMode = value;
                this.RefreshProperty(() => this.ProtectionModeEnum);
                this.RefreshProperty(() => this.ProtectionModeCaptionLocale);
                this.RefreshProperty(() => this.ModeCaptionWithSnoozeLocale);
                this.RefreshProperty(() => this.ProtectionMode);
            }
        }

        private bool? sendEmail;

        [JsonProperty(PropertyName = "SendEmail")]
        public bool? SendEmail
        {
            get
            {
                return sendEmail;
            }

            set
            {
                if (object.Equals(this.sendEmail, value))
                {
                    return;
                }

                sendEmail = value;
                this.RefreshProperty(() => this.SendEmail);
            }
        }

        private bool? reqComment;

        [JsonProperty(PropertyName = "ReqComment")]
        public bool? ReqComment
        {
            get
            {
                return reqComment;
            }

            set
            {
                if (object.Equals(this.reqComment, value))
                {
                    return;
                }

                reqComment = value;
                this.RefreshProperty(() => this.ReqComment);
            }
        }

        private string message;

        [JsonProperty(PropertyName = "Message")]
        public string Message
        {
            get
            {
                return message;
            }

            set
            {
                if (string.Equals(this.message, value))
                {
                    return;
                }

                message = value;
                this.RefreshProperty(() => this.Message);
            }
        }

        private string messageRtf;

        [JsonProperty(PropertyName = "MessageRtf")]
        public string MessageRtf
        {
            get
            {
                return messageRtf;
            }

            set
            {
                if (string.Equals(this.messageRtf, value))
                {
                    return;
                }

                messageRtf = value;
                this.RefreshProperty(() => this.MessageRtf);
            }
        }

        private RTFReference rTFReference;

        [JsonProperty(PropertyName = "RTFReference")]
        public RTFReference RTFReference
        {
            get
            {
                return rTFReference;
            }

            set
            {
                // The comparison uses the type's Equals, so an equal reference object triggers no
                // notification.
                if (object.Equals(this.rTFReference, value))
                {
                    return;
                }

                rTFReference = value;
                this.RefreshProperty(() => this.RTFReference);
            }
        }

        private string ruleGuid;

        [JsonProperty(PropertyName = "RuleGuid")]
        public string RuleGuid
        {
            get
            {
                return ruleGuid;
            }

            set
            {
                // The identifier is compared ordinally, so values that differ only in case are
                // treated as different.
                if (string.Equals(this.ruleGuid, value))
                {
                    return;
                }

                ruleGuid = value;
                this.RefreshProperty(() => this.RuleGuid);
            }
        }

        private CommandOverride commandOverride;

        [JsonProperty(PropertyName = "CommandOverride")]
        public CommandOverride CommandOverride
        {
            get
            {
                return commandOverride;
            }

            set
            {
                if (object.Equals(this.commandOverride, value))
                {
                    return;
                }

                // The snooze caption reads CommandOverride, so it is raised together with the
                // property.
                commandOverride = value;
                this.RefreshProperty(() => this.ModeCaptionWithSnoozeLocale);
                this.RefreshProperty(() => this.CommandOverride);
            }
        }
    }
}
