/*
 * Holds a list of copy-protection rules and exposes it through IRuleListContainer, so generic
 * rule-list code can create, add and remove rules and read them in order through Rules. Each
 * CopyProtectionRule pairs a nested condition tree with a protection mode, messaging options and a
 * command override. DoesPass evaluates the condition tree for a given context.
 * GetPostableCommandSettings flattens the rule into a PostableCommandSettings for the copy command
 * intervention. Setters raise notifications only on real change and also notify the derived
 * caption properties that depend on them. Each AquiredValue copies another instance's values into
 * this one and then refreshes all properties.
 */
using Newtonsoft.Json;
using Soap.CustomEqualityComparison.Attributes;
using Soap.License;
using Soap.Mapping;
using Soap.MVVM;
using Soap.NestedCondition;
using Soap.NestedCondition.Dialogs;
using Soap.NestedCondition.Evaluation;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Soap.Models
{
    [Serializable]
    public class CopyProtectionSettings : NotifyPropertyBase, IRuleListContainer
    {
        #region Rules

        /// <summary>
        /// The setter compares with object.Equals, which for a List&lt;T&gt; means reference
        /// equality. Assigning a different list with identical contents still notifies.
        /// </summary>
        private IList<CopyProtectionRule> _ruleList;
        [JsonProperty(PropertyName = nameof(RuleList))]
        public IList<CopyProtectionRule> RuleList
        {
            get => _ruleList;
            set
            {
                if (Equals(_ruleList, value)) { return; }
                _ruleList = value;

                // Rules is computed from RuleList, so it must be notified as well, or views bound
                // to Rules would keep the old list.
                OnPropertyChanged(nameof(Rules));
                OnPropertyChanged(nameof(RuleList));
            }
        }

        public List<IOrderableRule> Rules
        {
            // Builds a new list on every read and returns null when RuleList is null. OfType drops
            // null entries, and changes to the returned list do not reach RuleList.
            get { return RuleList?.OfType<IOrderableRule>().ToList(); }
        }
        #endregion

        /// <summary>
        /// Unlike the parameterless constructor, this starts with an empty list, so AddRuleToList
        /// never needs to create one.
        /// </summary>
        public static CopyProtectionSettings Create()
        {
            var settings = new CopyProtectionSettings
            {
                RuleList = new List<CopyProtectionRule>()
            };
            return settings;
        }

        #region IRuleListContainer interface
        [ComparerIgnore]
        public IOrderableRule CreateRule()
        {
            // Only creates the rule; it is not added to RuleList until AddRuleToList is called.
            return CopyProtectionRule.CreateWithDefaultSettings();
        }

        public void AddRuleToList(IOrderableRule orderableRule)
        {
            // Creating the list lazily goes through the setter, so Rules and RuleList are notified
            // once here.
            if (RuleList == null)
            {
                RuleList = new List<CopyProtectionRule>();
            }

            // Adding in place raises no change notification. An argument that is not a
            // CopyProtectionRule casts to null, and that null is what gets added.
            RuleList?.Add(orderableRule as CopyProtectionRule);
        }

        public void DeleteRuleFromList(IOrderableRule orderableRule)
        {
            if (RuleList != null)
            {
                // Removes the first entry the list treats as equal; a rule that is not found
                // leaves the list unchanged.
                RuleList?.Remove(orderableRule as CopyProtectionRule);
            }
        }

        public void AquiredValue(CopyProtectionSettings rule)
        {
            if (rule != null)
            {
                // Shares the other instance's list reference rather than copying its items, so
                // later Add or Remove calls on either instance affect both.
                this.RuleList = rule.RuleList;
                this.RefreshAllProperties();
            }
        }
        #endregion

        public CopyProtectionSettings() { }

        /// <summary>
        /// A null argument leaves RuleList null, the same as the parameterless constructor.
        /// </summary>
        public CopyProtectionSettings(IList<CopyProtectionRule> ruleList = null)
        {
            this.RuleList = ruleList;
        }
    }

    [Serializable]
    public class CopyProtectionRule : NotifyPropertyBase, IOrderableRule
    {
        #region Properties

        /// <summary>
        /// Gives ordering code a non-null number: a missing OrderNumber sorts as 0.
        /// </summary>
        public int OrderNumberValue => OrderNumber ?? 0;

        public bool DoesPass(ConditionEvaluationContext conditionEvaluationContext, FeatureConditionSet featureSet)
        {
            if (this.NestedConditionHolder == null)
            {
                // A rule without a condition tree never matches.
                return false;
            }
            return this.NestedConditionHolder.Evaluate(conditionEvaluationContext, featureSet);
        }


        [JsonIgnore]
        public InterventionModeType ProtectionModeEnum => (InterventionModeType)this.ProtectionMode.GetValueOrDefault();


        [JsonIgnore]
        public string ProtectionModeCaptionLocale
        {
            get
            {
                switch (ProtectionModeEnum)
                {
                    case InterventionModeType.Monitor:
                        return Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Monitor;
                    case InterventionModeType.Guide:
                        return Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Guide;
                    case InterventionModeType.Prevent:
                        return Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Prevent;
                    default:
                        // For an integer that matches no enum member, ToString yields the number
                        // as text; for example, 7 gives "7".
                        return ProtectionModeEnum.ToString();
                }
            }
        }

        [JsonIgnore]
        public string ModeCaptionWithSnoozeLocale
        {
            get
            {
                // The snooze part is appended only when an override exists and the mode is not
                // explicitly Monitor. With ProtectionMode null, the Monitor check is skipped, so
                // an override still appends even if the enum reads as Monitor. For example,
                // Prevent with an override gives "<Prevent caption>: <snooze caption>".
                if (this.CommandOverride == null || (this.ProtectionMode.HasValue && ProtectionModeEnum == InterventionModeType.Monitor) ) { return ProtectionModeCaptionLocale; }
                return $"{ProtectionModeCaptionLocale}: {this.CommandOverride.SnoozeSettingCaption}";
            }
        }

        private bool? _manualRegistrationOnly;
        /// <summary>
        /// This property has no explicit JSON name, and neither AquiredValue, the optional-argument
        /// constructor nor GetPostableCommandSettings carries it over.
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
        #endregion

        #region Creators
        public static CopyProtectionRule Create()
        {
            // All other properties stay null; the condition tree starts empty with AND as its
            // logical operator.
            return new CopyProtectionRule()
            {
                NestedConditionHolder = new NestedConditionHolder(MelreNix.Model.NestedCondition.Comparison.LogicalOperatorType.AND)
            };
        }

        public static CopyProtectionRule CreateWithDefaultSettings()
        {
            SessionLightCache.Instance.GetDefaultOrFirstMappingConfig();
            SessionLightCache.Instance.GetDefaultOrFirstProjectConfig();

            var admins = new List<Soap.CompanySettings.AdminInfo>();
            var licenseInfo = SoapApplication.LicenseInfo;


            if (licenseInfo?.HasAdminPriviledges == true)
            {
                if (licenseInfo?.AutoAddAsAdminToProjects == true)
                {
                    var licAdmin = SoapApplication.LicenseInfo?.BackendlessAdminsInfoList?.FirstOrDefault(x => string.Equals(x.Email, licenseInfo.UserEmail));
                    admins.AddSafeUnique(Soap.CompanySettings.AdminInfo.Create(licAdmin, DateTime.Now));
                }
            }

            return Create();

        }

        #endregion

        /// <summary>
        /// Each assignment goes through its setter, so derived captions are notified.
        /// NestedConditionHolder, RTFReference and CommandOverride are shared by reference with the
        /// source rule, not cloned.
        /// </summary>
        public void AquiredValue(CopyProtectionRule rule)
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
        /// Missing values are filled for the consumer: Message and MessageRtf become empty strings,
        /// and ReqComment and SendEmail become false. RuleName is appended to the intervention
        /// message text; a null name adds nothing.
        /// </summary>
        public PostableCommandSettings GetPostableCommandSettings(string commandCode)
        {
            return new PostableCommandSettings()
            {
                CommandCode = commandCode,
                CommandInterventionMessage = Soap.Properties.Resources.CommandInterventionMessage_Copy_or_Array_Elements_Protection + this.RuleName,

                CommandName = Soap.Properties.Resources.GuardianInterventionViewModel_Copy_CommandName,
                Message = this.Message ?? string.Empty,
                MessageRtf = this.MessageRtf ?? string.Empty,
                RTFReference = this.RTFReference,
                ModeType = this.ProtectionModeEnum,
                Mode = this.ProtectionMode,

                ReqComment = this.ReqComment ?? false,
                SendEmail = this.SendEmail ?? false,

                RuleName = this.RuleName,

                CommandOverride = this.CommandOverride,
                SettingsType = Soap.Mapping.UserInteractionSettingsType.CopyInPlace,

                RuleGuid = RuleGuid
            };
        }

        #region Variables
        public CopyProtectionRule() { }

        /// <summary>
        /// Every argument is optional and assigned through its setter, so only non-null values
        /// raise notifications on a fresh instance.
        /// </summary>
        public CopyProtectionRule(
                string ruleName =null,
            int? orderNumber = null,
                NestedConditionHolder nestedConditionHolder=null,

                int? protectionMode = null,

                bool? sendEmail = null,
                bool? reqComment = null,

                string message = null,
                string messageRtf = null,
                RTFReference rTFReference = null, 

                string ruleGuid = null,

                CommandOverride commandOverride = null)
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

        private string _ruleName;
        [JsonProperty(PropertyName = nameof(RuleName))]
        public string RuleName
        {
            get => _ruleName;
            set
            {
                // string.Equals is ordinal and handles nulls, so null to null is skipped but null
                // to empty string notifies.
                if (string.Equals(_ruleName, value)) return;
                _ruleName = value;
                OnPropertyChanged(nameof(RuleName));
            }
        }

        private int? _orderNumber;
        [JsonProperty(PropertyName = nameof(OrderNumber))]
        public int? OrderNumber
        {
            get => _orderNumber;
            set
            {
                if (_orderNumber == value) return;
                _orderNumber = value;
                // OrderNumberValue is computed from OrderNumber, so it is notified alongside it.
                OnPropertyChanged(nameof(OrderNumberValue));
                OnPropertyChanged(nameof(OrderNumber));
            }
        }

        private NestedConditionHolder _nestedConditionHolder;
        [JsonProperty(PropertyName = nameof(NestedConditionHolder))]
        public NestedConditionHolder NestedConditionHolder
        {
            get => _nestedConditionHolder;
            set
            {
                if (Equals(_nestedConditionHolder, value))
                {
                    return;
                }
                _nestedConditionHolder = value;
                OnPropertyChanged(nameof(NestedConditionHolder));
            }
        }

        private int? _protectionMode;
        [JsonProperty(PropertyName = nameof(ProtectionMode))]
        public int? ProtectionMode
        {
            get => _protectionMode;
            set
            {
                if (_protectionMode == value) { return; }

                _protectionMode = value;
                // The enum view and both captions are computed from this value, so each is
                // notified before the property itself.
                OnPropertyChanged(nameof(ProtectionModeEnum));
                OnPropertyChanged(nameof(ProtectionModeCaptionLocale));
                OnPropertyChanged(nameof(ModeCaptionWithSnoozeLocale));
                OnPropertyChanged(nameof(ProtectionMode));
            }
        }

        private bool? _sendEmail;
        [JsonProperty(PropertyName = nameof(SendEmail))]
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
        [JsonProperty(PropertyName = nameof(ReqComment))]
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

        private string _message;
        [JsonProperty(PropertyName = nameof(Message))]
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
        [JsonProperty(PropertyName = nameof(MessageRtf))]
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
        [JsonProperty(PropertyName = nameof(RTFReference))]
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
        [JsonProperty(PropertyName = nameof(RuleGuid))]
        public string RuleGuid
        {
            get => _ruleGuid;
            set
            {
                if (string.Equals(_ruleGuid, value)) return;
                _ruleGuid = value;
                OnPropertyChanged(nameof(RuleGuid));
            }
        }

        private CommandOverride _commandOverride;
        [JsonProperty(PropertyName = nameof(CommandOverride))]
        public CommandOverride CommandOverride
        {
            get => _commandOverride;
            set
            {
                if (Equals(_commandOverride, value)) return;
                _commandOverride = value;
                // The snooze caption depends on the override, so it is notified whenever the
                // override changes.
                OnPropertyChanged(nameof(ModeCaptionWithSnoozeLocale));
                OnPropertyChanged(nameof(CommandOverride));
            }
        }

        #endregion
    }
}
