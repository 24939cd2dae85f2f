/*
 * Keeps user-interaction and protection settings as a JSON-mapped model that reports property
 * changes, and builds its default configuration. Each public property wraps a private field,
 * returns early when the new value equals the current one and otherwise calls OnPropertyChanged,
 * while explicit JsonProperty names fix the serialized keys. GetDefault assigns values through
 * those setters and calls one static builder per settings group. The rule builders create
 * category, flag, string or size conditions, tick loaded options, combine them in
 * NestedConditionHolder trees and wrap each tree in one Warn rule with a fresh GUID. The postable
 * command list comes from a cached master list, fetched by blocking on an async call and filtered
 * against SoapApplication.LicenseInfo's AppVersion, while three instance methods fill per-command
 * helpers, rebuild RTF references from stored RTF text and pass those references to a clean-up
 * call.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Soap.MVVM;
using Soap.Revit.Applications;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Soap.Mapping;
using MelreNix.Model.NestedCondition.Comparison;
using MelreNix.NestedCondition.Condition;
using Soap.Revit.BuiltInItemCollection; 
using Soap.WorksetManager.Helpers;
using MelreNix.Model.NestedCondition.Condition;

namespace Soap.Models
{
    /// <summary>
    /// MetadataType ties this class to UserInteractionSettingsMetadata, so data-annotation
    /// attributes that are read through that mechanism, such as validation attributes, come from
    /// that type rather than from the properties declared here.
    /// </summary>
    [Serializable]
    [MetadataType(typeof(UserInteractionSettingsMetadata))]
    public class UserInteractionSettings : NotifyPropertyBase
    {
        /// <summary>
        /// The PostableCommandSettings setter stores the list object it receives without copying
        /// it, so adding or removing items in that list later raises no notification from this
        /// class; only assigning a different list object does.
        /// </summary>
        private IList<PostableCommandSettings> _postableCommandSettings;
        /// <summary>
        /// Every nullable flag field starts as null with the parameterless constructor; GetDefault
        /// gives most of them true or false, so code reading one of these flags must also handle
        /// the third state, null.
        /// </summary>
        private bool? _promptUserForDuplicates;
        private bool? _promptUserForUnpin;
        /// <summary>
        /// Admin comments come in pairs, a plain-text string and an Rtf string;
        /// CheckAndCreateCopyOfRTFReference builds UnpinRTFReference from the Rtf one, so editing
        /// only the plain text leaves that reference built from whatever the Rtf field holds.
        /// </summary>
        private string _adminCommentForUnpin;
        private string _adminCommentForUnpinRtf;
        private RTFReference _unpinRTFReference;
        private bool? _isRequireCommentOnUnpin;
        private bool? _isNotifyOnUnpin;
        /// <summary>
        /// Protection modes are kept as int? holding a cast ProtectionMode rather than as the enum
        /// itself; GetDefault writes (int)default(ProtectionMode), which is 0, to this one.
        /// </summary>
        private int? _protectionModeUnpin;
        /// <summary>
        /// A top-level flag separate from
        /// PinProtectionSettings.IsPinProtectionAllowedForOtherUsers;
        /// GetDefaultPinProtectionSettings sets the nested one to false, while GetDefault never
        /// assigns this field, so it stays null there.
        /// </summary>
        private bool? _isPinProtectionAllowedForOtherUsers;
        private bool? _autoMergeIncomingDupFamilies;
        private string _userInteractionOverridePassword;
        private bool? _allowScreenshots;
        private bool? _sendEmailWithComment;
        private bool? _promptUserForCopyInPlaceFamily;
        private string _adminCommentForCopyInPlaceFamily;
        private string _adminCommentForCopyInPlaceFamilyRtf;
        private RTFReference _copyInPlaceFamilyRTFReference;
        private bool? _isRequireCommentOnCopyInPlaceFamily;
        private bool? _isNotifyOnCopyInPlaceFamily;
        private bool? _isRequirePasswordOnCopyInPlaceFamily;
        private int? _protectionModeCopyInPlace;
        /// <summary>
        /// Left null by GetDefault; it gets a value only through its property setter, which the
        /// long constructor's copyProtectionElementSelection parameter and deserialization both go
        /// through.
        /// </summary>
        private CopyProtectionElementSelection _copyProtectionElementSelection;
        private bool? _promptUserForMirrorFamily;
        private string _adminCommentForMirrorFamily;
        private string _adminCommentForMirrorFamilyRtf;
        private RTFReference _mirrorFamilyRTFReference;
        private bool? _isRequireCommentOnMirrorFamily;
        private bool? _isNotifyOnMirrorFamily;
        private bool? _isRequirePasswordOnMirrorFamily;
        private int? _protectionModeMirrorFamily;
        private bool? _promptUserForEditFamily;
        private string _adminCommentForEditFamily;
        private string _adminCommentForEditFamilyRtf;
        private RTFReference _editFamilyRTFReference;
        private bool? _isRequireCommentOnEditFamily;
        private bool? _isNotifyOnEditFamily;
        private bool? _isRequirePasswordOnEditFamily;
        private int? _protectionModeEditFamily;
        private bool? _askToRememberOnRenameFamily;
        private bool? _enableViewportSelectionTool;
        private bool? _promptUserForDeleteWithDependents;
        private bool? _isNotifyOnDeleteWithDependents;
        private bool? _enableWarningTracking;
        private bool? _enableWorksetManagerTool;
        private bool? _enableRunWorkSetAutomatically;
        private bool? _enableSetActiveWorkset;
        private bool? _enableParameterPrompts;
        /// <summary>
        /// EnableLibrarySettings and EnableFamilyLibrarySettings are two distinct flags with
        /// distinct JSON keys; GetDefault sets both to true, and nothing in this class keeps them
        /// in step.
        /// </summary>
        private bool? _enableLibrarySettings;
        private bool? _suppressPromptOnRenameLevel;
        private bool? _suppressPromptOnRenameView;
        private bool? _enableGroupProtection;
        /// <summary>
        /// The singular GroupProtectionSetting sits beside the plural _groupProtectionSettings
        /// further down; they are separate members with separate JSON keys and types, and
        /// GetDefault fills only the plural one.
        /// </summary>
        private GroupProtectionSetting _groupProtectionSetting;
        /// <summary>
        /// GetDefault sets this to a WarningTrackingSettings whose WarningTrackings list is empty
        /// but not null.
        /// </summary>
        private WarningTrackingSettings _warningTrackingSettings;
        private FamilyLibrarySettings _familyLibrarySettings;
        private bool? _enableHideElementsInView;
        private HideElementsInViewSettings _hideElementsInViewSettings;
        private bool? _enableSyncManagement;
        private SyncManagementSettings _syncManagementSettings;
        private bool? _enableMirrorFamilyProtection;
        private MirrorProtectionSettings _mirrorProtectionSettings;
        private bool? _enableEditFamilyProtection;
        private EditFamilyProtectionSettings _editFamilyProtectionSettings;
        /// <summary>
        /// Pairs with _familyLibraryProtectionSettings, the rule-based settings built by
        /// GetDefaultFamilyLibraryProtectionSettings, whereas _familyLibrarySettings holds the
        /// path-ruleset settings built by GetDefaultFamilyLibrarySettings.
        /// </summary>
        private bool? _enableFamilyLibrarySettings;
        private FamilyLibraryProtectionSettings _familyLibraryProtectionSettings;
        private GroupProtectionSettings _groupProtectionSettings;
        private CopyProtectionSettings _copyProtectionSettings;
        private DeleteProtectionSettings _deleteProtectionSettings;
        private PinProtectionSettings _pinProtectionSettings;
        private bool? _enableFamilyTypeProtection;
        private FamilyTypeProtectionSettings _familyTypeProtectionSettings;
        private bool? _enableViewTemplateProtection;
        private ViewTemplateProtectionSettings _viewTemplateProtectionSettings;
        private bool? _enableViewFilterProtection;
        private ViewFilterProtectionSettings _viewFilterProtectionSettings;

        #region ToBeDeleted Members ============================================================================
        /// <summary>
        /// Each JsonProperty names its key explicitly, so renaming a C# property keeps stored JSON
        /// readable as long as the PropertyName string stays the same; GetDefault sets this flag to
        /// false.
        /// </summary>
        [JsonProperty(PropertyName = "PromptUserForDuplicates")]
        public bool? PromptUserForDuplicates
        {
            get
            {
                return _promptUserForDuplicates;
            }
            set
            {
                // The static object.Equals compares boxed bool? values: null against null returns
                // early, while null to false, or true to null, counts as a change and notifies.
                if (Equals(_promptUserForDuplicates, value)) return;
                _promptUserForDuplicates = value;
                // Called only after the field is written, so a handler that reads the property
                // back during the notification sees the new value.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(PromptUserForDuplicates)));
            }
        }

        /// <summary>
        /// GetDefault sets this to true, alongside IsNotifyOnUnpin true and IsRequireCommentOnUnpin
        /// false.
        /// </summary>
        [JsonProperty(PropertyName = "PromptUserForUnpin")]
        public bool? PromptUserForUnpin
        {
            get
            {
                return _promptUserForUnpin;
            }
            set
            {
                if (Equals(_promptUserForUnpin, value)) return;
                _promptUserForUnpin = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(PromptUserForUnpin)));
            }
        }

        /// <summary>
        /// GetDefault puts the same unpin sentence here that GetDefaultPinProtectionSettings uses
        /// for UnpinProtectionSettings.Message; the two are independent strings, so editing one
        /// leaves the other as it is.
        /// </summary>
        [JsonProperty(PropertyName = "AdminCommentForUnpin")]
        public string AdminCommentForUnpin
        {
            get
            {
                return _adminCommentForUnpin;
            }
            set
            {
                // Ordinal comparison treats letter case as significant: changing "Unpin" to
                // "unpin" notifies, while assigning an identical string, or null over null,
                // returns early.
                if (string.Equals(_adminCommentForUnpin, value, StringComparison.Ordinal)) return;
                _adminCommentForUnpin = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(AdminCommentForUnpin)));
            }
        }

        /// <summary>
        /// GetDefault never assigns this, so it stays null there; CheckAndCreateCopyOfRTFReference
        /// then passes that null to RTFReference.CreateIfApplicable whenever UnpinRTFReference is
        /// still null.
        /// </summary>
        [JsonProperty(PropertyName = "AdminCommentForUnpinRtf")]
        public string AdminCommentForUnpinRtf
        {
            get
            {
                return _adminCommentForUnpinRtf;
            }
            set
            {
                if (string.Equals(_adminCommentForUnpinRtf, value, StringComparison.Ordinal)) return;
                _adminCommentForUnpinRtf = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(AdminCommentForUnpinRtf)));
            }
        }

        /// <summary>
        /// GetDefault sets false; the nested UnpinProtectionSettings.ReqComment is also false by
        /// default but is a separate value that this property does not change.
        /// </summary>
        [JsonProperty(PropertyName = "IsRequireCommentOnUnpin")]
        public bool? IsRequireCommentOnUnpin
        {
            get
            {
                return _isRequireCommentOnUnpin;
            }
            set
            {
                if (Equals(_isRequireCommentOnUnpin, value)) return;
                _isRequireCommentOnUnpin = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsRequireCommentOnUnpin)));
            }
        }

        /// <summary>
        /// GetDefault sets true, matching UnpinProtectionSettings.SendEmail = true in
        /// GetDefaultPinProtectionSettings; both values are stored separately and this class never
        /// syncs them.
        /// </summary>
        [JsonProperty(PropertyName = "IsNotifyOnUnpin")]
        public bool? IsNotifyOnUnpin
        {
            get
            {
                return _isNotifyOnUnpin;
            }
            set
            {
                if (Equals(_isNotifyOnUnpin, value)) return;
                _isNotifyOnUnpin = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsNotifyOnUnpin)));
            }
        }

        /// <summary>
        /// An int? accepts any integer, so this property by itself does not limit the value to
        /// defined ProtectionMode members; GetDefault stores (int)default(ProtectionMode) here.
        /// </summary>
        [JsonProperty(PropertyName = "ProtectionModeUnpin")]
        public int? ProtectionModeUnpin
        {
            get
            {
                return _protectionModeUnpin;
            }
            set
            {
                // Boxed int? values compare by value: assigning 0 over 0 returns early, assigning
                // 0 over null notifies.
                if (Equals(_protectionModeUnpin, value)) return;
                _protectionModeUnpin = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ProtectionModeUnpin)));
            }
        }

        /// <summary>
        /// Setting this has no effect on PinProtectionSettings, because no code in this class
        /// copies between the top-level flag and the nested one of the same name.
        /// </summary>
        [JsonProperty(PropertyName = "IsPinProtectionAllowedForOtherUsers")]
        public bool? IsPinProtectionAllowedForOtherUsers
        {
            get
            {
                return _isPinProtectionAllowedForOtherUsers;
            }
            set
            {
                if (Equals(_isPinProtectionAllowedForOtherUsers, value)) return;
                _isPinProtectionAllowedForOtherUsers = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsPinProtectionAllowedForOtherUsers)));
            }
        }

        /// <summary>
        /// GetDefault sets this to true, together with AllowScreenshots true and
        /// SendEmailWithComment false, before any protection group is built.
        /// </summary>
        [JsonProperty(PropertyName = "AutoMergeIncomingDupFamilies")]
        public bool? AutoMergeIncomingDupFamilies
        {
            get
            {
                return _autoMergeIncomingDupFamilies;
            }
            set
            {
                if (Equals(_autoMergeIncomingDupFamilies, value)) return;
                _autoMergeIncomingDupFamilies = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(AutoMergeIncomingDupFamilies)));
            }
        }

        /// <summary>
        /// GetDefault leaves this null; it is assigned only through this setter, which the long
        /// constructor and deserialization both reach.
        /// </summary>
        [JsonProperty(PropertyName = "UserInteractionOverridePassword")]
        public string UserInteractionOverridePassword
        {
            get
            {
                return _userInteractionOverridePassword;
            }
            set
            {
                // Compared ordinally, so a value that differs only in letter case is treated as
                // new, stored and notified.
                if (string.Equals(_userInteractionOverridePassword, value, StringComparison.Ordinal)) return;
                _userInteractionOverridePassword = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(UserInteractionOverridePassword)));
            }
        }

        /// <summary>
        /// GetDefault sets true.
        /// </summary>
        [JsonProperty(PropertyName = "AllowScreenshots")]
        public bool? AllowScreenshots
        {
            get
            {
                return _allowScreenshots;
            }
            set
            {
                if (Equals(_allowScreenshots, value)) return;
                _allowScreenshots = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(AllowScreenshots)));
            }
        }

        /// <summary>
        /// GetDefault sets false.
        /// </summary>
        [JsonProperty(PropertyName = "SendEmailWithComment")]
        public bool? SendEmailWithComment
        {
            get
            {
                return _sendEmailWithComment;
            }
            set
            {
                if (Equals(_sendEmailWithComment, value)) return;
                _sendEmailWithComment = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SendEmailWithComment)));
            }
        }

        /// <summary>
        /// GetDefault sets true together with ProtectionModeCopyInPlace = Warn and the
        /// copy-in-place admin message.
        /// </summary>
        [JsonProperty(PropertyName = "PromptUserForCopyInPlaceFamily")]
        public bool? PromptUserForCopyInPlaceFamily
        {
            get
            {
                return _promptUserForCopyInPlaceFamily;
            }
            set
            {
                if (Equals(_promptUserForCopyInPlaceFamily, value)) return;
                _promptUserForCopyInPlaceFamily = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(PromptUserForCopyInPlaceFamily)));
            }
        }

        /// <summary>
        /// GetDefault supplies the default admin message here, while its Rtf twin below stays null
        /// after GetDefault.
        /// </summary>
        [JsonProperty(PropertyName = "AdminCommentForCopyInPlaceFamily")]
        public string AdminCommentForCopyInPlaceFamily
        {
            get
            {
                return _adminCommentForCopyInPlaceFamily;
            }
            set
            {
                if (string.Equals(_adminCommentForCopyInPlaceFamily, value, StringComparison.Ordinal)) return;
                _adminCommentForCopyInPlaceFamily = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(AdminCommentForCopyInPlaceFamily)));
            }
        }

        [JsonProperty(PropertyName = "AdminCommentForCopyInPlaceFamilyRtf")]
        public string AdminCommentForCopyInPlaceFamilyRtf
        {
            get
            {
                return _adminCommentForCopyInPlaceFamilyRtf;
            }
            set
            {
                if (string.Equals(_adminCommentForCopyInPlaceFamilyRtf, value, StringComparison.Ordinal)) return;
                _adminCommentForCopyInPlaceFamilyRtf = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(AdminCommentForCopyInPlaceFamilyRtf)));
            }
        }

        /// <summary>
        /// object.Equals defers to RTFReference's own Equals if that type overrides it and to
        /// reference identity otherwise, so assigning a separate but equivalent instance may still
        /// notify.
        /// </summary>
        [JsonProperty(PropertyName = "CopyInPlaceFamilyRTFReference")]
        public RTFReference CopyInPlaceFamilyRTFReference
        {
            get
            {
                return _copyInPlaceFamilyRTFReference;
            }
            set
            {
                if (Equals(_copyInPlaceFamilyRTFReference, value)) return;
                _copyInPlaceFamilyRTFReference = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CopyInPlaceFamilyRTFReference)));
            }
        }

        /// <summary>
        /// GetDefault sets false for the comment requirement on copy-in-place, unlike the mirror
        /// and edit cases, which it sets to true.
        /// </summary>
        [JsonProperty(PropertyName = "IsRequireCommentOnCopyInPlaceFamily")]
        public bool? IsRequireCommentOnCopyInPlaceFamily
        {
            get
            {
                return _isRequireCommentOnCopyInPlaceFamily;
            }
            set
            {
                if (Equals(_isRequireCommentOnCopyInPlaceFamily, value)) return;
                _isRequireCommentOnCopyInPlaceFamily = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsRequireCommentOnCopyInPlaceFamily)));
            }
        }

        /// <summary>
        /// GetDefault sets false.
        /// </summary>
        [JsonProperty(PropertyName = "IsNotifyOnCopyInPlaceFamily")]
        public bool? IsNotifyOnCopyInPlaceFamily
        {
            get
            {
                return _isNotifyOnCopyInPlaceFamily;
            }
            set
            {
                if (Equals(_isNotifyOnCopyInPlaceFamily, value)) return;
                _isNotifyOnCopyInPlaceFamily = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsNotifyOnCopyInPlaceFamily)));
            }
        }

        /// <summary>
        /// GetDefault sets the password requirement to false here, as it does for the mirror and
        /// edit cases.
        /// </summary>
        [JsonProperty(PropertyName = "IsRequirePasswordOnCopyInPlaceFamily")]
        public bool? IsRequirePasswordOnCopyInPlaceFamily
        {
            get
            {
                return _isRequirePasswordOnCopyInPlaceFamily;
            }
            set
            {
                if (Equals(_isRequirePasswordOnCopyInPlaceFamily, value)) return;
                _isRequirePasswordOnCopyInPlaceFamily = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsRequirePasswordOnCopyInPlaceFamily)));
            }
        }

        /// <summary>
        /// The one top-level mode that GetDefault sets to ProtectionMode.Warn; the unpin, mirror
        /// and edit modes get (int)default(ProtectionMode) instead.
        /// </summary>
        [JsonProperty(PropertyName = "ProtectionModeCopyInPlace")]
        public int? ProtectionModeCopyInPlace
        {
            get
            {
                return _protectionModeCopyInPlace;
            }
            set
            {
                if (Equals(_protectionModeCopyInPlace, value)) return;
                _protectionModeCopyInPlace = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ProtectionModeCopyInPlace)));
            }
        }

        /// <summary>
        /// GetDefault leaves this null; setting it does not touch CopyProtectionSettings or its
        /// rule list.
        /// </summary>
        [JsonProperty(PropertyName = "CopyProtectionElementSelection")]
        public CopyProtectionElementSelection CopyProtectionElementSelection
        {
            get
            {
                return _copyProtectionElementSelection;
            }
            set
            {
                if (Equals(_copyProtectionElementSelection, value)) return;
                _copyProtectionElementSelection = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CopyProtectionElementSelection)));
            }
        }

        /// <summary>
        /// GetDefault sets true.
        /// </summary>
        [JsonProperty(PropertyName = "PromptUserForMirrorFamily")]
        public bool? PromptUserForMirrorFamily
        {
            get
            {
                return _promptUserForMirrorFamily;
            }
            set
            {
                if (Equals(_promptUserForMirrorFamily, value)) return;
                _promptUserForMirrorFamily = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(PromptUserForMirrorFamily)));
            }
        }

        /// <summary>
        /// GetDefault fills this with the mirrored-family message; the rule inside
        /// MirrorProtectionSettings carries its own Message, which is a different string.
        /// </summary>
        [JsonProperty(PropertyName = "AdminCommentForMirrorFamily")]
        public string AdminCommentForMirrorFamily
        {
            get
            {
                return _adminCommentForMirrorFamily;
            }
            set
            {
                if (string.Equals(_adminCommentForMirrorFamily, value, StringComparison.Ordinal)) return;
                _adminCommentForMirrorFamily = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(AdminCommentForMirrorFamily)));
            }
        }

        [JsonProperty(PropertyName = "AdminCommentForMirrorFamilyRtf")]
        public string AdminCommentForMirrorFamilyRtf
        {
            get
            {
                return _adminCommentForMirrorFamilyRtf;
            }
            set
            {
                if (string.Equals(_adminCommentForMirrorFamilyRtf, value, StringComparison.Ordinal)) return;
                _adminCommentForMirrorFamilyRtf = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(AdminCommentForMirrorFamilyRtf)));
            }
        }


        /// <summary>
        /// CheckAndResetRTFRefCreateNewFlag hands this value to
        /// RTFReference.CleanRTFReferenceNewStartAfterSaving as it stands, including null, which is
        /// what GetDefault leaves here.
        /// </summary>
        [JsonProperty(PropertyName = "MirrorFamilyRTFReference")]
        public RTFReference MirrorFamilyRTFReference
        {
            get
            {
                return _mirrorFamilyRTFReference;
            }
            set
            {
                if (Equals(_mirrorFamilyRTFReference, value)) return;
                _mirrorFamilyRTFReference = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(MirrorFamilyRTFReference)));
            }
        }

        /// <summary>
        /// GetDefault sets true; mirror and edit are the two top-level cases where GetDefault
        /// requires a comment.
        /// </summary>
        [JsonProperty(PropertyName = "IsRequireCommentOnMirrorFamily")]
        public bool? IsRequireCommentOnMirrorFamily
        {
            get
            {
                return _isRequireCommentOnMirrorFamily;
            }
            set
            {
                if (Equals(_isRequireCommentOnMirrorFamily, value)) return;
                _isRequireCommentOnMirrorFamily = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsRequireCommentOnMirrorFamily)));
            }
        }

        /// <summary>
        /// GetDefault sets false.
        /// </summary>
        [JsonProperty(PropertyName = "IsNotifyOnMirrorFamily")]
        public bool? IsNotifyOnMirrorFamily
        {
            get
            {
                return _isNotifyOnMirrorFamily;
            }
            set
            {
                if (Equals(_isNotifyOnMirrorFamily, value)) return;
                _isNotifyOnMirrorFamily = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsNotifyOnMirrorFamily)));
            }
        }

        /// <summary>
        /// GetDefault sets false.
        /// </summary>
        [JsonProperty(PropertyName = "IsRequirePasswordOnMirrorFamily")]
        public bool? IsRequirePasswordOnMirrorFamily
        {
            get
            {
                return _isRequirePasswordOnMirrorFamily;
            }
            set
            {
                if (Equals(_isRequirePasswordOnMirrorFamily, value)) return;
                _isRequirePasswordOnMirrorFamily = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsRequirePasswordOnMirrorFamily)));
            }
        }

        /// <summary>
        /// GetDefault stores (int)default(ProtectionMode) here, the same as for unpin and edit.
        /// </summary>
        [JsonProperty(PropertyName = "ProtectionModeMirrorFamily")]
        public int? ProtectionModeMirrorFamily
        {
            get
            {
                return _protectionModeMirrorFamily;
            }
            set
            {
                if (Equals(_protectionModeMirrorFamily, value)) return;
                _protectionModeMirrorFamily = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ProtectionModeMirrorFamily)));
            }
        }

        /// <summary>
        /// GetDefault sets true.
        /// </summary>
        [JsonProperty(PropertyName = "PromptUserForEditFamily")]
        public bool? PromptUserForEditFamily
        {
            get
            {
                return _promptUserForEditFamily;
            }
            set
            {
                if (Equals(_promptUserForEditFamily, value)) return;
                _promptUserForEditFamily = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(PromptUserForEditFamily)));
            }
        }

        /// <summary>
        /// GetDefault fills the overwrite-family message here, but not its Rtf twin below.
        /// </summary>
        [JsonProperty(PropertyName = "AdminCommentForEditFamily")]
        public string AdminCommentForEditFamily
        {
            get
            {
                return _adminCommentForEditFamily;
            }
            set
            {
                if (string.Equals(_adminCommentForEditFamily, value, StringComparison.Ordinal)) return;
                _adminCommentForEditFamily = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(AdminCommentForEditFamily)));
            }
        }

        /// <summary>
        /// CheckAndCreateCopyOfRTFReference builds EditFamilyRTFReference from this string, so with
        /// GetDefault's null it passes null to RTFReference.CreateIfApplicable or to
        /// CreateCopyOfRTFReference.
        /// </summary>
        [JsonProperty(PropertyName = "AdminCommentForEditFamilyRtf")]
        public string AdminCommentForEditFamilyRtf
        {
            get
            {
                return _adminCommentForEditFamilyRtf;
            }
            set
            {
                if (string.Equals(_adminCommentForEditFamilyRtf, value, StringComparison.Ordinal)) return;
                _adminCommentForEditFamilyRtf = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(AdminCommentForEditFamilyRtf)));
            }
        }

        /// <summary>
        /// Reassigned on every call of CheckAndCreateCopyOfRTFReference and passed to the clean-up
        /// call by CheckAndResetRTFRefCreateNewFlag; both go through this setter or getter.
        /// </summary>
        [JsonProperty(PropertyName = "EditFamilyRTFReference")]
        public RTFReference EditFamilyRTFReference
        {
            get
            {
                return _editFamilyRTFReference;
            }
            set
            {
                if (Equals(_editFamilyRTFReference, value)) return;
                _editFamilyRTFReference = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EditFamilyRTFReference)));
            }
        }

        /// <summary>
        /// GetDefault sets true.
        /// </summary>
        [JsonProperty(PropertyName = "IsRequireCommentOnEditFamily")]
        public bool? IsRequireCommentOnEditFamily
        {
            get
            {
                return _isRequireCommentOnEditFamily;
            }
            set
            {
                if (Equals(_isRequireCommentOnEditFamily, value)) return;
                _isRequireCommentOnEditFamily = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsRequireCommentOnEditFamily)));
            }
        }

        /// <summary>
        /// GetDefault sets false.
        /// </summary>
        [JsonProperty(PropertyName = "IsNotifyOnEditFamily")]
        public bool? IsNotifyOnEditFamily
        {
            get
            {
                return _isNotifyOnEditFamily;
            }
            set
            {
                if (Equals(_isNotifyOnEditFamily, value)) return;
                _isNotifyOnEditFamily = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsNotifyOnEditFamily)));
            }
        }

        /// <summary>
        /// GetDefault sets false.
        /// </summary>
        [JsonProperty(PropertyName = "IsRequirePasswordOnEditFamily")]
        public bool? IsRequirePasswordOnEditFamily
        {
            get
            {
                return _isRequirePasswordOnEditFamily;
            }
            set
            {
                if (Equals(_isRequirePasswordOnEditFamily, value)) return;
                _isRequirePasswordOnEditFamily = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsRequirePasswordOnEditFamily)));
            }
        }

        /// <summary>
        /// GetDefault stores (int)default(ProtectionMode), the same as the unpin and mirror modes.
        /// </summary>
        [JsonProperty(PropertyName = "ProtectionModeEditFamily")]
        public int? ProtectionModeEditFamily
        {
            get
            {
                return _protectionModeEditFamily;
            }
            set
            {
                if (Equals(_protectionModeEditFamily, value)) return;
                _protectionModeEditFamily = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ProtectionModeEditFamily)));
            }
        }

        /// <summary>
        /// GetDefault sets true.
        /// </summary>
        [JsonProperty(PropertyName = "AskToRememberOnRenameFamily")]
        public bool? AskToRememberOnRenameFamily
        {
            get
            {
                return _askToRememberOnRenameFamily;
            }
            set
            {
                if (Equals(_askToRememberOnRenameFamily, value)) return;
                _askToRememberOnRenameFamily = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(AskToRememberOnRenameFamily)));
            }
        }

        /// <summary>
        /// GetDefault sets true.
        /// </summary>
        [JsonProperty(PropertyName = "EnableViewportSelectionTool")]
        public bool? EnableViewportSelectionTool
        {
            get
            {
                return _enableViewportSelectionTool;
            }
            set
            {
                if (Equals(_enableViewportSelectionTool, value)) return;
                _enableViewportSelectionTool = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnableViewportSelectionTool)));
            }
        }

        /// <summary>
        /// GetDefault sets this and IsNotifyOnDeleteWithDependents to false; the rule-based
        /// DeleteProtectionSettings are built and stored independently of both flags.
        /// </summary>
        [JsonProperty(PropertyName = "PromptUserForDeleteWithDependents")]
        public bool? PromptUserForDeleteWithDependents
        {
            get
            {
                return _promptUserForDeleteWithDependents;
            }
            set
            {
                if (Equals(_promptUserForDeleteWithDependents, value)) return;
                _promptUserForDeleteWithDependents = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(PromptUserForDeleteWithDependents)));
            }
        }

        /// <summary>
        /// GetDefault sets false.
        /// </summary>
        [JsonProperty(PropertyName = "IsNotifyOnDeleteWithDependents")]
        public bool? IsNotifyOnDeleteWithDependents
        {
            get
            {
                return _isNotifyOnDeleteWithDependents;
            }
            set
            {
                if (Equals(_isNotifyOnDeleteWithDependents, value)) return;
                _isNotifyOnDeleteWithDependents = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsNotifyOnDeleteWithDependents)));
            }
        }

        /// <summary>
        /// GetDefault sets false while still creating WarningTrackingSettings, so the settings
        /// object exists even with tracking switched off.
        /// </summary>
        [JsonProperty(PropertyName = "EnableWarningTracking")]
        public bool? EnableWarningTracking
        {
            get
            {
                return _enableWarningTracking;
            }
            set
            {
                if (Equals(_enableWarningTracking, value)) return;
                _enableWarningTracking = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnableWarningTracking)));
            }
        }

        /// <summary>
        /// GetDefault sets false for this flag, true for EnableRunWorkSetAutomatically and false
        /// for EnableSetActiveWorkset; nothing in this class makes one of them depend on another.
        /// </summary>
        [JsonProperty(PropertyName = "EnableWorksetManagerTool")]
        public bool? EnableWorksetManagerTool
        {
            get
            {
                return _enableWorksetManagerTool;
            }
            set
            {
                if (Equals(_enableWorksetManagerTool, value)) return;
                _enableWorksetManagerTool = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnableWorksetManagerTool)));
            }
        }

        /// <summary>
        /// GetDefault sets true.
        /// </summary>
        [JsonProperty(PropertyName = "EnableRunWorkSetAutomatically")]
        public bool? EnableRunWorkSetAutomatically
        {
            get
            {
                return _enableRunWorkSetAutomatically;
            }
            set
            {
                if (Equals(_enableRunWorkSetAutomatically, value)) return;
                _enableRunWorkSetAutomatically = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnableRunWorkSetAutomatically)));
            }
        }

        /// <summary>
        /// GetDefault sets false.
        /// </summary>
        [JsonProperty(PropertyName = "EnableSetActiveWorkset")]
        public bool? EnableSetActiveWorkset
        {
            get
            {
                return _enableSetActiveWorkset;
            }
            set
            {
                if (Equals(_enableSetActiveWorkset, value)) return;
                _enableSetActiveWorkset = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnableSetActiveWorkset)));
            }
        }

        /// <summary>
        /// GetDefault sets true.
        /// </summary>
        [JsonProperty(PropertyName = "EnableParameterPrompts")]
        public bool? EnableParameterPrompts
        {
            get
            {
                return _enableParameterPrompts;
            }
            set
            {
                if (Equals(_enableParameterPrompts, value)) return;
                _enableParameterPrompts = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnableParameterPrompts)));
            }
        }

        /// <summary>
        /// GetDefault sets true and builds FamilyLibrarySettings in the same step.
        /// </summary>
        [JsonProperty(PropertyName = "EnableLibrarySettings")]
        public bool? EnableLibrarySettings
        {
            get
            {
                return _enableLibrarySettings;
            }
            set
            {
                if (Equals(_enableLibrarySettings, value)) return;
                _enableLibrarySettings = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnableLibrarySettings)));
            }
        }

        /// <summary>
        /// GetDefault sets false for both this and SuppressPromptOnRenameView.
        /// </summary>
        [JsonProperty(PropertyName = "SuppressPromptOnRenameLevel")]
        public bool? SuppressPromptOnRenameLevel
        {
            get
            {
                return _suppressPromptOnRenameLevel;
            }
            set
            {
                if (Equals(_suppressPromptOnRenameLevel, value)) return;
                _suppressPromptOnRenameLevel = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SuppressPromptOnRenameLevel)));
            }
        }

        /// <summary>
        /// GetDefault sets false.
        /// </summary>
        [JsonProperty(PropertyName = "SuppressPromptOnRenameView")]
        public bool? SuppressPromptOnRenameView
        {
            get
            {
                return _suppressPromptOnRenameView;
            }
            set
            {
                if (Equals(_suppressPromptOnRenameView, value)) return;
                _suppressPromptOnRenameView = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SuppressPromptOnRenameView)));
            }
        }

        /// <summary>
        /// GetDefault sets true and fills the plural GroupProtectionSettings, not the singular
        /// GroupProtectionSetting below.
        /// </summary>
        [JsonProperty(PropertyName = "EnableGroupProtection")]
        public bool? EnableGroupProtection
        {
            get
            {
                return _enableGroupProtection;
            }
            set
            {
                if (Equals(_enableGroupProtection, value)) return;
                _enableGroupProtection = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnableGroupProtection)));
            }
        }

        /// <summary>
        /// Never filled by GetDefault; this member and GroupProtectionSettings are read from and
        /// written to different JSON keys.
        /// </summary>
        [JsonProperty(PropertyName = "GroupProtectionSetting")]
        public GroupProtectionSetting GroupProtectionSetting
        {
            get
            {
                return _groupProtectionSetting;
            }
            set
            {
                if (Equals(_groupProtectionSetting, value)) return;
                _groupProtectionSetting = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(GroupProtectionSetting)));
            }
        }

        /// <summary>
        /// GetDefault assigns an instance whose WarningTrackings list is empty, so enumerating it
        /// yields zero items rather than a null reference.
        /// </summary>
        [JsonProperty(PropertyName = "WarningTrackingSettings")]
        public WarningTrackingSettings WarningTrackingSettings
        {
            get
            {
                return _warningTrackingSettings;
            }
            set
            {
                if (Equals(_warningTrackingSettings, value)) return;
                _warningTrackingSettings = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(WarningTrackingSettings)));
            }
        }

        /// <summary>
        /// Built by GetDefaultFamilyLibrarySettings with two path rulesets; both RTF-reference
        /// methods process its single RTFReference when the object is not null.
        /// </summary>
        [JsonProperty(PropertyName = "FamilyLibrarySettings")]
        public FamilyLibrarySettings FamilyLibrarySettings
        {
            get
            {
                return _familyLibrarySettings;
            }
            set
            {
                if (Equals(_familyLibrarySettings, value)) return;
                _familyLibrarySettings = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(FamilyLibrarySettings)));
            }
        }

        /// <summary>
        /// GetDefault sets true.
        /// </summary>
        [JsonProperty(PropertyName = "EnableHideElementsInView")]
        public bool? EnableHideElementsInView
        {
            get
            {
                return _enableHideElementsInView;
            }
            set
            {
                if (Equals(_enableHideElementsInView, value)) return;
                _enableHideElementsInView = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnableHideElementsInView)));
            }
        }

        /// <summary>
        /// Built by GetDefaultHideElementsInViewSettings with one rule that ticks every loaded
        /// annotation category option.
        /// </summary>
        [JsonProperty(PropertyName = "HideElementsInViewSettings")]
        public HideElementsInViewSettings HideElementsInViewSettings
        {
            get
            {
                return _hideElementsInViewSettings;
            }
            set
            {
                if (Equals(_hideElementsInViewSettings, value)) return;
                _hideElementsInViewSettings = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(HideElementsInViewSettings)));
            }
        }

        /// <summary>
        /// GetDefault sets false yet still builds SyncManagementSettings, so its messages and
        /// reminder list are in place when the flag is later turned on.
        /// </summary>
        [JsonProperty(PropertyName = "EnableSyncManagement")]
        public bool? EnableSyncManagement
        {
            get
            {
                return _enableSyncManagement;
            }
            set
            {
                if (Equals(_enableSyncManagement, value)) return;
                _enableSyncManagement = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnableSyncManagement)));
            }
        }

        /// <summary>
        /// Built by GetDefaultSyncManagementSettings; it has no RuleList, so both RTF-reference
        /// methods treat it as a single object.
        /// </summary>
        [JsonProperty(PropertyName = "SyncManagementSettings")]
        public SyncManagementSettings SyncManagementSettings
        {
            get
            {
                return _syncManagementSettings;
            }
            set
            {
                if (Equals(_syncManagementSettings, value)) return;
                _syncManagementSettings = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SyncManagementSettings)));
            }
        }

        /// <summary>
        /// GetDefault sets true.
        /// </summary>
        [JsonProperty(PropertyName = "EnableMirrorFamilyProtection")]
        public bool? EnableMirrorFamilyProtection
        {
            get
            {
                return _enableMirrorFamilyProtection;
            }
            set
            {
                if (Equals(_enableMirrorFamilyProtection, value)) return;
                _enableMirrorFamilyProtection = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnableMirrorFamilyProtection)));
            }
        }

        /// <summary>
        /// Built by GetDefaultMirroProtectionSetting, whose single rule ticks every loaded model
        /// category option.
        /// </summary>
        [JsonProperty(PropertyName = "MirrorProtectionSettings")]
        public MirrorProtectionSettings MirrorProtectionSettings
        {
            get
            {
                return _mirrorProtectionSettings;
            }
            set
            {
                if (Equals(_mirrorProtectionSettings, value)) return;
                _mirrorProtectionSettings = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(MirrorProtectionSettings)));
            }
        }

        /// <summary>
        /// GetDefault sets true.
        /// </summary>
        [JsonProperty(PropertyName = "EnableEditFamilyProtection")]
        public bool? EnableEditFamilyProtection
        {
            get
            {
                return _enableEditFamilyProtection;
            }
            set
            {
                if (Equals(_enableEditFamilyProtection, value)) return;
                _enableEditFamilyProtection = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnableEditFamilyProtection)));
            }
        }

        /// <summary>
        /// Built by GetDefaultEditFamilyProtectionSetting, a single rule over family annotation and
        /// family model categories.
        /// </summary>
        [JsonProperty(PropertyName = "EditFamilyProtectionSettings")]
        public EditFamilyProtectionSettings EditFamilyProtectionSettings
        {
            get
            {
                return _editFamilyProtectionSettings;
            }
            set
            {
                if (Equals(_editFamilyProtectionSettings, value)) return;
                _editFamilyProtectionSettings = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EditFamilyProtectionSettings)));
            }
        }

        /// <summary>
        /// GetDefault sets true and fills FamilyLibraryProtectionSettings in the same step.
        /// </summary>
        [JsonProperty(PropertyName = "EnableFamilyLibrarySettings")]
        public bool? EnableFamilyLibrarySettings
        {
            get
            {
                return _enableFamilyLibrarySettings;
            }
            set
            {
                if (Equals(_enableFamilyLibrarySettings, value)) return;
                _enableFamilyLibrarySettings = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnableFamilyLibrarySettings)));
            }
        }

        /// <summary>
        /// Built by GetDefaultFamilyLibraryProtectionSettings, a single rule on family file size.
        /// </summary>
        [JsonProperty(PropertyName = "FamilyLibraryProtectionSettings")]
        public FamilyLibraryProtectionSettings FamilyLibraryProtectionSettings
        {
            get
            {
                return _familyLibraryProtectionSettings;
            }
            set
            {
                if (Equals(_familyLibraryProtectionSettings, value)) return;
                _familyLibraryProtectionSettings = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(FamilyLibraryProtectionSettings)));
            }
        }

       


        /// <summary>
        /// Built by GetDefaultGroupProtectionSettings; its rules are visited by both RTF-reference
        /// methods.
        /// </summary>
        [JsonProperty(PropertyName = "GroupProtectionSettings")]
        public GroupProtectionSettings GroupProtectionSettings
        {
            get
            {
                return _groupProtectionSettings;
            }
            set
            {
                if (Equals(_groupProtectionSettings, value)) return;
                _groupProtectionSettings = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(GroupProtectionSettings)));
            }
        }

        /// <summary>
        /// Built by GetDefaultCopyProtectionSettings; it is separate from the CopyInPlace flag and
        /// comment properties above, and changing one does not update the other.
        /// </summary>
        [JsonProperty(PropertyName = "CopyProtectionSettings")]
        public CopyProtectionSettings CopyProtectionSettings
        {
            get
            {
                return _copyProtectionSettings;
            }
            set
            {
                if (Equals(_copyProtectionSettings, value)) return;
                _copyProtectionSettings = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CopyProtectionSettings)));
            }
        }

        /// <summary>
        /// Built by GetDefaultDeleteProtectionSettings, whose single rule carries a three-level
        /// condition tree.
        /// </summary>
        [JsonProperty(PropertyName = "DeleteProtectionSettings")]
        public DeleteProtectionSettings DeleteProtectionSettings
        {
            get
            {
                return _deleteProtectionSettings;
            }
            set
            {
                if (Equals(_deleteProtectionSettings, value)) return;
                _deleteProtectionSettings = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(DeleteProtectionSettings)));
            }
        }

        /// <summary>
        /// Built by GetDefaultPinProtectionSettings; the RTF-reference methods reach its
        /// UnpinProtectionSettings only when that nested object is not null.
        /// </summary>
        [JsonProperty(PropertyName = "PinProtectionSettings")]
        public PinProtectionSettings PinProtectionSettings
        {
            get
            {
                return _pinProtectionSettings;
            }
            set
            {
                if (Equals(_pinProtectionSettings, value)) return;
                _pinProtectionSettings = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(PinProtectionSettings)));
            }
        }
        /// <summary>
        /// GetDefault sets true.
        /// </summary>
        [JsonProperty(PropertyName = "EnableFamilyTypeProtection")]
        public bool? EnableFamilyTypeProtection
        {
            get
            {
                return _enableFamilyTypeProtection;
            }
            set
            {
                if (Equals(_enableFamilyTypeProtection, value)) return;
                _enableFamilyTypeProtection = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnableFamilyTypeProtection)));
            }
        }

        /// <summary>
        /// Built by GetDefaultFamilyTypeProtectionSetting.
        /// </summary>
        [JsonProperty(PropertyName = "FamilyTypeProtectionSettings")]
        public FamilyTypeProtectionSettings FamilyTypeProtectionSettings
        {
            get
            {
                return _familyTypeProtectionSettings;
            }
            set
            {
                if (Equals(_familyTypeProtectionSettings, value)) return;
                _familyTypeProtectionSettings = value;

                OnPropertyChanged(new PropertyChangedEventArgs(nameof(FamilyTypeProtectionSettings)));
            }
        }

        /// <summary>
        /// The only Enable flag for a RuleList-based group that GetDefault sets false, while it
        /// still builds ViewTemplateProtectionSettings.
        /// </summary>
        [JsonProperty(PropertyName = "EnableViewTemplateProtection")]
        public bool? EnableViewTemplateProtection
        {
            get
            {
                return _enableViewTemplateProtection;
            }
            set
            {
                if (Equals(_enableViewTemplateProtection, value)) return;
                _enableViewTemplateProtection = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnableViewTemplateProtection)));
            }
        }

        /// <summary>
        /// Built by GetDefaultViewTemplateProtectionSetting.
        /// </summary>
        [JsonProperty(PropertyName = "ViewTemplateProtectionSettings")]
        public ViewTemplateProtectionSettings ViewTemplateProtectionSettings
        {
            get
            {
                return _viewTemplateProtectionSettings;
            }
            set
            {
                if (Equals(_viewTemplateProtectionSettings, value)) return;
                _viewTemplateProtectionSettings = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ViewTemplateProtectionSettings)));
            }
        }

        /// <summary>
        /// GetDefault sets true.
        /// </summary>
        [JsonProperty(PropertyName = "EnableViewFilterProtection")]
        public bool? EnableViewFilterProtection
        {
            get
            {
                return _enableViewFilterProtection;
            }
            set
            {
                if (Equals(_enableViewFilterProtection, value)) return;
                _enableViewFilterProtection = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EnableViewFilterProtection)));
            }
        }

        /// <summary>
        /// Built by GetDefaultViewFilterProtectionSetting.
        /// </summary>
        [JsonProperty(PropertyName = "ViewFilterProtectionSettings")]
        public ViewFilterProtectionSettings ViewFilterProtectionSettings
        {
            get
            {
                return _viewFilterProtectionSettings;
            }
            set
            {
                if (Equals(_viewFilterProtectionSettings, value)) return;
                _viewFilterProtectionSettings = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ViewFilterProtectionSettings)));
            }
        }

        #endregion =============================================================================================

        /// <summary>
        /// Unlike the other properties it carries no JsonProperty attribute and has no constructor
        /// parameter; a new instance starts with it false.
        /// </summary>
        private bool _isModelDirty;
        public bool IsModelDirty
        {
            get
            {
                return _isModelDirty;
            }
            set
            {
                // Plain bool compared with ==, so only a true/false flip goes on to store and
                // notify.
                if (_isModelDirty == value) return;
                _isModelDirty = value;

                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsModelDirty)));
                // Called after the nameof-based notification with the name as a string literal, so
                // renaming the property needs this literal changed by hand.
                RefreshProperty("IsModelDirty");
            }
        }

        /// <summary>
        /// Returns a new, fully populated instance: postable commands from the cached master list
        /// plus one freshly built settings object per protection group. Each call rebuilds every
        /// nested object and draws new RuleGuid values, so two defaults share no rule objects. It
        /// blocks while the postable command list is fetched, and an exception from that fetch
        /// propagates out of GetDefault.
        /// </summary>
        public static UserInteractionSettings GetDefault()
        {
            // The object initializer without an argument list binds to the parameterless
            // constructor, and the setters run in the order written, starting with the postable
            // command fetch. Members not named here, such as UserInteractionOverridePassword, the
            // AdminComment...Rtf strings, the top-level RTF references,
            // CopyProtectionElementSelection and the singular GroupProtectionSetting, stay null.
            return new UserInteractionSettings
            {
                PostableCommandSettings = GetDefaultPostableCommandsWithDefaultValues(),
                AllowScreenshots = true,
                SendEmailWithComment = false,
                AutoMergeIncomingDupFamilies = true,

                AdminCommentForCopyInPlaceFamily = "Copying or arraying certain elements can significantly increases project file size. Please contact your Project Administrator before continuing.",
                IsRequireCommentOnCopyInPlaceFamily = false,
                IsRequirePasswordOnCopyInPlaceFamily = false,
                IsNotifyOnCopyInPlaceFamily = false,
                ProtectionModeCopyInPlace = (int)ProtectionMode.Warn,
                PromptUserForCopyInPlaceFamily = true,
                

                CopyProtectionSettings = GetDefaultCopyProtectionSettings(),


                PromptUserForMirrorFamily = true,
                AdminCommentForMirrorFamily = "Some families represent actual products that are not available in a mirrored orientation or simply should not be mirrored. Please enter a comment and password (if required) before continuing.",
                IsRequireCommentOnMirrorFamily = true,
                IsRequirePasswordOnMirrorFamily = false,
                IsNotifyOnMirrorFamily = false,
                ProtectionModeMirrorFamily = (int)default(ProtectionMode),
                

                PromptUserForEditFamily = true,
                AdminCommentForEditFamily =
                    "If you need to overwrite this family, please comment on the changes you have made and enter the password (if required) before continuing.",
                IsRequireCommentOnEditFamily = true,
                IsRequirePasswordOnEditFamily = false,
                IsNotifyOnEditFamily = false,
                ProtectionModeEditFamily = (int)default(ProtectionMode),

                AskToRememberOnRenameFamily = true,
                EnableViewportSelectionTool = true,

                PromptUserForDeleteWithDependents = false,
                IsNotifyOnDeleteWithDependents = false,

                DeleteProtectionSettings = GetDefaultDeleteProtectionSettings(),

                EnableWarningTracking = false,

                WarningTrackingSettings = new WarningTrackingSettings
                {
                    WarningTrackings = new List<WarningTrackingSetting>()
                },

                EnableLibrarySettings = true,
                FamilyLibrarySettings = GetDefaultFamilyLibrarySettings(),
               
                EnableGroupProtection = true,
                GroupProtectionSettings = GetDefaultGroupProtectionSettings(),

                EnableWorksetManagerTool = false,
                EnableRunWorkSetAutomatically = true,
                EnableSetActiveWorkset = false,
                EnableParameterPrompts = true,

                PromptUserForUnpin = true,
                IsRequireCommentOnUnpin = false,
                IsNotifyOnUnpin = true,
                ProtectionModeUnpin = (int)default(ProtectionMode),
                AdminCommentForUnpin =
                    "If you need to unpin the selected element, please comment on why and re-pin the element afterwards.",
                PinProtectionSettings = GetDefaultPinProtectionSettings(),


                PromptUserForDuplicates = false,
              
                SuppressPromptOnRenameLevel = false,
                SuppressPromptOnRenameView = false,
               

                EnableHideElementsInView = true,
                HideElementsInViewSettings = GetDefaultHideElementsInViewSettings(),

                EnableSyncManagement = false,
                SyncManagementSettings = GetDefaultSyncManagementSettings(),



                EnableMirrorFamilyProtection = true,
                MirrorProtectionSettings = GetDefaultMirroProtectionSetting(),

                EnableEditFamilyProtection = true,
                EditFamilyProtectionSettings = GetDefaultEditFamilyProtectionSetting(),

                EnableFamilyLibrarySettings = true,
                FamilyLibraryProtectionSettings = GetDefaultFamilyLibraryProtectionSettings(),

                EnableFamilyTypeProtection = true,
                FamilyTypeProtectionSettings = GetDefaultFamilyTypeProtectionSetting(),

                EnableViewTemplateProtection = false,
                ViewTemplateProtectionSettings = GetDefaultViewTemplateProtectionSetting(),

                EnableViewFilterProtection = true,
                ViewFilterProtectionSettings = GetDefaultViewFilterProtectionSetting(),
            };
        }       

        /// <summary>
        /// GetDefault fills this from GetDefaultPostableCommandsWithDefaultValues, and
        /// EnsureCompletionValidators, CheckAndResetRTFRefCreateNewFlag and
        /// CheckAndCreateCopyOfRTFReference each iterate it.
        /// </summary>
        [JsonProperty(PropertyName = "PostableCommandSettings")]
        public IList<PostableCommandSettings> PostableCommandSettings
        {
            get
            {
                return _postableCommandSettings;
            }
            set
            {
                // For a List<T>, which keeps object's reference equality, passing the same list
                // back returns early even if its items have changed.
                if (Equals(_postableCommandSettings, value)) return;
                _postableCommandSettings = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(PostableCommandSettings)));
            }
        }
        /// <summary>
        /// Builds one PostableCommandSettings for each master entry that should show for the
        /// running app version, blocking the calling thread until the cached master list arrives.
        /// It returns an empty list, never null, when the master list is null or empty.
        /// </summary>
        public static List<PostableCommandSettings> GetDefaultPostableCommandsWithDefaultValues()
        {
            var list = new List<PostableCommandSettings>();
            // GetAwaiter().GetResult() waits synchronously and rethrows the task's original
            // exception rather than an AggregateException, so a failed fetch surfaces here, and
            // through GetDefault, to its caller.
            var MasterPostableCommandInfosList = perform_GetMasterPostableCommands().ConfigureAwait(false).GetAwaiter().GetResult();
            // Both a null and an empty master list skip the loop, leaving the result empty.
            if (MasterPostableCommandInfosList != null && MasterPostableCommandInfosList.Any())
            {
                // Keeps an entry when DontShowAfter is null or equals AppVersion by ordinal
                // comparison. With entries null, "X", "Y" and AppVersion "Y", the null and "Y"
                // entries are kept and "X" is dropped. When LicenseInfo is null, AppVersion is
                // null, and only entries with a null DontShowAfter remain.
                foreach (var masterPostableCommandInfo in MasterPostableCommandInfosList?.Where(x => x.DontShowAfter == null || string.Equals(x.DontShowAfter, SoapApplication.LicenseInfo?.AppVersion)))
                {
                    // Created in the master list's order, so the result keeps that order and holds
                    // exactly one item per kept entry.
                    var model = Soap.Models.PostableCommandSettings.Create(masterPostableCommandInfo);
                    list.Add(model);
                }                
            }
            return list;
        }
        /// <summary>
        /// Collects the master entries that carry any DontShowAfter value. It returns null, not an
        /// empty list, when the master list itself is null or empty, but returns an empty list when
        /// entries exist and none of them carries the value.
        /// </summary>
        public static List<PostableCommandSettings> GetDontShowAfterPostableCommands()
        {
            var list = new List<PostableCommandSettings>();
            var MasterPostableCommandInfosList = perform_GetMasterPostableCommands().ConfigureAwait(false).GetAwaiter().GetResult();
            if (MasterPostableCommandInfosList != null && MasterPostableCommandInfosList.Any())
            {
                // With entries null, "X", "Y", this keeps "X" and "Y" without comparing against
                // AppVersion, so when AppVersion is "Y" the "Y" entry appears both here and in the
                // default list.
                foreach (var masterPostableCommandInfo in MasterPostableCommandInfosList?.Where(x => x.DontShowAfter != null))
                {
                    var model = Soap.Models.PostableCommandSettings.Create(masterPostableCommandInfo);
                    list.Add(model);
                }
                return list;
            }
            return null;
        }

        /// <summary>
        /// A thin async wrapper; ConfigureAwait(false) lets its continuation run without the
        /// caller's synchronization context, which matters because both callers block on the
        /// result.
        /// </summary>
        private static async Task<IList<MasterPostableCommandInfo>> perform_GetMasterPostableCommands()
        {
            return await MelreNixAppHelper.Instance.GetAndCacheMasterPostableCommands().ConfigureAwait(false);
        }
        /// <summary>
        /// The same wrapper pattern for master warning infos, awaiting
        /// MelreNixAppHelper.Instance.GetMasterWarningsInfos with ConfigureAwait(false).
        /// </summary>
        private static async Task<IList<MasterWarningInfo>> Perform_MasterWarningInfo()
        {
            return await MelreNixAppHelper.Instance.GetMasterWarningsInfos().ConfigureAwait(false);
        }

        #region Default Setting For Version 3.2.0

        /// <summary>
        /// Every prompt-after-import, linking and repinning flag starts false, while the nested
        /// unpin settings keep SendEmail true, ReqComment false and the default ProtectionMode,
        /// cast to 0.
        /// </summary>
        internal static PinProtectionSettings GetDefaultPinProtectionSettings()
        {
            // MessageRtf here repeats the plain sentence rather than RTF markup;
            // CheckAndCreateCopyOfRTFReference passes it to RTFReference.CreateIfApplicable when
            // the nested reference is null.
            var  settings =
                new PinProtectionSettings()
                {
                    IsPinProtectionAllowedForOtherUsers = false,
                    RepinProtectedElementsWhenOpeningProjects = false,
                    PromptToPinAndProtectAfterImportingCAD = false,
                    PromptToPinAndProtectAfterCopyOrMonitoring = false,
                    PromptToPinAndProtectAfterLinkingRevit = false,
                    UnpinProtectionSettings = new UnpinProtectionSettings()
                    {
                        ProtectionMode = (int)default(ProtectionMode),
                        SendEmail = true,
                        ReqComment = false,
                        Message = "If you need to unpin the selected element, please comment on why and re-pin the element afterwards.",
                        MessageRtf = "If you need to unpin the selected element, please comment on why and re-pin the element afterwards.",
                    }
                };

            return settings;
        }
        /// <summary>
        /// Builds the single "Do not group" rule: eight conditions, two category lists, an in-place
        /// family flag, two string matches and three family flags, all joined in one AND_ holder.
        /// </summary>
        internal static GroupProtectionSettings GetDefaultGroupProtectionSettings()
        {
            #region CategoryConditions

            // An annotation-category condition using Category_AnyExcept; which options it ticks is
            // decided by the Id filter below.
            var condition_1 = new AnnotationCategoryCondition
            {
                Operator = ComparisonOperatorType.Category_AnyExcept,
                MasterConditionType = (int)MasterConditionType.AnnotationCategory,
            };
            // LoadCondition has to run before Options is read, since every ticking loop in this
            // class walks Options only after this call.
            condition_1.LoadCondition();
            // Options are matched by integer Id: BuiltInCategory members are cast to int and the
            // literal negative numbers are compared the same way; an option whose Id matches
            // neither stays unticked.
            foreach (var option in condition_1.Options.Where(x => x.Id == (int)BuiltInCategory.OST_Dimensions || x.Id == -2000300))
            {
                option.HasChecked = true;
            }
            // FinalizeCondition follows the ticking, the same Load, tick, Finalize order that
            // every category condition in this class keeps.
            condition_1.FinalizeCondition();

            // A model-category condition with Category_AnySelected over the Ids listed in the
            // filter below.
            var condition_2 = new ModelCategoryCondition
            {
                Operator = ComparisonOperatorType.Category_AnySelected,
                MasterConditionType = (int)MasterConditionType.ModelCategory,
            };
            condition_2.LoadCondition();
            // Besides numeric category Ids, the filter compares Item1 of
            // CategoryRuleHelper.DummyCategory_CADImport and DummyCategory_CADLink against each
            // option Id, in the same way as the literal Ids.
            foreach (var option in condition_2.Options.Where(x => x.Id == -2002000 || x.Id == (int)BuiltInCategory.OST_Rooms || x.Id == -2000066 || x.Id == -2000996 || x.Id == -2000831 || x.Id == -2000079 || x.Id == CategoryRuleHelper.DummyCategory_CADImport.Item1 || x.Id == CategoryRuleHelper.DummyCategory_CADLink.Item1 || x.Id == -2000269 || x.Id == -2001352 || x.Id == -2006000 || x.Id == -2001392 || x.Id == -2003600))
            {
                option.HasChecked = true;
            }
            condition_2.FinalizeCondition();

            // A flag-style condition: it gets no LoadCondition and no options, only a
            // MasterConditionType.
            var condition_3 = new InPlaceFamilyCondition()
            {
                MasterConditionType = (int)MasterConditionType.InPlaceFamily
            };
            condition_3.FinalizeCondition();
            // Value is written after FinalizeCondition, the order used for every flag and string
            // condition in this method.
            condition_3.Value = 1;
            #endregion
            #region StringAndSizeConditions

            #region StringConditions
            // Two String_Contains conditions on ParameterValue_String; neither calls LoadCondition
            // before FinalizeCondition, and each gets its search text only afterwards.
            var condition_4 =
                new SingleStringCondition
                {
                    Operator = ComparisonOperatorType.String_Contains,
                    MasterConditionType = (int)MasterConditionType.ParameterValue_String,
                };
            condition_4.FinalizeCondition();
            condition_4.Value = "Model Group";

            var condition_5 = new SingleStringCondition
            {
                Operator = ComparisonOperatorType.String_Contains,
                MasterConditionType = (int)MasterConditionType.ParameterValue_String,
            };
            condition_5.FinalizeCondition();
            condition_5.Value = "Detail Group";

            #endregion

            // LineBasedFamilies, ImagesAndPDFs and HostedFamilies repeat the InPlaceFamily pattern
            // below: FinalizeCondition, then Value = 1.
            var condition_6 = new LineBasedFamiliesCondition()
            {
                MasterConditionType = (int)MasterConditionType.LineBasedFamilies
            };
            condition_6.FinalizeCondition();
            condition_6.Value = 1;


            var condition_7 = new ImagesAndPDFsCondition()
            {
                MasterConditionType = (int)MasterConditionType.ImagesAndPDFs
            };
            condition_7.FinalizeCondition();
            condition_7.Value = 1;

            var condition_8 = new HostedFamiliesCondition()
            {
                MasterConditionType = (int)MasterConditionType.HostedFamilies
            };
            condition_8.FinalizeCondition();
            condition_8.Value = 1;



            #endregion
            // All eight conditions sit as siblings under one AND_ holder with no nested holders,
            // unlike the delete default, which nests holders two levels deep.
            var holderMain = new NestedConditionHolder()
            {
                LogicalOperator = (int)LogicalOperatorType.AND_,
                SingleConditions = new List<SingleConditionBase>
                {
                    condition_1,
                    condition_2,
                    condition_3,
                    condition_4,
                    condition_5,
                    condition_6,
                    condition_7,
                    condition_8,
                },
            };
            // A single-rule list whose rule is created with a target-typed new(), which here
            // creates a GroupProtectionRule.
            var groupProtectionSettings = new GroupProtectionSettings()
{
    RuleList = new List<GroupProtectionRule>
    {
        new()
        {
            // OrderNumber 1 and a fresh RuleGuid, a 36-character string from Guid.ToString(), so
            // every call yields a different id; the message contains an explicit \r\n line break,
            // kept identical in Message and MessageRtf.
            RuleName = "Do not group",
            OrderNumber = 1,
            SendEmail = false,
            ReqComment = false,
            Message = "You have included elements that should not be grouped.\r\nPlease confirm that these elements should be included before finishing creation.",
            MessageRtf = "You have included elements that should not be grouped.\r\nPlease confirm that these elements should be included before finishing creation.",
            NestedConditionHolder = holderMain,
            ProtectionMode = (int)ProtectionMode.Warn,
            RuleGuid = Guid.NewGuid().ToString(),
        }
    }
};

            return groupProtectionSettings;
        }

        /// <summary>
        /// Builds the "Do not copy" rule from three conditions under AND_: selected annotation
        /// categories, selected model categories and in-place families.
        /// </summary>
        internal static CopyProtectionSettings GetDefaultCopyProtectionSettings()
        {
            #region options
            var condition_1 = new AnnotationCategoryCondition
            {
                Operator = ComparisonOperatorType.Category_AnySelected,
                MasterConditionType = (int)MasterConditionType.AnnotationCategory,
            };
            condition_1.LoadCondition();
            // Ticks only the options whose Id equals OST_Grids or OST_Levels cast to int; all
            // other annotation options stay unticked.
            foreach (var option in condition_1.Options.Where(x => x.Id == (int)BuiltInCategory.OST_Grids || x.Id == (int)BuiltInCategory.OST_Levels))
            {
                option.HasChecked = true;
            }
            condition_1.FinalizeCondition();


            var condition_2 = new ModelCategoryCondition
            {
                Operator = ComparisonOperatorType.Category_AnySelected,
                MasterConditionType = (int)MasterConditionType.ModelCategory,
            };
            condition_2.LoadCondition();
            // Ticks OST_Rooms plus three literal Ids; if the loaded list lacks some of these Ids,
            // fewer options get ticked and no error is raised, since the filter just matches what
            // is there.
            foreach (var option in condition_2.Options.Where(x => x.Id == (int)BuiltInCategory.OST_Rooms || x.Id == -2000066 || x.Id == -2000831 || x.Id == -2000079))
            {
                option.HasChecked = true;
            }
            condition_2.FinalizeCondition();

            var condition_3 = new InPlaceFamilyCondition()
            {
                MasterConditionType = (int)MasterConditionType.InPlaceFamily
            };
            condition_3.FinalizeCondition();
            // The same flag pattern as in the group default: FinalizeCondition, then Value = 1.
            condition_3.Value = 1;
            #endregion
            // One AND_ holder with the three conditions as siblings and no nested holders.
            var holderMain = new NestedConditionHolder()
            {
                LogicalOperator = (int)LogicalOperatorType.AND_,
                SingleConditions = new List<SingleConditionBase>
                {
                    condition_1,
                    condition_2,
                    condition_3,
                },
            };

            // The rule text is identical in Message and MessageRtf, and ProtectionMode is Warn, as
            // for every rule in the RuleList defaults built here.
            var copyProtectionSettings = new CopyProtectionSettings()
            {
                RuleList = new List<CopyProtectionRule> {
                    new CopyProtectionRule() {
                        RuleName= "Do not copy",
                        OrderNumber = 1,
                        SendEmail= false,
                        ReqComment = false,
                        Message="You have included elements that should not be copied or arrayed. Please confirm that these elements should be included before finishing the command.",
                        MessageRtf="You have included elements that should not be copied or arrayed. Please confirm that these elements should be included before finishing the command.",
                        NestedConditionHolder= holderMain,
                        ProtectionMode=(int)ProtectionMode.Warn,
                        RuleGuid = Guid.NewGuid().ToString()
                    }
                }
            };
            return copyProtectionSettings;
        }

        /// <summary>
        /// Builds the "Deletes other elements" rule. Numbering the conditions c1 to c4 as below,
        /// its tree reads c1 OR (c2 AND (c3 OR c4)).
        /// </summary>
        internal static DeleteProtectionSettings GetDefaultDeleteProtectionSettings()
        {
            #region CategoryCondition
            // Model categories with Category_AnyExcept, and this method ticks no option before
            // FinalizeCondition.
            var condition_1 = new ModelCategoryCondition
            {
                Operator = ComparisonOperatorType.Category_AnyExcept,
                MasterConditionType = (int)MasterConditionType.ModelCategory,
            };
            condition_1.LoadCondition();
            condition_1.FinalizeCondition();

            // Reuses the ModelCategoryCondition class but sets MasterConditionType to
            // TaggableCategory; the class and the master type are chosen independently.
            var condition_2 = new ModelCategoryCondition
            {
                Operator = ComparisonOperatorType.Category_AnyExcept,
                MasterConditionType = (int)MasterConditionType.TaggableCategory,
            };
            condition_2.LoadCondition();
            // Under AnyExcept, ticks the three BuiltInCategory members named here plus six literal
            // Ids compared as int.
            foreach (var option in condition_2.Options.Where(x => 
            x.Id == (int)BuiltInCategory.OST_StructuralFraming 
            || x.Id == (int)BuiltInCategory.OST_CurtainWallMullions 
            || x.Id == (int)BuiltInCategory.OST_CurtainWallPanels
            || x.Id == -2008015
            || x.Id == -2008043
            || x.Id == -2008149
            || x.Id == -2008123
            || x.Id == -2008124
            || x.Id == -2008122
            ))
            {
                option.HasChecked = true;
            }
            condition_2.FinalizeCondition();

            // An AnnotationCategoryCondition set to TagCategory with AnyExcept; its tick rule
            // below combines a category check with a fixed Id list.
            var condition_3 = new AnnotationCategoryCondition
            {
                Operator = ComparisonOperatorType.Category_AnyExcept,
                MasterConditionType = (int)MasterConditionType.TagCategory,
            };
            condition_3.LoadCondition();
            #region Exclude tags
            // Captured by the filter lambda below, where each option Id is looked up in it with
            // Contains.
            var tagCategories = RevitStatics.TagCategories;
            // && binds tighter than ||, so an option is ticked when its Id is a valid
            // BuiltInCategory absent from tagCategories, or when its Id equals any listed value. A
            // listed Id is ticked even if tagCategories contains it, and an invalid Id is ticked
            // only if listed; && short-circuits, so the cast is used in Contains only after
            // IsValidBuiltInCategory passes.
            foreach (var option in condition_3.Options.Where(x => RevitUtils.IsValidBuiltInCategory(x.Id) && tagCategories.Contains((BuiltInCategory)x.Id) == false || x.Id == -2000264 || x.Id == -2000263 || x.Id == -2005110 || x.Id == -2000265 || x.Id == (int)BuiltInCategory.OST_Dimensions || x.Id == -2000944 || x.Id == -2000510 || x.Id == -2000550 || x.Id == -2007004 || x.Id == -2008058 || x.Id == -2000570 || x.Id == -2005111))
            {
                option.HasChecked = true;
            }
            #endregion
            condition_3.FinalizeCondition();

            // CurrentView is a flag condition: no LoadCondition, then FinalizeCondition, then
            // Value = 1.
            var condition_4 = new CurrentViewCondition
            {
                MasterConditionType = (int)MasterConditionType.CurrentView
            };
            condition_4.FinalizeCondition();
            condition_4.Value = 1;

            #endregion
            // The innermost holder, c3 OR c4.
            var holder_3 = new NestedConditionHolder()
            {
                LogicalOperator = (int)LogicalOperatorType.OR_,
                SingleConditions = new List<SingleConditionBase> { condition_3, condition_4 },
            };
            // The middle holder mixes one single condition and one nested holder under AND_,
            // giving c2 AND (c3 OR c4).
            var holder_1 = new NestedConditionHolder()
            {
                LogicalOperator = (int)LogicalOperatorType.AND_,
                SingleConditions = new List<SingleConditionBase> { condition_2 },
                NestedConditionHolders = new List<NestedConditionHolder> { holder_3 }
            };

            // The root OR_ holder fills both SingleConditions and NestedConditionHolders, so it
            // combines c1 with the middle holder.
            var holderMain = new NestedConditionHolder()
            {
                LogicalOperator = (int)LogicalOperatorType.OR_,
                SingleConditions = new List<SingleConditionBase> { condition_1 },
                NestedConditionHolders = new List<NestedConditionHolder> { holder_1 }
            };



            // The rule attaches only holderMain; the inner holders are reached through its
            // NestedConditionHolders list.
            var deleteProtectionSettings = new DeleteProtectionSettings()
            {
                RuleList = new List<DeleteProtectionRule> {
                    new DeleteProtectionRule() {
                        RuleName= "Deletes other elements",
                        OrderNumber = 1,
                        SendEmail= false,
                        ReqComment = false,
                        Message="You have included elements that should not be deleted. Please confirm that these elements should be included before finishing the command.",
                        MessageRtf="You have included elements that should not be deleted. Please confirm that these elements should be included before finishing the command.",
                        NestedConditionHolder= holderMain,
                        ProtectionMode=(int)ProtectionMode.Warn,
                        RuleGuid = Guid.NewGuid().ToString()
                    }
                }
            };
           return deleteProtectionSettings;
        }

        /// <summary>
        /// Path-based settings for loading families: both location interaction modes are
        /// MandatoryComment, the non-approved protection mode is Warn, and two named PathRulesets
        /// each hold two StringRules.
        /// </summary>
        internal static FamilyLibrarySettings GetDefaultFamilyLibrarySettings()
        {
            var familyLibrarySettings = new FamilyLibrarySettings()
            {
                ApprovedLocationInteractionMode = (int)LocationInteractionMode.MandatoryComment,
                NonApprovedLocationInteractionMode = (int)LocationInteractionMode.MandatoryComment,
                NonApprovedProtectionMode = (int)ProtectionMode.Warn,
                SendEmail = false,
                ReqComment = false,
                Message = "Please indicate the reason you are loading from a non-approved location. Please indicate if you think this family should be part of our standard library.",
                MessageRtf = "Please indicate the reason you are loading from a non-approved location. Please indicate if you think this family should be part of our standard library.",
                PathRuleset = new List<ValueRuleset>
                {
                    new ValueRuleset()
                    {
                        // Each ValueRuleset pairs a StringRule with CompOpt 3 and one with CompOpt
                        // 1, each holding a path fragment; the numeric CompOpt codes are used as
                        // given by whatever reads StringRule.
                        Nm = "Families loaded from AVAIL",
                        Rules = new List<StringRule>()
                        {
                            new StringRule()
                            {
                                CompOpt=3,
                                Val= @"C:\Users\"
                            },
                            new StringRule()
                            {
                                CompOpt=1,
                                Val= @"\AppData\Local\AVAIL\cache\"
                            }
                        }
                    },
                    new ValueRuleset()
                    {
                        Nm = "Families loaded from UNIFI",
                        Rules = new List<StringRule>()
                        {
                            new StringRule()
                            {
                                CompOpt=3,
                                Val= @"C:\Users\"
                            },
                            new StringRule()
                            {
                                CompOpt=1,
                                Val= @"\AppData\Local\Temp\"
                            }
                        }
                    }
                }
            };
            // Copies Message into MessageRtf after construction, so the two end equal even if only
            // the Message literal above is edited.
            familyLibrarySettings.MessageRtf = familyLibrarySettings.Message;
            return familyLibrarySettings;
        }

        /// <summary>
        /// A single "2D Categories" rule: one annotation-category condition with every loaded
        /// option ticked, placed in an OR_ holder.
        /// </summary>
        internal static HideElementsInViewSettings GetDefaultHideElementsInViewSettings()
        {
            var condition_1 = new AnnotationCategoryCondition
            {
                Operator = ComparisonOperatorType.Category_AnySelected,
                MasterConditionType = (int)MasterConditionType.AnnotationCategory,
            };
            condition_1.LoadCondition();
            // Ticks all options without filtering, so the selection covers whatever LoadCondition
            // loaded; an empty option list leaves nothing ticked.
            foreach (var option in condition_1.Options)
            {
                option.HasChecked = true;
            }
            condition_1.FinalizeCondition();


            var holder_1 = new NestedConditionHolder()
            {
                LogicalOperator = (int)LogicalOperatorType.OR_,
                SingleConditions = new List<SingleConditionBase>
                {
                    condition_1,
                },
            };
            // The rule's text is identical in Message and MessageRtf, with OrderNumber 1, Warn and
            // a fresh RuleGuid.
            var hideElementsInViewSettings = new HideElementsInViewSettings
            {
                RuleList = new List<HideElementsInViewRule>
                {
                    new HideElementsInViewRule
                    {
                        RuleName = "2D Categories",
                        OrderNumber = 1,
                        SendEmail = false,
                        ReqComment = false,
                        Message = "You have selected to hide an annotation category element. Please use the temporary hide command instead or contact your project administrator to update the View Filters.",
                        MessageRtf = "You have selected to hide an annotation category element. Please use the temporary hide command instead or contact your project administrator to update the View Filters.",
                        NestedConditionHolder = holder_1,
                        ProtectionMode = (int)ProtectionMode.Warn,
                        RuleGuid = Guid.NewGuid().ToString()
                    }
                }
            };
            return hideElementsInViewSettings;
        }

        /// <summary>
        /// Flat settings without a RuleList: one Warn message, a reminder message, a 120000 ms
        /// approval timeout and a single reminder entry whose Interval of 3600000 ms is 3600
        /// seconds, one hour; CompactModelOptionAfterNSync stores the SyncCompactModelFrequency.Ten
        /// member cast to int.
        /// </summary>
        internal static SyncManagementSettings GetDefaultSyncManagementSettings()
        {
            // MessageRtf holds full RTF markup, while ReminderMessageRtf repeats the plain
            // reminder sentence; CheckAndCreateCopyOfRTFReference builds one reference from each
            // of the two.
            var syncManagementSettings = new SyncManagementSettings()
            {
                //General Protection Setting
                ProtectionMode = (int)ProtectionMode.Warn,
                SendEmail = false,
                ReqComment = false,
                Message = "Another user is currently synchronizing the same file. Select Add to Queue to be notified when the file is free to be synced.",
                MessageRtf = "{\\rtf1\\ansi\\ansicpg1252\\uc1\\htmautsp\\deff2{\\fonttbl{\\f0\\fcharset0 Times New Roman;}{\\f2\\fcharset0 Segoe UI;}}{\\colortbl\\red0\\green0\\blue0;\\red255\\green255\\blue255;}\\loch\\hich\\dbch\\pard\\plain\\ltrpar\\itap0{\\lang1033\\fs18\\f2\\cf0 \\cf0\\qc{\\f2 {\\lang16393\\ltrch Another user is currently synchronizing the same file. Select }{\\lang16393\\b\\ltrch Add to Queue}{\\lang16393\\ltrch  to be notified when the file is free to be synced.}\\li0\\ri0\\sa180\\sb0\\fi0\\qc\\par}\r\n}\r\n}",
                EnableSyncReminderSettings = true,
                ReminderMessage = "This is a reminder to synchronize the file with the central model. It is important to synchronize frequently to prevent extended sync times.",
                ReminderMessageRtf = "This is a reminder to synchronize the file with the central model. It is important to synchronize frequently to prevent extended sync times.",
                ApprovalTimeoutMs = 120000,//02:00
                AutoSyncAfterTimeOut = false,
                PreventSnoozingLastReminder = false,
                EnableCompactModelOption = false,
                CompactModelOptionAfterNSync = (int)SyncCompactModelFrequency.Ten,
                SyncReminderSettingsList = new List<SyncReminderSettings>
                {
                    new SyncReminderSettings() { OrderNo = 1, Interval = 3600000 }
                }
            };
            return syncManagementSettings;
        }

        /// <summary>
        /// A single "All Categories" mirror rule: a model-category condition with every loaded
        /// option ticked, inside an OR_ holder.
        /// </summary>
        internal static MirrorProtectionSettings GetDefaultMirroProtectionSetting()
        {
            #region CategoryCondition 

            var condition_1 = new ModelCategoryCondition
            {
                Operator = ComparisonOperatorType.Category_AnySelected,
                MasterConditionType = (int)MasterConditionType.ModelCategory,
            };
            condition_1.LoadCondition();
            // Ticks every option without an Id filter, unlike the group and copy defaults.
            foreach (var option in condition_1.Options)
            {
                option.HasChecked = true;
            }
            condition_1.FinalizeCondition();

            #endregion
            var holder_1 = new NestedConditionHolder()
            {
                LogicalOperator = (int)LogicalOperatorType.OR_,
                SingleConditions = new List<SingleConditionBase>
                {
                    condition_1,
                },
            };

            // Warn mode, no e-mail, no required comment, OrderNumber 1 and a fresh RuleGuid on
            // each call.
            var mirrorProtectionSettings = new MirrorProtectionSettings()
            {
                RuleList = new List<MirrorProtectionRule>
                {
                    new MirrorProtectionRule()
                    {
                        RuleName = "All Categories",
                        OrderNumber = 1,
                        SendEmail = false,
                        ReqComment = false,
                        Message = "Mirroring the selected elements can cause issues in the family's function or model accuracy. Contact your project administrator for an altered/mirrored version of the desired family.",
                        MessageRtf = "Mirroring the selected elements can cause issues in the family's function or model accuracy. Contact your project administrator for an altered/mirrored version of the desired family.",
                        NestedConditionHolder = holder_1,
                        ProtectionMode = (int)ProtectionMode.Warn,
                        RuleGuid = Guid.NewGuid().ToString()
                    }
                }
            };
            return mirrorProtectionSettings;
        }

        /// <summary>
        /// A single "All Families" rule: family annotation and family model categories, each fully
        /// ticked, joined under AND_.
        /// </summary>
        internal static EditFamilyProtectionSettings GetDefaultEditFamilyProtectionSetting()
        {
            #region CategoryCondition 

            // Uses MasterConditionType.FamilyAnnotationCategory rather than AnnotationCategory,
            // and the second condition uses FamilyModelCategory.
            var condition_1 = new AnnotationCategoryCondition
            {
                Operator = ComparisonOperatorType.Category_AnySelected,
                MasterConditionType = (int)MasterConditionType.FamilyAnnotationCategory
            };
            condition_1.LoadCondition();
            foreach (var option in condition_1.Options)
            {
                option.HasChecked = true;
            }
            condition_1.FinalizeCondition();

            var condition_2 = new ModelCategoryCondition
            {
                Operator = ComparisonOperatorType.Category_AnySelected,
                MasterConditionType = (int)MasterConditionType.FamilyModelCategory,
            };
            condition_2.LoadCondition();
            foreach (var option in condition_2.Options)
            {
                option.HasChecked = true;
            }
            condition_2.FinalizeCondition();

            #endregion
            // Both conditions are siblings under AND_, the same shape as the family type default.
            var holder_1 = new NestedConditionHolder()
            {
                LogicalOperator = (int)LogicalOperatorType.AND_,
                SingleConditions = new List<SingleConditionBase>
                {
                    condition_1,
                    condition_2
                },
            };

            var editFamilyProtectionSettings = new EditFamilyProtectionSettings()
            {
                RuleList = new List<EditFamilyProtectionRule>
                {
                    new EditFamilyProtectionRule()
                    {
                        RuleName = "All Families",
                        OrderNumber = 1,
                        SendEmail = false,
                        ReqComment = false,
                        Message = "The family you are attempting to override is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.",
                        MessageRtf = "The family you are attempting to override is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.",
                        NestedConditionHolder = holder_1,
                        ProtectionMode = (int)ProtectionMode.Warn,
                        RuleGuid = Guid.NewGuid().ToString()
                    }
                }
            };
            return editFamilyProtectionSettings;
        }

        /// <summary>
        /// A single "Families over 3 MB" rule on file size, with LocationInteractionMode
        /// MandatoryComment set on the rule itself.
        /// </summary>
        internal static FamilyLibraryProtectionSettings GetDefaultFamilyLibraryProtectionSettings()
        {
            #region NestedCondition
            #region SizeCondition
            var condition_1 = new FileSizeCondition
            {
                Operator = ComparisonOperatorType.Size_GreaterThan,
                MasterConditionType = (int)MasterConditionType.FileSize,
            };
            // LoadCondition runs first, then Value and UnitTypeId are written, so these two are
            // the last values set on the condition.
            condition_1.LoadCondition();
            // Value 3 together with the MegaBytes unit id below and Size_GreaterThan gives the 3
            // MB threshold named by the rule; changing the unit string changes what the 3 is
            // measured in.
            condition_1.Value = 3;
            condition_1.UnitTypeId = "guardian.unit.unit:MegaBytes";
            #endregion
            // An OR_ holder with the file-size condition as its only member.
            var holder_1 = new NestedConditionHolder()
            {
                LogicalOperator = (int)LogicalOperatorType.OR_,
                SingleConditions = new List<SingleConditionBase>
                {
                    condition_1,
                },
            };
            #endregion

            var familyLibraryProtectionSettings = new FamilyLibraryProtectionSettings()
            {
                RuleList = new List<FamilyLibraryProtectionRule>
                {
                    new FamilyLibraryProtectionRule()
                    {
                        RuleName = "Families over 3 MB",
                        OrderNumber = 1,
                        SendEmail = false,
                        ReqComment = false,
                        Message = "Family file size can significantly affect model performance. Please consult with your BIM Team for more information.",
                        MessageRtf = "Family file size can significantly affect model performance. Please consult with your BIM Team for more information.",
                        NestedConditionHolder = holder_1,
                        ProtectionMode = (int)ProtectionMode.Warn,
                        LocationInteractionMode = (int)LocationInteractionMode.MandatoryComment,
                        RuleGuid = Guid.NewGuid().ToString()
                    }
                }
            };
            return familyLibraryProtectionSettings;
        }

        /// <summary>
        /// A single "All Family Types" rule: every annotation and every model category option
        /// ticked, with both conditions under AND_.
        /// </summary>
        internal static FamilyTypeProtectionSettings GetDefaultFamilyTypeProtectionSetting()
        {
            #region CategoryConditions

            var condition_1 = new AnnotationCategoryCondition
            {
                Operator = ComparisonOperatorType.Category_AnySelected,
                MasterConditionType = (int)MasterConditionType.AnnotationCategory,
            };
            condition_1.LoadCondition();
            // Ticks every annotation option; the model-category loop below does the same for its
            // own options.
            foreach (var option in condition_1.Options)
            {
                option.HasChecked = true;
            }
            condition_1.FinalizeCondition();

            var condition_2 = new ModelCategoryCondition
            {
                Operator = ComparisonOperatorType.Category_AnySelected,
                MasterConditionType = (int)MasterConditionType.ModelCategory,
            };
            condition_2.LoadCondition();
            foreach (var option in condition_2.Options)
            {
                option.HasChecked = true;
            }
            condition_2.FinalizeCondition();

            #endregion
            var holder_1 = new NestedConditionHolder()
            {
                LogicalOperator = (int)LogicalOperatorType.AND_,
                SingleConditions = new List<SingleConditionBase>
                {
                    condition_1,
                    condition_2
                },
            };

            var familyTypeProtectionSettings = new FamilyTypeProtectionSettings()
            {
                RuleList = new List<FamilyTypeProtectionRule>
                {
                    new FamilyTypeProtectionRule()
                    {
                        RuleName = "All Family Types",
                        OrderNumber = 1,
                        SendEmail = false,
                        ReqComment = false,
                        Message = "The family type you are modifying is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.",
                        MessageRtf = "The family type you are modifying is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.",
                        NestedConditionHolder = holder_1,
                        ProtectionMode = (int)ProtectionMode.Warn,
                        RuleGuid = Guid.NewGuid().ToString()
                    }
                }
            };
            return familyTypeProtectionSettings;
        }

        /// <summary>
        /// A single "All View Templates" rule built on a DisciplineCondition with
        /// Category_AnyExcept and nothing ticked.
        /// </summary>
        internal static ViewTemplateProtectionSettings GetDefaultViewTemplateProtectionSetting()
        {
            #region CategoryConditions

            var condition_1 = new DisciplineCondition()
            {
                Operator = ComparisonOperatorType.Category_AnyExcept,
                MasterConditionType = (int)MasterConditionType.Discipline
            };
            // Load then Finalize with no ticking in between, the same shape as the first delete
            // condition and the view filter default.
            condition_1.LoadCondition();
            condition_1.FinalizeCondition();

            #endregion
            var holder_1 = new NestedConditionHolder()
            {
                LogicalOperator = (int)LogicalOperatorType.AND_,
                SingleConditions = new List<SingleConditionBase>
                {
                    condition_1,
                },
            };

            // Built even though GetDefault sets EnableViewTemplateProtection to false.
            var viewTemplateProtectionSettings = new ViewTemplateProtectionSettings()
            {
                RuleList = new List<ViewTemplateProtectionRule>
                {
                    new ViewTemplateProtectionRule()
                    {
                        RuleName = "All View Templates",
                        OrderNumber = 1,
                        SendEmail = false,
                        ReqComment = false,
                        Message = "The view template you are modifying is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.",
                        MessageRtf = "The view template you are modifying is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.",
                        NestedConditionHolder = holder_1,
                        ProtectionMode = (int)ProtectionMode.Warn,
                        RuleGuid = Guid.NewGuid().ToString()
                    }
                }
            };
            return viewTemplateProtectionSettings;
        }

        /// <summary>
        /// A single "All View Filters" rule on a ModelCategoryCondition typed FilterableCategory,
        /// AnyExcept, with nothing ticked.
        /// </summary>
        internal static ViewFilterProtectionSettings GetDefaultViewFilterProtectionSetting()
        {
            #region CategoryConditions

            var condition_1 = new ModelCategoryCondition()
            {
                Operator = ComparisonOperatorType.Category_AnyExcept,
                MasterConditionType = (int)MasterConditionType.FilterableCategory
            };
            condition_1.LoadCondition();
            condition_1.FinalizeCondition();

            #endregion
            // An AND_ holder with one condition.
            var holder_1 = new NestedConditionHolder()
            {
                LogicalOperator = (int)LogicalOperatorType.AND_,
                SingleConditions = new List<SingleConditionBase>
                {
                    condition_1,
                },
            };

            var viewFilterProtectionSettings = new ViewFilterProtectionSettings()
            {
                RuleList = new List<ViewFilterProtectionRule>
                {
                    new ViewFilterProtectionRule()
                    {
                        RuleName = "All View Filters",
                        OrderNumber = 1,
                        SendEmail = false,
                        ReqComment = false,
                        Message = "The view filter you are modifying is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.",
                        MessageRtf = "The view filter you are modifying is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.",
                        NestedConditionHolder = holder_1,
                        ProtectionMode = (int)ProtectionMode.Warn,
                        RuleGuid = Guid.NewGuid().ToString()
                    }
                }
            };
            return viewFilterProtectionSettings;
        }

        /// <summary>
        /// Builds a location rule from a String_BeginsWith condition on conditionValue1 and a
        /// String_Contains condition on conditionValue2, both on MasterConditionType.Location and
        /// joined under AND_. For example, ruleName "R" with values "A" and "B" yields rule "R"
        /// whose two conditions hold "A" and "B". Every rule it makes carries OrderNumber 1 and its
        /// own fresh RuleGuid.
        /// </summary>
        private static FamilyLibraryProtectionRule CreateDefaultRule(string ruleName, string conditionValue1, string conditionValue2)
        {
            // Create new rule model class
            var rule = new FamilyLibraryProtectionRule()
            {
                RuleName = ruleName,
                OrderNumber = 1,
                SendEmail = false,
                ReqComment = false,
                Message = "Please indicate the reason you are loading from this location. Please indicate if you think this family should be part of our standard library.",
                MessageRtf = "Please indicate the reason you are loading from this location. Please indicate if you think this family should be part of our standard library.",
                LocationInteractionMode = (int)LocationInteractionMode.MandatoryComment,
                ProtectionMode = (int)ProtectionMode.Warn,
                RuleGuid = Guid.NewGuid().ToString()
            };

            // Create new condition class
            var conditionBegins = CreateCondition(conditionValue1, MasterConditionType.Location, ComparisonOperatorType.String_BeginsWith);
            // Both conditions go through CreateCondition, so each one gets LoadCondition before
            // its operator and value are set.
            var conditionContains = CreateCondition(conditionValue2, MasterConditionType.Location, ComparisonOperatorType.String_Contains);

            // We need to create the nested condition holder to hold all of the required conditions
            var conditionHolder = new NestedConditionHolder()
            {
                LogicalOperator = (int)LogicalOperatorType.AND_,
                SingleConditions = new List<SingleConditionBase>()
                {
                    conditionBegins,
                    conditionContains,
                }
            };
            // The holder is attached after the rule's initializer, so the returned rule always has
            // both conditions in place.
            rule.NestedConditionHolder = conditionHolder;
            return rule;
        }
        /// <summary>
        /// Always creates a SingleStringCondition, whatever master type is passed; the only caller
        /// here passes MasterConditionType.Location.
        /// </summary>
        private static SingleStringCondition CreateCondition(string value, MasterConditionType masterConditionType, ComparisonOperatorType comparisonOperatorType)
        {
            var condition = new SingleStringCondition()
            {
                MasterConditionType = (int)masterConditionType
            };
            // MasterConditionType is set in the initializer before LoadCondition, and Operator and
            // Value are assigned after it, so those two are the last values written before return.
            condition.LoadCondition();
            condition.Operator = comparisonOperatorType;
            condition.Value = value;
            return condition;
        }

        #endregion

        #region AdminComments

        /// <summary>
        /// Built from AdminCommentForUnpinRtf by CheckAndCreateCopyOfRTFReference and passed to
        /// CleanRTFReferenceNewStartAfterSaving by CheckAndResetRTFRefCreateNewFlag; the long
        /// constructor's unpinRTFReference parameter also sets it.
        /// </summary>
        [JsonProperty(PropertyName = "UnpinRTFReference")]
        public RTFReference UnpinRTFReference
        {
            get
            {
                return _unpinRTFReference;
            }
            set
            {
                if (Equals(_unpinRTFReference, value)) return;
                _unpinRTFReference = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(UnpinRTFReference)));
            }
        }
        #endregion

        /// <summary>
        /// Fills the CompletionValidator and AdditionalDataProvider of each postable command that
        /// lacks one and keeps existing ones, so repeated calls change nothing once both are set; a
        /// null list is a no-op.
        /// </summary>
        public void EnsureCompletionValidators()
        {
            if (PostableCommandSettings != null)
            {
                foreach (var setting in PostableCommandSettings)
                {
                    if (setting.CompletionValidator == null)
                    {
                        // Each factory receives the setting it is being attached to, so the
                        // created object is tied to that command entry.
                        setting.CompletionValidator = CommandCompletionValidator.Create(setting);
                    }

                    if (setting.AdditionalDataProvider == null)
                    {
                        setting.AdditionalDataProvider = CommandAdditionalDataProvider.Create(setting);
                    }
                }
            }
        }
        /// <summary>
        /// Passes the RTFReference held by each postable command, by each rule in the RuleList
        /// groups and by the flat unpin and library settings to
        /// RTFReference.CleanRTFReferenceNewStartAfterSaving; null groups and empty lists are
        /// skipped.
        /// </summary>
        internal void CheckAndResetRTFRefCreateNewFlag()
        {
            // Any() == true covers a null list, where the null-conditional yields null and null ==
            // true is false, and an empty list in one test.
            if (PostableCommandSettings?.Any() == true)
            {
                foreach (var postableCommandSetting in PostableCommandSettings)
                {
                    RTFReference.CleanRTFReferenceNewStartAfterSaving(postableCommandSetting.RTFReference);
                }
            }
            // The same guarded loop repeats for each RuleList-based group; a rule whose own
            // RTFReference is null is still passed through.
            if (CopyProtectionSettings?.RuleList?.Any() == true)
            {
                foreach (var copyProtectionRule in CopyProtectionSettings?.RuleList)
                {
                    RTFReference.CleanRTFReferenceNewStartAfterSaving(copyProtectionRule.RTFReference);
                }
            }
            // The three top-level references are passed without a null guard, so the clean-up call
            // receives null for any of them that is unset.
            RTFReference.CleanRTFReferenceNewStartAfterSaving(EditFamilyRTFReference);
            RTFReference.CleanRTFReferenceNewStartAfterSaving(MirrorFamilyRTFReference);
            RTFReference.CleanRTFReferenceNewStartAfterSaving(UnpinRTFReference);
            // The nested unpin reference is reached only when both PinProtectionSettings and its
            // UnpinProtectionSettings are non-null.
            if (PinProtectionSettings?.UnpinProtectionSettings != null)
            {
                RTFReference.CleanRTFReferenceNewStartAfterSaving(PinProtectionSettings.UnpinProtectionSettings.RTFReference);
            }
            if (GroupProtectionSettings?.RuleList?.Any() == true)
            {
                foreach (var groupProtectionRule in GroupProtectionSettings?.RuleList)
                {
                    RTFReference.CleanRTFReferenceNewStartAfterSaving(groupProtectionRule.RTFReference);
                }
            }
            if (DeleteProtectionSettings?.RuleList?.Any() == true)
            {
                foreach (var deleteProtectionRule in DeleteProtectionSettings?.RuleList)
                {
                    RTFReference.CleanRTFReferenceNewStartAfterSaving(deleteProtectionRule.RTFReference);
                }
            }
            // FamilyLibrarySettings holds one reference rather than a rule list, so it gets a
            // single call.
            if (FamilyLibrarySettings != null)
            {
                RTFReference.CleanRTFReferenceNewStartAfterSaving(FamilyLibrarySettings.RTFReference);
            }
            if (MirrorProtectionSettings?.RuleList?.Any() == true)
            {
                foreach (var mirrorProtectionRule in MirrorProtectionSettings?.RuleList)
                {
                    RTFReference.CleanRTFReferenceNewStartAfterSaving(mirrorProtectionRule.RTFReference);
                }
            }
            if (HideElementsInViewSettings?.RuleList?.Any() == true)
            {
                foreach (var hideElementsInViewRule in HideElementsInViewSettings?.RuleList)
                {
                    RTFReference.CleanRTFReferenceNewStartAfterSaving(hideElementsInViewRule.RTFReference);
                }
            }
            if (EditFamilyProtectionSettings?.RuleList?.Any() == true)
            {
                foreach (var editFamilyProtectionRule in EditFamilyProtectionSettings?.RuleList)
                {
                    RTFReference.CleanRTFReferenceNewStartAfterSaving(editFamilyProtectionRule.RTFReference);
                }
            }
            if (FamilyTypeProtectionSettings?.RuleList?.Any() == true)
            {
                foreach (var familyTypeRule in FamilyTypeProtectionSettings?.RuleList)
                {
                    RTFReference.CleanRTFReferenceNewStartAfterSaving(familyTypeRule.RTFReference);
                }
            }
            if (ViewTemplateProtectionSettings?.RuleList?.Any() == true)
            {
                foreach (var viewTemplateRule in ViewTemplateProtectionSettings?.RuleList)
                {
                    RTFReference.CleanRTFReferenceNewStartAfterSaving(viewTemplateRule.RTFReference);
                }
            }
            if (ViewFilterProtectionSettings?.RuleList?.Any() == true)
            {
                foreach (var viewFilterRule in ViewFilterProtectionSettings?.RuleList)
                {
                    RTFReference.CleanRTFReferenceNewStartAfterSaving(viewFilterRule.RTFReference);
                }
            }
        }
        /// <summary>
        /// For each RTF-bearing setting, either creates a reference from the stored Rtf text when
        /// none exists, or replaces the existing one with the result of CreateCopyOfRTFReference
        /// over its DeepClone and the current Rtf text; null groups and empty rule lists are
        /// skipped.
        /// </summary>
        internal void CheckAndCreateCopyOfRTFReference()
        {
            if (PostableCommandSettings?.Any() == true)
            {
                foreach (var postableCommandSetting in PostableCommandSettings)
                {
                    // In both branches the property is reassigned to the factory's return value,
                    // so code still holding the previous reference object does not see the
                    // replacement.
                    if (postableCommandSetting.RTFReference == null) postableCommandSetting.RTFReference = RTFReference.CreateIfApplicable(postableCommandSetting.MessageRtf);
                    else postableCommandSetting.RTFReference = RTFReference.CreateCopyOfRTFReference(postableCommandSetting.RTFReference.DeepClone(), postableCommandSetting.MessageRtf);
                }
            }
            // The same two-branch pattern runs for every copy rule, each reading its own
            // MessageRtf.
            if (CopyProtectionSettings?.RuleList?.Any() == true)
            {
                foreach (var copyProtectionRule in CopyProtectionSettings?.RuleList)
                {
                    if (copyProtectionRule.RTFReference == null) copyProtectionRule.RTFReference = RTFReference.CreateIfApplicable(copyProtectionRule.MessageRtf);
                    else copyProtectionRule.RTFReference = RTFReference.CreateCopyOfRTFReference(copyProtectionRule.RTFReference.DeepClone(), copyProtectionRule.MessageRtf);
                }
            }
            // The top-level references take their RTF source from the AdminComment...Rtf strings,
            // which GetDefault leaves null; the assignment goes through the property setter and so
            // may notify.
            if (EditFamilyRTFReference == null) EditFamilyRTFReference = RTFReference.CreateIfApplicable(AdminCommentForEditFamilyRtf);
            else EditFamilyRTFReference = RTFReference.CreateCopyOfRTFReference(EditFamilyRTFReference.DeepClone(), AdminCommentForEditFamilyRtf);

            if (MirrorProtectionSettings?.RuleList?.Any() == true)
            {
                foreach (var mirrorProtectionRule in MirrorProtectionSettings?.RuleList)
                {
                    if (mirrorProtectionRule.RTFReference == null) mirrorProtectionRule.RTFReference = RTFReference.CreateIfApplicable(mirrorProtectionRule.MessageRtf);
                    else mirrorProtectionRule.RTFReference = RTFReference.CreateCopyOfRTFReference(mirrorProtectionRule.RTFReference.DeepClone(), mirrorProtectionRule.MessageRtf);
                }
            }
            if (UnpinRTFReference == null) UnpinRTFReference = RTFReference.CreateIfApplicable(AdminCommentForUnpinRtf);
            else UnpinRTFReference = RTFReference.CreateCopyOfRTFReference(UnpinRTFReference.DeepClone(), AdminCommentForUnpinRtf);

            // Guarded like the reset method: both PinProtectionSettings and
            // UnpinProtectionSettings must be non-null before the nested reference is rebuilt.
            if (PinProtectionSettings?.UnpinProtectionSettings != null)
            {
                if (PinProtectionSettings.UnpinProtectionSettings.RTFReference == null) PinProtectionSettings.UnpinProtectionSettings.RTFReference = RTFReference.CreateIfApplicable(PinProtectionSettings.UnpinProtectionSettings.MessageRtf);
                else PinProtectionSettings.UnpinProtectionSettings.RTFReference = RTFReference.CreateCopyOfRTFReference(PinProtectionSettings.UnpinProtectionSettings.RTFReference.DeepClone(), PinProtectionSettings.UnpinProtectionSettings.MessageRtf);
            }
            if (GroupProtectionSettings?.RuleList?.Any() == true)
            {
                foreach (var groupProtectionRule in GroupProtectionSettings?.RuleList)
                {
                    if (groupProtectionRule.RTFReference == null) groupProtectionRule.RTFReference = RTFReference.CreateIfApplicable(groupProtectionRule.MessageRtf);
                    else groupProtectionRule.RTFReference = RTFReference.CreateCopyOfRTFReference(groupProtectionRule.RTFReference.DeepClone(), groupProtectionRule.MessageRtf);
                }
            }
            if (DeleteProtectionSettings?.RuleList?.Any() == true)
            {
                foreach (var deleteProtectionRule in DeleteProtectionSettings?.RuleList)
                {
                    if (deleteProtectionRule.RTFReference == null) deleteProtectionRule.RTFReference = RTFReference.CreateIfApplicable(deleteProtectionRule.MessageRtf);
                    else deleteProtectionRule.RTFReference = RTFReference.CreateCopyOfRTFReference(deleteProtectionRule.RTFReference.DeepClone(), deleteProtectionRule.MessageRtf);
                }
            }
            // FamilyLibrarySettings is handled as one object with a single reference built from
            // its MessageRtf, which GetDefaultFamilyLibrarySettings sets equal to Message.
            if (FamilyLibrarySettings != null)
            {
                if (FamilyLibrarySettings.RTFReference == null) FamilyLibrarySettings.RTFReference = RTFReference.CreateIfApplicable(FamilyLibrarySettings.MessageRtf);
                else FamilyLibrarySettings.RTFReference = RTFReference.CreateCopyOfRTFReference(FamilyLibrarySettings.RTFReference.DeepClone(), FamilyLibrarySettings.MessageRtf);
            }
            if (HideElementsInViewSettings?.RuleList?.Any() == true)
            {
                foreach (var hideElementsInViewRule in HideElementsInViewSettings?.RuleList)
                {
                    if (hideElementsInViewRule.RTFReference == null) hideElementsInViewRule.RTFReference = RTFReference.CreateIfApplicable(hideElementsInViewRule.MessageRtf);
                    else hideElementsInViewRule.RTFReference = RTFReference.CreateCopyOfRTFReference(hideElementsInViewRule.RTFReference.DeepClone(), hideElementsInViewRule.MessageRtf);
                }
            }
            // Sync settings carry two references, each rebuilt from its own Rtf text: MessageRtf
            // for RTFReference and ReminderMessageRtf for ReminderRTFReference.
            if (SyncManagementSettings != null)
            {
                if (SyncManagementSettings?.RTFReference == null) SyncManagementSettings.RTFReference = RTFReference.CreateIfApplicable(SyncManagementSettings.MessageRtf);
                else SyncManagementSettings.RTFReference = RTFReference.CreateCopyOfRTFReference(SyncManagementSettings.RTFReference.DeepClone(), SyncManagementSettings.MessageRtf);

                if (SyncManagementSettings?.ReminderRTFReference == null) SyncManagementSettings.ReminderRTFReference = RTFReference.CreateIfApplicable(SyncManagementSettings.ReminderMessageRtf);
                else SyncManagementSettings.ReminderRTFReference = RTFReference.CreateCopyOfRTFReference(SyncManagementSettings.ReminderRTFReference.DeepClone(), SyncManagementSettings.ReminderMessageRtf);
            }
            if (EditFamilyProtectionSettings?.RuleList?.Any() == true)
            {
                foreach (var editFamilyProtectionRule in EditFamilyProtectionSettings?.RuleList)
                {
                    if (editFamilyProtectionRule.RTFReference == null) editFamilyProtectionRule.RTFReference = RTFReference.CreateIfApplicable(editFamilyProtectionRule.MessageRtf);
                    else editFamilyProtectionRule.RTFReference = RTFReference.CreateCopyOfRTFReference(editFamilyProtectionRule.RTFReference.DeepClone(), editFamilyProtectionRule.MessageRtf);
                }
            }
            if (FamilyTypeProtectionSettings?.RuleList?.Any() == true)
            {
                foreach (var familyTypeRule in FamilyTypeProtectionSettings?.RuleList)
                {
                    if (familyTypeRule.RTFReference == null) familyTypeRule.RTFReference = RTFReference.CreateIfApplicable(familyTypeRule.MessageRtf);
                    else familyTypeRule.RTFReference = RTFReference.CreateCopyOfRTFReference(familyTypeRule.RTFReference.DeepClone(), familyTypeRule.MessageRtf);
                }
            }
            if (ViewTemplateProtectionSettings?.RuleList?.Any() == true)
            {
                foreach (var viewTemplateRule in ViewTemplateProtectionSettings?.RuleList)
                {
                    if (viewTemplateRule.RTFReference == null) viewTemplateRule.RTFReference = RTFReference.CreateIfApplicable(viewTemplateRule.MessageRtf);
                    else viewTemplateRule.RTFReference = RTFReference.CreateCopyOfRTFReference(viewTemplateRule.RTFReference.DeepClone(), viewTemplateRule.MessageRtf);
                }
            }
            if (ViewFilterProtectionSettings?.RuleList?.Any() == true)
            {
                foreach (var viewFilterRule in ViewFilterProtectionSettings?.RuleList)
                {
                    if (viewFilterRule.RTFReference == null) viewFilterRule.RTFReference = RTFReference.CreateIfApplicable(viewFilterRule.MessageRtf);
                    else viewFilterRule.RTFReference = RTFReference.CreateCopyOfRTFReference(viewFilterRule.RTFReference.DeepClone(), viewFilterRule.MessageRtf);
                }
            }
        }

        /// <summary>
        /// Chosen by new UserInteractionSettings() and by GetDefault's initializer, since C#
        /// prefers it over the overload whose parameters are all optional; every field keeps its
        /// default, so flags, strings and settings are null and IsModelDirty is false.
        /// </summary>
        public UserInteractionSettings()
        {
        }

        /// <summary>
        /// Assigns every parameter through its property setter in declaration order. Because the
        /// fields start null, a null argument returns early in the setter, and only non-null
        /// arguments reach OnPropertyChanged during construction.
        /// </summary>
        public UserInteractionSettings(
            IList<PostableCommandSettings> postableCommandSettings = null,
            bool? promptUserForDuplicates = null,
            bool? promptUserForUnpin = null,
            string adminCommentForUnpin = null,
            string adminCommentForUnpinRtf = null,
            RTFReference unpinRTFReference = null,
            bool? isRequireCommentOnUnpin = null,
            bool? isNotifyOnUnpin = null,
            int? protectionModeUnpin = null,
            bool? isPinProtectionAllowedForOtherUsers = null,
            bool? autoMergeIncomingDupFamilies = null,
            string userInteractionOverridePassword = null,
            bool? allowScreenshots = null,
            bool? sendEmailWithComment = null,
            bool? promptUserForCopyInPlaceFamily = null,
            string adminCommentForCopyInPlaceFamily = null,
            string adminCommentForCopyInPlaceFamilyRtf = null,
            RTFReference copyInPlaceFamilyRTFReference = null,
            bool? isRequireCommentOnCopyInPlaceFamily = null,
            bool? isNotifyOnCopyInPlaceFamily = null,
            bool? isRequirePasswordOnCopyInPlaceFamily = null,
            int? protectionModeCopyInPlace = null,
            CopyProtectionElementSelection copyProtectionElementSelection = null,
            bool? promptUserForMirrorFamily = null,
            string adminCommentForMirrorFamily = null,
            string adminCommentForMirrorFamilyRtf = null,
            RTFReference mirrorFamilyRTFReference = null,
            bool? isRequireCommentOnMirrorFamily = null,
            bool? isNotifyOnMirrorFamily = null,
            bool? isRequirePasswordOnMirrorFamily = null,
            int? protectionModeMirrorFamily = null,
            bool? promptUserForEditFamily = null,
            string adminCommentForEditFamily = null,
            string adminCommentForEditFamilyRtf = null,
            RTFReference editFamilyRTFReference = null,
            bool? isRequireCommentOnEditFamily = null,
            bool? isNotifyOnEditFamily = null,
            bool? isRequirePasswordOnEditFamily = null,
            int? protectionModeEditFamily = null,
            bool? askToRememberOnRenameFamily = null,
            bool? enableViewportSelectionTool = null,
            bool? promptUserForDeleteWithDependents = null,
            bool? isNotifyOnDeleteWithDependents = null,
            bool? enableWarningTracking = null,
            bool? enableWorksetManagerTool = null,
            bool? enableRunWorkSetAutomatically = null,
            bool? enableSetActiveWorkset = null,
            bool? enableParameterPrompts = null,
            bool? enableLibrarySettings = null,
            bool? suppressPromptOnRenameLevel = null,
            bool? suppressPromptOnRenameView = null,
            bool? enableGroupProtection = null,
            GroupProtectionSetting groupProtectionSetting = null,
            WarningTrackingSettings warningTrackingSettings = null,
            FamilyLibrarySettings familyLibrarySettings = null,
            bool? enableHideElementsInView = null,
            HideElementsInViewSettings hideElementsInViewSettings = null,
            bool? enableSyncManagement = null,
            SyncManagementSettings syncManagementSettings = null,
            bool? enableMirrorFamilyProtection = null,
            MirrorProtectionSettings mirrorProtectionSettings = null,
            bool? enableEditFamilyProtection = null,
            EditFamilyProtectionSettings editFamilyProtectionSettings = null,
            bool? enableFamilyLibrarySettings = null,
            FamilyLibraryProtectionSettings familyLibraryProtectionSettings = null,
            GroupProtectionSettings groupProtectionSettings = null,
            CopyProtectionSettings copyProtectionSettings = null,
            DeleteProtectionSettings deleteProtectionSettings = null,
            PinProtectionSettings pinProtectionSettings = null,
            bool? enableFamilyTypeProtection = null,
            FamilyTypeProtectionSettings familyTypeProtectionSettings = null,
            bool? enableViewTemplateProtection = null,
            ViewTemplateProtectionSettings viewTemplateProtectionSettings = null,
            bool? enableViewFilterProtection = null,
            ViewFilterProtectionSettings viewFilterProtectionSettings = null)
        {
            // PostableCommandSettings is stored as the very list passed in, not a copy.
            PostableCommandSettings = postableCommandSettings;
            PromptUserForDuplicates = promptUserForDuplicates;
            PromptUserForUnpin = promptUserForUnpin;
            AdminCommentForUnpin = adminCommentForUnpin;
            AdminCommentForUnpinRtf = adminCommentForUnpinRtf;
            // UnpinRTFReference is set here independently of adminCommentForUnpinRtf;
            // CheckAndCreateCopyOfRTFReference later rebuilds it from that text.
            UnpinRTFReference = unpinRTFReference;
            IsRequireCommentOnUnpin = isRequireCommentOnUnpin;
            IsNotifyOnUnpin = isNotifyOnUnpin;
            ProtectionModeUnpin = protectionModeUnpin;
            IsPinProtectionAllowedForOtherUsers = isPinProtectionAllowedForOtherUsers;
            AutoMergeIncomingDupFamilies = autoMergeIncomingDupFamilies;
            UserInteractionOverridePassword = userInteractionOverridePassword;
            AllowScreenshots = allowScreenshots;
            SendEmailWithComment = sendEmailWithComment;
            PromptUserForCopyInPlaceFamily = promptUserForCopyInPlaceFamily;
            AdminCommentForCopyInPlaceFamily = adminCommentForCopyInPlaceFamily;
            AdminCommentForCopyInPlaceFamilyRtf = adminCommentForCopyInPlaceFamilyRtf;
            CopyInPlaceFamilyRTFReference = copyInPlaceFamilyRTFReference;
            IsRequireCommentOnCopyInPlaceFamily = isRequireCommentOnCopyInPlaceFamily;
            IsNotifyOnCopyInPlaceFamily = isNotifyOnCopyInPlaceFamily;
            IsRequirePasswordOnCopyInPlaceFamily = isRequirePasswordOnCopyInPlaceFamily;
            ProtectionModeCopyInPlace = protectionModeCopyInPlace;
            CopyProtectionElementSelection = copyProtectionElementSelection;
            PromptUserForMirrorFamily = promptUserForMirrorFamily;
            AdminCommentForMirrorFamily = adminCommentForMirrorFamily;
            AdminCommentForMirrorFamilyRtf = adminCommentForMirrorFamilyRtf;
            MirrorFamilyRTFReference = mirrorFamilyRTFReference;
            IsRequireCommentOnMirrorFamily = isRequireCommentOnMirrorFamily;
            IsNotifyOnMirrorFamily = isNotifyOnMirrorFamily;
            IsRequirePasswordOnMirrorFamily = isRequirePasswordOnMirrorFamily;
            ProtectionModeMirrorFamily = protectionModeMirrorFamily;
            PromptUserForEditFamily = promptUserForEditFamily;
            AdminCommentForEditFamily = adminCommentForEditFamily;
            AdminCommentForEditFamilyRtf = adminCommentForEditFamilyRtf;
            EditFamilyRTFReference = editFamilyRTFReference;
            IsRequireCommentOnEditFamily = isRequireCommentOnEditFamily;
            IsNotifyOnEditFamily = isNotifyOnEditFamily;
            IsRequirePasswordOnEditFamily = isRequirePasswordOnEditFamily;
            ProtectionModeEditFamily = protectionModeEditFamily;
            AskToRememberOnRenameFamily = askToRememberOnRenameFamily;
            EnableViewportSelectionTool = enableViewportSelectionTool;
            PromptUserForDeleteWithDependents = promptUserForDeleteWithDependents;
            IsNotifyOnDeleteWithDependents = isNotifyOnDeleteWithDependents;
            EnableWarningTracking = enableWarningTracking;
            EnableWorksetManagerTool = enableWorksetManagerTool;
            EnableRunWorkSetAutomatically = enableRunWorkSetAutomatically;
            EnableSetActiveWorkset = enableSetActiveWorkset;
            EnableParameterPrompts = enableParameterPrompts;
            EnableLibrarySettings = enableLibrarySettings;
            SuppressPromptOnRenameLevel = suppressPromptOnRenameLevel;
            SuppressPromptOnRenameView = suppressPromptOnRenameView;
            EnableGroupProtection = enableGroupProtection;
            // The singular groupProtectionSetting parameter feeds GroupProtectionSetting; the
            // plural groupProtectionSettings is assigned further down to a different member.
            GroupProtectionSetting = groupProtectionSetting;
            WarningTrackingSettings = warningTrackingSettings;
            FamilyLibrarySettings = familyLibrarySettings;
            EnableHideElementsInView = enableHideElementsInView;
            HideElementsInViewSettings = hideElementsInViewSettings;
            EnableSyncManagement = enableSyncManagement;
            SyncManagementSettings = syncManagementSettings;
            EnableMirrorFamilyProtection = enableMirrorFamilyProtection;
            MirrorProtectionSettings = mirrorProtectionSettings;
            EnableEditFamilyProtection = enableEditFamilyProtection;
            EditFamilyProtectionSettings = editFamilyProtectionSettings;
            EnableFamilyLibrarySettings = enableFamilyLibrarySettings;
            FamilyLibraryProtectionSettings = familyLibraryProtectionSettings;
            GroupProtectionSettings = groupProtectionSettings;
            CopyProtectionSettings = copyProtectionSettings;
            DeleteProtectionSettings = deleteProtectionSettings;
            PinProtectionSettings = pinProtectionSettings;
            EnableFamilyTypeProtection = enableFamilyTypeProtection;
            FamilyTypeProtectionSettings = familyTypeProtectionSettings;
            EnableViewTemplateProtection = enableViewTemplateProtection;
            ViewTemplateProtectionSettings = viewTemplateProtectionSettings;
            EnableViewFilterProtection = enableViewFilterProtection;
            // There is no IsModelDirty parameter, so it remains false after this constructor.
            ViewFilterProtectionSettings = viewFilterProtectionSettings;
        }
    }
}
