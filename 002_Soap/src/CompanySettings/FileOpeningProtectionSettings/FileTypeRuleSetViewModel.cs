/*
 * Edits the opening-protection settings for one file type: its list of rules and its protection
 * setting (intervention mode, message text and RTF). Create sets the file type and setup, then
 * Initialize fills in any missing containers, copies the rule list into the observable Rules and
 * loads the stored mode. The commands open modal child dialogs. Rule edits and message edits
 * change the shared rule and setting objects in place. Added or removed rules live only in Rules
 * until AcceptChanges writes the mode and Rules back to the setup, confirms and closes the window.
 */
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System;
using Soap.MessageDialogs;
using System.Windows.Documents;
using System.Windows;

namespace Soap.CompanySettings.FileOpeningProtectionSettings
{
    public class FileTypeRuleSetViewModel : ViewModelBase
    {
        #region Fields

        private ActionRelayCommand _addRuleSetCommand;
        private ActionRelayCommand _editRuleSetCommand;
        private ActionRelayCommand _deleteRuleSetCommand;
        private ActionRelayParameterCommand _openPostableMessageSettingCommand;
        private ActionRelayCommand _acceptChangesCommand;
        private FileType _selectedFileType;
        private FileTypeProtectionSetup _fileTypeProtectionSetup;
        private ObservableCollection<FileTypeRule> _rules;
        private int _selectedModeType;
        private FileTypeRule _selectedRule;

        #endregion

        #region ctor

        /// <summary>
        /// Only the commands are wired here. Rules and FileTypeProtectionSetup stay null until
        /// Initialize runs, and only Create calls it, so build instances through Create. Edit and
        /// Delete can execute only while SelectedRule is non-null.
        /// </summary>
        public FileTypeRuleSetViewModel()
        {
            AddRuleSetCommand = new ActionRelayCommand(AddRuleSet);
            EditRuleSetCommand = new ActionRelayCommand(EditRuleSet, () => SelectedRule != null);
            DeleteRuleSetCommand = new ActionRelayCommand(DeleteRuleSet, () => SelectedRule != null);
            OpenPostableMessageSettingCommand = new ActionRelayParameterCommand(OpenPostableMessageSetting);
            AcceptChangesCommand = new ActionRelayCommand(AcceptChanges);
            RefreshProperty(nameof(FileTypeRuleTitle));
        }

        /// <summary>
        /// The object initializer runs before Initialize, so Initialize sees the caller's setup. A
        /// null setup is replaced there with a new empty one, which the caller never receives.
        /// </summary>
        public static FileTypeRuleSetViewModel Create(FileType selectedFileType, FileTypeProtectionSetup selectedFileTypeProtectionSetup)
        {
            FileTypeRuleSetViewModel viewModel = new FileTypeRuleSetViewModel()
            {
                SelectedFileType = selectedFileType,
                FileTypeProtectionSetup = selectedFileTypeProtectionSetup
            };
            viewModel.Initialize();
            return viewModel;
        }

        #endregion

        #region Command Properties

        public ActionRelayCommand AddRuleSetCommand
        {
            get { return _addRuleSetCommand; }
            set
            {
                if (Equals(_addRuleSetCommand, value))
                    return;
                _addRuleSetCommand = value;
                RefreshProperty(() => AddRuleSetCommand);
            }
        }
        public ActionRelayCommand EditRuleSetCommand
        {
            get { return _editRuleSetCommand; }
            set
            {
                if (Equals(_editRuleSetCommand, value))
                    return;
                _editRuleSetCommand = value;
                RefreshProperty(() => EditRuleSetCommand);
            }
        }
        public ActionRelayCommand DeleteRuleSetCommand
        {
            get { return _deleteRuleSetCommand; }
            set
            {
                if (Equals(_deleteRuleSetCommand, value))
                    return;
                _deleteRuleSetCommand = value;
                RefreshProperty(() => DeleteRuleSetCommand);
            }
        }
        public ActionRelayParameterCommand OpenPostableMessageSettingCommand
        {
            get { return _openPostableMessageSettingCommand; }
            set
            {
                if (Equals(_openPostableMessageSettingCommand, value))
                    return;
                _openPostableMessageSettingCommand = value;
                RefreshProperty(() => OpenPostableMessageSettingCommand);
            }
        }
        public ActionRelayCommand AcceptChangesCommand
        {
            get { return _acceptChangesCommand; }
            set
            {
                if (Equals(_acceptChangesCommand, value))
                    return;
                _acceptChangesCommand = value;
                RefreshProperty(() => AcceptChangesCommand);
            }
        }

        #endregion

        #region Bound Properties

