/*
 * Backs a WPF window for managing master postable commands: listing and searching them, adding,
 * editing, editing messages, deleting, restoring defaults and saving. The private constructor
 * loads the full list synchronously and attaches one PropertyChanged handler to each row, and
 * Create then supplies the cache data, the Revit enum choices and the project cookie. The handler
 * copies capture-flag edits from one row to the other selected rows, and a guard flag stops those
 * copies from re-entering it. Deletions wait in a pending list until SaveMasterPostableCommands or
 * RestoreDefaults sends them, with the dirty rows, through SaveMasterPostableCommandsAsync. When
 * the cached master list is not empty, that method also patches the session caches and the cached
 * project configs and open projects. Service calls are made blocking with
 * GetAwaiter().GetResult(), so each dialog action finishes its server work before it returns.
 */
using Soap.GuardianLists;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Soap.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using Autodesk.Revit.UI;
using Soap.Analytics;

namespace Soap.CompanySettings
{
    public class ManagePostableCommandViewModel : ViewModelBase
    {
        private ActionRelayParameterCommand _openMessageCommand;

        private ActionRelayCommand _createCommandForNewPostableCommand;

        public ActionRelayCommand EditCommandForPostableCommand { get; }

        public ActionRelayCommand DeleteMasterRevitCommandsCommand { get; }
        public ActionRelayCommand RestoreDefaultsCommand { get; }
        public ActionRelayCommand SaveCommand { get; }
        private Dispatcher UIDispatcher;

        public ActionRelayParameterCommand OpenMessageCommand
        {
            get => _openMessageCommand;
            set
            {
                if (Equals(_openMessageCommand, value)) return;
                _openMessageCommand = value;
                OnPropertyChanged(nameof(OpenMessageCommand));
            }
        }

        public ActionRelayCommand CreateCommandForNewPostableCommand
        {
            get => _createCommandForNewPostableCommand;
            set
            {
                if (Equals(_createCommandForNewPostableCommand, value)) return;
                _createCommandForNewPostableCommand = value;
                OnPropertyChanged(nameof(CreateCommandForNewPostableCommand));
            }
        }

        private BasicCacheData _localBasicData;

        /// <summary>
        /// Source of the project configs and open projects that SaveMasterPostableCommandsAsync
        /// patches when commands are updated or deleted. A null value skips that step.
        /// </summary>
        public BasicCacheData LocalBasicData
        {
            get => _localBasicData;
            set
            {
                if (Equals(_localBasicData, value)) return;
                _localBasicData = value;
                OnPropertyChanged(nameof(LocalBasicData));
            }
        }

        /// <summary>
        /// Lazy cache for GetDefaultMasterPostableCommandList. It stays null until RestoreDefaults
        /// or a special-case add first asks for it, and is then kept for the life of the view
        /// model.
        /// </summary>
        private List<MasterPostableCommandInfo> _defaultMasterPostableCommandList;
        /// <summary>
        /// Lazy cache for GetTemplateConfigCommands. A null template result leaves it null, so the
        /// next call fetches again.
        /// </summary>
        private IList<PostableCommandSettings> _templateConfigCommands;

        /// <summary>
        /// Visible rows are every loaded command minus those pending deletion, recomputed on each
        /// read with Except, which compares items by their Equals. Add, AddRange and Clear on the
        /// two source lists raise no notification, so code that mutates them calls RefreshProperty
        /// for this name itself.
        /// </summary>
        public IEnumerable<MasterPostableCommandInfo> MasterPostableCommandList => AllMasterPostableCommands.Except(DeletedMasterPostableCommandList);

        private List<MasterPostableCommandInfo> _allMasterPostableCommands;

        /// <summary>
        /// Replacing the list also announces MasterPostableCommandList, because the visible rows
        /// are derived from it. Handlers are attached per item, so code that replaces the list must
        /// detach the old handlers and attach new ones, as RestoreDefaults does.
        /// </summary>
        public List<MasterPostableCommandInfo> AllMasterPostableCommands
        {
            get => _allMasterPostableCommands;
            set
            {
                if (Equals(_allMasterPostableCommands, value)) return;
                _allMasterPostableCommands = value;
                OnPropertyChanged(nameof(MasterPostableCommandList));
                OnPropertyChanged(nameof(AllMasterPostableCommands));
            }
        }

        private IList<Soap.GuardianLists.DisplayObject.KeyValueBasedDisplayObject<int>> _revitEnumPostableCommandIdList;
        /// <summary>
        /// Choices for the add/edit dialog: a "Not Applicable" entry with key 0 plus Revit enum
        /// values. Create fills it once.
        /// </summary>
        public IList<Soap.GuardianLists.DisplayObject.KeyValueBasedDisplayObject<int>> RevitEnumPostableCommandIdList
        {
            get => _revitEnumPostableCommandIdList;
            set
            {
                if (Equals(_revitEnumPostableCommandIdList, value)) return;
                _revitEnumPostableCommandIdList = value;
                OnPropertyChanged(nameof(RevitEnumPostableCommandIdList));
            }
        }

        /// <summary>
        /// Commands removed in this session but not yet sent. Both save paths send them and then
        /// clear the list, and RestoreDefaults replaces it outright with the dialog's delete
        /// selection.
        /// </summary>
        private List<MasterPostableCommandInfo> _deletedMasterPostableCommandList;

        public List<MasterPostableCommandInfo> DeletedMasterPostableCommandList
        {
            get => _deletedMasterPostableCommandList;
            set
            {
                if (Equals(_deletedMasterPostableCommandList, value)) return;
                _deletedMasterPostableCommandList = value;
                OnPropertyChanged(nameof(MasterPostableCommandList));
                OnPropertyChanged(nameof(DeletedMasterPostableCommandList));
            }
        }

        /// <summary>
        /// Collects each deletion after it has been sent to the service. Both save paths append to
        /// it, and nothing here clears it.
        /// </summary>
        private List<MasterPostableCommandInfo> _allDeletedMasterPostableCommandList;

        public List<MasterPostableCommandInfo> AllDeletedMasterPostableCommandList
        {
            get => _allDeletedMasterPostableCommandList;
            set
            {
                if (Equals(_allDeletedMasterPostableCommandList, value)) return;
                _allDeletedMasterPostableCommandList = value;
                OnPropertyChanged(nameof(AllDeletedMasterPostableCommandList));
            }
        }

