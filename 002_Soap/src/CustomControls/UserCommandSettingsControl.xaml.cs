/*
 * Edits the per-command intervention settings held in a UserInteractionSettings object and shows
 * each one in a grid beside the matching setting from a second comparison object. Bindings supply
 * the settings, comparison settings, project config, cookie and cached basic data through
 * dependency properties. When either settings property changes, the cached row list is cleared and
 * PropertyChanged is raised, so the grid rebuilds it lazily. Commands open modal dialogs to add,
 * soft-delete, manage and edit commands, and an edit to one row is copied to the other selected
 * rows. Each change to a member setting marks the model dirty and raises
 * UserCommandInteractionSettingsChanged, and propagation merges the selected rows into chosen
 * project configs and raises an event carrying an upload package.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Soap.CompanySettings;
using Soap.DuplicateInterceptor;
using Soap.Models;
using Soap.Mapping;
using Soap.MVVM;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Soap.Utils;
using System.ComponentModel;
using System.Reflection;
using Soap.Properties;

namespace Soap.CustomControls
{
    /// <summary>
    /// Interaction logic for UserCommandSettingsControl.xaml
    /// </summary>
    public partial class UserCommandSettingsControl : INotifyPropertyChanged
    {
        // ==========================================================================================
        // Immediate properties
        // ==========================================================================================
        private List<CompareHolder<PostableCommandSettings>> _compareHolderPostableCommandSettingList;
        /// <summary>
        /// Filled by AddMasterRevitCommandSetting with the settings it appended or revived;
        /// AddMasterRevitCommands reads it after rebuilding the rows so it can reselect those
        /// commands in the grid.
        /// </summary>
        private List<PostableCommandSettings> selectedPostableCommands;
        /// <summary>
        /// Command codes read once in the constructor; rows with these codes are left out of
        /// CompareHolderPostableCommandSettingList, and a null list hides nothing.
        /// </summary>
        private List<string> _dontShowAfterCommands;

        private ActionRelayCommand addMasterRevitCommandsCommand;
        /// <summary>
        /// The command properties here skip notification when the same instance is assigned again,
        /// so bindings only hear about real replacements.
        /// </summary>
        public ActionRelayCommand AddMasterRevitCommandsCommand
        {
            get => addMasterRevitCommandsCommand;
            set
            {
                if (Equals(addMasterRevitCommandsCommand, value))
                {
                    return;
                }

                addMasterRevitCommandsCommand = value;
                RefreshProperty(nameof(AddMasterRevitCommandsCommand));
            }
        }

        private ActionRelayCommand deleteMasterRevitCommandsCommand;
        public ActionRelayCommand DeleteMasterRevitCommandsCommand
        {
            get => deleteMasterRevitCommandsCommand;
            set
            {
                if (Equals(deleteMasterRevitCommandsCommand, value))
                {
                    return;
                }

                deleteMasterRevitCommandsCommand = value;
                RefreshProperty(nameof(DeleteMasterRevitCommandsCommand));
            }
        }

        /// <summary>
        /// Assigned only in the constructor, so it needs no backing field or change notification.
        /// </summary>
        public ActionRelayParameterCommand EditUserCommandSettingsCommand { get; }

        private ActionRelayCommand postableCommandSettingsPropagateCommand;
        public ActionRelayCommand PostableCommandSettingsPropagateCommand
        {
            get => postableCommandSettingsPropagateCommand;
            set
            {
                if (Equals(postableCommandSettingsPropagateCommand, value))
                {
                    return;
                }

                postableCommandSettingsPropagateCommand = value;
                RefreshProperty(nameof(PostableCommandSettingsPropagateCommand));
            }
        }

        private ActionRelayCommand manageMasterRevitCommandsCommand;
        public ActionRelayCommand ManageMasterRevitCommandsCommand
        {
            get => manageMasterRevitCommandsCommand;
            set
            {
                if (Equals(manageMasterRevitCommandsCommand, value))
                {
                    return;
                }

                manageMasterRevitCommandsCommand = value;
                RefreshProperty(nameof(ManageMasterRevitCommandsCommand));
            }
        }

        private ActionRelayParameterCommand openMessageCommand;
        public ActionRelayParameterCommand OpenMessageCommand
        {
            get => openMessageCommand;
            set
            {
                if (Equals(openMessageCommand, value))
                {
                    return;
                }

                openMessageCommand = value;
                RefreshProperty(nameof(OpenMessageCommand));
            }
        }

        /// <summary>
        /// Maps each InterventionModeType value, as an int, to its localized caption; filled the
        /// first time UserCommandInteractionSettings changes.
        /// </summary>
        private Dictionary<int, string> modeTypeList;

        // ==========================================================================================
        // Events
        // ==========================================================================================
        public delegate void PropagateProjectConfigPostableCommandSettingsEventHandler(object sender, PropagateProjectConfigSettingsEventArgs args);

        /// <summary>
        /// Raised once by PropagatePostableCommandSettings, and only when at least one target
        /// project config was marked changed.
        /// </summary>
        public event PropagateProjectConfigPostableCommandSettingsEventHandler PropagateProjectConfigPostableCommandSettings;

        // ==========================================================================================
        // Dependency properties
        // ==========================================================================================
        public bool ShowManageCommandsButton => IsProjectConfigSettings &&
                                        SoapApplication.LicenseInfo?.IsAdminLogged == true;

        /// <summary>
        /// Registered without a change callback; only the CLR setter below raises PropertyChanged
        /// for it.
        /// </summary>
        public static readonly DependencyProperty IsConfigSettingLockForProjectAdminsProperty =
            DependencyProperty.Register("IsConfigSettingLockForProjectAdmins",
                typeof(bool),
                typeof(UserCommandSettingsControl),
                new PropertyMetadata(false));


        /// <summary>
        /// WPF bindings write dependency properties through SetValue and skip the CLR setter, so
        /// this callback is what refreshes ShowManageCommandsButton when the value comes from a
        /// binding.
        /// </summary>
        public static readonly DependencyProperty IsProjectConfigSettingsProperty =
                DependencyProperty.Register("IsProjectConfigSettings",
                typeof(bool),
                typeof(UserCommandSettingsControl),
                new PropertyMetadata(false, HandleProjectConfigSettingsValue));

        public static readonly DependencyProperty SelectedProjectConfigProperty =
                DependencyProperty.Register("SelectedProjectConfig",
                typeof(ProjectConfig),
                typeof(UserCommandSettingsControl),
                new PropertyMetadata(null));

        /// <summary>
        /// Only passed on to ManagePostableCommandViewModel.Create.
        /// </summary>
        public static readonly DependencyProperty ProjectCookieProperty =
                DependencyProperty.Register("ProjectCookie",
                typeof(string),
                typeof(UserCommandSettingsControl),
                new PropertyMetadata(null));

        /// <summary>
        /// Its ProjectConfigList is searched by GUID during propagation to find the cached config
        /// to update, and it is handed to the manage dialog.
        /// </summary>
        public static readonly DependencyProperty LocalBasicDataProperty =
            DependencyProperty.Register("LocalBasicData",
                typeof(BasicCacheData),
                typeof(UserCommandSettingsControl),
                new PropertyMetadata(null));

        /// <summary>
        /// The callback clears the cached rows, builds the mode captions on first use and
        /// subscribes to every setting's PropertyChanged.
        /// </summary>
        public static readonly DependencyProperty UserCommandInteractionSettingsProperty =
            DependencyProperty.Register("UserCommandInteractionSettings",
                typeof(UserInteractionSettings),
                typeof(UserCommandSettingsControl),
                new PropertyMetadata(null, UserCommandsInteractionSettingsPropertyChangedCallback));

        /// <summary>
        /// Only a change callback is given, so the default value is the reference type's default,
        /// null.
        /// </summary>
        public static readonly DependencyProperty UserCommandInteractionSettingsForComparisonProperty = DependencyProperty.Register("UserCommandInteractionSettingsForComparison",
            typeof(UserInteractionSettings),
            typeof(UserCommandSettingsControl),
            new PropertyMetadata(UserCommandInteractionSettingsForComparisonChanged));

        // ==========================================================================================
        // Constructor
        // ==========================================================================================
        public UserCommandSettingsControl()
        {
            // Runs first so that named elements such as the data grid and contentControl exist
            // before anything uses them.
            InitializeComponent();
            AddMasterRevitCommandsCommand = new ActionRelayCommand(AddMasterRevitCommands);
            // Delete and propagate can only run while at least one row is selected; a null
            // selection disables them as well.
            DeleteMasterRevitCommandsCommand =
                new ActionRelayCommand(DeleteMasterRevitCommands,
                    () => SelectedPostableCommandSettingList?.Count > 0);
            OpenMessageCommand = new ActionRelayParameterCommand(OpenMessage);
            EditUserCommandSettingsCommand = new ActionRelayParameterCommand(EditUserCommandSettings);
            PostableCommandSettingsPropagateCommand =
                new ActionRelayCommand(PropagatePostableCommandSettings,
                    () => SelectedPostableCommandSettingList?.Count > 0);
            ManageMasterRevitCommandsCommand = new ActionRelayCommand(ManageMasterRevitCommands);
            // A null result from GetDontShowAfterPostableCommands leaves the field null, so no
            // rows are hidden.
            _dontShowAfterCommands = UserInteractionSettings.GetDontShowAfterPostableCommands()?.Select(x => x.CommandCode).ToList();
        }

        /// <summary>
        /// Receives the clicked row's setting from the grid and opens a modal mode editor for it.
        /// </summary>
        private void EditUserCommandSettings(object currentPostableCommandSettings)
        {
            // Any other parameter type is ignored.
            if (currentPostableCommandSettings is PostableCommandSettings postableCommandSettings)
            {
                var view = new EditUserCommandsModeView(GetHostWindow(), true);
                var viewModel = EditUserCommandsModeViewModel.Create(postableCommandSettings);
                view.DataContext = viewModel;
                viewModel.AssociatedWindow = view;

                // ShowDialog returns a nullable bool; only an explicit true applies the result.
                if (view.ShowDialog() == true)
                {
                    // The dialog result goes to every selected row, so the setting passed in is
                    // only changed here if it is part of the selection.
                    foreach (var postableCommand in SelectedCompareHolderCommands)
                    {
                        postableCommand.New.InterventionMode = viewModel.InterventionMode;

                        // Inform and Prevent take the dialog's comment flag and get a
                        // CommandOverride created if none exists; Monitor leaves ReqComment as it
                        // was.
                        if (viewModel.InterventionMode == (int)InterventionModeType.Inform ||
                            viewModel.InterventionMode == (int)InterventionModeType.Prevent)
                        {
                            postableCommand.New.ReqComment = viewModel.ReqComment;
                            postableCommand.New.CommandOverride = postableCommand.New.CommandOverride ?? new CommandOverride();
                        }

                        // For Monitor mode, snooze and edit permissions are written only when the
                        // row already has an override.
                        if (postableCommand.New.CommandOverride != null)
                        {
                            postableCommand.New.CommandOverride.SetSnoozeSetting(viewModel.SnoozeSetting);
                            postableCommand.New.CommandOverride.UserCanEdit = viewModel.UserCanEdit;
                            postableCommand.New.CommandOverride.AllowNever = viewModel.AllowNever;
                        }

                        // The caption properties are derived from the mode, so they are raised by
                        // hand to update the grid text.
                        postableCommand.New.RefreshProperty(nameof(PostableCommandSettings.ModeCaption));
                        postableCommand.New.RefreshProperty(nameof(PostableCommandSettings.ModeCaptionWithSnoozeLocale));
                    }
                }
            }
        }

        /// <summary>
        /// Builds the three captions; Inform uses the Guide resource string.
        /// </summary>
        private void GetModeTypeList()
        {
            var modeTypeList = new Dictionary<int, string>();

            modeTypeList.Add((int)InterventionModeType.Monitor, Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Monitor);
            modeTypeList.Add((int)InterventionModeType.Inform, Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Guide);
            modeTypeList.Add((int)InterventionModeType.Prevent, Properties.Resources.UserInteractionSettings_RevitCommand_ModeType_Prevent);

            ModeTypeList = modeTypeList;
        }

        public Dictionary<int, string> ModeTypeList
        {
            get => modeTypeList;
            set
            {
                if (Equals(modeTypeList, value))
                {
                    return;
                }

                modeTypeList = value;
                RefreshProperty(nameof(ModeTypeList));
            }
        }

        /// <summary>
        /// The CLR wrapper compares before writing, so assigning the current value raises nothing.
        /// </summary>
        public bool IsConfigSettingLockForProjectAdmins
        {
            get => (bool)GetValue(IsConfigSettingLockForProjectAdminsProperty);
            set
            {
                if (IsConfigSettingLockForProjectAdmins == value)
                {
                    return;
                }

                SetValue(IsConfigSettingLockForProjectAdminsProperty, value);
                RefreshProperty(nameof(IsConfigSettingLockForProjectAdmins));
            }
        }

        public UserInteractionSettings UserCommandInteractionSettings
        {
            get => (UserInteractionSettings)GetValue(UserCommandInteractionSettingsProperty);
            set
            {
                if (Equals(UserCommandInteractionSettings, value))
                {
                    return;
                }

                // SetValue runs UserCommandsInteractionSettingsPropertyChangedCallback before
                // returning, and that clears the cached rows, so the refreshes below make bindings
                // rebuild the list from the new settings.
                SetValue(UserCommandInteractionSettingsProperty, value);

                //Refresh UI
                RefreshProperty(nameof(CompareHolderPostableCommandSettingList));
                RefreshProperty(nameof(CompareHolderUserInteractionSettings));
                RefreshProperty(nameof(PostableCommandSettingList));
                RefreshProperty(nameof(UserCommandInteractionSettings));
            }
        }

        public bool IsProjectConfigSettings
        {
            get => (bool)GetValue(IsProjectConfigSettingsProperty);
            set
            {
                if (IsProjectConfigSettings == value)
                {
                    return;
                }

                // ShowManageCommandsButton is computed from this value, so it is raised as well.
                SetValue(IsProjectConfigSettingsProperty, value);
                RefreshProperty(nameof(ShowManageCommandsButton));
                RefreshProperty(nameof(IsProjectConfigSettings));
            }
        }

        public ProjectConfig SelectedProjectConfig
        {
            get => (ProjectConfig)GetValue(SelectedProjectConfigProperty);
            set
            {
                if (Equals(SelectedProjectConfig, value))
                {
                    return;
                }

                SetValue(SelectedProjectConfigProperty, value);
                RefreshProperty(nameof(SelectedProjectConfig));
            }
        }

        public string ProjectCookie
        {
            get => (string)GetValue(ProjectCookieProperty);
            set
            {
                // Ordinal comparison; null equals null, so assigning null twice raises nothing.
                if (string.Equals(ProjectCookie, value))
                {
                    return;
                }

                SetValue(ProjectCookieProperty, value);
                RefreshProperty(nameof(ProjectCookie));
            }
        }

        public BasicCacheData LocalBasicData
        {
            get => (BasicCacheData)GetValue(LocalBasicDataProperty);
            set
            {
                if (Equals(LocalBasicData, value))
                {
                    return;
                }

                SetValue(LocalBasicDataProperty, value);
                RefreshProperty(nameof(LocalBasicData));
            }
        }

        public UserInteractionSettings UserCommandInteractionSettingsForComparison
        {
            get => (UserInteractionSettings)GetValue(UserCommandInteractionSettingsForComparisonProperty);
            set
            {
                if (Equals(UserCommandInteractionSettingsForComparison, value))
                {
                    return;
                }

                // As with the main settings, the change callback has already cleared the cached
                // rows when these refreshes run.
                SetValue(UserCommandInteractionSettingsForComparisonProperty, value);
                RefreshProperty(nameof(CompareHolderPostableCommandSettingList));
                RefreshProperty(nameof(CompareHolderUserInteractionSettings));
                RefreshProperty(nameof(UserCommandInteractionSettingsForComparison));
            }
        }

        /// <summary>
        /// Runs for every change, including ones made by bindings, which skip the CLR setter.
        /// </summary>
        private static void UserCommandInteractionSettingsForComparisonChanged(DependencyObject source,
            DependencyPropertyChangedEventArgs e)
        {
            (source as UserCommandSettingsControl)._compareHolderPostableCommandSettingList = null;
            var uiControl = source as UserCommandSettingsControl;
            if (!(source is UserCommandSettingsControl settingsControl))
            {
                return;
            }

            // The list is rebuilt lazily: the cleared field is refilled when bindings read the
            // getter again after this notification.
            settingsControl.RefreshProperty(nameof(CompareHolderPostableCommandSettingList));
            uiControl?.RefreshProperty(nameof(CompareHolderUserInteractionSettings));
        }
        
        /// <summary>
        /// Runs for every value change of UserCommandInteractionSettings, whether made through the
        /// CLR setter or by a binding.
        /// </summary>
        private static void UserCommandsInteractionSettingsPropertyChangedCallback(DependencyObject source,
            DependencyPropertyChangedEventArgs e)
        {
            if (source is UserCommandSettingsControl settingsControl)
            {
                settingsControl._compareHolderPostableCommandSettingList = null;

                //Refresh data
                settingsControl.RefreshProperty(nameof(CompareHolderPostableCommandSettingList));
                settingsControl.RefreshProperty(nameof(CompareHolderUserInteractionSettings));
            }

            if (source is UserCommandSettingsControl uiControl)
            {
                // The captions do not depend on the settings, so they are built only once.
                if (uiControl.ModeTypeList == null)
                {
                    uiControl.GetModeTypeList();
                }

                // Routes every later edit of a member setting through
                // RevitMasterCommandSetting_PropertyChanged, which marks the model dirty and
                // copies edits to the other selected rows.
                uiControl.registerPostableCommandSettingPropertyChanged();
            }
        }

        /// <summary>
        /// The grid's rows; the first constructor argument is the comparison setting or null, and
        /// the second is the current setting, which the rest of the class reads back as New.
        /// </summary>
        public List<CompareHolder<PostableCommandSettings>> CompareHolderPostableCommandSettingList
        {
            get
            {
                if (_compareHolderPostableCommandSettingList == null)
                {
                    // The list is cached and null means "rebuild on the next read". Every path
                    // that changes the underlying settings sets the field to null before raising
                    // the change, because bindings re-read this getter and would otherwise get the
                    // stale list. Rows skip soft-deleted settings and any command in
                    // _dontShowAfterCommands; a null list leaves no row out. Each row pairs the
                    // comparison setting that has the same CommandCode with the current setting.
                    // The third argument is true exactly when no comparison settings are set.
                    _compareHolderPostableCommandSettingList =
                        UserCommandInteractionSettings?.PostableCommandSettings?.Where(x => !x.IsDeleted
                        && _dontShowAfterCommands?.Contains(x.CommandCode) != true)
                            .Select(x =>
                                new CompareHolder<PostableCommandSettings>(getMatchingPostableCommandForComparison(
                                        x),
                                    x,
                                    UserCommandInteractionSettingsForComparison == null,
                                    false)).ToList();
                }

                // Null when UserCommandInteractionSettings or its PostableCommandSettings list is
                // null.
                return _compareHolderPostableCommandSettingList;
            }
        }

        /// <summary>
        /// Callback for IsProjectConfigSettings; it only raises the dependent button flag.
        /// </summary>
        private static void HandleProjectConfigSettingsValue(DependencyObject source,
            DependencyPropertyChangedEventArgs e)
        {
            (source as UserCommandSettingsControl)?.RefreshProperty(nameof(ShowManageCommandsButton));
        }

        /// <summary>
        /// A new holder is built on every read, so raising this name is enough for bindings to see
        /// current values.
        /// </summary>
        public CompareHolder<UserInteractionSettings> CompareHolderUserInteractionSettings =>
            new CompareHolder<UserInteractionSettings>(UserCommandInteractionSettingsForComparison, UserCommandInteractionSettings, UserCommandInteractionSettingsForComparison == null, false);

        /// <summary>
        /// Read by the two copy methods below as the row to skip and as the reference value; they
        /// dereference it, so it must be set before they run while any row is selected.
        /// </summary>
        private CompareHolder<PostableCommandSettings> itemBeingEdited;
        public CompareHolder<PostableCommandSettings> CompareHolderItemBeingEdited
        {
            get => itemBeingEdited;
            set
            {
                if (Equals(itemBeingEdited, value))
                {
                    return;
                }

                itemBeingEdited = value;
                RefreshProperty(nameof(CompareHolderItemBeingEdited));
            }
        }

        private string _searchText;

        public string SearchText
        {
            get => _searchText;
            set
            {
                if (string.Equals(_searchText, value))
                {
                    return;
                }

                // Later changes only re-run the existing filter, while the first one installs it.
                _searchText = value;
                RefreshProperty(nameof(SearchText));

                RefreshProperty(nameof(SearchText));
                // The view source is looked up as a resource of contentControl; if it is missing
                // or has no view yet, the text is stored but nothing is filtered.
                if (contentControl.FindResource("PostableCommandSettingsListViewSource") is CollectionViewSource collectionViewSource &&
                    collectionViewSource.View != null)
                {
                    if (collectionViewSource.View.Filter == null)
                    {
                        // Assigning Filter makes the view evaluate it at once, so the first search
                        // is applied without a separate Refresh.
                        collectionViewSource.View.Filter = x => CommandsFilter(x);
                    }
                    else
                    {
                        collectionViewSource.View.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Copies SendEmail, ReqComment or Mode from the edited setting to every other selected
        /// row; any other property name changes nothing.
        /// </summary>
        private void UpdateSelectedCommandsSendEmailSetting(string propertyName,
            PostableCommandSettings currentCommandSetting)
        {
            foreach (var selectedCommand in SelectedCompareHolderCommands)
            {
                // The row being edited is matched by CommandCode and skipped, since it already
                // holds the new value.
                if (selectedCommand.New.CommandCode == CompareHolderItemBeingEdited.New.CommandCode)
                {
                    continue;
                }

                if (string.Equals(propertyName, nameof(PostableCommandSettings.SendEmail)))
                {
                    // The value is checked against the edited row rather than
                    // currentCommandSetting; when the copy to row B raises B's PropertyChanged and
                    // re-enters this method, every row already matches the edited row and nothing
                    // more is written. Example: A is edited to SendEmail=true, B is false, so B is
                    // set to true once and the nested call finds no difference.
                    if (selectedCommand.New.SendEmail != CompareHolderItemBeingEdited.New.SendEmail)
                    {
                        selectedCommand.New.SendEmail = currentCommandSetting.SendEmail;
                    }
                }

                if (string.Equals(propertyName, nameof(PostableCommandSettings.ReqComment)))
                {
                    if (selectedCommand.New.ReqComment != CompareHolderItemBeingEdited.New.ReqComment)
                    {
                        selectedCommand.New.ReqComment = currentCommandSetting.ReqComment;
                    }
                }

                if (string.Equals(propertyName, nameof(PostableCommandSettings.Mode)))
                {
                    if (selectedCommand.New.Mode != CompareHolderItemBeingEdited.New.Mode)
                    {
                        selectedCommand.New.Mode = currentCommandSetting.Mode;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the message text, RTF text and RTF reference of the saved setting to every other
        /// selected row; RTFReference is always written, while the two texts are written only when
        /// they differ.
        /// </summary>
        private void UpdateSelectedCommandsAdminComment(PostableCommandSettings selectedCommandSetting)
        {
            foreach (var selectedCommand in SelectedCompareHolderCommands)
            {
                if (selectedCommand.New.CommandCode == CompareHolderItemBeingEdited.New.CommandCode)
                {
                    continue;
                }

                if (!string.Equals(selectedCommandSetting.Message, selectedCommand.New.Message))
                {
                    selectedCommand.New.Message = selectedCommandSetting.Message;
                }

                if (!string.Equals(selectedCommandSetting.MessageRtf, selectedCommand.New.MessageRtf))
                {
                    selectedCommand.New.MessageRtf = selectedCommandSetting.MessageRtf;
                }

                selectedCommand.New.RTFReference = selectedCommandSetting.RTFReference;
            }
        }

        /// <summary>
        /// Returns the first comparison setting with the same CommandCode, or null when there are
        /// no comparison settings or no match.
        /// </summary>
        private PostableCommandSettings getMatchingPostableCommandForComparison(PostableCommandSettings settingToMatch)
        {
            return UserCommandInteractionSettingsForComparison?.PostableCommandSettings?.FirstOrDefault(x => x.CommandCode == settingToMatch.CommandCode);
        }

        /// <summary>
        /// Attaches the handler to every setting in the current list, including soft-deleted ones.
        /// </summary>
        private void registerPostableCommandSettingPropertyChanged()
        {
            if (UserCommandInteractionSettings?.PostableCommandSettings != null)
            {
                foreach (PostableCommandSettings postableCommandSetting in UserCommandInteractionSettings.PostableCommandSettings)
                {
                    postableCommandSetting.PropertyChanged += this.RevitMasterCommandSetting_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Handles every property change of a member setting.
        /// </summary>
        private void RevitMasterCommandSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is PostableCommandSettings modifiedSettings)
            {
                //InterventionModeType.Monitor type does not support admin comments. Clear out any admin comments currently on the monitor mode.
                if (modifiedSettings.ModeType == InterventionModeType.Monitor &&
                    modifiedSettings?.ReqComment == true)
                {
                    modifiedSettings.ReqComment = false;
                }

                // Looking the code up in the current list works as a membership check: changes
                // from settings outside UserCommandInteractionSettings neither mark it dirty nor
                // raise the event.
                var unmodifiedSettings = UserCommandInteractionSettings?.PostableCommandSettings?.FirstOrDefault(x =>
                    x.CommandCode == modifiedSettings.CommandCode);
                if (unmodifiedSettings != null)
                {
                    //Apply setting changes to other commands
                    UpdateSelectedCommandsSendEmailSetting(e.PropertyName, modifiedSettings);

                    // The dirty flag is only set when it is still false.
                    if (UserCommandInteractionSettings.IsModelDirty == false)
                    {
                        UserCommandInteractionSettings.IsModelDirty = true;
                    }

                    // Raised for every qualifying change, including the ones the copy above causes
                    // on the other selected rows.
                    UserCommandInteractionSettingsChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Non-deleted settings without the hide filter that the grid rows use; a new list is built
        /// on each read.
        /// </summary>
        public List<PostableCommandSettings> PostableCommandSettingList =>
            UserCommandInteractionSettings?.PostableCommandSettings?.Where(x => !x.IsDeleted)
                .ToList();

        private IList _selectedPostableCommandSettingList;
        /// <summary>
        /// The grid's selected items; callers expect each item to be a
        /// CompareHolder&lt;PostableCommandSettings&gt; row.
        /// </summary>
        public IList SelectedPostableCommandSettingList
        {
            get => _selectedPostableCommandSettingList;
            set
            {
                if (Equals(_selectedPostableCommandSettingList, value))
                {
                    return;
                }

                _selectedPostableCommandSettingList = value;
                RefreshProperty(nameof(SelectedPostableCommandSettingList));
                RefreshProperty(nameof(SelectedPostableCommandSettingList));
            }
        }

        /// <summary>
        /// Yields the selection lazily, cast with as, so an item of another type comes out as null;
        /// callers use .New on each item directly.
        /// </summary>
        public IEnumerable<CompareHolder<PostableCommandSettings>> SelectedCompareHolderCommands
        {
            get
            {
                if (SelectedPostableCommandSettingList != null)
                {
                    foreach (var selectedItem in SelectedPostableCommandSettingList)
                    {
                        yield return selectedItem as CompareHolder<PostableCommandSettings>;
                    }
                }
            }
        }

        /// <summary>
        /// The attribute applies to the event's backing field and keeps subscribers out of binary
        /// serialization.
        /// </summary>
        [field:NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public void RefreshProperty(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Uses reflection to raise a change for every public property, including those inherited
        /// from the WPF base classes.
        /// </summary>
        public void RefreshAllProperties()
        {
            foreach (var property in GetType().GetProperties())
            {
                RefreshProperty(property.Name);
            }
        }

        public event EventHandler UserCommandInteractionSettingsChanged;
        /// <summary>
        /// The nearest Window ancestor, used as the owner of each modal dialog.
        /// </summary>
        private Window GetHostWindow()
        {
            return this.FindParentOfType<Window>();
        }

        /// <summary>
        /// Copies the selected rows into chosen project configs and raises
        /// PropagateProjectConfigPostableCommandSettings with one upload package for all of them.
        /// </summary>
        private void PropagatePostableCommandSettings()
        {
            if (SelectedPostableCommandSettingList == null)
            {
                return;
            }

            var projectConfigDetailToSave = new ProjectSettingsDetail()
            {
                UserInteractionSettings = new UserInteractionSettings()
                {
                    PostableCommandSettings = new List<PostableCommandSettings>()
                }
            };

            // Nothing is built or marked when the dialog returns null or an empty selection.
            var projectConfigsToApplySettingsTo = UserInteractionSettingsControl.ShowProjectConfigDialog(SelectedProjectConfig, GetHostWindow());
            if (projectConfigsToApplySettingsTo == null ||
                !projectConfigsToApplySettingsTo.Any())
            {
                return;
            }

            var anyProjectSettingsChanged = false;

            // Init is called before the comparer is used for the per-config checks below.
            var customEqualityComparer = new CustomEqualityComparer();
            customEqualityComparer.Init();

            foreach (var selectedCommand in SelectedCompareHolderCommands)
            {
                // Each selected setting is passed through DeepClone, and the result is collected
                // into the shared package that every target is compared against.
                var newCommand = SoapCommonUtils.DeepClone(selectedCommand.New);

                projectConfigDetailToSave.UserInteractionSettings.PostableCommandSettings.Add(newCommand);
            }

            // The target is the cached config in LocalBasicData with the same GUID; if there is
            // none, the light object returned by the dialog is used.
            foreach (var projectConfigLight in projectConfigsToApplySettingsTo)
            {
                //Get target ProjectConfig
                var projectConfig = LocalBasicData?.ProjectConfigList?.Where(x => x.ProjectConfigGuid == projectConfigLight.ProjectConfigGuid)
                                        .FirstOrDefault() ?? projectConfigLight;

                //Check if project settings is partially saved
                var existingCommands = projectConfig.ProjectSettingsDetail?.UserInteractionSettings?.PostableCommandSettings;

                // The whole existing list of the target is compared with the selected subset, and
                // a config with no ProjectSettingsDetail always counts as unequal.
                var allCommandsEqual = projectConfig.ProjectSettingsDetail != null && customEqualityComparer.Equals(existingCommands, projectConfigDetailToSave.UserInteractionSettings.PostableCommandSettings);

                if (!allCommandsEqual)
                {
                    // Entries are merged only when the target already has UserInteractionSettings;
                    // a target without them is still marked dirty below.
                    if (projectConfig?.ProjectSettingsDetail?.UserInteractionSettings != null)
                    {
                        //Merge to what is already on record
                        if (existingCommands == null)
                        {
                            existingCommands = projectConfigDetailToSave.UserInteractionSettings.PostableCommandSettings;
                        }
                        else
                        {
                            //Need to merge in.  As the command was removed blindly
                            foreach (var sourcePostableCommandSetting in
                                projectConfigDetailToSave.UserInteractionSettings.PostableCommandSettings)
                            {
                                PostableCommandSettings match = null;
                                // A command with a null or empty code is never matched by code,
                                // and entries with empty codes are never matched as targets.
                                if (!string.IsNullOrEmpty(sourcePostableCommandSetting.CommandCode))
                                {
                                    match =
                                    existingCommands.FirstOrDefault(x =>
                                        !string.IsNullOrEmpty(x.CommandCode) &&
                                        x.CommandCode == sourcePostableCommandSetting.CommandCode);
                                }

                                // Falls back to matching on CommandName, also when a non-empty
                                // code found nothing. Example: existing entries A (code "X") and B
                                // (code "", name "N"); source S1 with code "X" replaces A, S2 with
                                // code "" and name "N" replaces B by name, and S3 with an unknown
                                // code and name is appended.
                                if (match == null)
                                {
                                    //Most likely match on name
                                    match =
                                    existingCommands.FirstOrDefault(x => x.CommandName == sourcePostableCommandSetting.CommandName);
                                }

                                if (match != null)
                                {
                                    // The match is removed and the source added at the end, so a
                                    // replaced entry moves to the end of the list.
                                    existingCommands.Remove(match);
                                }

                                existingCommands.Add(sourcePostableCommandSetting);
                            }
                        }
                    }

                    if (!allCommandsEqual)
                    {
                        MarkProjectConfigDirty(projectConfig);
                        anyProjectSettingsChanged = true;
                    }
                }
            }


            // The package holds only the selected commands, not the merged lists; ModifiedBy is
            // null when no license info is loaded.
            if (anyProjectSettingsChanged)
            {
                var projectConfigUpdatePackageForUpload = new ProjectConfig()
                {
                    ProjectSettingsDetail = projectConfigDetailToSave,
                    ModifiedBy = SoapApplication.LicenseInfo?.UserName
                };

                OperationTracker.NewEntry();
                // One event for all targets, carrying default PropagateSettingsOptions.
                PropagateProjectConfigPostableCommandSettings?.Invoke(this,
                    new PropagateProjectConfigSettingsEventArgs(projectConfigUpdatePackageForUpload,
                        projectConfigsToApplySettingsTo,
                        new PropagateSettingsOptions()));
            }
        }

        /// <summary>
        /// Marks the target as modified and records the current user, or null when there is no
        /// license info.
        /// </summary>
        private static void MarkProjectConfigDirty(ProjectConfig updatedProjectConfig)
        {
            updatedProjectConfig.IsModelDirty = true;
            updatedProjectConfig.ModifiedBy = SoapApplication.LicenseInfo?.UserName;
        }

        /// <summary>
        /// Opens the manage dialog with the codes of the visible rows and rebuilds the rows if the
        /// dialog reports any deletions.
        /// </summary>
        private void ManageMasterRevitCommands()
        {
            var view = new ManagePostableCommandView(GetHostWindow());
            var viewModel = ManagePostableCommandViewModel.Create(CompareHolderPostableCommandSettingList?.Select(x => x.New.CommandCode).ToList(),
                                                                    LocalBasicData,
                                                                    ProjectCookie);
            view.DataContext = viewModel;
            viewModel.AssociatedWindow = view;

            view.ShowDialog();

            // Any() requires the dialog to leave AllDeletedMasterPostableCommandList non-null.
            if (viewModel.AllDeletedMasterPostableCommandList.Any())
            {
                _compareHolderPostableCommandSettingList = null;
                RefreshProperty(nameof(CompareHolderPostableCommandSettingList));
            }
        }

        /// <summary>
        /// Opens the add dialog with the codes already shown, adds the picked commands, rebuilds
        /// the rows and reselects the added ones.
        /// </summary>
        private void AddMasterRevitCommands()
        {
            var view = new AddPostableCommandView(GetHostWindow());
            var viewModel = AddPostableCommandViewModel.Create(CompareHolderPostableCommandSettingList?.Select(x => x.New.CommandCode).ToList());
            view.DataContext = viewModel;
            viewModel.AssociatedWindow = view;

            if (view.ShowDialog() == true &&
                viewModel.SelectedMasterRevitCommands != null)
            {
                AddMasterRevitCommandSetting(viewModel.SelectedMasterRevitCommands);

                // Cleared after adding so that the next read includes the new and revived
                // commands, which the reselect loop below relies on.
                _compareHolderPostableCommandSettingList = null;
                RefreshProperty(nameof(CompareHolderPostableCommandSettingList));

                var originalSelectedCommands = new List<CompareHolder<PostableCommandSettings>>();
                foreach (var selectedPostableCommand in selectedPostableCommands)
                {
                    // Matching by CommandCode finds the new row objects, because the rows were
                    // rebuilt and the old holders are gone.
                    var match =
                            CompareHolderPostableCommandSettingList.FirstOrDefault(x =>
                                x.New.CommandCode == selectedPostableCommand.CommandCode);
                    if (match != null)
                    {
                        originalSelectedCommands.Add(match);
                    }
                }

                userInteractionSettingDataGrid.SetSelectedItems(originalSelectedCommands, true);
            }
        }

        /// <summary>
        /// Soft-deletes the selected commands by setting their delete flag, so the rebuilt rows
        /// leave them out.
        /// </summary>
        private void DeleteMasterRevitCommands()
        {
            //Delete operates on un-deleted, visible results in the data grid.
            if (SelectedPostableCommandSettingList != null)
            {
                // Works on the visible rows, which never include deleted or hidden commands.
                foreach (var selectedCommand in SelectedCompareHolderCommands)
                {
                    DeleteMasterRevitCommandSetting(selectedCommand.New);
                }

                MarkDirtyAndRaiseEvent();

                _compareHolderPostableCommandSettingList = null;
                RefreshProperty(nameof(CompareHolderPostableCommandSettingList));
            }
        }

        /// <summary>
        /// Appends a setting for each picked command that is not present yet and revives a
        /// soft-deleted one with the same code.
        /// </summary>
        public void AddMasterRevitCommandSetting(IEnumerable<MasterPostableCommandInfo> selectedRevitCommands)
        {
            var needsTrackDirty = false;
            if (UserCommandInteractionSettings == null)
            {
                // Goes through the CLR setter, so the change callback clears the rows and
                // subscribes handlers before the list is filled.
                UserCommandInteractionSettings = new UserInteractionSettings();
            }

            if (UserCommandInteractionSettings.PostableCommandSettings == null)
            {
                UserCommandInteractionSettings.PostableCommandSettings = new List<PostableCommandSettings>();
            }

            selectedPostableCommands = new List<PostableCommandSettings>();
            foreach (var selectedRevitCommand in selectedRevitCommands)
            {
                var newCommandSetting = PostableCommandSettings.Create(selectedRevitCommand);

                // When Create leaves the message empty, the default text from the session cache is
                // used for both the plain and the RTF message.
                if (string.IsNullOrEmpty(newCommandSetting?.Message))
                {
                    var basicCache = SessionLightCacheSync.Instance.BasicCache;
                    newCommandSetting.Message = basicCache?.GetDefaultMessageForCommand(newCommandSetting);
                    newCommandSetting.MessageRtf = basicCache?.GetDefaultMessageForCommand(newCommandSetting);
                    newCommandSetting.RTFReference = basicCache?.GetMatchingMasterPostableCommand(newCommandSetting)?.RTFReference;
                }

                // Ordinal match on CommandCode; the first match wins when codes repeat.
                var match = UserCommandInteractionSettings?.PostableCommandSettings?.FirstOrDefault(
                        x => string.Equals(x.CommandCode, newCommandSetting.CommandCode));

                if (match != null)
                {
                    // Reviving an existing setting does not set needsTrackDirty, so it alone does
                    // not call MarkDirtyAndRaiseEvent here.
                    if (match.IsDeleted)
                    {
                        match.ChangeDeleteFlag(false);
                    }

                    selectedPostableCommands.Add(match);
                }
                else
                {
                    UserCommandInteractionSettings?.PostableCommandSettings?.Add(newCommandSetting);
                    // Run after each append so the new setting's edits reach
                    // RevitMasterCommandSetting_PropertyChanged.
                    registerPostableCommandSettingPropertyChanged();
                    needsTrackDirty = true;
                    selectedPostableCommands.Add(newCommandSetting);
                }
            }

            if (needsTrackDirty)
            {
                MarkDirtyAndRaiseEvent();
            }
        }

        /// <summary>
        /// Flags the first setting with the same code as deleted; nothing happens when no setting
        /// matches.
        /// </summary>
        private void DeleteMasterRevitCommandSetting(PostableCommandSettings commandSetting)
        {
            var match = UserCommandInteractionSettings?.PostableCommandSettings?.FirstOrDefault(x => string.Equals(x.CommandCode, commandSetting.CommandCode));
            match?.ChangeDeleteFlag(true);
        }

        /// <summary>
        /// Opens the message editor for one setting; on OK it saves the texts and copies them to
        /// the other selected rows.
        /// </summary>
        private void OpenMessage(object setting)
        {
            if (setting != null &&
                setting is PostableCommandSettings)
            {
                var postableCommandSetting = setting as PostableCommandSettings;
                var view = new PostableCommandMessageView(GetHostWindow());
                var viewModel = PostableCommandMessageViewModel.Create(postableCommandSetting);
                view.DataContext = viewModel;
                viewModel.AssociatedWindow = view;

                if (view.ShowDialog() == true)
                {
                    // Only values that differ are written, while RTFReference is always copied
                    // from the dialog.
                    if (!string.Equals(postableCommandSetting.Message, viewModel.MessageText))
                    {
                        postableCommandSetting.Message = viewModel.MessageText;
                    }

                    if (!string.Equals(postableCommandSetting.MessageRtf, viewModel.MessageTextRtf))
                    {
                        postableCommandSetting.MessageRtf = viewModel.MessageTextRtf;
                    }
                    postableCommandSetting.RTFReference = viewModel.RTFReference;

                    // Copies to the rest of the selection first, then marks dirty and raises the
                    // change event once.
                    UpdateSelectedCommandsAdminComment(postableCommandSetting);
                    MarkDirtyAndRaiseEvent();
                }
                else
                {
                    //Backfill in the downloaded RTF if it didn't make it into the 
                    //messageTextRtf and we have a cached downloaded RTF that was 
                    //available but not saved.
                    //This can occur when a mode with a blank admin comment is seleected
                    //and receives a downloaded admin comment. Then the mode is 
                    //closed without choosing to save.
                    if (String.IsNullOrWhiteSpace(postableCommandSetting.MessageRtf)
                        && !String.IsNullOrWhiteSpace(viewModel.DownloadedRTF))
                    {
                        postableCommandSetting.MessageRtf = viewModel.DownloadedRTF;
                    }
                }

            }
        }

        /// <summary>
        /// Does nothing when no settings are bound.
        /// </summary>
        private void MarkDirtyAndRaiseEvent()
        {
            if (UserCommandInteractionSettings != null)
            {
                UserCommandInteractionSettings.IsModelDirty = true;
                UserCommandInteractionSettingsChanged?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// special case fix for pin settings that 
        /// don't trigger the normal modifying event
        /// e.g. UserCommandInteractionSettings != null
        /// </summary>
        private void MarkDirtyAndRaiseEventForDuplicateAndPinSettings()
        {
            // Each read of CompareHolderUserInteractionSettings builds a new holder, so these two
            // lines use separate holders wrapping the same settings object.
            if (CompareHolderUserInteractionSettings?.New != null)
            {
                CompareHolderUserInteractionSettings.New.IsModelDirty = true;
                UserCommandInteractionSettingsChanged?.Invoke(this, new EventArgs());
            }
        }

        #region Datagrid Sorting
        /// <summary>
        /// Replaces DataGrid's built-in sorting: the clicked column first, then CommandName as a
        /// tiebreaker in the same direction.
        /// </summary>
        private void EnhancedDataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            ICollectionView dataView = CollectionViewSource.GetDefaultView(userInteractionSettingDataGrid.ItemsSource);

            // With no sort present, the default SortDescription has a null PropertyName, so the
            // first click on any column sorts ascending.
            var currentSortDesc = dataView?.SortDescriptions?.FirstOrDefault();
            ListSortDirection direction = ListSortDirection.Ascending;

            if (currentSortDesc?.PropertyName == e.Column.SortMemberPath)
            {
                // Clicking the current sort column toggles the direction. Example: clicking Mode
                // twice sorts ascending and then descending, and rows with the same mode follow
                // CommandName in that same direction.
                direction = (currentSortDesc?.Direction == ListSortDirection.Ascending) ? ListSortDirection.Descending : ListSortDirection.Ascending;
            }

            dataView.SortDescriptions.Clear();

            AddSortColumn(dataView, e.Column.SortMemberPath, direction, true);

            var commandNameColumn = $"{nameof(CompareHolder<PostableCommandSettings>.New)}.{nameof(PostableCommandSettings.CommandName)}";
            AddSortColumn(dataView, commandNameColumn, direction);

            // Marking the event handled stops DataGrid from applying its own sort over this one.
            e.Handled = true;
        }

        private void AddSortColumn(ICollectionView collectionView, string sortColumn, ListSortDirection direction, bool isColumnSortable = false)
        {
            collectionView.SortDescriptions.Add(new SortDescription(sortColumn, direction));

            // Only the clicked column gets a header arrow; the tiebreaker column keeps its own.
            if (isColumnSortable)
            {
                var headerColumnToSort = userInteractionSettingDataGrid.Columns.FirstOrDefault(x => x.SortMemberPath == sortColumn);
                headerColumnToSort.SortDirection = direction;
            }
        }
        #endregion Datagrid Sorting

        /// <summary>
        /// A row passes when the search text occurs, ignoring case, in its CommandName or in the
        /// name of its ModeType; an empty or whitespace search shows every row.
        /// </summary>
        private bool CommandsFilter(object obj)
        {
            var filterReturnValue = true;

            if (obj is CompareHolder<PostableCommandSettings> commandHolder && !string.IsNullOrWhiteSpace(SearchText))
            {
                // Escaping makes regex characters literal, so searching for "(" matches a real
                // parenthesis instead of failing as a pattern.
                filterReturnValue = Regex.IsMatch(commandHolder.New.CommandName, Regex.Escape(_searchText), RegexOptions.IgnoreCase)
                    || Regex.IsMatch(commandHolder.New.ModeType.ToString(), Regex.Escape(_searchText), RegexOptions.IgnoreCase);
            }

            return filterReturnValue;
        }
    }
}