        public FileType SelectedFileType
        {
            get { return _selectedFileType; }
            set
            {
                if (_selectedFileType == value)
                    return;
                _selectedFileType = value;
                // The title text is derived from the file type, so it is raised along with it.
                RefreshProperty(() => FileTypeRuleTitle);
                RefreshProperty(() => SelectedFileType);
            }
        }
        public FileTypeProtectionSetup FileTypeProtectionSetup
        {
            get { return _fileTypeProtectionSetup; }
            set
            {
                if (Equals(_fileTypeProtectionSetup, value))
                    return;
                _fileTypeProtectionSetup = value;
                // ProtectionSettingObject is read through this setup, so bindings to it must be
                // refreshed when the setup is swapped.
                RefreshProperty(() => ProtectionSettingObject);
                RefreshProperty(() => FileTypeProtectionSetup);
            }
        }
        public ObservableCollection<FileTypeRule> Rules
        {
            get { return _rules; }
            set
            {
                if (Equals(_rules, value))
                    return;
                _rules = value;
                // RuleNames is computed from Rules, so it is raised whenever the collection
                // instance changes.
                RefreshProperty(() => RuleNames);
                RefreshProperty(() => Rules);
            }
        }
        /// <summary>
        /// This is null when the setup or its ProtectionSetting is null; the mode setter, the
        /// message code and AcceptChanges dereference it directly.
        /// </summary>
        public FileTypeProtectionSetting ProtectionSettingObject => FileTypeProtectionSetup?.ProtectionSetting;

        /// <summary>
        /// A new list is built on each read, so a list handed to a rule dialog doesn't follow later
        /// changes to Rules. The value is null while Rules is null.
        /// </summary>
        private List<string> RuleNames => Rules?.Select(x => x.RuleName)?.ToList();

        #endregion

        #region Other Properties

        private string commandInterventionMessage
        {
            get
            {
                return Properties.Resources.CommandInterventionMessage_opening_a_project_from_a_non_approved_location;
            }
        }
        /// <summary>
        /// The file-type keyword is placed into a shared title format. A FileType with no case here
        /// inserts an empty keyword.
        /// </summary>
        public string FileTypeRuleTitle
        {
            get
            {
                string fileTypeKeyword = string.Empty;
                switch (SelectedFileType)
                {
                    case FileType.Family:
                        fileTypeKeyword = Properties.Resources.FileTypeRuleTitle_Family;
                        break;
                    case FileType.NonWorkshared:
                        fileTypeKeyword = Properties.Resources.FileTypeRuleTitle_NonWorkshared;
                        break;
                    case FileType.Template:
                        fileTypeKeyword = Properties.Resources.FileTypeRuleTitle_Template;
                        break;
                    case FileType.Workshared:
                        fileTypeKeyword = Properties.Resources.FileTypeRuleTitle_Workshared;
                        break;
                }
                return string.Format(Properties.Resources.ApprovedFileLocation_Title, fileTypeKeyword);
            }
        }
        /// <summary>
        /// A new dictionary is built on every read. Its int keys match SelectedModeType, so a
        /// selector can bind key to value.
        /// </summary>
        public Dictionary<int, string> IntervensionModeTypes { get => GetInterventionModeTypes(); }

        /// <summary>
        /// Holds the InterventionModeType as an int. It stays 0 when the setting or its
        /// ProtectionMode is null, and it reaches ProtectionMode only in AcceptChanges.
        /// </summary>
        public int SelectedModeType
        {
            get => _selectedModeType;
            set
            {
                if (_selectedModeType == value)
                    return;
                _selectedModeType = value;
                RefreshProperty(() => SelectedModeTypeEnum);
                RefreshProperty(() => ProtectionModeCaptionLocale);
                RefreshProperty(() => SelectedModeType);
                // Choosing Monitor clears ReqComment on the shared setting at once, even if the
                // dialog is later closed without accepting. Initialize hits this too when the
                // stored mode is Monitor. Other modes leave ReqComment as it is.
                if (_selectedModeType == (int)InterventionModeType.Monitor)
                {
                    ProtectionSettingObject.ReqComment = false;
                    RefreshProperty(() => ProtectionSettingObject);
                }
                RefreshProperty(nameof(SelectedModeType));
                RefreshProperty(nameof(ProtectionModeCaptionLocale));
            }
        }

        /// <summary>
        /// This is an unchecked cast. A value outside the enum, such as 7, falls to the default
        /// branch of the caption and shows as "7".
        /// </summary>
        public InterventionModeType SelectedModeTypeEnum => (InterventionModeType)SelectedModeType;

        public string ProtectionModeCaptionLocale
        {
            get
            {
                switch (SelectedModeTypeEnum)
                {
                    case InterventionModeType.Monitor:
                        return Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Monitor;
                    case InterventionModeType.Guide:
                        return Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Guide;
                    case InterventionModeType.Prevent:
                        return Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Prevent;
                    default:
                        return SelectedModeTypeEnum.ToString();
                }
            }
        }