        private string _projectCookie;

        /// <summary>
        /// Passed along with the project config details the service returns when a save changes
        /// configs.
        /// </summary>
        public string ProjectCookie
        {
            get => _projectCookie;
            set
            {
                if (string.Equals(_projectCookie, value)) return;
                _projectCookie = value;
                OnPropertyChanged(nameof(ProjectCookie));
            }
        }

        /// <summary>
        /// Re-entry guard for MasterPostableCommand_PropertyChanged. While it is true, property
        /// changes raised by copying values between rows are ignored, so one user edit does not
        /// cascade through every selected row.
        /// </summary>
        private bool IsPropertyChangeUpdateInProgress;

        private bool _isAnyCommandSelected;

        /// <summary>
        /// The getter ignores the stored value and recomputes it from the selection on every read.
        /// A null selection gives null &gt; 0, which is false, and two selected rows give true.
        /// </summary>
        public bool IsAnyCommandSelected
        {
            get
            {
                _isAnyCommandSelected = SelectedMasterPostableCommandList?.Count > 0;
                return _isAnyCommandSelected;
            }
            set
            {
                if (_isAnyCommandSelected == value) return;
                _isAnyCommandSelected = value;
                OnPropertyChanged(nameof(IsAnyCommandSelected));
                RefreshProperty("IsAnyCommandSelected");
            }
        }

        private bool _isAnyCommandNotInConfigSelected;

        public bool IsAnyCommandNotInConfigSelected
        {
            get
            {
                // Any yields null when there is no selection, and == true turns that into false.
                _isAnyCommandNotInConfigSelected = SelectedMasterRevitCommands?.Any(x => !x.IsAddedToConfig) == true;
                return _isAnyCommandNotInConfigSelected;
            }
            set
            {
                if (_isAnyCommandNotInConfigSelected == value) return;
                _isAnyCommandNotInConfigSelected = value;
                OnPropertyChanged(nameof(IsAnyCommandNotInConfigSelected));
                RefreshProperty("IsAnyCommandNotInConfigSelected");
            }
        }

        private IList _selectedMasterPostableCommandList;

        /// <summary>
        /// Non-generic list of the grid's selected items. Replacing it also announces
        /// IsAnyCommandSelected, whose getter reads it.
        /// </summary>
        public IList SelectedMasterPostableCommandList
        {
            get => _selectedMasterPostableCommandList;
            set
            {
                if (Equals(_selectedMasterPostableCommandList, value)) return;
                _selectedMasterPostableCommandList = value;
                OnPropertyChanged(nameof(IsAnyCommandSelected));
                OnPropertyChanged(nameof(SelectedMasterPostableCommandList));
                RefreshProperty("SelectedMasterPostableCommandList");
            }
        }

        public string CreatedOrModifiedByText => GetCreatedOrModifiedByText();

        /// <summary>
        /// Returns an empty string when there is no current row. Otherwise it returns the creator
        /// name and the friendly date text of the current row.
        /// </summary>
        private string GetCreatedOrModifiedByText()
        {
            if (SelectedMasterRevitCommand == null) return string.Empty;

            return $"Created: {SelectedMasterRevitCommand.CreatedByName}, {SelectedMasterRevitCommand.FriendlyCreatedDate}";
        }

        private MasterPostableCommandInfo selectedMasterRevitCommand;

        /// <summary>
        /// The single current row, used by Edit and by the created-by text, which is announced
        /// again on every change.
        /// </summary>
        public MasterPostableCommandInfo SelectedMasterRevitCommand
        {
            get => selectedMasterRevitCommand;
            set
            {
                if (Equals(selectedMasterRevitCommand, value)) return;
                selectedMasterRevitCommand = value;
                OnPropertyChanged(nameof(CreatedOrModifiedByText));
                OnPropertyChanged(nameof(SelectedMasterRevitCommand));
                RefreshProperty("CreatedOrModifiedByText");
            }
        }

        /// <summary>
        /// Lazily yields the selected items as MasterPostableCommandInfo on each enumeration, so
        /// every read reflects the current selection. Items of another type come through as null,
        /// and a null selection yields nothing.
        /// </summary>
        public IEnumerable<MasterPostableCommandInfo> SelectedMasterRevitCommands
        {
            get
            {
                if (SelectedMasterPostableCommandList != null)
                {
                    foreach (var item in SelectedMasterPostableCommandList)
                    {
                        yield return item as MasterPostableCommandInfo;
                    }
                }
            }
        }

        private string _searchText;

        /// <summary>
        /// Besides notifying, the setter drives the grid's filter directly.
        /// </summary>
        public string SearchText
        {
            get => _searchText;
            set
            {
                if (string.Equals(_searchText, value)) return;
                _searchText = value;
                OnPropertyChanged(nameof(SearchText));
                RefreshProperty("SearchText");
                // With no open ManagePostableCommandView, or without the collection view resource,
                // only the notifications happen.
                var manageCommandsView = AssociatedWindow.GetWindow() as ManagePostableCommandView;
                if (manageCommandsView != null)
                {
                    var cvsCommands = manageCommandsView.contentControl.FindResource("MasterPostableCommandsViewSource") as CollectionViewSource;
                    if (cvsCommands != null && cvsCommands.View != null)
                    {
                        // The first change installs CommandsFilter, and setting a WPF view's
                        // Filter filters it at once. Later changes only refresh the view, because
                        // the predicate reads the search text itself.
                        if (cvsCommands.View.Filter == null)
                        {
                            cvsCommands.View.Filter = x => CommandsFilter(x);
                        }
                        else
                        {
                            cvsCommands.View.Refresh();
                        }
                    }
                }
            }
        }

