/*
 * A serializable rule with change notification that pairs a nested condition with a protection
 * mode stored as a nullable int, plus message, email, comment and command-override options.
 * DoesPass evaluates the rule's condition holder. GetPostableCommandSettings turns the rule into a
 * PostableCommandSettings for command handling. The stored mode is read two ways:
 * ProtectionModeEnum gives null for a missing or None mode, while the IOrderableRule view reads
 * the same cases as Monitor. Every setter returns early on an equal value; otherwise it raises
 * change notifications for itself and for any computed property that depends on it, so bound
 * captions stay current.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using MelreNix.Model.NestedCondition.Comparison;
using Newtonsoft.Json;
using Soap.CustomEqualityComparison.Attributes;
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
    [Serializable()]
    public class FamilyLibraryProtectionRule
        :NotifyPropertyBase, IOrderableRule
    {
        #region Get-Set

        /// <summary>
        /// A missing OrderNumber reads as 0, so a rule with no number orders the same as one
        /// numbered 0. The OrderNumber setter raises the change notification for this property.
        /// </summary>
        public int OrderNumberValue
        {
            get { return OrderNumber ?? 0; }
        }

        /// <summary>
        /// A rule with no condition holder never passes. Otherwise the result is whatever the
        /// holder's Evaluate returns for the given context and feature set.
        /// </summary>
        public bool DoesPass(ConditionEvaluationContext conditionEvaluationContext, FeatureConditionSet featureSet)
        {
            if (NestedConditionHolder == null) return false;
            return NestedConditionHolder.Evaluate(conditionEvaluationContext, featureSet);
        }
        /// <summary>
        /// Only the raw int ProtectionMode is serialized; this typed view is computed from it. Null
        /// stands for both "unset" and None. Any other int is cast without a range check, so
        /// (int)InterventionModeType.Prevent reads back as Prevent.
        /// </summary>
        [JsonIgnore]
        public InterventionModeType? ProtectionModeEnum
        {
            get
            {
                if (!ProtectionMode.HasValue || ProtectionMode == (int) InterventionModeType.None) return null;
                return (InterventionModeType) ProtectionMode.Value;
            }
        }

        /// <summary>
        /// A null mode shows the localized "None" text. Monitor, Guide and Prevent map to their
        /// localized captions. Any other cast value falls through the switch to the enum's
        /// ToString().
        /// </summary>
        [JsonIgnore]
        public string ProtectionModeCaptionLocale
        {
            get
            {
                if (!ProtectionModeEnum.HasValue) return Resources.InterventionMode_None;
                if (ProtectionModeEnum != null)
                    switch (ProtectionModeEnum.Value)
                    {
                        case InterventionModeType.Monitor:
                            return Resources.UserInteractionSettings_RevitCommand_ModeType_Monitor;
                        case InterventionModeType.Guide:
                            return Resources.UserInteractionSettings_RevitCommand_ModeType_Guide;
                        case InterventionModeType.Prevent:
                            return Resources.UserInteractionSettings_RevitCommand_ModeType_Prevent;
                    }
                return ProtectionModeEnum.ToString();
            }
        }

        /// <summary>
        /// The snooze caption is appended only when a CommandOverride exists and the mode is not
        /// Monitor. For example, Guide with an override gives "&lt;Guide caption&gt;: &lt;snooze
        /// caption&gt;". An unset mode with an override gives the None caption followed by the
        /// snooze caption.
        /// </summary>
        [JsonIgnore]
        public string ModeCaptionWithSnoozeLocale
        {
            get
            {
                if (CommandOverride == null || (ProtectionMode.HasValue && ProtectionModeEnum == InterventionModeType.Monitor))
                    return ProtectionModeCaptionLocale;
                return ProtectionModeCaptionLocale + ": " + CommandOverride.SnoozeSettingCaption ;
            }
        }
        /// <summary>
        /// Unlike the other stored fields, this one has no JsonProperty attribute, and neither
        /// AquiredValue nor the parameterized constructor sets it.
        /// </summary>
        private bool? _manualRegistrationOnly;

        public bool? ManualRegistrationOnly
        {
            get { return _manualRegistrationOnly;}
            set { 
                if (Equals(_manualRegistrationOnly, value)) return;
                _manualRegistrationOnly = value;
                OnPropertyChanged(nameof(ManualRegistrationOnly));

            }
        }

        /// <summary>The mode as the ordering sees it: a missing or None mode reads as Monitor.</summary>
        [JsonIgnore]
        public InterventionModeType ExplicitProtectionModeEnum => ((IOrderableRule)this).ProtectionModeEnum;

        /// <summary>
        /// An explicit interface implementation, so it is reachable only through IOrderableRule or
        /// ExplicitProtectionModeEnum. Unlike the public nullable ProtectionModeEnum, it always
        /// yields a mode.
        /// </summary>
        InterventionModeType IOrderableRule.ProtectionModeEnum
        {
            get
            {
                if (!ProtectionMode.HasValue || ProtectionMode == (int) InterventionModeType.None) return InterventionModeType.Monitor;
                return (InterventionModeType) ProtectionMode.Value;
            }
        }

        /// <summary>
        /// Gives a rule whose condition holder is an empty AND group, with every other field left
        /// null. DoesPass then depends on how an empty AND group evaluates.
        /// </summary>
        public static FamilyLibraryProtectionRule Create() {
            return new FamilyLibraryProtectionRule() {
                NestedConditionHolder = new NestedConditionHolder(LogicalOperatorType.AND)
            };
        }

        /// <summary>
        /// The returned rule comes from Create(), so it has the same empty AND condition holder and
        /// null fields.
        /// </summary>
        public static FamilyLibraryProtectionRule CreateWithDefaultSettings() {
            var s = SessionLightCache.Instance.GetDefaultOrFirstMappingConfig();
            var p = SessionLightCache.Instance.GetDefaultOrFirstProjectConfig();
            var list = new List<CompanySettings.AdminInfo>();
            var licInfo = SoapApplication.LicenseInfo;
            // An admin entry is built only when the license grants admin privileges and also
            // requests auto-adding as admin.
            if (licInfo?.HasAdminPriviledges == true) {
                if (licInfo?.AutoAddAsAdminToProjects == true) {
                    // The email match is an exact, case-sensitive string comparison. When no admin
                    // matches, FirstOrDefault yields null, and that null is what gets passed on to
                    // AdminInfo.Create.
                    var matchingEmailUser = SoapApplication.LicenseInfo?.BackendlessAdminsInfoList?.FirstOrDefault(x => string.Equals(x.Email, licInfo.UserEmail));
                    list.AddSafeUnique(CompanySettings.AdminInfo.Create(matchingEmailUser, DateTime.Now));
                }
            }
            return Create();
        }

        /// <summary>
        /// A null source is ignored. Each assignment goes through its setter and raises
        /// notifications only where the value differs. RefreshAllProperties then re-notifies
        /// everything. ManualRegistrationOnly is not copied.
        /// </summary>
        public void AquiredValue(FamilyLibraryProtectionRule rule) {
            if (rule == null) return;
            OrderNumber = rule.OrderNumber;
            RuleName = rule.RuleName;
            NestedConditionHolder = rule.NestedConditionHolder;
            ProtectionMode = rule.ProtectionMode;
            SendEmail = rule.SendEmail;
            ReqComment = rule.ReqComment;
            Message = rule.Message;
            MessageRtf = rule.MessageRtf;
            RTFReference = rule.RTFReference;
            LocationInteractionMode = rule.LocationInteractionMode;
            CommandOverride = rule.CommandOverride;
            RuleGuid = rule.RuleGuid;
            RefreshAllProperties();
        }
        /// <summary>
        /// Null Message and MessageRtf become empty strings, and null ReqComment and SendEmail
        /// become false. The intervention message is the localized prefix followed directly by
        /// RuleName.
        /// </summary>
        public PostableCommandSettings GetPostableCommandSettings(string commandCode)
        {
            var res = new PostableCommandSettings();
            
            res = new PostableCommandSettings() {
                    CommandCode = commandCode,
                    CommandInterventionMessage = Resources.CommandInterventionMessage_Load_Families_Protection + RuleName,
                    CommandName = "Command: Load Families Protection",
                    Message = Message??string.Empty,
                    MessageRtf = MessageRtf ?? string.Empty,
                    RTFReference = RTFReference,
                    ReqComment = ReqComment??false,
                    SendEmail = SendEmail??false,
                    RuleName = RuleName,
                    CommandOverride = CommandOverride,
                    SettingsType = UserInteractionSettingsType.FamilyLibrary,
                    RuleGuid = RuleGuid,
                };        
            
            // This test matches the null case of ProtectionModeEnum, so the .Value read inside the
            // branch always has a value. For example, ProtectionMode = (int)Guide sets ModeType to
            // Guide and Mode to the same int. A missing or None mode sets Mode to null and leaves
            // ModeType at whatever PostableCommandSettings starts with.
            if(ProtectionMode.HasValue && ProtectionMode!=(int)InterventionModeType.None){
                res.ModeType = ProtectionModeEnum.Value;
                res.Mode = ProtectionMode;    
            } else {
                res.Mode = null;    
            }
            return res;
        }
        #endregion


        public FamilyLibraryProtectionRule()
        {
        }

        /// <summary>
        /// Every parameter is optional, yet a bare "new FamilyLibraryProtectionRule()" binds to the
        /// parameterless constructor, because C# prefers the overload with no omitted arguments.
        /// Values go through the setters, so each non-null argument raises its notifications.
        /// </summary>
        public FamilyLibraryProtectionRule(string ruleName = null, int? orderNumber = null, NestedConditionHolder nestedConditionHolder = null, int? protectionMode = null, bool? sendEmail = null, bool? reqComment = null, string message = null, string messageRtf = null, RTFReference rTFReference = null, string ruleGuid = null, int? locationInteractionMode = null, CommandOverride commandOverride = null)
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
			LocationInteractionMode = locationInteractionMode;
			CommandOverride = commandOverride;
		}
		private string _ruleName;
		[JsonProperty(PropertyName = "RuleName")]
		public string RuleName
		{
			get { return _ruleName; }
			// String properties use ordinal comparison, so a change that only differs in case
			// still counts as a change and notifies.
			set { if (String.Equals(_ruleName, value, StringComparison.Ordinal)) return; _ruleName = value; OnPropertyChanged(nameof(RuleName)); }
		}
		private int? _orderNumber;
		[JsonProperty(PropertyName = "OrderNumber")]
		public int? OrderNumber
		{
			get { return _orderNumber; }
			// OrderNumberValue is derived from this field, so it is notified first.
			set { if (Equals(_orderNumber, value)) return; _orderNumber = value; OnPropertyChanged(nameof(OrderNumberValue)); OnPropertyChanged(nameof(OrderNumber)); }
		}
		private NestedConditionHolder _nestedConditionHolder;
		[JsonProperty(PropertyName = "NestedConditionHolder")]
		public NestedConditionHolder NestedConditionHolder
		{
			get { return _nestedConditionHolder; }
			// Equality here uses object.Equals. Assigning the same holder again raises nothing,
			// and changes made inside the holder do not pass through this setter.
			set { if (Equals(_nestedConditionHolder, value)) return; _nestedConditionHolder = value; OnPropertyChanged(nameof(NestedConditionHolder)); }
		}
		private int? _protectionMode;
		[JsonProperty(PropertyName = "ProtectionMode")]
		public int? ProtectionMode
		{
			get { return _protectionMode; }
			// Four computed properties read this int, and each is notified before ProtectionMode
			// itself so that bindings re-read the captions and both enum views.
			set { if (Equals(_protectionMode, value)) return; _protectionMode = value; OnPropertyChanged(nameof(ProtectionModeEnum)); OnPropertyChanged(nameof(ProtectionModeCaptionLocale)); OnPropertyChanged(nameof(ModeCaptionWithSnoozeLocale)); OnPropertyChanged(nameof(ExplicitProtectionModeEnum)); OnPropertyChanged(nameof(ProtectionMode)); }
		}
		private bool? _sendEmail;
		[JsonProperty(PropertyName = "SendEmail")]
		public bool? SendEmail
		{
			get { return _sendEmail; }
			set { if (Equals(_sendEmail, value)) return; _sendEmail = value; OnPropertyChanged(nameof(SendEmail)); }
		}
		private bool? _reqComment;
		[JsonProperty(PropertyName = "ReqComment")]
		public bool? ReqComment
		{
			get { return _reqComment; }
			set { if (Equals(_reqComment, value)) return; _reqComment = value; OnPropertyChanged(nameof(ReqComment)); }
		}
		private string _message;
		[JsonProperty(PropertyName = "Message")]
		public string Message
		{
			get { return _message; }
			set { if (String.Equals(_message, value, StringComparison.Ordinal)) return; _message = value; OnPropertyChanged(nameof(Message)); }
		}
		private string _messageRtf;
		[JsonProperty(PropertyName = "MessageRtf")]
		public string MessageRtf
		{
			get { return _messageRtf; }
			set { if (String.Equals(_messageRtf, value, StringComparison.Ordinal)) return; _messageRtf = value; OnPropertyChanged(nameof(MessageRtf)); }
		}
		private RTFReference _rtfReference;
		[JsonProperty(PropertyName = "RTFReference")]
		public RTFReference RTFReference
		{
			get { return _rtfReference; }
			set { if (Equals(_rtfReference, value)) return; _rtfReference = value; OnPropertyChanged(nameof(RTFReference)); }
		}
		private string _ruleGuid;
		[JsonProperty(PropertyName = "RuleGuid")]
		public string RuleGuid
		{
			get { return _ruleGuid; }
			set { if (String.Equals(_ruleGuid, value, StringComparison.Ordinal)) return; _ruleGuid = value; OnPropertyChanged(nameof(RuleGuid)); }
		}
		private int? _locationInteractionMode;
		[JsonProperty(PropertyName = "LocationInteractionMode")]
		public int? LocationInteractionMode
		{
			get { return _locationInteractionMode; }
			set { if (Equals(_locationInteractionMode, value)) return; _locationInteractionMode = value; OnPropertyChanged(nameof(LocationInteractionMode)); }
		}
		private CommandOverride _commandOverride;
		[JsonProperty(PropertyName = "CommandOverride")]
		public CommandOverride CommandOverride
		{
			get { return _commandOverride; }
			// The snooze caption depends on whether an override exists, so that caption is
			// notified along with the property.
			set { if (Equals(_commandOverride, value)) return; _commandOverride = value; OnPropertyChanged(nameof(ModeCaptionWithSnoozeLocale)); OnPropertyChanged(nameof(CommandOverride)); }
		}
	}
}