        /// <summary>
        /// Its null or non-null state is what enables the Edit and Delete commands.
        /// </summary>
        public FileTypeRule SelectedRule
        {
            get
            {
                return _selectedRule;
            }
            set
            {
                if (Equals(_selectedRule, value))
                    return;
                _selectedRule = value;
                RefreshProperty(() => SelectedRule);
                RefreshProperty(nameof(SelectedRule));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Empty containers are created so later code can reach Rules.RuleList without null checks.
        /// Rules is a new collection holding the same rule objects. Adding or removing rules
        /// changes only Rules until AcceptChanges, but edits to a rule object are visible through
        /// both at once.
        /// </summary>
        private void Initialize()
        {
            if (FileTypeProtectionSetup == null)
            {
                FileTypeProtectionSetup = new FileTypeProtectionSetup();
            }
            if (FileTypeProtectionSetup.Rules == null)
                FileTypeProtectionSetup.Rules = new FileTypeRules();

            if (FileTypeProtectionSetup.Rules.RuleList == null)
                FileTypeProtectionSetup.Rules.RuleList = new List<FileTypeRule>();

            if (FileTypeProtectionSetup.Rules.RuleList.Any())
            {
                Rules = new ObservableCollection<FileTypeRule>(FileTypeProtectionSetup.Rules.RuleList);
            }
            else
                Rules = new ObservableCollection<FileTypeRule>();

            if (ProtectionSettingObject != null)
            {
                if (ProtectionSettingObject.ProtectionMode != null)
                {
                    // Assigning through the property rather than the field raises the caption
                    // change and applies the Monitor rule above.
                    SelectedModeType = ProtectionSettingObject.ProtectionMode.Value;
                }
            }
        }

        /// <summary>
        /// A default rule goes to the dialog with the names of every current rule. Whatever rule
        /// the dialog ends with is appended only when it returns true. Cancelling discards it.
        /// </summary>
        private void AddRuleSet()
        {
            var newRule = FileTypeRule.CreateDefault();
            FileTypeRuleView ruleSetView = new FileTypeRuleView();
            FileTypeRuleViewModel viewModel = FileTypeRuleViewModel.CreateOrEdit(newRule, RuleNames);
            viewModel.AssociatedWindow = ruleSetView;
            ruleSetView.DataContext = viewModel;
            bool? results = ruleSetView.ShowDialog();
            if (results == true)
            {
                Rules.Add(viewModel.Rule);
            }
        }
        private void EditRuleSet()
        {
            // The selected rule's own name is left out of the names handed to the dialog. The
            // comparison is ordinal, so every rule with exactly that name is left out.
            List<string> otherRuleNames = RuleNames.Where(x => !string.Equals(x, SelectedRule.RuleName)).ToList();
            FileTypeRuleView ruleSetView = new FileTypeRuleView();
            FileTypeRuleViewModel viewModel = FileTypeRuleViewModel.CreateOrEdit(SelectedRule, otherRuleNames);
            viewModel.AssociatedWindow = ruleSetView;
            ruleSetView.DataContext = viewModel;
            bool? results = ruleSetView.ShowDialog();
            if (results == true)
            {
                // The rule edited is the one selected before the dialog, so a renamed rule (or one
                // added in this dialog) takes its edits too, and it stays the selected rule.
                FileTypeRule referenceRuleInMainCollection = SelectedRule;
                if (referenceRuleInMainCollection != null)
                {
                    if (!string.Equals(referenceRuleInMainCollection.RuleName, viewModel.Rule.RuleName))
                    {
                        referenceRuleInMainCollection.RuleName = viewModel.Rule.RuleName;
                    }
                    if (referenceRuleInMainCollection.Conditions == null)
                    {
                        referenceRuleInMainCollection.Conditions = new List<PathBasedCondition>();
                    }
                    // The rule now refers to the dialog's own Conditions list rather than a copy,
                    // so both share it afterwards.
                    referenceRuleInMainCollection.Conditions = viewModel.Rule.Conditions;
                }
            }
        }

        /// <summary>
        /// This is static and returns a fresh dictionary per call, so callers may change the result
        /// without touching other callers.
        /// </summary>
        public static Dictionary<int, string> GetInterventionModeTypes()
        {
            Dictionary<int, string> intervensionModeTypes = new Dictionary<int, string>
            {
                { (int)InterventionModeType.Monitor, Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Monitor},
                { (int)InterventionModeType.Guide, Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Guide },
                { (int)InterventionModeType.Prevent, Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Prevent },
            };
            return intervensionModeTypes;
        }

        /// <summary>
        /// Nothing is removed unless the user confirms. The match is by name with an ordinal
        /// comparison, and the first rule in list order with that name is removed.
        /// </summary>
        private void DeleteRuleSet()
        {
            bool result = MessageDialog.ShowYesNoDialog(Properties.Resources.FileTypeRuleSetView_ConfirmDeleteRule, MessageDialogStyle.Question);
            if (result)
            {
                var referenceRuleInMainCollection = Rules.Where(x => string.Equals(x.RuleName, SelectedRule.RuleName)).FirstOrDefault();
                if (referenceRuleInMainCollection != null)
                {
                    Rules.Remove(referenceRuleInMainCollection);
                }
            }
        }

        /// <summary>
        /// The parameter comes from the command binding, and anything other than a
        /// FileTypeProtectionSetting is ignored. Only MessageRtf is read from the parameter. The
        /// other fields come from ProtectionSettingObject, and results are written back to
        /// ProtectionSettingObject.
        /// </summary>
        private void OpenPostableMessageSetting(object messageSettingObj)
        {
            if (messageSettingObj != null)
            {
                FileTypeProtectionSetting revitCommandSetting = messageSettingObj as FileTypeProtectionSetting;
                if (revitCommandSetting != null)
                {
                    PostableCommandSettings selectedCommandSetting = new PostableCommandSettings()
                    {
                        MessageRtf = revitCommandSetting.MessageRtf
                    };

                    PopulatePostableCommandSettingProperties(selectedCommandSetting);
                    // The child dialog is given this view's window as owner when AssociatedWindow
                    // is set, and null otherwise.
                    PostableCommandMessageView messageSettingView = new PostableCommandMessageView(this.AssociatedWindow?.GetWindow());
                    PostableCommandMessageViewModel viewModel = PostableCommandMessageViewModel.Create(selectedCommandSetting);
                    messageSettingView.DataContext = viewModel;
                    viewModel.AssociatedWindow = messageSettingView;
                    bool? results = messageSettingView.ShowDialog();
                    if (results == true)
                    {
                        if (!string.Equals(ProtectionSettingObject.Message, viewModel.MessageText))
                        {
                            ProtectionSettingObject.Message = viewModel.MessageText;
                        }
                        if (!string.Equals(ProtectionSettingObject.MessageRtf, viewModel.MessageTextRtf))
                        {
                            ProtectionSettingObject.MessageRtf = viewModel.MessageTextRtf;
                        }

                        // Unlike text and RTF, the reference is always overwritten on OK, even
                        // with a null value.
                        ProtectionSettingObject.RTFReference = viewModel.RTFReference;
                    }
                    else
                    {
                        // On cancel the edited text is dropped, but RTF downloaded by the dialog
                        // still fills an empty stored message. An existing MessageRtf is kept.
                        if (string.IsNullOrWhiteSpace(ProtectionSettingObject.MessageRtf) && !string.IsNullOrWhiteSpace(viewModel.DownloadedRTF))
                        {
                            ProtectionSettingObject.MessageRtf = viewModel.DownloadedRTF;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Copies the current setting into the transfer object the message dialog reads. Mode keeps
        /// the raw nullable value, while ModeType always gets a usable enum.
        /// </summary>
        private void PopulatePostableCommandSettingProperties(PostableCommandSettings selectedCommandSetting)
        {
            selectedCommandSetting.ReqComment = ProtectionSettingObject.ReqComment;
            selectedCommandSetting.SendEmail = ProtectionSettingObject.SendEmail;
            selectedCommandSetting.Message = ProtectionSettingObject.Message;
            selectedCommandSetting.Mode = ProtectionSettingObject.ProtectionMode;
            // Casting a null int? to the enum throws InvalidOperationException, so a null
            // ProtectionMode falls back to the mode selected in this dialog.
            selectedCommandSetting.ModeType = (InterventionModeType)(ProtectionSettingObject.ProtectionMode ?? SelectedModeType);
            selectedCommandSetting.RTFReference = ProtectionSettingObject.RTFReference;
            // The same resource string is passed for every file type.
            selectedCommandSetting.CommandInterventionMessage = commandInterventionMessage;
        }

        /// <summary>
        /// ProtectionMode is an int?, so a null stored mode compares unequal and receives the
        /// selected int. The setup's RuleList is replaced with the Rules collection instance
        /// itself. Both writes happen before ConfirmDialog, and then the window is closed.
        /// </summary>
        private void AcceptChanges()
        {
            if (SelectedModeType != ProtectionSettingObject.ProtectionMode)
            {
                ProtectionSettingObject.ProtectionMode = SelectedModeType;
            }
            FileTypeProtectionSetup.Rules.RuleList = Rules;
            ConfirmDialog();
            AssociatedWindow.GetWindow().Close();
        }
        #endregion
    }
}