        private ManagePostableCommandViewModel()
        {
            // Captures the dispatcher of the thread that constructs the view model.
            // The constructor is expected to run on the UI thread.
            this.UIDispatcher = Dispatcher.FromThread(Thread.CurrentThread);
            OpenMessageCommand = new ActionRelayParameterCommand(OpenMessage);
            CreateCommandForNewPostableCommand = new ActionRelayCommand(CreateNewPostableCommand);
            // Delete needs at least one selected row and Edit exactly one. Save is enabled while
            // any row is dirty or a deletion is pending, so no dirty rows and an empty pending
            // list leave it disabled. A null list compares as false.
            DeleteMasterRevitCommandsCommand = new ActionRelayCommand(DeleteMasterRevitCommands, () => SelectedMasterRevitCommands?.Count() > 0);
            RestoreDefaultsCommand = new ActionRelayCommand(RestoreDefaults);
            EditCommandForPostableCommand = new ActionRelayCommand(EditPostableCommand, () => SelectedMasterRevitCommands?.Count() == 1);
            SaveCommand = new ActionRelayCommand(SaveMasterPostableCommands,
                () => AllMasterPostableCommands?.Where(x => x.IsDirty)?.Count() > 0 ||
                      DeletedMasterPostableCommandList?.Any() == true);
            // Loads the full list, not only the company-level one, and clears IsDirty, so only
            // edits made after this point count as changes. The handler is attached afterwards, so
            // this reset does not trigger propagation.
            AllMasterPostableCommands = GetMasterPostableCommandList(false);
            AllMasterPostableCommands.ForEach(x => x.IsDirty = false);
            DeletedMasterPostableCommandList = new List<MasterPostableCommandInfo>();
            AllDeletedMasterPostableCommandList = new List<MasterPostableCommandInfo>();
            foreach (var item in AllMasterPostableCommands)
            {
                item.PropertyChanged += MasterPostableCommand_PropertyChanged;
            }
            SelectedMasterPostableCommandList?.Clear();
        }

        /// <summary>
        /// The object initializer runs after the private constructor, so the command list is
        /// already loaded when the enum choices are built.
        /// </summary>
        public static ManagePostableCommandViewModel Create(List<string> commandEnumValues,
            BasicCacheData localCacheData,
            string projectCookie,
            bool onlyCompanyLevelCommands = false)
        {
            var returnVal = new ManagePostableCommandViewModel
            {
                LocalBasicData = localCacheData,
                RevitEnumPostableCommandIdList = GetPostableCommandIdListFromRevitEnum(),
                ProjectCookie = projectCookie
            };
            return returnVal;
        }

        /// <summary>
        /// Builds dropdown choices from each PostableCommand value, keyed by its integer value.
        /// Values already used by a company-level master command, and the fixed values in the
        /// switch below, are left out. The result is sorted by display text, so the key-0 "Not
        /// Applicable" entry lands wherever its text sorts, not necessarily first.
        /// </summary>
        public static List<Soap.GuardianLists.DisplayObject.KeyValueBasedDisplayObject<int>> GetPostableCommandIdListFromRevitEnum()
        {
            var items = new List<Soap.GuardianLists.DisplayObject.KeyValueBasedDisplayObject<int>>();
            var type = typeof(PostableCommand);
            items.Add(Soap.GuardianLists.DisplayObject.KeyValueBasedDisplayObject<int>.Create(
                new KeyValuePair<int, string>(0, "Not Applicable")));
            // Uses the company-level list only, and a null result skips the already-used check.
            var existingMasterCommands = GetMasterPostableCommandList(true);
            foreach (var item in Enum.GetValues(type))
            {
                var revitCommand = (PostableCommand)item;
                if (existingMasterCommands != null &&
                    existingMasterCommands.Any(x => x.PostableCommandEnumValue == (int)revitCommand))
                    continue;

                // These enum values never appear as choices.
                switch ((int)revitCommand)
                {
                    case 33121:
                    case 33129:
                    case 32778:
                    case 33305:
                    case 35261:
                    case 49000:
                    case 32936:
                    case 32997:
                    case 33001:
                    case 57602:
                        continue;
                    default:
                        break;
                }

                var displayText = $"{Enum.GetName(type, item)}".SplitCamelCase();
                items.Add(Soap.GuardianLists.DisplayObject.KeyValueBasedDisplayObject<int>.Create(
                    new KeyValuePair<int, string>((int)item, displayText)));
            }

            return items.OrderBy(x => x.DisplayText).ToList();
        }

        /// <summary>
        /// Built once on first use and then cached. The service's defaults lose any entry with a
        /// DontShowAfter value, pass through SoapCommonUtils.DeepClone, and then take the message,
        /// RTF and RTF reference of the template config setting with the same CommandCode. A null
        /// service result becomes an empty list before cloning.
        /// </summary>
        private List<MasterPostableCommandInfo> GetDefaultMasterPostableCommandList()
        {
            if (_defaultMasterPostableCommandList == null)
            {
                var masterCommands = MelreNixAppHelper.Instance.GetDefaultMasterPostableCommandsAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                _defaultMasterPostableCommandList = masterCommands?.Where(x => x.DontShowAfter == null)?.ToList() ?? new List<MasterPostableCommandInfo>();
                _defaultMasterPostableCommandList = SoapCommonUtils.DeepClone(_defaultMasterPostableCommandList);
                foreach (var masterPostableCommandInfo in _defaultMasterPostableCommandList)
                {
                    // Rows with no matching template setting keep the messages the service sent.
                    var settings = GetTemplateConfigCommands()?.FirstOrDefault(x => x.CommandCode == masterPostableCommandInfo.CommandCode);
                    if (settings != null)
                    {
                        masterPostableCommandInfo.DefaultMessage = settings.Message;
                        masterPostableCommandInfo.MessageRtf = settings.MessageRtf;
                        masterPostableCommandInfo.RTFReference = settings.RTFReference;
                    }
                }
            }

            return _defaultMasterPostableCommandList;
        }

        /// <summary>
        /// Blocks until the service answers. The awaits inside perform_GetMasterPostableCommands
        /// use ConfigureAwait(false), so their continuations do not need the blocked thread.
        /// Entries with a DontShowAfter value are dropped, and a null service result gives null.
        /// </summary>
        private static List<MasterPostableCommandInfo> GetMasterPostableCommandList(bool onlyCompanyLevelCommands)
        {
            var masterCommands = perform_GetMasterPostableCommands(onlyCompanyLevelCommands).GetAwaiter().GetResult();
            return masterCommands?.Where(x => x.DontShowAfter == null)?.ToList();
        }

