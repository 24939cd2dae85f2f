/*
 * Backs the dialog shown when a guarded command or an unpin of protected elements is intercepted.
 * Static Create and CreateForMasterPostableCommand factories build an instance from pin info,
 * intervention settings or master command settings, and fill in the command message, dialog mode,
 * password and comment requirements and snooze choices. Bound commands then decide the outcome:
 * ProceedWithAction verifies the password, records the comment and dialog value through
 * CommandMonitor, may save a snooze override and closes the associated window, while
 * CancelledAction records the cancellation. CheckValidity gates the proceed command. When deletion
 * ids are passed, CreateDeletedElementsHierarchy builds a grouped tree in ItemList whose selection
 * drives ShowElementInProject. Several getters are computed on each read from
 * CurrentRevitMasterCommandSettings, UserCommandOverride and ForPreviewAsUser, so the factories
 * assign those before reading the getters.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Microsoft.Toolkit.Uwp.Notifications;
using MelreNix.Model;
using Soap.GuardianPropertyContract;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;
using Soap.ProtectedPins;
using Soap.Properties;
using Soap.PropertyRepresentation;
using Soap.Revit.Applications;
using Soap.RevitKnowledgebase;
using Soap.SessionCaching;
using Soap.Utils;
using Soap.VisualHierarchy;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Documents;
using System.Windows.Markup;
using WinApp = System.Windows.Application;
using Soap.MessageDialogs;
using Soap.Extensions;
using MelreNix;

namespace Soap.CompanySettings
{
    public class GuardianInterventionViewModel : ViewModelBase
    {
        /// <summary>
        /// Localized command names, read once when the type is first used. GetCommandName(string)
        /// returns the two mirror entries whenever the ribbon id matches a mirror command.
        /// </summary>
        private static string EditFamily_CommandName = Resources.GuardianInterventionViewModel_EditFamily_CommandName;
        private static string MirrorDrawAxis_CommandName = Resources.GuardianInterventionViewModel_MirrorDrawAxis_CommandName;
        private static string MirrorPickAxis_CommandName = Resources.GuardianInterventionViewModel_MirrorPickAxis_CommandName;
        private static string Copy_CommandName = Resources.GuardianInterventionViewModel_Copy_CommandName;

        #region View Model Properties

        /// <summary>
        /// TranslateToItemNodes sets this to true when it meets a callout view among the listed
        /// elements, and it does not clear it again.
        /// </summary>
        private bool _hasDependentCalloutView = false;
        public bool HasDependentCalloutView
        {
            get => _hasDependentCalloutView;
            set
            {
                // Like the other setters here, an unchanged value returns early so no change
                // notification is raised.
                if (_hasDependentCalloutView == value)
                    return;

                _hasDependentCalloutView = value;
                RaisePropertyChanged(() => HasDependentCalloutView);
            }
        }

        /// <summary>
        /// Recomputed on every read; the RuleName setter raises this name so bindings refresh.
        /// </summary>
        public bool HasRuleName => !string.IsNullOrEmpty(RuleName);

        private bool _makeCalloutIndependent = false;
        public bool MakeCalloutIndependent
        {
            get => this._makeCalloutIndependent;
            set
            {
                if (_makeCalloutIndependent == value)
                    return;

                this._makeCalloutIndependent = value;
                RaisePropertyChanged(() => MakeCalloutIndependent);
            }
        }

        /// <summary>
        /// Can execute only while IsSingleInstance holds, so it needs exactly one selected tree
        /// item that is an instance.
        /// </summary>
        public ActionRelayCommand ShowElementInProjectCommand { get; }

        /// <summary>
        /// Can execute only while IsInValidState holds. Because CheckValidity runs on each query,
        /// password and comment edits re-enable the button as soon as the bound properties raise
        /// IsInValidState.
        /// </summary>
        public ActionRelayCommand ProceedWithActionCommand { get; }

        public ActionRelayCommand CancelledActionCommand { get; }

        /// <summary>
        /// The parameter is passed straight to FrequecySelectedAction, which unboxes it as an int
        /// snooze key.
        /// </summary>
        public ActionRelayParameterCommand FrequecySelectedActionCommand { get; }

        /// <summary>
        /// Raised to true by GetRTFMessageAsync only while it waits on the remote RTF fetch, and
        /// reset in its finally block.
        /// </summary>
        private bool _isLoading;

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                if (_isLoading == value)
                    return;

                SetProperty(ref _isLoading, value);
            }
        }

        private Document _document;
        public Document Document
        {
            get => _document;
            set
            {
                if (Equals(_document, value)) return;
                _document = value;
                RaisePropertyChanged(() => Document);
            }
        }

        private PostableCommand _postableCommand;
        public PostableCommand PostableCommand
        {
            get => _postableCommand;
            set
            {
                if (_postableCommand == value) return;
                _postableCommand = value;
                RaisePropertyChanged(() => PostableCommand);
            }
        }

        /// <summary>
        /// The master settings drive IsUserCanNOTEditInOverride, TextOnUserCanNOTEdit,
        /// ShowUserSnoozeOptionsForCommand, ShowNeverOption, GetDialogValue and GetCommandName.
        /// Those getters read it on each access and store nothing, so the setter raises their names
        /// as well as its own.
        /// </summary>
        private PostableCommandSettings _currentRevitMasterCommandSettings;

        public PostableCommandSettings CurrentRevitMasterCommandSettings
        {
            get => _currentRevitMasterCommandSettings;
            set
            {
                if (Equals(_currentRevitMasterCommandSettings, value))
                    return;

                _currentRevitMasterCommandSettings = value;
                RaisePropertyChanged(() => IsUserCanNOTEditInOverride);
                RaisePropertyChanged(() => TextOnUserCanNOTEdit);
                RaisePropertyChanged(() => ShowUserSnoozeOptionsForCommand);
                RaisePropertyChanged(() => ShowNeverOption);
                RaisePropertyChanged(() => CurrentRevitMasterCommandSettings);

            }
        }

        /// <summary>
        /// When true, ProceedWithAction and CancelledAction record through
        /// UpdateIntermediateUserEventInfo_ShadowUserEventData instead of
        /// UpdateIntermediateUserEventInfo. The shadow call receives no command settings.
        /// </summary>
        bool isForSpecialAdditionalOccurance = false;

        public bool IsForSpecialAdditionalOccurance
        {
            get => isForSpecialAdditionalOccurance;
            set
            {
                if (isForSpecialAdditionalOccurance == value)
                    return;

                isForSpecialAdditionalOccurance = value;
                RaisePropertyChanged(() => IsForSpecialAdditionalOccurance);
            }
        }

        /// <summary>
        /// The current user's stored override for this command, looked up in
        /// CreateForMasterPostableCommand. Outside preview mode it takes precedence over the master
        /// CommandOverride when deciding edit rights and snooze visibility, so its setter re-raises
        /// those computed properties.
        /// </summary>
        private UserCommandOverride userCommandOverride;

        public UserCommandOverride UserCommandOverride
        {
            get => this.userCommandOverride;
            set
            {
                if (Equals(this.userCommandOverride, value))
                    return;

                this.userCommandOverride = value;
                RaisePropertyChanged(() => IsUserCanNOTEditInOverride);
                RaisePropertyChanged(() => TextOnUserCanNOTEdit);
                RaisePropertyChanged(() => ShowUserSnoozeOptionsForCommand);
                RaisePropertyChanged(() => UserCommandOverride);
            }
        }

        /// <summary>
        /// HeightForDependents depends on this flag, so the setter raises both names.
        /// </summary>
        private bool hasDependentElements;
        public bool HasDependentElements
        {
            get => hasDependentElements;
            set
            {
                if (hasDependentElements == value)
                    return;

                this.hasDependentElements = value;
                RaisePropertyChanged(() => HeightForDependents);
                RaisePropertyChanged(() => HasDependentElements);
            }
        }

        /// <summary>
        /// Gives the dependency tree area 250 units when a tree exists and collapses it to 0
        /// otherwise.
        /// </summary>
        public double HeightForDependents => HasDependentElements ? 250 : 0;

        /// <summary>
        /// Assigned only by CreateDeletedElementsHierarchy. It is set once to an empty list that
        /// the groups are added to, and then replaced with a sorted copy.
        /// </summary>
        private ICollection<PropertyHierarchyItem> itemList;

        public ICollection<PropertyHierarchyItem> ItemList
        {
            get => itemList;
            private set
            {
                if (Equals(itemList, value))
                    return;

                itemList = value;
                RaisePropertyChanged(() => ItemList);
            }
        }

        /// <summary>
        /// Set from the view's tree selection. The setter also raises IsSingleInstance, which gates
        /// ShowElementInProjectCommand.
        /// </summary>
        private List<PropertyHierarchyItem> _selectedItems;

        public List<PropertyHierarchyItem> SelectedItems
        {
            get => _selectedItems;
            set
            {
                if (Equals(_selectedItems, value))
                    return;

                _selectedItems = value;
                RaisePropertyChanged(() => IsSingleInstance);
                RaisePropertyChanged(() => SelectedItems);
                RefreshProperty(nameof(SelectedItems));
            }
        }

        /// <summary>
        /// True only when exactly one item is selected and its payload's Rei reports IsInstance as
        /// true. Null selections, several items or a null Rei all fall through the null-conditional
        /// chain to false.
        /// </summary>
        [DependsOn(nameof(SelectedItems))]
        public bool IsSingleInstance => SelectedItems?.Count() == 1 && ((ItemNode)SelectedItems?.FirstOrDefault()?.Payload)?.Rei?.IsInstance == true;

        /// <summary>
        /// True when the master settings have a Mode, the mode type passes
        /// IsInterventionModeType_GuideOrPrevent and the master override's UserCanEdit is exactly
        /// false, not null. The user's own override, if any, then decides. For example, a master
        /// UserCanEdit of false with a user override whose UserCanEdit is true gives false, and
        /// with no user override it gives true.
        /// </summary>
        public bool IsUserCanNOTEditInOverride
        {
            get
            {
                if (CurrentRevitMasterCommandSettings != null &&
                    CurrentRevitMasterCommandSettings.Mode.HasValue &&
                    (CurrentRevitMasterCommandSettings.ModeType.IsInterventionModeType_GuideOrPrevent() && CurrentRevitMasterCommandSettings?.CommandOverride?.UserCanEdit == false))
                {
                    if (UserCommandOverride != null)
                    {
                        return UserCommandOverride.UserCanEdit == false;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Both branches require master settings with a Mode and a Guide-or-Prevent mode type. In
        /// preview the master override's UserCanEdit decides on its own. Otherwise a stored user
        /// override decides when present. A null UserCanEdit counts as false in every case.
        /// </summary>
        public bool ShowUserSnoozeOptionsForCommand
        {
            get
            {
                if (ForPreviewAsUser)
                {
                    if (CurrentRevitMasterCommandSettings != null &&
                    CurrentRevitMasterCommandSettings.Mode.HasValue &&
                    (CurrentRevitMasterCommandSettings.ModeType.IsInterventionModeType_GuideOrPrevent()))
                    {
                        return CurrentRevitMasterCommandSettings?.CommandOverride?.UserCanEdit.GetValueOrDefault() == true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    if (CurrentRevitMasterCommandSettings != null &&
                    CurrentRevitMasterCommandSettings.Mode.HasValue &&
                    (CurrentRevitMasterCommandSettings.ModeType.IsInterventionModeType_GuideOrPrevent()))
                    {
                        if (UserCommandOverride == null)
                        {
                            return CurrentRevitMasterCommandSettings?.CommandOverride?.UserCanEdit.GetValueOrDefault() == true;
                        }

                        return UserCommandOverride.UserCanEdit.GetValueOrDefault() == true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Empty unless IsUserCanNOTEditInOverride holds. The message is then chosen by the master
        /// override's snooze setting. A snooze setting outside the four listed values also yields
        /// an empty string.
        /// </summary>
        public string TextOnUserCanNOTEdit
        {
            get
            {
                if (IsUserCanNOTEditInOverride)
                {
                    if (CurrentRevitMasterCommandSettings?.CommandOverride?.SnoozeSettingEnum == CommandSnoozeSetting.Everytime)
                        return Resources.GuardianInterventionView_Message_Everytime;
                    else if (CurrentRevitMasterCommandSettings?.CommandOverride?.SnoozeSettingEnum == CommandSnoozeSetting.OncePerSession)
                        return Resources.GuardianInterventionView_Message_OncePerSession;
                    else if (CurrentRevitMasterCommandSettings?.CommandOverride?.SnoozeSettingEnum == CommandSnoozeSetting.Every3Days)
                        return Resources.GuardianInterventionView_Message_Every3Days;
                    else if (CurrentRevitMasterCommandSettings?.CommandOverride?.SnoozeSettingEnum == CommandSnoozeSetting.Every7Days)
                        return Resources.GuardianInterventionView_Message_Every7Days;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Matches the condition GetSnoozeSettingList uses to add the key 99 entry.
        /// </summary>
        public bool ShowNeverOption => CurrentRevitMasterCommandSettings?.CommandOverride?.AllowNever == true;


        private string _ribbonButtonId;

        public string RibbonButtonId
        {
            get => _ribbonButtonId;
            set
            {
                if (string.Equals(_ribbonButtonId, value, StringComparison.Ordinal))
                    return;

                _ribbonButtonId = value;
                RaisePropertyChanged(() => RibbonButtonId);
            }
        }

        /// <summary>
        /// Set from a pin's ProtectionMode, InterventionSettings.Mode2, the master Mode or
        /// PostableCommandEnumValue, depending on the factory. GetDialogValue reads the values 1
        /// and 2 only when there are no master settings.
        /// </summary>
        private int? _dialogMode;
        public int? DialogMode
        {
            get => _dialogMode;
            set
            {
                if (_dialogMode == value)
                    return;

                _dialogMode = value;
                RaisePropertyChanged(() => DialogMode);
            }
        }
        public int _selectedSnoozeValue;
        /// <summary>
        /// A key into UserSnoozePreferenceList: 0 to 3, or 99 when AllowNever is set. The setter
        /// raises the caption because the caption is looked up from this key.
        /// </summary>
        public int SelectedSnoozeValue
        {
            get => _selectedSnoozeValue;
            set
            {
                if (_selectedSnoozeValue == value)
                    return;

                _selectedSnoozeValue = value;
                RaisePropertyChanged(() => SelectedSnoozeValueCaption);
                RaisePropertyChanged(() => SelectedSnoozeValue);
                RefreshProperty(nameof(SelectedSnoozeValue));
                RefreshProperty(nameof(SelectedSnoozeValueCaption));
            }
        }

        /// <summary>
        /// A key that is missing from the dictionary yields a null caption, because FirstOrDefault
        /// over KeyValuePair returns the default pair. The master factory therefore fills the list
        /// before it assigns the key.
        /// </summary>
        public string SelectedSnoozeValueCaption => UserSnoozePreferenceList.FirstOrDefault(x => x.Key == SelectedSnoozeValue).Value;

        private List<ProtectedPinInfo> _restrictedUnpinElements;

        /// <summary>
        /// Pins whose unpin was intercepted. The command-based factories set it to null, which
        /// makes the unpin branches in ProceedWithAction and CancelledAction see no names.
        /// </summary>
        public List<ProtectedPinInfo> RestrictedUnpinElements
        {
            get => _restrictedUnpinElements;
            set
            {
                if (Equals(_restrictedUnpinElements, value))
                    return;

                _restrictedUnpinElements = value;
                RaisePropertyChanged(() => AreMultipleUnpinElements);
                RaisePropertyChanged(() => RestrictedUnpinElements);
                RefreshProperty(nameof(RestrictedUnpinElements));
            }
        }

        /// <summary>
        /// A null list gives false because the lifted comparison of a null count with 1 is false; a
        /// single pin also gives false.
        /// </summary>
        [DependsOn(nameof(RestrictedUnpinElements))]
        public bool AreMultipleUnpinElements => RestrictedUnpinElements?.Count > 1;

        /// <summary>
        /// Handed in by the master factory and exposed only for binding.
        /// </summary>
        private List<Tuple<Family, ElementProtectionExtensibleSetting>> _restrictedFamilies;

        public List<Tuple<Family, ElementProtectionExtensibleSetting>> RestrictedFamilies
        {
            get => _restrictedFamilies;
            set
            {
                if (Equals(_restrictedFamilies, value))
                    return;

                _restrictedFamilies = value;
                RaisePropertyChanged(() => RestrictedFamilies);
                RefreshProperty(nameof(RestrictedFamilies));
            }
        }

        private List<FamilyInstance> _inPlaceFamilies;

        public List<FamilyInstance> InPlaceFamilies
        {
            get => _inPlaceFamilies;
            set
            {
                if (Equals(_inPlaceFamilies, value))
                    return;

                _inPlaceFamilies = value;
                RaisePropertyChanged(() => InPlaceFamilies);
                RefreshProperty(nameof(InPlaceFamilies));
            }
        }

        bool pwdRequired = false;

        /// <summary>
        /// CheckValidity reads this flag, so the setter raises IsInValidState too.
        /// </summary>
        public bool PasswordRequired
        {
            get => this.pwdRequired;
            set
            {
                if (this.pwdRequired == value)
                    return;

                this.pwdRequired = value;
                RaisePropertyChanged(() => IsInValidState);
                RaisePropertyChanged(() => PasswordRequired);
            }
        }

        bool _isCommentRequired;

        /// <summary>
        /// Changing the requirement switches the watermark text and can change validity, so both
        /// are raised alongside the flag.
        /// </summary>
        public bool IsCommentRequired
        {
            get => _isCommentRequired;
            set
            {
                if (_isCommentRequired == value)
                    return;

                _isCommentRequired = value;
                RaisePropertyChanged(() => CommentWatermarkText);
                RaisePropertyChanged(() => IsInValidState);
                RaisePropertyChanged(() => IsCommentRequired);
                RefreshProperty(nameof(IsCommentRequired));
            }
        }

        string _commentWatermarkText;

        /// <summary>
        /// Recomputed from the flag on every read. The backing field only keeps the last value
        /// returned.
        /// </summary>
        public string CommentWatermarkText
        {
            get
            {
                if (_isCommentRequired)
                {
                    _commentWatermarkText = Resources.GuardianInterventionView_CommentRequired_Watermark_Textblock;
                }
                else
                {
                    _commentWatermarkText = Resources.GuardianInterventionView_CommentOptional_Watermark_Textblock;
                }

                return _commentWatermarkText;
            }
        }

        bool _isInstantlyNotify;

        /// <summary>
        /// Passed as the notify argument in the records ProceedWithAction writes. CancelledAction
        /// passes null instead.
        /// </summary>
        public bool IsInstantlyNotify
        {
            get => this._isInstantlyNotify;
            set
            {
                if (_isInstantlyNotify == value)
                    return;

                _isInstantlyNotify = value;
                RaisePropertyChanged(() => IsInstantlyNotify);
                RefreshProperty(nameof(IsInstantlyNotify));
            }
        }

        private WorkspaceInfo _workspaceInfo;

        /// <summary>
        /// Supplies CustomInteractionSettings in the constructor and is not read again afterwards.
        /// </summary>
        private WorkspaceInfo WorkspaceInfo
        {
            get => _workspaceInfo;
            set
            {
                if (Equals(_workspaceInfo, value))
                    return;

                _workspaceInfo = value;
                RaisePropertyChanged(() => WorkspaceInfo);
            }
        }

        private UserInteractionSettings _userInteractionSettings;

        /// <summary>
        /// Taken from the document in the constructor. Its UserInteractionOverridePassword is what
        /// VerifyPassword compares against when the command is not company level.
        /// </summary>
        private UserInteractionSettings UserInteractionSettings
        {
            get => _userInteractionSettings;
            set
            {
                if (Equals(_userInteractionSettings, value))
                    return;

                _userInteractionSettings = value;
                RaisePropertyChanged(() => UserInteractionSettings);
            }
        }

        private CustomInteractionSettings _customInteractionSettings;

        /// <summary>
        /// Its OverridePassword is the comparison target in VerifyPassword for company-level
        /// commands.
        /// </summary>
        private CustomInteractionSettings CustomInteractionSettings
        {
            get => _customInteractionSettings;
            set
            {
                if (Equals(_customInteractionSettings, value))
                    return;

                _customInteractionSettings = value;
                RaisePropertyChanged(() => CustomInteractionSettings);
            }
        }

        string _commandMessage;

        public string CommandMessage
        {
            get => _commandMessage;
            set
            {
                if (string.Equals(_commandMessage, value, StringComparison.Ordinal))
                    return;

                _commandMessage = value;
                RaisePropertyChanged(() => CommandMessage);
            }
        }

        private string _ruleName;

        /// <summary>
        /// The master factory strips this value out of CommandMessage and stores it separately. The
        /// setter raises HasRuleName so the rule name display can toggle.
        /// </summary>
        public string RuleName
        {
            get
            {
                return _ruleName;
            }
            set
            {
                if (string.Equals(_ruleName, value, StringComparison.Ordinal))
                    return;

                _ruleName = value;
                RaisePropertyChanged(() => HasRuleName);
                RaisePropertyChanged(() => RuleName);
            }
        }

        string _adminMessage;

        /// <summary>
        /// The plain-text admin message. GetRTFMessageAsync falls back to it when no rich text is
        /// available or the remote fetch fails.
        /// </summary>
        public string AdminMessage
        {
            get => _adminMessage;
            set
            {
                if (string.Equals(_adminMessage, value, StringComparison.Ordinal))
                    return;

                _adminMessage = value;
                RaisePropertyChanged(() => AdminMessage);
            }
        }

        string _adminMessageRtf = null;

        /// <summary>
        /// Preferred content for the message area. GetRTFMessageAsync returns it directly when it
        /// is not blank and caches fetched content into it.
        /// </summary>
        public string AdminMessageRtf
        {
            get => _adminMessageRtf;
            set
            {
                if (string.Equals(_adminMessageRtf, value, StringComparison.Ordinal))
                    return;

                _adminMessageRtf = value;
                RaisePropertyChanged(() => AdminMessageRtf);
            }
        }

        RTFReference adminMessageRTFReference = null;

        /// <summary>
        /// Holds the RTFMessageGuid used to fetch rich content remotely when AdminMessageRtf is
        /// blank.
        /// </summary>
        public RTFReference RTFReference
        {
            get => adminMessageRTFReference;
            set
            {
                if (Equals(adminMessageRTFReference, value))
                    return;

                adminMessageRTFReference = value;
                RaisePropertyChanged(() => RTFReference);
            }
        }

        /// <summary>
        /// Computed by CheckValidity on every read. Reading it therefore also resets
        /// InvalidStateMessage to empty.
        /// </summary>
        [DependsOn(nameof(UserPassword))]
        [DependsOn(nameof(UserComment))]

        public bool IsInValidState => CheckValidity();
        string _invalidStateMessage;

        public string InvalidStateMessage
        {
            get => _invalidStateMessage;
            set
            {
                if (string.Equals(_invalidStateMessage, value, StringComparison.Ordinal))
                    return;

                _invalidStateMessage = value;
                RaisePropertyChanged(() => InvalidStateMessage);
                RefreshProperty(nameof(InvalidStateMessage));
            }
        }

        string _userPassword;

        /// <summary>
        /// Checked first against the local override password, then tried as a one-time password.
        /// The setter raises IsInValidState because a required password must be non-blank.
        /// </summary>
        public string UserPassword
        {
            get => _userPassword;
            set
            {
                if (string.Equals(_userPassword, value, StringComparison.Ordinal))
                    return;

                _userPassword = value;
                RaisePropertyChanged(() => IsInValidState);
                RaisePropertyChanged(() => UserPassword);
                RefreshProperty(nameof(UserPassword));
            }
        }

        string _userComment;

        /// <summary>
        /// ProceedWithAction and CancelledAction write the trimmed text straight into the backing
        /// field. The stored value changes there without raising any notification.
        /// </summary>
        public string UserComment
        {
            get => _userComment;
            set
            {
                if (string.Equals(_userComment, value, StringComparison.Ordinal))
                    return;

                _userComment = value;
                RaisePropertyChanged(() => IsInValidState);
                RaisePropertyChanged(() => UserComment);
                RefreshProperty(nameof(UserComment));
            }
        }

        bool forPreviewAsUser;

        /// <summary>
        /// Preview mode makes ShowUserSnoozeOptionsForCommand ignore the user's stored override, so
        /// that name is raised after the value changes.
        /// </summary>
        public bool ForPreviewAsUser
        {
            get => forPreviewAsUser;
            set
            {
                if (forPreviewAsUser == value)
                    return;

                SetProperty(ref forPreviewAsUser, value);
                RaisePropertyChanged(() => ShowUserSnoozeOptionsForCommand);
            }
        }

        private Dictionary<int, string> _userSnoozePreferenceList;

        /// <summary>
        /// Replaced as a whole by GetSnoozeSettingList. The caption is derived from it, so the
        /// setter raises the caption too.
        /// </summary>
        public Dictionary<int, string> UserSnoozePreferenceList
        {
            get => _userSnoozePreferenceList;
            set
            {
                if (Equals(_userSnoozePreferenceList, value))
                    return;

                _userSnoozePreferenceList = value;
                RaisePropertyChanged(() => SelectedSnoozeValueCaption);
                RaisePropertyChanged(() => UserSnoozePreferenceList);
            }
        }

        private bool _isForMultipleUnpin = false;

        public bool isForMultipleUnpin
        {
            get => _isForMultipleUnpin;
            set
            {
                if (_isForMultipleUnpin == value)
                    return;

                _isForMultipleUnpin = value;
                RaisePropertyChanged(() => isForMultipleUnpin);
            }
        }

        private bool _isCancelClicked = false;

        public bool isCancelClicked
        {
            get => _isCancelClicked;
            set
            {
                if (_isCancelClicked == value)
                    return;

                _isCancelClicked = value;
                RaisePropertyChanged(() => isCancelClicked);
            }
        }

        private bool _isForCompanyLevelCommand;

        /// <summary>
        /// Chooses which local password VerifyPassword compares against: the company-level
        /// OverridePassword when true, the user interaction password otherwise.
        /// </summary>
        public bool IsForCompanyLevelCommand
        {
            get => this._isForCompanyLevelCommand;
            set
            {
                if (this._isForCompanyLevelCommand == value)
                    return;

                this._isForCompanyLevelCommand = value;
                RaisePropertyChanged(() => IsForCompanyLevelCommand);
            }
        }

        private byte[] beforeScreenshot = null;
        /// <summary>
        /// Gets or sets the before screenshot.
        /// </summary>
        /// <value>
        /// The before screenshot.
        /// </value>
        public byte[] BeforeScreenshot
        {
            get => beforeScreenshot;
            set
            {
                // Arrays compare by reference here. A new array with identical bytes still counts
                // as a change.
                if (Equals(beforeScreenshot, value))
                    return;

                beforeScreenshot = value;
                RaisePropertyChanged(() => BeforeScreenshot);
            }
        }

        #endregion //View Model Properties

        /// <summary>
        /// workspaceInfo is dereferenced immediately and must not be null. The can-execute lambdas
        /// read the computed properties on each query instead of caching them.
        /// </summary>
        public GuardianInterventionViewModel(Document document, WorkspaceInfo workspaceInfo)
        {
            Document = document;
            WorkspaceInfo = workspaceInfo;
            CustomInteractionSettings = workspaceInfo.WorkspaceSettings?.CustomInteractionSettings;
            UserInteractionSettings = document.GetApplicableUserInteractionSettings();

            ShowElementInProjectCommand = new ActionRelayCommand(ShowElementInProject, () =>
            {
                return IsSingleInstance;
            });

            ProceedWithActionCommand = new ActionRelayCommand(ProceedWithAction, () =>
            {
                return IsInValidState;
            });

            CancelledActionCommand = new ActionRelayCommand(CancelledAction);
            FrequecySelectedActionCommand = new ActionRelayParameterCommand(FrequecySelectedAction);
        }

        /// <summary>
        /// Builds a fresh dictionary so the setter sees a new reference and raises the caption.
        /// Call it after CurrentRevitMasterCommandSettings is set, because the Never entry depends
        /// on AllowNever. For example, AllowNever true yields the keys 0, 1, 2, 3 and 99, and false
        /// yields only 0 to 3.
        /// </summary>
        public void GetSnoozeSettingList()
        {
            Dictionary<int, string> tempList = new Dictionary<int, string>();

            tempList.Add(0, Resources.GuardianInterventionView_UserSnoozePreferences_Everytime);
            tempList.Add(1, Resources.GuardianInterventionView_UserSnoozePreferences_NextSession);
            tempList.Add(2, Resources.GuardianInterventionView_UserSnoozePreferences_In3Days);
            tempList.Add(3, Resources.GuardianInterventionView_UserSnoozePreferences_In7Days);
            if (CurrentRevitMasterCommandSettings?.CommandOverride?.AllowNever == true)
            {
                tempList.Add(99, Resources.GuardianInterventionView_UserSnoozePreferences_Never);
            }

            UserSnoozePreferenceList = tempList;
        }

        /// <summary>
        /// Factory for the unpin path. Command settings and pins are assigned before
        /// AreMultipleUnpinElements is read, because that property counts RestrictedUnpinElements.
        /// </summary>
        public static GuardianInterventionViewModel Create(Document document, InterventionSettings InterventionSettings, PostableCommand postableCommand, List<ProtectedPinInfo> selectedRestrictedUnpinElements, PostableCommandSettings postableCommandSettings, bool forPreviewAsUser = false)
        {
            var WorkspaceInfo = Soap.Revit.Applications.RevitSessionLocal.Instance.FetchWorkspaceInfo();
            var viewModel = new GuardianInterventionViewModel(document, WorkspaceInfo);
            viewModel.ForPreviewAsUser = forPreviewAsUser;

            viewModel.PostableCommand = postableCommand;
            viewModel.CommandMessage = GetCommandMessage(postableCommand);

            viewModel.RestrictedUnpinElements = selectedRestrictedUnpinElements;
            viewModel.CurrentRevitMasterCommandSettings = postableCommandSettings;

            var uintOrder = 0;
            if (selectedRestrictedUnpinElements != null)
            {
                // With several pins, one pin supplies the dialog settings: the last pin with mode
                // 1, else the last with mode 0, else the last with mode 2. For modes [0, 1, 2, 1]
                // the pin at index 3 wins. If no pin has one of those modes, nothing is applied.
                if (viewModel.AreMultipleUnpinElements)
                {
                    ProtectedPinInfo higherModeSelectedPin = null;
                    if (selectedRestrictedUnpinElements != null && selectedRestrictedUnpinElements.Any(x => x.ProtectionMode == 1))
                    {
                        higherModeSelectedPin = selectedRestrictedUnpinElements?.LastOrDefault(x => x.ProtectionMode == 1);
                    }
                    else if (selectedRestrictedUnpinElements != null && (selectedRestrictedUnpinElements.Any(x => x.ProtectionMode == 0)))
                    {
                        higherModeSelectedPin = selectedRestrictedUnpinElements?.LastOrDefault(x => x.ProtectionMode == 0);
                    }
                    else if (selectedRestrictedUnpinElements != null && (selectedRestrictedUnpinElements.Any(x => x.ProtectionMode == 2)))
                    {
                        higherModeSelectedPin = selectedRestrictedUnpinElements?.LastOrDefault(x => x.ProtectionMode == 2);
                    }

                    if (higherModeSelectedPin != null)
                    {
                        viewModel.IsCommentRequired = higherModeSelectedPin.IsRequireCommentForUnpin;
                        viewModel.IsInstantlyNotify = higherModeSelectedPin.IsInstantlyNotifyOnUnpin;
                        viewModel.AdminMessage = higherModeSelectedPin.AdminComment;
                        viewModel.AdminMessageRtf = higherModeSelectedPin.AdminCommentRtf;
                        viewModel.RTFReference = higherModeSelectedPin.RTFReference;

                        viewModel.DialogMode = higherModeSelectedPin.ProtectionMode;
                        viewModel.PasswordRequired = viewModel.DialogMode == 1;

                        // In the multi-pin branch the command settings Mode receives uintOrder,
                        // which is 0. The single-pin branch instead copies the pin's own mode.
                        postableCommandSettings.Mode = uintOrder;
                    }
                }
                else
                {
                    // A non-null list is expected to hold at least one pin, because the pin is
                    // dereferenced without a check.
                    var pin = selectedRestrictedUnpinElements.FirstOrDefault();
                    viewModel.IsCommentRequired = pin.IsRequireCommentForUnpin;
                    viewModel.IsInstantlyNotify = pin.IsInstantlyNotifyOnUnpin;
                    viewModel.AdminMessage = pin.AdminComment;
                    viewModel.AdminMessageRtf = pin.AdminCommentRtf;
                    viewModel.RTFReference = pin.RTFReference;

                    // When there is a plain comment but no rich text and no RTF guid, the plain
                    // text is copied into AdminMessageRtf. GetRTFMessageAsync then returns it
                    // without a remote call.
                    if (!string.IsNullOrWhiteSpace(viewModel.AdminMessage) && string.IsNullOrWhiteSpace(viewModel.AdminMessageRtf))
                    {
                        if (string.IsNullOrWhiteSpace(viewModel?.RTFReference?.RTFMessageGuid))
                            viewModel.AdminMessageRtf = viewModel.AdminMessage;
                    }

                    viewModel.DialogMode = pin.ProtectionMode;
                    // Only protection mode 1 demands a password on this path.
                    viewModel.PasswordRequired = viewModel.DialogMode == 1;

                    postableCommandSettings.Mode = viewModel.DialogMode;
                }
            }

            return viewModel;
        }

        /// <summary>
        /// Factory for ribbon buttons and postable commands. Missing comment or notification
        /// settings default to true here, unlike the master factory where they default to false.
        /// InterventionSettings must not be null.
        /// </summary>
        public static GuardianInterventionViewModel Create(Document document, InterventionSettings InterventionSettings, PostableCommand postableCommand, string ribbonButtonId = null, string commandMessageOverride = null, bool forPreviewAsUser = false)
        {
            var WorkspaceInfo = Soap.Revit.Applications.RevitSessionLocal.Instance.FetchWorkspaceInfo();
            var viewModel = new GuardianInterventionViewModel(document, WorkspaceInfo);
            viewModel.ForPreviewAsUser = forPreviewAsUser;

            viewModel.PostableCommand = postableCommand;
            viewModel.RibbonButtonId = ribbonButtonId;
            viewModel.DialogMode = InterventionSettings.Mode2;
            viewModel.IsCommentRequired = InterventionSettings.IsCommentRequired.GetValueOrDefault(true);
            viewModel.IsInstantlyNotify = InterventionSettings.IsInstantNotificationEnabled.GetValueOrDefault(true);

            viewModel.RestrictedUnpinElements = null;

            // The command text is chosen in priority order: an explicit override, then the ribbon
            // id mapping, then the postable command mapping. Each mapping returns an empty string
            // for ids it does not know.
            if (!string.IsNullOrEmpty(commandMessageOverride))
            {
                viewModel.CommandMessage = commandMessageOverride;
            }
            else if (!string.IsNullOrEmpty(ribbonButtonId))
            {
                viewModel.CommandMessage = GetCommandMessage(ribbonButtonId);
            }
            else
            {
                viewModel.CommandMessage = GetCommandMessage(postableCommand);
            }

            // Mode2 1 shows the warning-only message without a password, and Mode2 2 shows the
            // disabled message and requires one. Any other mode leaves AdminMessage unset and
            // PasswordRequired false.
            if (InterventionSettings.Mode2 == 1)
            {
                viewModel.AdminMessage = InterventionSettings.WarningOnlyMessage;

                if (!string.IsNullOrWhiteSpace(viewModel.AdminMessage) && string.IsNullOrWhiteSpace(viewModel.AdminMessageRtf))
                    viewModel.AdminMessageRtf = viewModel.AdminMessage;

                viewModel.PasswordRequired = false;
            }
            else if (InterventionSettings.Mode2 == 2)
            {
                viewModel.AdminMessage = InterventionSettings.DisbledMessage;

                if (!string.IsNullOrWhiteSpace(viewModel.AdminMessage) && string.IsNullOrWhiteSpace(viewModel.AdminMessageRtf))
                    viewModel.AdminMessageRtf = viewModel.AdminMessage;

                viewModel.PasswordRequired = true;
            }

            return viewModel;
        }

        /// <summary>
        /// Factory for rule-based master command settings. Either PostableCommand or RibbonButtonId
        /// is set, never both. GetCommandName looks at RibbonButtonId first and otherwise uses the
        /// master CommandName.
        /// </summary>
        public static GuardianInterventionViewModel CreateForMasterPostableCommand(Document document, PostableCommandSettings postableCommandSettings, PostableCommand? postableCommand, string ribbonButtonId = null, byte[] beforeScreenshot = null, List<Tuple<Family, ElementProtectionExtensibleSetting>> selectedRestrictedElements = null, List<FamilyInstance> inPlaceFamilies = null, bool isForSpecialAdditionalOccurance = false, string commandMessageOverride = null, bool forPreviewAsUser = false, IEnumerable<ElementId> selectedElementsIdsToDelete = null, IEnumerable<ElementId> dependentElementsIds = null)
        {
            var WorkspaceInfo = Soap.Revit.Applications.RevitSessionLocal.Instance.FetchWorkspaceInfo();
            var viewModel = new GuardianInterventionViewModel(document, WorkspaceInfo);

            if (postableCommand.HasValue)
                viewModel.PostableCommand = postableCommand.Value;
            else
                viewModel.RibbonButtonId = ribbonButtonId;

            viewModel.ForPreviewAsUser = forPreviewAsUser;
            viewModel.DialogMode = postableCommandSettings.Mode;

            // Null ReqComment or SendEmail settings count as false on this path.
            viewModel.IsCommentRequired = postableCommandSettings.ReqComment.GetValueOrDefault();
            viewModel.IsInstantlyNotify = postableCommandSettings.SendEmail.GetValueOrDefault();

            viewModel.RestrictedUnpinElements = null;

            // An override message wins. Otherwise every occurrence of RuleName is removed from the
            // intervention message. For example, a RuleName of "R1" and the message "R1: Import
            // blocked" give ": Import blocked". A null or empty RuleName leaves the message
            // unchanged.
            viewModel.CommandMessage = commandMessageOverride ?? (!string.IsNullOrEmpty(postableCommandSettings.RuleName) ? postableCommandSettings.CommandInterventionMessage?.Replace(postableCommandSettings.RuleName, string.Empty) : postableCommandSettings.CommandInterventionMessage);

            viewModel.RuleName = postableCommandSettings.RuleName;

            viewModel.CurrentRevitMasterCommandSettings = postableCommandSettings;
            viewModel.IsForSpecialAdditionalOccurance = isForSpecialAdditionalOccurance;

            viewModel.RestrictedFamilies = selectedRestrictedElements;
            viewModel.InPlaceFamilies = inPlaceFamilies;
            viewModel.BeforeScreenshot = beforeScreenshot;

            // The user's stored override is matched by the exact, case-sensitive name it is saved under.
            var overrideCommandName = postableCommandSettings.IsRuleBasedSettingsWithModeFrequency && !string.IsNullOrEmpty(postableCommandSettings.RuleName) ? $"{postableCommandSettings.CommandName}: {postableCommandSettings.RuleName}" : postableCommandSettings.CommandName;
            // A null cache user settings object or a null override list leaves UserCommandOverride
            // null, and the master override then decides.
            viewModel.UserCommandOverride = SessionLightCacheSync.Instance.BasicCache.UserSettings?.CommandOverrides?.FirstOrDefault(x => string.Equals(x.CmdName, overrideCommandName));

            // The list is filled before SelectedSnoozeValue is set, so the caption can resolve.
            // The initial key is the user's CmdSnoozePref if stored, else the master's
            // SnoozeSetting, else 0.
            if (viewModel.ShowUserSnoozeOptionsForCommand)
            {
                viewModel.GetSnoozeSettingList();
                viewModel.SelectedSnoozeValue = viewModel.UserCommandOverride?.CmdSnoozePref != null ? viewModel.UserCommandOverride.CmdSnoozePref.Value : viewModel.CurrentRevitMasterCommandSettings?.CommandOverride?.SnoozeSetting ?? 0;
            }

            viewModel.AdminMessage = postableCommandSettings.Message;
            viewModel.AdminMessageRtf = postableCommandSettings.MessageRtf;
            viewModel.RTFReference = postableCommandSettings.RTFReference;
            // Reject never asks for a password and Prevent always does. Monitor and any other mode
            // type keep the default of false.
            if (postableCommandSettings.ModeType == InterventionModeType.Reject)
            {
                viewModel.PasswordRequired = false;
            }
            else if (postableCommandSettings.ModeType == InterventionModeType.Prevent)
            {
                viewModel.PasswordRequired = true;
            }
            else if (postableCommandSettings.ModeType == InterventionModeType.Monitor)
            {
                if (forPreviewAsUser)
                {
                    viewModel.AdminMessageRtf = postableCommandSettings.MessageRtf;
                    viewModel.RTFReference = postableCommandSettings.RTFReference;
                }
            }

            // The deletion tree is built only when at least one of the two id lists has an
            // element.
            if ((selectedElementsIdsToDelete != null && selectedElementsIdsToDelete.Any()) || (dependentElementsIds != null && dependentElementsIds.Any()))
                viewModel.CreateDeletedElementsHierarchy(document, selectedElementsIdsToDelete, dependentElementsIds, viewModel);

            return viewModel;
        }

        /// <summary>
        /// Preview factory built from command metadata alone. CurrentRevitMasterCommandSettings
        /// stays null, so snooze options are hidden and GetDialogValue maps DialogMode, which is
        /// set from PostableCommandEnumValue.
        /// </summary>
        public static GuardianInterventionViewModel CreateForMasterPostableCommand(Document document, MasterPostableCommandInfo postableCommandSettings)
        {
            var WorkspaceInfo = Soap.Revit.Applications.RevitSessionLocal.Instance.FetchWorkspaceInfo();
            var viewModel = new GuardianInterventionViewModel(document, WorkspaceInfo);

            viewModel.ForPreviewAsUser = true;
            viewModel.DialogMode = postableCommandSettings.PostableCommandEnumValue;

            viewModel.RestrictedUnpinElements = null;

            viewModel.CommandMessage = postableCommandSettings.CommandInterventionMessage;
            viewModel.CurrentRevitMasterCommandSettings = null;
            viewModel.AdminMessage = postableCommandSettings.DefaultMessage;
            viewModel.AdminMessageRtf = postableCommandSettings.MessageRtf;
            viewModel.RTFReference = postableCommandSettings.RTFReference;
            viewModel.AdminMessageRtf = postableCommandSettings.MessageRtf;
            viewModel.RTFReference = postableCommandSettings.RTFReference;

            return viewModel;
        }

        /// <summary>
        /// Builds up to two top-level groups: the user's selected elements and the other elements
        /// that will be deleted. Each group is filled by TranslateToItemNodes and kept only if it
        /// ends up with children.
        /// </summary>
        private void CreateDeletedElementsHierarchy(Document document, IEnumerable<ElementId> selectedElementsIdsToDelete, IEnumerable<ElementId> dependentElementsIds, GuardianInterventionViewModel viewModel)
        {
            ItemList = new List<PropertyHierarchyItem>();
            var displayContext = new PropertyDisplayContext();
            var level1Node = new PropertyHierarchyItem(new ItemNode("Elements Selected", null), displayContext, true)
            {
                IsExpanded = true
            };

            bool isDeletingView = false;
            bool isDeletingSheetOrSchedule = false;
            bool isAny3DPositionDependentElements = false;
            bool isFiltersRelated = false;
            bool strikeOutFloors = false;

            bool isDependentElementExists;

            // The deletion flags are computed only when IsSecretModeOn is set. Otherwise they all
            // stay false. Each flag is set when any selected element's category id value equals
            // one of the fixed ids in its check, or, for strikeOutFloors, also when a selected
            // element is an in-place family instance.
            if (Soap.Revit.Applications.SoapApplication.IsSecretModeOn)
            {
                List<Element> returnedElements = new List<Element>();
                // A null selection list is treated as empty. Ids that GetElement cannot resolve
                // are passed through WhereNN before the checks.
                foreach (var item in selectedElementsIdsToDelete ?? Enumerable.Empty<ElementId>())
                {
                    returnedElements.Add(document.GetElement(item));
                }

                returnedElements = returnedElements.WhereNN().ToList();
                if (returnedElements != null)
                {
                    if (returnedElements.Any(x =>
                       x.Category != null &&
                       (x.Category.Id.GetIdValue() == -2000279 ||
                       x.Category.Id.GetIdValue() == -2000278)))
                    {
                        isDeletingView = true;
                    }
                }

                if (returnedElements != null)
                {
                    if (returnedElements.Any(x =>
                       x.Category != null &&
                       x.Category.Id.GetIdValue() == -2003100))
                    {
                        isDeletingSheetOrSchedule = true;
                    }
                }

                if (returnedElements != null)
                {
                    if (returnedElements.Any(x =>
                       x.Category != null &&
                       x.Category.Id.GetIdValue() == -2000573))
                    {
                        isAny3DPositionDependentElements = true;
                    }
                }

                if (returnedElements != null)
                {
                    if (returnedElements.Any(x =>
                       x.Category != null &&
                       x.Category.Id.GetIdValue() == -2000240))
                    {
                        isFiltersRelated = true;
                    }
                }

                if (returnedElements != null)
                {
                    if (returnedElements.Any(x =>
                       x.Category != null &&
                       (x.Category.Id.GetIdValue() == -2000032 ||
                       x.Category.Id.GetIdValue() == -2001300)))
                    {
                        strikeOutFloors = true;
                    }
                }

                if (returnedElements != null)
                {
                    if (returnedElements.Any(x =>
                    x is FamilyInstance &&
                    (x as FamilyInstance)?.Symbol?.Family?.IsInPlace == true))
                    {
                        strikeOutFloors = true;
                    }
                }
            }

            // The combined flag is passed positionally into TranslateToItemNodes'
            // isDeletingSheetOrSchedule parameter. Likewise isFiltersRelated lands in
            // showDependentViews, so the argument names differ from the parameter names.
            isDependentElementExists = isDeletingSheetOrSchedule || isAny3DPositionDependentElements;

            // Selected elements are translated with isDeletedElements false, which tags each of
            // their leaves true.
            TranslateToItemNodes(document, selectedElementsIdsToDelete, level1Node, displayContext);

            if (level1Node.Dependencies?.Any() == true)
                ItemList.Add(level1Node);

            var dependentElementsNode = new PropertyHierarchyItem(new ItemNode("Other Elements Will be Deleted", null), displayContext, true)
            {
                IsExpanded = true
            };
            TranslateToItemNodes(document, dependentElementsIds, dependentElementsNode, displayContext, true, isFiltersRelated, isDeletingView, isDependentElementExists, strikeOutFloors);

            if (dependentElementsNode.Dependencies?.Any() == true)
                ItemList.Add(dependentElementsNode);

            // Any surviving group marks the view as having dependents. The groups are reordered by
            // caption, so "Elements Selected" sorts ahead of "Other Elements Will be Deleted".
            if (ItemList?.Any() == true)
            {
                HasDependentElements = true;
                ItemList = ItemList.OrderBy(x => x.Caption).ToList();
            }
        }
        /// <summary>
        /// Adds a three-level tree under level1Node. Elements are grouped into second-level nodes
        /// by GroupCaption, reusing an existing node whose caption matches exactly, and each
        /// element becomes a leaf carrying its RelatedElementInfo. A null document or an empty or
        /// null id list adds nothing. Ids that do not resolve to an element are dropped.
        /// </summary>
        private void TranslateToItemNodes(Document document, IEnumerable<ElementId> elementIds, PropertyHierarchyItem level1Node, PropertyDisplayContext displayContext, bool isDeletedElements = false, bool showDependentViews = false, bool isDeletingView = false, bool isDeletingSheetOrSchedule = false, bool strikeOutFloors = false)
        {
            if (document != null)
            {
                if (elementIds != null && elementIds.Any())
                {
                    foreach (var element in elementIds.Select(x => document.GetElement(x)).WhereNN().ToList())
                    {
                        if (RevitUtils.IsCalloutView(element))
                            HasDependentCalloutView = true;

                        var elementInformation = RelatedElementInfo.Create(document, element);

                        string parentCaption = elementInformation.GroupCaption;
                        string childCaption = elementInformation.DataCaption;

                        // The child collection is created lazily, so a group with no resolved
                        // elements keeps a null Dependencies. The callers' Any checks then treat
                        // it as empty.
                        if (level1Node.Dependencies == null)
                            level1Node.Dependencies = new System.Collections.ObjectModel.ObservableCollection<PropertyHierarchyItem>();

                        var sampleLevel2Node = level1Node.Dependencies.OfType<PropertyHierarchyItem>().FirstOrDefault(x => string.Equals(x.Caption, parentCaption));
                        if (sampleLevel2Node == null)
                        {
                            sampleLevel2Node = new PropertyHierarchyItem(new ItemNode(parentCaption, null), displayContext, true)
                            {
                                IsExpanded = true,
                            };
                            level1Node.Dependencies.Add(sampleLevel2Node);
                        }

                        if (sampleLevel2Node == null)
                        {
                            sampleLevel2Node = new PropertyHierarchyItem(new ItemNode("Others", null), displayContext, true)
                            {
                                IsExpanded = true,
                            };
                            level1Node.Dependencies.Add(sampleLevel2Node);
                        }

                        if (sampleLevel2Node != null)
                        {
                            var designatedNode = new ItemNode(childCaption, null);
                            designatedNode.Rei = elementInformation;
                            var sampleLevel3Node = new PropertyHierarchyItem(designatedNode, displayContext, true);

                            Element elementToCheck = null;
                            if (designatedNode?.Rei?.MainObject is Element)
                            {
                                elementToCheck = (Element)designatedNode?.Rei?.MainObject;
                            }

                            // For deleted elements in IsSecretModeOn, the leaf's Tag is the result
                            // of the two extension checks, fed with the flags from
                            // CreateDeletedElementsHierarchy. In every other case the Tag is true.
                            if (Soap.Revit.Applications.SoapApplication.IsSecretModeOn & isDeletedElements)
                            {
                                designatedNode.Tag = elementToCheck.IsValidDependentType() && elementToCheck.IsValidDependentElementCategoryForRuleBased(showDependentViews, isDeletingView, isDeletingSheetOrSchedule, strikeOutFloors);
                            }
                            else
                            {
                                designatedNode.Tag = true;
                            }

                            if (sampleLevel2Node.Dependencies == null)
                                sampleLevel2Node.Dependencies = new System.Collections.ObjectModel.ObservableCollection<PropertyHierarchyItem>();

                            sampleLevel2Node.Dependencies.Add(sampleLevel3Node);
                        }

                    }

                }
            }
        }

        /// <summary>
        /// Selects the chosen elements in the active UI and then asks the UI to show them. The
        /// command's can-execute rule limits this to one selected instance.
        /// </summary>
        private void ShowElementInProject()
        {
            if (Document != null)
            {
                UIDocument uiDocument = new UIDocument(Document);
                if (uiDocument != null)
                {
                    var elementIdsList = GetElementIds();
                    var objects = GetSelectedElementset();
                    uiDocument?.Selection?.SetElementIds(elementIdsList);
                    uiDocument.ShowElements(objects);
                }
            }
        }

        /// <summary>
        /// Rebuilds each ElementId from the numeric id value of the item's element. Items whose
        /// payload is not an ItemNode are skipped, but a matching item must carry a Rei with an
        /// element.
        /// </summary>
        private ICollection<ElementId> GetElementIds()
        {
            ICollection<ElementId> elementsIds = new List<ElementId>();

            if (SelectedItems?.Any() == true)
            {
                foreach (var element in SelectedItems)
                {
                    var item = element.Payload as ItemNode;

                    if (item != null)
                        elementsIds.Add(new ElementId(item.Rei.RevitObject.Element.Id.GetIdValue()));
                }
            }

            return elementsIds;
        }
        /// <summary>
        /// Resolves each selected item again by UniqueId in the current document. Items whose
        /// element can no longer be found are left out of the set.
        /// </summary>
        private ElementSet GetSelectedElementset()
        {
            ElementSet currentDisciplineActivatedElementset = new ElementSet();

            if (Document != null)
            {
                if (SelectedItems?.Any() == true)
                {
                    foreach (var element in SelectedItems)
                    {
                        var item = element.Payload as ItemNode;
                        if (item != null)
                        {
                            var connectorElement = RevitUtils.GetElement(Document, item.Rei.RevitObject.Element.UniqueId);

                            if (connectorElement != null)
                                currentDisciplineActivatedElementset.Insert(connectorElement);
                        }
                    }
                }
            }

            return currentDisciplineActivatedElementset;
        }

        /// <summary>
        /// Returns the first available content: cached AdminMessageRtf, then content fetched by
        /// RTFMessageGuid, then plain AdminMessage, else null. Fetched content is stored in
        /// AdminMessageRtf, so later calls skip the network. A failed fetch is logged and falls
        /// back to the plain message.
        /// </summary>
        public async Task<string> GetRTFMessageAsync()
        {
            string htmlResult = null;

            if (!string.IsNullOrWhiteSpace(AdminMessageRtf))
            {
                htmlResult = AdminMessageRtf;
            }
            else
            {
                if (RTFReference != null)
                {
                    try
                    {
                        IsLoading = true;
                        var rtfGuid_htmlContent = await MelreNixAppHelper.Instance.GetRTFMessageContentAsync(RTFReference.RTFMessageGuid);
                        if (!string.IsNullOrWhiteSpace(rtfGuid_htmlContent))
                        {
                            htmlResult = AdminMessageRtf = rtfGuid_htmlContent;
                        }
                        else
                        {
                            if (!string.IsNullOrWhiteSpace(AdminMessage))
                                htmlResult = AdminMessage;
                        }
                    }
                    catch (Exception e)
                    {
                        DiagnosticLogging.Instance.LogException(e);

                        if (!string.IsNullOrWhiteSpace(AdminMessage))
                            htmlResult = AdminMessage;
                    }
                    finally
                    {
                        IsLoading = false;
                    }
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(AdminMessage))
                        htmlResult = AdminMessage;
                }

            }
            return htmlResult;
        }

        /// <summary>
        /// Maps seven postable commands to their explanatory messages. Any other command yields an
        /// empty string.
        /// </summary>
        private static string GetCommandMessage(PostableCommand postableCommand)
        {
            if (postableCommand == PostableCommand.ImportCAD)
            {
                return Resources.GuardianInterventionView_CommandMessage_ImportCAD;
            }
            else if (postableCommand == PostableCommand.TemporaryProjectSharing)
            {
                return Resources.GuardianInterventionView_CommandMessage_TPS;
            }
            else if (postableCommand == PostableCommand.LinkRevit)
            {
                return Resources.GuardianInterventionView_CommandMessage_LinkRevit;
            }
            else if (postableCommand == PostableCommand.ModelInPlace)
            {
                return Resources.GuardianInterventionView_CommandMessage_ModelInPlace;
            }
            else if (postableCommand == PostableCommand.PurgeUnused)
            {
                return Resources.GuardianInterventionView_CommandMessage_PurgeUnused;
            }
            else if (postableCommand == PostableCommand.CreateGroup)
            {
                return Resources.GuardianInterventionView_CommandMessage_CreateGroup;
            }
            else if (postableCommand == PostableCommand.Unpin)
            {
                return Resources.GuardianInterventionView_CommandMessage_Unpin;
            }

            return string.Empty;
        }

        /// <summary>
        /// Ribbon ids are compared with enum member names produced by ToString, for example
        /// "MirrorPickAxis", and with the custom button ids, using case-sensitive equality.
        /// </summary>
        private static string GetCommandMessage(string ribbonButtonId)
        {
            if (ribbonButtonId == PostableCommand.MirrorDrawAxis.ToString() || ribbonButtonId == PostableCommand.MirrorPickAxis.ToString())
            {
                return Resources.GuardianInterventionView_CommandMessage_FamilyMirrorProtection;
            }
            else if (ribbonButtonId == PostableCommand.CopyToClipboard.ToString() || ribbonButtonId == PostableCommand.Copy.ToString() || ribbonButtonId == PostableCommand.CopyWithPaste.ToString())
            {
                return Resources.GuardianInterventionView_CommandMessage_CopyInPlaceFamily;
            }
            else if (ribbonButtonId == SoapApplication.guardianCustomButtonId_FullExplode)
            {
                return Resources.GuardianInterventionView_CommandMessage_ExplodeCAD;
            }
            else if (ribbonButtonId == SoapApplication.guardianCustomButtonId_BindLink)
            {
                return Resources.GuardianInterventionView_CommandMessage_BindLink;
            }

            return string.Empty;
        }

        /// <summary>
        /// Same seven commands as GetCommandMessage, but returning display names. The unpin branch
        /// in ProceedWithAction compares against the result of this lookup or the master
        /// CommandName.
        /// </summary>
        private static string GetCommandName(PostableCommand postableCommand)
        {
            if (postableCommand == PostableCommand.ImportCAD)
            {
                return Resources.GuardianInterventionView_CommandName_ImportCAD;
            }
            else if (postableCommand == PostableCommand.TemporaryProjectSharing)
            {
                return Resources.GuardianInterventionView_CommandName_TPS;
            }
            else if (postableCommand == PostableCommand.LinkRevit)
            {
                return Resources.GuardianInterventionView_CommandName_LinkRevit;
            }
            else if (postableCommand == PostableCommand.ModelInPlace)
            {
                return Resources.GuardianInterventionView_CommandName_ModelInPlace;
            }
            else if (postableCommand == PostableCommand.PurgeUnused)
            {
                return Resources.GuardianInterventionView_CommandName_PurgeUnused;
            }
            else if (postableCommand == PostableCommand.Unpin)
            {
                return Resources.GuardianInterventionView_CommandName_Unpin;
            }
            else if (postableCommand == PostableCommand.CreateGroup)
            {
                return Resources.GuardianInterventionView_CommandName_CreateGroup;
            }

            return string.Empty;
        }

        /// <summary>
        /// Covers the two custom button ids and the two mirror commands. Other ids yield an empty
        /// string, and GetCommandName() then uses that as the command name.
        /// </summary>
        private static string GetCommandName(string commandId)
        {
            if (commandId == SoapApplication.guardianCustomButtonId_FullExplode)
            {
                return Resources.GuardianInterventionView_CommandName_ExplodeCAD;
            }
            else if (commandId == SoapApplication.guardianCustomButtonId_BindLink)
            {
                return Resources.GuardianInterventionView_CommandName_BindLink;
            }
            else if (commandId == PostableCommand.MirrorDrawAxis.ToString())
            {
                return MirrorDrawAxis_CommandName;
            }
            else if (commandId == PostableCommand.MirrorPickAxis.ToString())
            {
                return MirrorPickAxis_CommandName;
            }

            return string.Empty;
        }

        /// <summary>
        /// A required password must be non-blank. A required comment must be non-blank after
        /// trimming. Any non-blank comment must be at most 500 characters, measured on the
        /// untrimmed text. For example, "  ok  " passes with length 6, and 501 letters fail.
        /// </summary>
        private bool CheckValidity()
        {
            InvalidStateMessage = string.Empty;
            bool isValid = true;

            if (PasswordRequired)
            {
                if (!string.IsNullOrWhiteSpace(UserPassword))
                {
                    isValid = !string.IsNullOrWhiteSpace(UserPassword);
                }
                else
                {
                    isValid = false;
                }
            }

            string trimmedUserComment = UserComment?.Trim();

            if (isValid && IsCommentRequired)
            {
                if (!string.IsNullOrWhiteSpace(trimmedUserComment))
                {
                    isValid = true;
                }
                else
                {
                    isValid = false;
                }
            }

            if (isValid && !string.IsNullOrWhiteSpace(trimmedUserComment))
            {
                isValid = UserComment.Length <= 500;
            }

            return isValid;
        }

        /// <summary>
        /// The parameter must be a boxed int, such as a key from UserSnoozePreferenceList; any
        /// other type fails the unboxing cast.
        /// </summary>
        private void FrequecySelectedAction(object val)
        {
            SelectedSnoozeValue = (int)val;
        }

        /// <summary>
        /// A null password passes, since CheckValidity already demands one when PasswordRequired is
        /// set. A non-null password is matched against the applicable local override password. On a
        /// mismatch it is tried as a one-time password, and the call blocks until that check
        /// returns.
        /// </summary>
        private bool VerifyPassword()
        {
            if (UserPassword != null)
            {
                if (!IsForCompanyLevelCommand)
                {
                    if (string.Equals(UserPassword, UserInteractionSettings?.UserInteractionOverridePassword))
                    {
                        return true;
                    }
                }
                else
                {
                    if (string.Equals(UserPassword, CustomInteractionSettings?.OverridePassword))
                    {
                        return true;
                    }
                }

                return VerifyPasswordAsync().ConfigureAwait(false).GetAwaiter().GetResult(); ;
            }

            return true;
        }

        /// <summary>
        /// An empty password is rejected without a remote call. Exceptions are logged with the
        /// document's properties, shown to the user and treated as a failed check.
        /// </summary>
        private async Task<bool> VerifyPasswordAsync()
        {
            if (!string.IsNullOrEmpty(UserPassword))
            {
                try
                {
                    return await MelreNixAppHelper.Instance.UseOTPAsync(UserPassword).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create(null).CollectDocumentProperties(this.Document));
                    StringUtils.ShowGuardianExceptionDialog(ex, this.Document);
                }
            }

            return false;
        }


        /// <summary>
        /// Order matters: verify the password, trim the comment, then resolve the command name. For
        /// unpin, one record is written per ProtectedBy group and the window closes early, skipping
        /// the generic record and the snooze saving. Other commands write a single record, save the
        /// snooze choice when it is offered, and close the window.
        /// </summary>
        private void ProceedWithAction()
        {
            if (!VerifyPassword())
            {
                MessageDialog.ShowOKDialog(Resources.Password_is_invalid_or_has_already_been_used_if_one_time_password, MessageDialogStyle.Warning);
                return;
            }

            _userComment = UserComment?.Trim();
            string commandName = this.GetCommandName();

            if (commandName.Equals("Unpin") || commandName.Equals("Command: Unpin"))
            {
                if (RestrictedUnpinElements?.Any() == true)
                {
                    // Grouping by ProtectedBy gives one record per protecting owner. Each record
                    // lists only that owner's pins and the subset that asks for instant
                    // notification.
                    var protectedPinGroups = RestrictedUnpinElements.GroupBy(p => p.ProtectedBy);

                    foreach (var protectedPin in protectedPinGroups)
                    {
                        var projectGuid = Document.GetProjectCookie();
                        string projectNameWithLinkIndicator = Document.GetProjectNameWithExtension("-");
                        string DialogValue = GetDialogValue(projectGuid);
                        string UnpinElementNames = GetUnpinElementNames(protectedPin.ToList());
                        string NotifyUnpinElementNames = GetNotifyUnpinElementNames(protectedPin.ToList());
                        string protectedBy = protectedPin.FirstOrDefault()?.ProtectedBy;
                        bool isInstantlyNotifyOnUninPin = IsInstantlyNotify;

                        CommandMonitor.Instance.UpdateIntermediateUserEventInfo(
                        UserComment,
                        DialogValue,
                        isInstantlyNotifyOnUninPin,
                        UnpinElementNames,
                        NotifyUnpinElementNames,
                        protectedBy,
                        null,
                        commandSettings: CurrentRevitMasterCommandSettings
                       );
                    }

                    GuardianInterventionView unpinWindow = this.AssociatedWindow as GuardianInterventionView;
                    if (unpinWindow != null && unpinWindow.IsLoaded)
                        unpinWindow.CloseWindow(true);
                    return;
                }
            }

            string projectGuid_ = Document.GetProjectCookie();
            string projectNameWithLinkIndicator_ = Document.GetProjectNameWithExtension("-");
            string DialogValue_ = GetDialogValue(projectGuid_);
            string UnpinElementNames_ = string.Empty;
            string NotifyUnpinElementNames_ = string.Empty;
            string protectedBy_ = string.Empty;
            bool isInstantlyNotifyOnUninPin_ = IsInstantlyNotify;

            if (IsForSpecialAdditionalOccurance)
            {
                CommandMonitor.Instance.UpdateIntermediateUserEventInfo_ShadowUserEventData(
                UserComment,
                DialogValue_,
                isInstantlyNotifyOnUninPin_,
                UnpinElementNames_,
                NotifyUnpinElementNames_,
                protectedBy_,
                null
               );
            }
            else
            {
                CommandMonitor.Instance.UpdateIntermediateUserEventInfo(
                UserComment,
                DialogValue_,
                isInstantlyNotifyOnUninPin_,
                UnpinElementNames_,
                NotifyUnpinElementNames_,
                protectedBy_,
                null,
                commandSettings: CurrentRevitMasterCommandSettings
               );
            }

            // The override name is built the same way as the lookup in
            // CreateForMasterPostableCommand, so the saved entry is found on the next
            // intervention.
            if (ShowUserSnoozeOptionsForCommand)
            {
                UserCommandOverride userCommandOverride = new UserCommandOverride();
                userCommandOverride.UserCanEdit = true;
                userCommandOverride.CommandPurposeCode = CommandUtils.GetGuardianCommandPurposeCode(CurrentRevitMasterCommandSettings.CommandCode);
                if (CurrentRevitMasterCommandSettings.IsRuleBasedSettingsWithModeFrequency && !string.IsNullOrEmpty(CurrentRevitMasterCommandSettings.RuleName))
                {
                    userCommandOverride.CommandName = $"{CurrentRevitMasterCommandSettings.CommandName}: {CurrentRevitMasterCommandSettings.RuleName}";
                }
                else
                {
                    userCommandOverride.CommandName = CurrentRevitMasterCommandSettings.CommandName;
                }

                userCommandOverride.CommandOverrideDate = DateTime.UtcNow;
                userCommandOverride.CommandSnoozePreference = SelectedSnoozeValue;
                // This overwrites the earlier true. Editing stays allowed when there is no stored
                // user override or that override allows it.
                userCommandOverride.UserCanEdit = (UserCommandOverride == null || UserCommandOverride.UserCanEdit.GetValueOrDefault());
                userCommandOverride.SettingsType = (int)CurrentRevitMasterCommandSettings.SettingsType;
                userCommandOverride.RuleGuid = CurrentRevitMasterCommandSettings.RuleGuid;

                UserSettings settings = new UserSettings();
                settings.Username = SoapApplication.LicenseInfo.UserName;
                settings.CommandOverrides = new List<UserCommandOverride>();
                settings.CommandOverrides.Add(userCommandOverride);

                // A choice equal to the master default (or 0 when there is none) is stored as
                // null. The object is already in CommandOverrides, so the cleared value is what
                // gets sent. For example, with a master SnoozeSetting of 1, picking 1 sends null
                // and picking 3 sends 3.
                if (SelectedSnoozeValue == (CurrentRevitMasterCommandSettings?.CommandOverride?.SnoozeSetting ?? 0))
                {
                    userCommandOverride.CommandSnoozePreference = null;
                }

                // The settings object carries only this single override for the current user, and
                // the call blocks until the save completes.
                MelreNixAppHelper.Instance.AddUpdateOrRemoveUserSnoozeSettingInfoAsync(settings).ConfigureAwait(false).GetAwaiter().GetResult();
            }

            GuardianInterventionView window = this.AssociatedWindow as GuardianInterventionView;
            if (window != null && window.IsLoaded)
                window.CloseWindow(true);
        }

        /// <summary>
        /// Lists only the pins flagged for instant notification, as "Name (mode text)", separated
        /// by &lt;br /&gt;. The final separator is cut at its last occurrence. A mode type other
        /// than Prevent, Reject or Monitor leaves the parentheses empty. A null or empty list gives
        /// an empty string.
        /// </summary>
        internal string GetNotifyUnpinElementNames(List<ProtectedPinInfo> unpinElements)
        {
            string UnpinElementWithNotification = string.Empty;
            if (unpinElements != null)
            {
                foreach (var element in unpinElements)
                {
                    if (element.IsInstantlyNotifyOnUnpin)
                    {
                        string interventionMode = string.Empty;

                        if (element.ProtectionModeType == InterventionModeType.Prevent)
                        {
                            interventionMode = Resources.GuardianPinProtection_Email_DialogInfo_Password;
                        }
                        else if (element.ProtectionModeType == InterventionModeType.Reject)
                        {
                            interventionMode = Resources.GuardianPinProtection_Email_DialogInfo_Warning;
                        }
                        else if (element.ProtectionModeType == InterventionModeType.Monitor)
                        {
                            interventionMode = Resources.GuardianPinProtection_Email_DialogInfo_Monitor;
                        }

                        UnpinElementWithNotification = UnpinElementWithNotification + $"{element.Name} ({interventionMode})<br />";
                    }
                }
            }
            if (!string.IsNullOrEmpty(UnpinElementWithNotification))
            {
                UnpinElementWithNotification = UnpinElementWithNotification.Substring(0, UnpinElementWithNotification.LastIndexOf("<br />"));
            }

            return UnpinElementWithNotification;
        }

        /// <summary>
        /// Joins pin names with ", " and cuts off the trailing separator at its last occurrence.
        /// For example, ["Wall", "Door"] gives "Wall, Door". A null or empty list gives an empty
        /// string.
        /// </summary>
        internal string GetUnpinElementNames(List<ProtectedPinInfo> unpinElements)
        {
            string UnpinElementNames = string.Empty;
            if (unpinElements != null)
            {
                foreach (var element in unpinElements)
                {
                    UnpinElementNames += element.Name + ", ";
                }
            }
            if (!string.IsNullOrEmpty(UnpinElementNames))
            {
                UnpinElementNames = UnpinElementNames.Substring(0, UnpinElementNames.LastIndexOf(", "));
            }

            return UnpinElementNames;
        }

        /// <summary>
        /// Records the cancellation with the names of all restricted pins, or an empty string when
        /// there are none. The notify, notification-name and protected-by arguments are null. Like
        /// ProceedWithAction, it stores the trimmed comment before recording it.
        /// </summary>
        private void CancelledAction()
        {
            isCancelClicked = true;
            var commandName = this.GetCommandName();

            var projectGuid = Document.GetProjectCookie();
            string documentPath = Document.GetProjectNameWithExtension("-");
            string DialogValue = GetDialogValue(projectGuid);

            string UnpinElementNames = GetUnpinElementNames(RestrictedUnpinElements);

            _userComment = UserComment?.Trim();

            if (IsForSpecialAdditionalOccurance)
            {
                CommandMonitor.Instance.UpdateIntermediateUserEventInfo_ShadowUserEventData(
                    UserComment,
                    DialogValue,
                    null,
                    UnpinElementNames,
                    null,
                    null,
                    null
                    );
            }
            else
            {
                CommandMonitor.Instance.UpdateIntermediateUserEventInfo(
                        UserComment,
                        DialogValue,
                        null,
                        UnpinElementNames,
                        null,
                        null,
                        null,
                        commandSettings: CurrentRevitMasterCommandSettings
                        );
            }

            return;

        }

        /// <summary>
        /// Without master settings, DialogMode 1 maps to the warning text, 2 to the disable text,
        /// and anything else, including null, to "-". With master settings, it is the enum name of
        /// the effective mode type for the given project.
        /// </summary>
        internal string GetDialogValue(string projectGuid)
        {
            string DialogValue = CurrentRevitMasterCommandSettings == null ? DialogMode == 1 ? Resources.DialogValue_ActivityInterventionMode_Warning : DialogMode == 2 ? Resources.DialogValue_ActivityInterventionMode_Disable : "-" : CurrentRevitMasterCommandSettings.GetEffectiveModeType(projectGuid).ToString();

            return DialogValue;
        }

        /// <summary>
        /// Mirror ribbon ids always use the local mirror names. Other ribbon ids, and the postable
        /// command when there is no ribbon id, use the master CommandName when settings exist and
        /// otherwise the local lookup.
        /// </summary>
        private string GetCommandName()
        {
            string commandName = string.Empty;
            if (!string.IsNullOrEmpty(RibbonButtonId))
            {
                if (RibbonButtonId == PostableCommand.MirrorDrawAxis.ToString() || RibbonButtonId == PostableCommand.MirrorPickAxis.ToString())
                {
                    commandName = GetCommandName(RibbonButtonId);
                }
                else
                    commandName = CurrentRevitMasterCommandSettings == null ? GetCommandName(RibbonButtonId) : CurrentRevitMasterCommandSettings?.CommandName;
            }
            else
            {
                commandName = CurrentRevitMasterCommandSettings == null ? GetCommandName(PostableCommand) : CurrentRevitMasterCommandSettings?.CommandName;
            }

            return commandName;
        }
    }
}
