/*
 * Serializable, change-notifying settings for library-location checks: interaction modes for
 * approved and non-approved locations, a protection mode for non-approved ones, message and email
 * options, and a list of path rulesets. EvaluateRulesets treats an input as matching when any
 * ruleset accepts it. Properties derived from NonApprovedProtectionMode are re-notified whenever
 * that int changes. AreEqual hands comparison to a custom equality comparer. The companion
 * metadata class puts a ComparerIgnore attribute, keyed on RTFReference, onto MessageRtf.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Soap.CustomEqualityComparison.Attributes;
using Soap.Mapping;
using Soap.MVVM;

namespace Soap.Models
{
    [Serializable()]
    [MetadataType(typeof(FamilyLibrarySettingsMetadata))]
    public class FamilyLibrarySettings
        :NotifyPropertyBase
    {
        #region INIT
        /// <summary>
        /// Reads NonApprovedProtectionMode.Value directly, so it requires that property to be set;
        /// on null, Nullable&lt;T&gt;.Value throws InvalidOperationException. None is not
        /// special-cased and casts through as is.
        /// </summary>
        [JsonIgnore]
        public InterventionModeType NonApprovedProtectionModeEnum
        {
            get
            {
                return (InterventionModeType)NonApprovedProtectionMode.Value;
            }
        }

        /// <summary>
        /// Prevent selects ShowPopupsWhenPrevent, and every other mode, None included, selects
        /// ShowPopupsWhenPreventOrGuide. It shares the non-null precondition of
        /// NonApprovedProtectionModeEnum.
        /// </summary>
        public int NonApprovedInterventionLevel
        {
            get
            {
                if (NonApprovedProtectionModeEnum == InterventionModeType.Prevent)
                {
                    return (int)CommandSnoozeTarget.ShowPopupsWhenPrevent;
                }

                return (int)CommandSnoozeTarget.ShowPopupsWhenPreventOrGuide;
            }
        }
        #endregion
        #region GettersSetters

        /// <summary>
        /// Builds a new collection on each read from a snapshot of PathRuleset, or an empty one
        /// when PathRuleset is null. Adding to or removing from the returned collection leaves
        /// PathRuleset unchanged.
        /// </summary>
        public ObservableCollection<ValueRuleset> ObservablePathRuleset
        {
            get
            {
                return new ObservableCollection<ValueRuleset>(PathRuleset?.ToList() ?? new List<ValueRuleset>());
            }
        }

        /// <summary>
        /// Stops at the first ruleset that accepts the input. A null or empty PathRuleset gives
        /// false.
        /// </summary>
        public bool EvaluateRulesets(string inputValue)
        {
            return PathRuleset?.Any(x => x.EvaluateRuleset(inputValue)) ?? false;
        }

        /// <summary>
        /// The lifted int? comparison is false when the mode is null, so an unset mode counts as
        /// "not Monitor" and this returns true.
        /// </summary>
        public bool IsNotMonitorMode => !(NonApprovedProtectionMode == (int)InterventionModeType.Monitor);
        
        #endregion

        #region Services
        /// <summary>
        /// A null argument gives false. Otherwise a new comparer is created and initialized on each
        /// call before comparing the two instances.
        /// </summary>
        public bool AreEqual(FamilyLibrarySettings other)
        {
            if (other != null)
            {
                var comparer = new Soap.DuplicateInterceptor.CustomEqualityComparer();
                comparer.Init();
                return comparer.Equals(this, other);
            }
            return false;
        }


        /// <summary>
        /// There is no null check, so a null argument throws on the first read. PathRuleset takes
        /// the source's list reference rather than its items. Each setter notifies on its own
        /// change, including the dependents of NonApprovedProtectionMode.
        /// </summary>
        internal void AcquireValues(FamilyLibrarySettings clonedSettings)
        {
            ApprovedLocationInteractionMode = clonedSettings.ApprovedLocationInteractionMode;
            Message = clonedSettings.Message;
            MessageRtf = clonedSettings.MessageRtf;
            RTFReference = clonedSettings.RTFReference;
            NonApprovedLocationInteractionMode = clonedSettings.NonApprovedLocationInteractionMode;
            NonApprovedProtectionMode = clonedSettings.NonApprovedProtectionMode;
            PathRuleset = clonedSettings.PathRuleset;
            ReqComment = clonedSettings.ReqComment;
            SendEmail = clonedSettings.SendEmail;
        }
        #endregion

        #region SYS



        public FamilyLibrarySettings()
        {
        }

        /// <summary>
        /// Values go through the setters, so each non-null argument raises its own change
        /// notifications.
        /// </summary>
        public FamilyLibrarySettings(int? approvedLocationInteractionMode = null, int? nonApprovedLocationInteractionMode = null, int? nonApprovedProtectionMode = null, bool? sendEmail = null, bool? reqComment = null, string message = null, string messageRtf = null, RTFReference rTFReference = null, IList<ValueRuleset> pathRuleset = null)
		{
			ApprovedLocationInteractionMode = approvedLocationInteractionMode;
			NonApprovedLocationInteractionMode = nonApprovedLocationInteractionMode;
			NonApprovedProtectionMode = nonApprovedProtectionMode;
			SendEmail = sendEmail;
			ReqComment = reqComment;
			Message = message;
			MessageRtf = messageRtf;
			RTFReference = rTFReference;
			PathRuleset = pathRuleset;
		}
		private int? _approvedLocationInteractionMode;
		[JsonProperty(PropertyName = "ApprovedLocationInteractionMode")]
		public int? ApprovedLocationInteractionMode
		{
			get { return _approvedLocationInteractionMode; }
			set { if (Equals(_approvedLocationInteractionMode, value)) return; _approvedLocationInteractionMode = value; OnPropertyChanged(nameof(ApprovedLocationInteractionMode)); }
		}
		private int? _nonApprovedLocationInteractionMode;
		[JsonProperty(PropertyName = "NonApprovedLocationInteractionMode")]
		public int? NonApprovedLocationInteractionMode
		{
			get { return _nonApprovedLocationInteractionMode; }
			set { if (Equals(_nonApprovedLocationInteractionMode, value)) return; _nonApprovedLocationInteractionMode = value; OnPropertyChanged(nameof(NonApprovedLocationInteractionMode)); }
		}
		private int? _nonApprovedProtectionMode;
		[JsonProperty(PropertyName = "NonApprovedProtectionMode")]
		public int? NonApprovedProtectionMode
		{
			get { return _nonApprovedProtectionMode; }
			// Three computed properties read this int and are notified first. Both enum-based ones
			// throw when it is null, so a handler that reads them after a null assignment will hit
			// that exception.
			set { if (Equals(_nonApprovedProtectionMode, value)) return; _nonApprovedProtectionMode = value; OnPropertyChanged(nameof(NonApprovedProtectionModeEnum)); OnPropertyChanged(nameof(NonApprovedInterventionLevel)); OnPropertyChanged(nameof(IsNotMonitorMode)); OnPropertyChanged(nameof(NonApprovedProtectionMode)); }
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
		private IList<ValueRuleset> _pathRuleset;
		[JsonProperty(PropertyName = "PathRuleset")]
		public IList<ValueRuleset> PathRuleset
		{
			get { return _pathRuleset; }
			// Only replacing the list notifies, both itself and ObservablePathRuleset. Items added
			// to or removed from the existing list raise nothing here.
			set { if (Equals(_pathRuleset, value)) return; _pathRuleset = value; OnPropertyChanged(nameof(ObservablePathRuleset)); OnPropertyChanged(nameof(PathRuleset)); }
		}
        #endregion
	}

    /// <summary>
    /// Attached through MetadataType, this class only carries attributes for FamilyLibrarySettings'
    /// properties and holds no data that is used at run time.
    /// </summary>
    public class FamilyLibrarySettingsMetadata
    {
        [ComparerIgnore(IfPropertyIsNotNull = "RTFReference")]
        public string MessageRtf { get; set; }
    }
}