        /// <summary>
        /// True asks for the company-level list. False asks for the full list through the call that
        /// also caches it.
        /// </summary>
        private static async Task<IList<MasterPostableCommandInfo>> perform_GetMasterPostableCommands(bool onlyCompanyLevelCommands)
        {
            if (onlyCompanyLevelCommands)
            {
                return await MelreNixAppHelper.Instance.GetCompanyLevelMasterPostableCommands().ConfigureAwait(false);
            }

            return await MelreNixAppHelper.Instance.GetAndCacheMasterPostableCommands().ConfigureAwait(false);
        }

        /// <summary>
        /// Opens the message editor for the row passed as the command parameter. Any other
        /// parameter type is ignored.
        /// </summary>
        private void OpenMessage(object setting)
        {
            if (setting != null && setting is MasterPostableCommandInfo)
            {
                var selectedCommandSetting = setting as MasterPostableCommandInfo;
                var postableCommandMessageView = new PostableCommandMessageView(AssociatedWindow.GetWindow());
                var postableCommandMessageViewModel = PostableCommandMessageViewModel.Create(selectedCommandSetting);
                postableCommandMessageView.DataContext = postableCommandMessageViewModel;
                postableCommandMessageViewModel.AssociatedWindow = postableCommandMessageView;
                // On OK, only differing text is assigned and the RTF reference is always taken.
                // The result is then copied to the other selected rows.
                if (postableCommandMessageView.ShowDialog() == true)
                {
                    if (!string.Equals(selectedCommandSetting.DefaultMessage, postableCommandMessageViewModel.MessageText))
                    {
                        selectedCommandSetting.DefaultMessage = postableCommandMessageViewModel.MessageText;
                    }
                    if (!string.Equals(selectedCommandSetting.MessageRtf, postableCommandMessageViewModel.MessageTextRtf))
                    {
                        selectedCommandSetting.MessageRtf = postableCommandMessageViewModel.MessageTextRtf;
                    }
                    selectedCommandSetting.RTFReference = postableCommandMessageViewModel.RTFReference;
                    UpdateSelectedCommandsAdminComment(selectedCommandSetting);
                }
                else
                {
                    // On cancel, an RTF body the dialog downloaded is kept only when the row had
                    // none, so a cancelled edit never replaces an existing body.
                    if (string.IsNullOrWhiteSpace(selectedCommandSetting.MessageRtf) &&
                        !string.IsNullOrWhiteSpace(postableCommandMessageViewModel.DownloadedRTF))
                    {
                        selectedCommandSetting.MessageRtf = postableCommandMessageViewModel.DownloadedRTF;
                    }
                }
            }
        }

        /// <summary>
        /// Marks the edited row dirty and copies its plain message, RTF and RTF reference onto
        /// every other selected row. Matching is by CommandCode, so any row with the same code
        /// counts as the edited one. If the edited row is not in the selection, it is not marked
        /// dirty here.
        /// </summary>
        private void UpdateSelectedCommandsAdminComment(MasterPostableCommandInfo selectedCommandSetting)
        {
            foreach (var masterPostableCommandInfo in SelectedMasterRevitCommands)
            {
                if (masterPostableCommandInfo.CommandCode == selectedCommandSetting.CommandCode)
                {
                    masterPostableCommandInfo.IsDirty = true;
                }
                else
                {
                    if (!string.Equals(selectedCommandSetting.DefaultMessage, masterPostableCommandInfo.DefaultMessage))
                    {
                        masterPostableCommandInfo.DefaultMessage = selectedCommandSetting.DefaultMessage;
                    }
                    if (!string.Equals(selectedCommandSetting.MessageRtf, masterPostableCommandInfo.MessageRtf))
                    {
                        masterPostableCommandInfo.MessageRtf = selectedCommandSetting.MessageRtf;
                    }
                    masterPostableCommandInfo.RTFReference = selectedCommandSetting.RTFReference;
                }
            }
        }

        /// <summary>
        /// Copies one capture flag from the row that raised PropertyChanged to the rest of the
        /// selection. With three rows selected, ticking CaptureBeforeScreenshot on one marks that
        /// row dirty. The other two take the new value and are marked dirty only if their value
        /// differed. Other property names copy nothing to other rows, and a change of IsDirty
        /// itself does nothing at all.
        /// </summary>
        private void UpdateSelectedCommands(string propertyName, MasterPostableCommandInfo selectedCommandSetting)
        {
            foreach (var masterPostableCommandInfo in SelectedMasterRevitCommands)
            {
                if (masterPostableCommandInfo.CommandCode == selectedCommandSetting.CommandCode &&
                    !string.Equals(propertyName, "IsDirty"))
                {
                    masterPostableCommandInfo.IsDirty = true;
                }
                else
                {
                    if (string.Equals(propertyName, "CaptureBeforeScreenshot") &&
                        !Equals(selectedCommandSetting.CaptureBeforeScreenshot, masterPostableCommandInfo.CaptureBeforeScreenshot))
                    {
                        masterPostableCommandInfo.CaptureBeforeScreenshot = selectedCommandSetting.CaptureBeforeScreenshot;
                        masterPostableCommandInfo.IsDirty = true;
                    }
                    if (string.Equals(propertyName, "CaptureAfterScreenshot") &&
                        !Equals(selectedCommandSetting.CaptureAfterScreenshot, masterPostableCommandInfo.CaptureAfterScreenshot))
                    {
                        masterPostableCommandInfo.CaptureAfterScreenshot = selectedCommandSetting.CaptureAfterScreenshot;
                        masterPostableCommandInfo.IsDirty = true;
                    }
                    if (string.Equals(propertyName, "CaptureActiveViewInfo") &&
                        !Equals(selectedCommandSetting.CaptureActiveViewInfo, masterPostableCommandInfo.CaptureActiveViewInfo))
                    {
                        masterPostableCommandInfo.CaptureActiveViewInfo = selectedCommandSetting.CaptureActiveViewInfo;
                        masterPostableCommandInfo.IsDirty = true;
                    }
                    if (string.Equals(propertyName, "CaptureBeforeSelectedElementInfo") &&
                        !Equals(selectedCommandSetting.CaptureBeforeSelectedElementInfo, masterPostableCommandInfo.CaptureBeforeSelectedElementInfo))
                    {
                        masterPostableCommandInfo.CaptureBeforeSelectedElementInfo = selectedCommandSetting.CaptureBeforeSelectedElementInfo;
                        masterPostableCommandInfo.IsDirty = true;
                    }
                    if (string.Equals(propertyName, "CaptureAfterSelectedElementInfo") &&
                        !Equals(selectedCommandSetting.CaptureAfterSelectedElementInfo, masterPostableCommandInfo.CaptureAfterSelectedElementInfo))
                    {
                        masterPostableCommandInfo.CaptureAfterSelectedElementInfo = selectedCommandSetting.CaptureAfterSelectedElementInfo;
                        masterPostableCommandInfo.IsDirty = true;
                    }
                }
            }
        }

        /// <summary>
        /// Attached to each loaded row. It ignores a sender whose CommandCode is not in
        /// AllMasterPostableCommands. It sets the guard around the copy so that the assignments it
        /// makes on other rows are not handled again.
        /// </summary>
        private void MasterPostableCommand_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsPropertyChangeUpdateInProgress) return;
            if (sender is MasterPostableCommandInfo selectedCommandSetting)
            {
                var command = AllMasterPostableCommands?.FirstOrDefault(x => x.CommandCode == selectedCommandSetting.CommandCode);
                if (command != null)
                {
                    IsPropertyChangeUpdateInProgress = true;
                    UpdateSelectedCommands(e.PropertyName, selectedCommandSetting);
                    IsPropertyChangeUpdateInProgress = false;
                }
            }
        }

        private void CreateNewPostableCommand()
        {
            ShowAddEditMasterPostableCommandView(null);
        }

        /// <summary>
        /// Uses the single current row; the command is only enabled when exactly one row is
        /// selected.
        /// </summary>
        private void EditPostableCommand()
        {
            if (SelectedMasterRevitCommand != null)
            {
                ShowAddEditMasterPostableCommandView(SelectedMasterRevitCommand);
            }
        }

        /// <summary>
        /// Shows the add/edit dialog, where a null argument means a new command. On OK the dialog
        /// values are written onto the row and it is marked dirty. A new row also gets a
        /// CommandCode, creator and UTC creation date, and is then hooked up, added and selected in
        /// the grid. Nothing reaches the service here.
        /// </summary>
        private void ShowAddEditMasterPostableCommandView(MasterPostableCommandInfo masterPostableCommandInfo)
        {
            // Collects the enum values and names already used by visible rows. Names lose a
            // "Command: ", "Collaborate: " or "Insert: " prefix so they compare with enum display
            // texts, so "Command: Foo Bar" becomes "Foo Bar".
            var usedCommandIdList = MasterPostableCommandList.Select(x => x.PostableCommandEnumValue).ToList();
            var usedCommandNameList = MasterPostableCommandList.Select(x => x.Name.Replace("Command: ", "").Replace("Collaborate: ", "").Replace("Insert: ", "")).ToList();
            // A choice stays if it is the row's own current value or if neither its value nor its
            // text is already used. A new row counts as value 0, so "Not Applicable" always stays
            // when adding.
            var filteredRevitList = RevitEnumPostableCommandIdList
                .Where(x => x.Value == (masterPostableCommandInfo?.PostableCommandEnumValue ?? 0) || !usedCommandIdList.Contains(x.Value) && !usedCommandNameList.Contains(x.DisplayText)).ToList();
            var addEditMasterPostableCommandView = new AddEditMasterPostableCommandView(AssociatedWindow.GetWindow());
            bool isNewCommand = masterPostableCommandInfo == null;
            var addEditMasterPostableCommandViewModel = AddEditMasterPostableCommandViewModel.Create(masterPostableCommandInfo, filteredRevitList);
            addEditMasterPostableCommandView.DataContext = addEditMasterPostableCommandViewModel;
            addEditMasterPostableCommandViewModel.AssociatedWindow = addEditMasterPostableCommandView;
            if (addEditMasterPostableCommandView.ShowDialog() == true)
            {
                var commandFound = false;
                if (isNewCommand)
                {
                    // .Value throws if the dialog returned no enum value.
                    var revitCommand = (PostableCommand)addEditMasterPostableCommandViewModel.PostableCommandEnumValue.Value;
                    masterPostableCommandInfo = addEditMasterPostableCommandViewModel.MasterPostableCommandInfo;

                    // For these enum values, the CommandCode comes from the default command whose
                    // name matches, trimmed and compared case-insensitively. Two of them use fixed
                    // names, and the rest use "Command: " plus the split enum name. When no
                    // default matches, the enum name becomes the CommandCode.
                    switch ((int)revitCommand)
                    {
                        case 32990:
                        case 33499:
                        case 33503:
                        case 49784:
                        case 33179:
                        case 54064:
                        case 57602:
                        case 49783:
                        case 54157:
                        case 57282:
                        case 3346:
                            {
                                var defaultMasterPostableCommandInfos = GetDefaultMasterPostableCommandList();
                                if (defaultMasterPostableCommandInfos != null)
                                {
                                    var commandName = string.Empty;
                                    switch ((int)revitCommand)
                                    {
                                        case 32990:
                                            commandName = "Insert: Load Autodesk Family";
                                            break;
                                        case 54064:
                                            commandName = "Collaborate: Publish Settings";
                                            break;
                                        default:
                                            commandName = $"Command: {revitCommand.ToString().SplitCamelCase()}";
                                            break;
                                    }
                                    var defaultMasterPostableCommandInfo = defaultMasterPostableCommandInfos.FirstOrDefault(x => string.Equals(x.Name.Trim(), commandName.Trim(), StringComparison.OrdinalIgnoreCase));
                                    if (defaultMasterPostableCommandInfo != null)
                                    {
                                        masterPostableCommandInfo.CommandCode = defaultMasterPostableCommandInfo.CommandCode;
                                        commandFound = true;
                                    }
                                }
                                break;
                            }
                    }

                    if (!commandFound)
                    {
                        masterPostableCommandInfo.CommandCode = revitCommand.ToString();
                    }
                    // CreatedByName is null when there is no license info.
                    masterPostableCommandInfo.CreatedByName = SoapApplication.LicenseInfo?.UserName;
                    masterPostableCommandInfo.CreatedDate = DateTime.UtcNow;
                }
                // These values are copied for both new and edited rows. An edited row already has
                // the handler, so if these setters raise PropertyChanged, UpdateSelectedCommands
                // sees them. With exactly one row selected, that only marks the row dirty.
                masterPostableCommandInfo.Name = addEditMasterPostableCommandViewModel.Name;
                masterPostableCommandInfo.PostableCommandEnumValue = addEditMasterPostableCommandViewModel.PostableCommandEnumValue;
                masterPostableCommandInfo.CommandInterventionMessage = addEditMasterPostableCommandViewModel.CommandInterventionMessage;
                masterPostableCommandInfo.CaptureBeforeScreenshot = addEditMasterPostableCommandViewModel.CaptureBeforeScreenshot;
                masterPostableCommandInfo.CaptureAfterScreenshot = addEditMasterPostableCommandViewModel.CaptureAfterScreenshot;
                masterPostableCommandInfo.CaptureActiveViewInfo = addEditMasterPostableCommandViewModel.CaptureActiveViewInfo;
                masterPostableCommandInfo.CaptureBeforeSelectedElementInfo = addEditMasterPostableCommandViewModel.CaptureBeforeSelectedElementInfo;
                masterPostableCommandInfo.CaptureAfterSelectedElementInfo = addEditMasterPostableCommandViewModel.CaptureAfterSelectedElementInfo;
                masterPostableCommandInfo.IsDirty = true;
                if (isNewCommand)
                {
                    // The handler is attached only after the fields are filled, so filling a new
                    // row does not spread to the selection.
                    masterPostableCommandInfo.PropertyChanged += MasterPostableCommand_PropertyChanged;
                    AllMasterPostableCommands.Add(masterPostableCommandInfo);
                    // Adding to the list raises no notification, so the visible list is refreshed
                    // by name before the new row is selected.
                    RefreshProperty("MasterPostableCommandList");
                    (AssociatedWindow.GetWindow() as ManagePostableCommandView)?.gridMasterPostableCommands?.SetSelectedItems(new List<MasterPostableCommandInfo>() { masterPostableCommandInfo }, true);
                }
            }
        }

        /// <summary>
        /// Compares the visible rows with the defaults in a dialog. On OK it sends the chosen adds,
        /// modifications and deletions to the service at once, without waiting for the Save button,
        /// and then reloads the list.
        /// </summary>
        private void RestoreDefaults()
        {
            var restoreDefaultsView = new MasterPostableCommandsRestoreDefaultsView(AssociatedWindow?.GetWindow());
            var defaultMasterPostableCommandInfos = GetDefaultMasterPostableCommandList();
            // The result is discarded; the call only fills the template cache if it is still
            // empty.
            GetTemplateConfigCommands();
            var restoreDefaultsViewModel =
                MasterPostableCommandsRestoreDefaultsViewModel.Create(MasterPostableCommandList, defaultMasterPostableCommandInfos);
            restoreDefaultsView.DataContext = restoreDefaultsViewModel;
            restoreDefaultsViewModel.AssociatedWindow = restoreDefaultsView;
            if (restoreDefaultsView.ShowDialog() == true)
            {
                // Added rows are the dialog's own objects. Modified ones update the matching
                // visible row through Acquire, so the existing object is the one that gets saved.
                var addedMasterPostableCommands = restoreDefaultsViewModel.MasterPostableCommandList.Where(x => x.IsSelected && x.SaveAction == SaveAction.Add).ToList();
                var modifiedMasterPostableCommands = restoreDefaultsViewModel.MasterPostableCommandList.Where(x => x.IsSelected && x.SaveAction == SaveAction.Modify);
                var masterPostableCommandInfos = new List<MasterPostableCommandInfo>();
                masterPostableCommandInfos.AddRange(addedMasterPostableCommands);
                foreach (var defaultMasterPostableCommandInfo in modifiedMasterPostableCommands)
                {
                    // A modified default with no visible row of the same CommandCode is skipped.
                    var masterPostableCommand = MasterPostableCommandList?.FirstOrDefault(x => x.CommandCode == defaultMasterPostableCommandInfo.CommandCode);
                    if (masterPostableCommand != null)
                    {
                        masterPostableCommand.Acquire(defaultMasterPostableCommandInfo);
                        masterPostableCommandInfos.Add(masterPostableCommand);
                    }
                }
                // Replaces the pending list, so deletions queued earlier with the delete command
                // are no longer in it.
                DeletedMasterPostableCommandList = restoreDefaultsViewModel.MasterPostableCommandList.Where(x => x.IsSelected && x.SaveAction == SaveAction.Delete).ToList();
                // When nothing is selected in the dialog, no call is made and the list is not
                // reloaded.
                if (masterPostableCommandInfos != null && masterPostableCommandInfos.Any() || DeletedMasterPostableCommandList.Any())
                {
                    SaveMasterPostableCommandsAsync(masterPostableCommandInfos, DeletedMasterPostableCommandList).GetAwaiter().GetResult();
                    AllDeletedMasterPostableCommandList.AddRange(DeletedMasterPostableCommandList);
                    DeletedMasterPostableCommandList.Clear();

                    // Handlers are detached from the old objects before a fresh load replaces the
                    // list.
                    UnregisterPropertyChangedEvents();
                    AllMasterPostableCommands = GetMasterPostableCommandList(false);
                    // The guard is set while dirty flags are reset. The reloaded commands then get
                    // the same PropertyChanged handler as loaded ones.
                    IsPropertyChangeUpdateInProgress = true;
                    AllMasterPostableCommands.ForEach(x => x.IsDirty = false);
                    IsPropertyChangeUpdateInProgress = false;
                    AllMasterPostableCommands.ForEach(x => x.PropertyChanged += MasterPostableCommand_PropertyChanged);

                    RefreshProperty("MasterPostableCommandList");
                }
            }
        }

        private IList<PostableCommandSettings> GetTemplateConfigCommands()
        {
            if (_templateConfigCommands == null)
            {
                var template =
                    MelreNixAppHelper.Instance.GetProjectConfigFromTemplateForNewConfigAsync().ConfigureAwait(false)
                        .GetAwaiter().GetResult();
                _templateConfigCommands = template?.ProjectSettingsDetail?.UserInteractionSettings?.PostableCommandSettings;
            }
            return _templateConfigCommands;
        }

        /// <summary>
        /// Copies the message, RTF and RTF reference from the template setting with the same
        /// CommandCode. No match, or a null list, leaves the row unchanged.
        /// </summary>
        private static void AcquireMessageFromTemplateConfigCommand(IList<PostableCommandSettings> templateConfigCommands,
            MasterPostableCommandInfo masterPostableCommandInfo)
        {
            var settings = templateConfigCommands?.FirstOrDefault(x => x.CommandCode == masterPostableCommandInfo.CommandCode);
            if (settings != null)
            {
                masterPostableCommandInfo.DefaultMessage = settings.Message;
                masterPostableCommandInfo.MessageRtf = settings.MessageRtf;
                masterPostableCommandInfo.RTFReference = settings.RTFReference;
            }
        }

        /// <summary>
        /// Deleting only queues the rows. After a yes answer they move from the list into the
        /// pending-delete list, and nothing reaches the service until a save.
        /// </summary>
        private void DeleteMasterRevitCommands()
        {
            if (MessageDialogs.MessageDialog.ShowYesNoDialog(
                "Removing a command from this list will also remove it from any Project Configurations " +
                "or project overrides where it is used. Would you like to continue?",
                MessageDialogs.MessageDialogStyle.Question, null, null))
            {
                DeletedMasterPostableCommandList.AddRange(SelectedMasterRevitCommands);
                // ToList takes a fixed copy of the lazily read selection before rows are removed.
                AllMasterPostableCommands.RemoveItems(SelectedMasterRevitCommands.ToList());
                RefreshProperty("MasterPostableCommandList");
            }
        }

        /// <summary>
        /// Sends dirty rows and pending deletions and moves the deletions into
        /// AllDeletedMasterPostableCommandList. It then closes the window with DialogResult true,
        /// which happens even when there is nothing to send.
        /// </summary>
        public void SaveMasterPostableCommands()
        {
            if (AllMasterPostableCommands?.Any() == true || DeletedMasterPostableCommandList.Any())
            {
                var masterPostableCommands = AllMasterPostableCommands.Where(x => x.IsDirty).ToList();
                SaveMasterPostableCommandsAsync(masterPostableCommands, DeletedMasterPostableCommandList).GetAwaiter().GetResult();
                AllDeletedMasterPostableCommandList.AddRange(DeletedMasterPostableCommandList);
                DeletedMasterPostableCommandList.Clear();
            }
            var window = AssociatedWindow.GetWindow();
            window.DialogResult = true;
            window.Close();
        }

        /// <summary>
        /// Sends the changes and then updates the session caches to match. Deleted command Ids are
        /// read from DeletedMasterPostableCommandList, and deleted rows whose Id is null or 0 are
        /// left out of that Id list. Both callers pass that same list as the parameter, which
        /// drives the config clean-up.
        /// </summary>
        private async Task SaveMasterPostableCommandsAsync(List<MasterPostableCommandInfo> masterPostableCommands, IEnumerable<MasterPostableCommandInfo> deletedMasterPostableCommandList)
        {
            var editedCommandIdList = DeletedMasterPostableCommandList.Where(x => x.Id != null && x.Id != 0).Select(x => x.Id).ToList();
            // The save call is started here but not awaited yet. The cache reload below runs while
            // it is in flight. It is awaited as soon as a result is needed (new Ids or project
            // config details), and always before the method returns.
            var saveTask = MelreNixAppHelper.Instance.SaveMasterPostableCommandsAsync(
                masterPostableCommands, editedCommandIdList, SoapApplication.LicenseInfo?.UserName, "-").ConfigureAwait(false);
            // Dirty flags are cleared as soon as the save starts, before its result is known.
            masterPostableCommands.ForEach(x => x.IsDirty = false);
            // The cached master list, merged below and stored back as the session's master list.
            var masterPostableCommandList = await perform_GetMasterPostableCommands(false);
            // Rows whose Id is null or 0 are new and need the Ids the service assigns. The save is
            // awaited first, and each new row then copies the Id of the service entry with the
            // same CommandCode. A row with no matching entry keeps its empty Id.
            var newMasterPostableCommands = masterPostableCommands.Where(x => x.Id == null || x.Id == 0).ToList();
            var updatedMasterPostableCommands = new List<MasterPostableCommandInfo>();
            SaveMasterPostableCommandsSummary response = null;
            if (newMasterPostableCommands.Any())
            {
                response = await saveTask;
                var savedMasterPostableCommandList = await MelreNixAppHelper.Instance.GetMasterPostableCommands().ConfigureAwait(false);
                foreach (var newMasterPostableCommand in newMasterPostableCommands)
                {
                    var masterPostableCommand = savedMasterPostableCommandList.Where(x => x.CommandCode == newMasterPostableCommand.CommandCode).FirstOrDefault();
                    if (masterPostableCommand != null)
                    {
                        newMasterPostableCommand.Id = masterPostableCommand.Id;
                    }
                }
            }

            // With a null or empty cached list, the merge and config updates are skipped and only
            // the save is awaited.
            if (masterPostableCommandList != null && masterPostableCommandList.Any())
            {
                // Saved rows missing from the cache are added to it. Rows already there take the
                // saved values through Acquire and count as updated, unless their Id is among the
                // deleted Ids.
                foreach (var masterPostableCommand in masterPostableCommands)
                {
                    var masterCommand = masterPostableCommandList.FirstOrDefault(x => x.CommandCode == masterPostableCommand.CommandCode);
                    if (masterCommand == null)
                    {
                        masterPostableCommandList.Add(masterPostableCommand);
                    }
                    else if (!editedCommandIdList.Contains(masterPostableCommand.Id))
                    {
                        updatedMasterPostableCommands.Add(masterPostableCommand);
                        masterCommand.Acquire(masterPostableCommand);
                    }
                }

                // A config setting matches a command only when both its enum value and its
                // CommandCode agree. A config is added to updatedProjectConfigs once per matching
                // change, so it can appear more than once.
                if (deletedMasterPostableCommandList.Any() || updatedMasterPostableCommands.Any())
                {
                    var projectConfigs = LocalBasicData?.ProjectConfigList;
                    var projects = LocalBasicData?.OpenProjects;
                    var updatedProjectConfigs = new List<ProjectConfig>();
                    if (projectConfigs != null && projectConfigs.Any())
                    {
                        foreach (var projectConfig in projectConfigs)
                        {
                            var postableCommands = projectConfig?.ProjectSettingsDetail?.UserInteractionSettings?.PostableCommandSettings;
                            if (postableCommands != null && postableCommands.Any())
                            {
                                foreach (var masterPostableCommand in deletedMasterPostableCommandList)
                                {
                                    var postableCommand = postableCommands.FirstOrDefault(x => x.PostableCommandEnumValue == masterPostableCommand.PostableCommandEnumValue && x.CommandCode == masterPostableCommand.CommandCode);
                                    if (postableCommand != null)
                                    {
                                        postableCommands.Remove(postableCommand);
                                        updatedProjectConfigs.Add(projectConfig);
                                    }
                                }
                                foreach (var masterPostableCommand in updatedMasterPostableCommands)
                                {
                                    if (UpdatePostableCommandSettings(postableCommands, masterPostableCommand))
                                    {
                                        updatedProjectConfigs.Add(projectConfig);
                                    }
                                }
                            }
                        }
                    }
                    // Open projects use the same matching, and each changed project is written
                    // back to SessionLightCache once.
                    if (projects != null && projects.Any())
                    {
                        foreach (var project in projects)
                        {
                            var postableCommands = project?.ProjectSettings?.UserInteractionSettings?.PostableCommandSettings;
                            if (postableCommands != null && postableCommands.Any())
                            {
                                bool updated = false;
                                foreach (var masterPostableCommand in deletedMasterPostableCommandList)
                                {
                                    var postableCommand = postableCommands.FirstOrDefault(x => x.PostableCommandEnumValue == masterPostableCommand.PostableCommandEnumValue && x.CommandCode == masterPostableCommand.CommandCode);
                                    if (postableCommand != null)
                                    {
                                        postableCommands.Remove(postableCommand);
                                        updated = true;
                                    }
                                }
                                foreach (var masterPostableCommand in updatedMasterPostableCommands)
                                {
                                    bool success = UpdatePostableCommandSettings(postableCommands, masterPostableCommand);
                                    if (success)
                                    {
                                        updated = true;
                                    }
                                }
                                if (updated)
                                {
                                    SessionLightCache.Instance.AddOrReplace_ProjectInfo(project);
                                }
                            }
                        }
                    }
                    
                    // Only changed configs are pushed. The save result is needed here for the
                    // config details the service returns, which are applied with ProjectCookie.
                    if (updatedProjectConfigs.Any())
                    {
                        SessionLightCacheSync.Instance.BasicCache.Action_UpdateProjectConfigs(updatedProjectConfigs);
                        if (response == null)
                        {
                            response = await saveTask;
                        }

                        if (response?.AddOrUpdatedProjectConfigsDetails?.Any() == true)
                        {
                            SessionLightCacheSync.Instance.BasicCache.Action_AcquireUpdatedProjectConfigsDetails(
                                response.AddOrUpdatedProjectConfigsDetails.ToList(), ProjectCookie);
                        }
                    }
                }

                // Deleted commands leave the cached list last, after they have been used to clean
                // the configs.
                foreach (var masterPostableCommandId in editedCommandIdList)
                {
                    var masterPostableCommand = masterPostableCommandList.FirstOrDefault(x => x.Id == masterPostableCommandId);
                    if (masterPostableCommand != null)
                    {
                        masterPostableCommandList.Remove(masterPostableCommand);
                    }
                }
                // Stored back whether or not any config changed.
                SessionLightCacheSync.Instance.BasicCache.MasterPostableCommandList = masterPostableCommandList;
            }
            // The save is awaited on every path, so a failed save surfaces to the caller even when
            // its result was not otherwise needed.
            await saveTask;
        }

        /// <summary>
        /// Updates the matching setting's name and intervention message. It returns true only when
        /// either value differed, so callers can tell whether the config changed. Capture flags and
        /// message texts are not copied here.
        /// </summary>
        private bool UpdatePostableCommandSettings(IList<PostableCommandSettings> postableCommandSettings, MasterPostableCommandInfo masterPostableCommand)
        {
            var postableCommand = postableCommandSettings.FirstOrDefault(x => x.PostableCommandEnumValue == masterPostableCommand.PostableCommandEnumValue && x.CommandCode == masterPostableCommand.CommandCode);
            if (postableCommand != null)
            {
                if (!string.Equals(masterPostableCommand.Name, postableCommand.CommandName) ||
                    !string.Equals(masterPostableCommand.CommandInterventionMessage, postableCommand.CommandInterventionMessage))
                {
                    // Before this point the save path has run with ConfigureAwait(false), so the
                    // code may not be on the UI thread. The UI thread may be blocked waiting on
                    // this save, so the values are written directly rather than through it.
                    postableCommand.CommandName = masterPostableCommand.Name;
                    postableCommand.CommandInterventionMessage = masterPostableCommand.CommandInterventionMessage;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Predicate for the grid view: items that are not commands, and a blank search, always
        /// pass. The search text is escaped, so "a.b" matches only a literal "a.b",
        /// case-insensitively, in the name or intervention message. Interpolating the message turns
        /// null into an empty string.
        /// </summary>
        private bool CommandsFilter(object obj)
        {
            bool result = true;
            if (obj is MasterPostableCommandInfo command && !string.IsNullOrWhiteSpace(SearchText))
            {
                result = Regex.IsMatch(command.Name, Regex.Escape(_searchText), RegexOptions.IgnoreCase) ||
                         Regex.IsMatch($"{command.CommandInterventionMessage}", Regex.Escape(_searchText),
                             RegexOptions.IgnoreCase);
            }
            return result;
        }
        
        /// <summary>
        /// Detaches the handlers attached to the current list. RestoreDefaults also calls this
        /// before it reloads the list.
        /// </summary>
        internal void UnregisterPropertyChangedEvents()
        {
            // A null or empty list does nothing.
            if (AllMasterPostableCommands?.Any() == true)
            {
                foreach (var item in AllMasterPostableCommands)
                {
                    item.PropertyChanged -= MasterPostableCommand_PropertyChanged;
                }
            }
        }
    }
}
