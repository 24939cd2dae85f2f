/*
 * A view model for managing a workspace's custom project tabs: the user creates, duplicates,
 * renames, deletes, checks, searches and reorders tabs. It works on the data returned by
 * SessionLightCache.Instance.CloneBasicData(). Each edit updates three things:
 * MasterProjectCustomTabFilters, the bound CustomTabsSettingsCollection and the cloned workspace's
 * CustomTabsSettings. Pending changes are queued in separate new, update, duplicate and delete
 * lists. LoadDataAsync must run after construction to fill the lists. Ok then records the checked
 * and unchecked tabs, runs Save (updates, then new and duplicated tabs, then deletions), writes
 * the cache and local tab collection, and closes the window, after which callers read the outcome
 * through the Get methods.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;
using Soap.MessageDialogs;
using Soap.Properties;
using Soap.Revit;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;

namespace Soap.CompanySettings.ProjectsFeed.ManageCustomTab
{
    public class CustomTabSettingManagerViewModel : ViewModelBase
    {
        #region Constructors

        /// <summary>
        /// lastTabGuid names the tab that EnsureLastTabActive forces to stay checked whenever no
        /// other tab is checked; null or whitespace switches that rule off throughout.
        /// </summary>
        public CustomTabSettingManagerViewModel(string lastTabGuid = null)
        {
            lastCustomTabGuid = lastTabGuid;
            // Every workspace value below (ClonedWorkspaceInfo, WorkspaceGuid,
            // ClonedWorksapceSetting) is read from this object, and Save writes the final tab list
            // back into it.
            ClonedLocalBasicCache = SessionLightCache.Instance.CloneBasicData();
            RenameToolTip = Soap.Properties.Resources.ProjectDialog_TabRename_Select;
            DeleteToolTip = Soap.Properties.Resources.Common_Delete;

            // Initialize has to run before anything else, because the command methods, Save and
            // LoadDataAsync call Add, Any and Remove on these lists with no null checks.
            Initialize();

            // Tab Settings
            CheckedCommand = new ActionRelayParameterCommand(CheckedAction);
            NewCustomTabCommand = new ActionRelayCommand(NewCustomTab);
            // Each command's second argument is the predicate that enables it; OkCommand, for
            // example, stays disabled until the cloned workspace is marked dirty.
            DuplicateCustomTabCommand = new ActionRelayCommand(DuplicateCustomTab, CanExecuteDuplicateCustomTab);
            RenameCustomTabCommand = new ActionRelayCommand(RenameCustomTab, CanExecuteRenameCustomTab);
            DeleteCustomTabCommand = new ActionRelayCommand(DeleteCustomTab, CanExecuteDeleteCustomTab);
            OkCommand = new ActionRelayCommand(Ok, CanExecuteOk);

            // The handler keeps DuplicateToolTip in step with SelectedCustomTabSetting;
            // DisposeManaged unsubscribes it.
            PropertyChanged += CustomTabSettingManagerViewModel_PropertyChanged;
        }

        #endregion

        #region Commands


        public ActionRelayParameterCommand CheckedCommand { get; }
        public ActionRelayCommand NewCustomTabCommand { get; }
        public ActionRelayCommand RenameCustomTabCommand { get; }
        public ActionRelayCommand DuplicateCustomTabCommand { get; }
        public ActionRelayCommand DeleteCustomTabCommand { get; }
        public ActionRelayCommand OkCommand { get; }

        #endregion

        #region Declaration

        /// <summary>
        /// Set once in the constructor and read by CheckedAction, DeleteCustomTab, LoadDataAsync
        /// and GetValidCustomTabSettings.
        /// </summary>
        private readonly string lastCustomTabGuid;

        /// <summary>
        /// Assigned from outside; Ok uses it to decide which unchecked tabs count as
        /// active-but-unchecked.
        /// </summary>
        private List<string> _activeTabsGuid;
        /// <summary>
        /// Working list of all tabs shown in the dialog; every add, delete, rename and reorder is
        /// applied here first.
        /// </summary>
        private List<CustomTabSettings> _masterProjectCustomTabFilters;
        /// <summary>
        /// Pending-change queues that Save sends; DeleteCustomTab removes a tab from the new,
        /// update and duplicate queues when it moves it into the delete queue.
        /// </summary>
        private List<CustomTabSettings> _newCustomTabSettings;
        private List<CustomTabSettings> _updateTabSettings;
        private List<CustomTabSettings> _duplicateTabSettings;
        private List<CustomTabSettings> _deleteTabSettings;
        /// <summary>
        /// Passed to the adapter by Save and reset to false afterwards; _tabPrivateChanged holds
        /// the private state from the most recent new, duplicate or rename only.
        /// </summary>
        private bool _tabRenamed;
        private bool _tabPrivateChanged;

        private string _searchText;
        private ObservableCollection<CustomTabSettings> _customTabsSettingsCollection = new ObservableCollection<CustomTabSettings>();
        private ICollectionView _customTabSettingsCollectionView;
        private System.Collections.IList _selectedTabsSettings;
        private string _renameToolTip;
        private string _deleteToolTip;
        private string _duplicateToolTip = Resources.ManageTabs_Select_A_Tab_To_Duplicate;
        private CustomTabSettings _selectedCustomTabSetting;
        /// <summary>
        /// True only while SearchText is empty or whitespace, so reordering is unavailable while
        /// the list is filtered.
        /// </summary>
        private bool _isReorderEnabled = true;
        private bool _isReordered;
        private List<CustomTabSettings> _checkedCustomTabSettings;
        private List<CustomTabSettings> _uncheckedCustomTabSettings;
        private List<CustomTabSettings> _cloneCustomTabs;
        #endregion

        #region Properties

        public List<string> ActiveTabsGuid { get => _activeTabsGuid; set { if (Equals(_activeTabsGuid, value)) return; _activeTabsGuid = value; RefreshProperty(nameof(ActiveTabsGuid)); } }
        /// <summary>
        /// TabNames is derived from this list, so its change notification is raised as well.
        /// </summary>
        public List<CustomTabSettings> MasterProjectCustomTabFilters { get => _masterProjectCustomTabFilters; set { if (Equals(_masterProjectCustomTabFilters, value)) return; _masterProjectCustomTabFilters = value; RefreshProperty(nameof(TabNames)); RefreshProperty(nameof(MasterProjectCustomTabFilters)); } }
        private List<CustomTabSettings> NewCustomTabSettings { get => _newCustomTabSettings; set { if (Equals(_newCustomTabSettings, value)) return; _newCustomTabSettings = value; RefreshProperty(nameof(NewCustomTabSettings)); } }
        private List<CustomTabSettings> UpdateTabSettings { get => _updateTabSettings; set { if (Equals(_updateTabSettings, value)) return; _updateTabSettings = value; RefreshProperty(nameof(UpdateTabSettings)); } }
        private List<CustomTabSettings> DuplicateTabSettings { get => _duplicateTabSettings; set { if (Equals(_duplicateTabSettings, value)) return; _duplicateTabSettings = value; RefreshProperty(nameof(DuplicateTabSettings)); } }
        private List<CustomTabSettings> DeleteTabSettings { get => _deleteTabSettings; set { if (Equals(_deleteTabSettings, value)) return; _deleteTabSettings = value; RefreshProperty(nameof(DeleteTabSettings)); } }
        private List<CustomTabSettings> CheckedCustomTabSettings { get => _checkedCustomTabSettings; set { if (Equals(_checkedCustomTabSettings, value)) return; _checkedCustomTabSettings = value; RefreshProperty(nameof(CheckedCustomTabSettings)); } }
        private List<CustomTabSettings> UncheckedCustomTabSettings { get => _uncheckedCustomTabSettings; set { if (Equals(_uncheckedCustomTabSettings, value)) return; _uncheckedCustomTabSettings = value; RefreshProperty(nameof(UncheckedCustomTabSettings)); } }

        private bool IsDefaultTabSelected => SelectedCustomTabsSettings?.Any(x => x.IsDefault) ?? false;
        private bool IsCustomTabSettingSelected => SelectedCustomTabsSettings?.Any() ?? false;
        /// <summary>
        /// Requires an admin login and a project-admin flag that is explicitly false; a null
        /// IsProjectAdminLogged does not compare equal to false, so it does not grant company-admin
        /// rights.
        /// </summary>
        private bool IsCompanyAdmin => (SoapApplication.LicenseInfo?.IsAdminLogged == true && SoapApplication.LicenseInfo?.IsProjectAdminLogged == false);
        /// <summary>
        /// Null when the master list is null; passed to the operation dialog by rename and
        /// duplicate.
        /// </summary>
        private List<string> TabNames => MasterProjectCustomTabFilters?.Select(x => x.Name)?.ToList();

        /// <summary>
        /// Besides storing the text, this toggles IsReorderEnabled and refreshes the view so
        /// FilterCustomTabSettings is applied again.
        /// </summary>
        public string SearchText { get => _searchText; set { if (string.Equals(_searchText, value)) return; SetProperty(ref _searchText, value); if (string.IsNullOrWhiteSpace(_searchText)) IsReorderEnabled = true; else IsReorderEnabled = false; CustomTabSettingsCollectionView?.Refresh(); } }
        public ObservableCollection<CustomTabSettings> CustomTabsSettingsCollection { get => _customTabsSettingsCollection; set { if (Equals(_customTabsSettingsCollection, value)) return; SetProperty(ref _customTabsSettingsCollection, value); } }
        public ICollectionView CustomTabSettingsCollectionView { get => _customTabSettingsCollectionView; set { if (Equals(_customTabSettingsCollectionView, value)) return; SetProperty(ref _customTabSettingsCollectionView, value); } }
        /// <summary>
        /// Holds the view's multi-selection as a non-generic list; setting it raises the three
        /// properties derived from it.
        /// </summary>
        public System.Collections.IList SelectedTabsSettings
        {
            get => _selectedTabsSettings; set
            {
                if (Equals(_selectedTabsSettings, value)) return; SetProperty(ref _selectedTabsSettings, value);
                RefreshProperty(nameof(SelectedCustomTabsSettings));
                RefreshProperty(nameof(IsDefaultTabSelected));
                RefreshProperty(nameof(IsCustomTabSettingSelected));
            }
        }
        public string DuplicateToolTip { get => _duplicateToolTip; set { if (string.Equals(_duplicateToolTip, value)) return; SetProperty(ref _duplicateToolTip, value); } }
        public string RenameToolTip { get => _renameToolTip; set { if (string.Equals(_renameToolTip, value)) return; _renameToolTip = value; RefreshProperty(nameof(RenameToolTip)); } }
        public string DeleteToolTip { get => _deleteToolTip; set { if (string.Equals(_deleteToolTip, value)) return; _deleteToolTip = value; RefreshProperty(nameof(DeleteToolTip)); } }
        public bool IsReorderEnabled { get => _isReorderEnabled; set { if (_isReorderEnabled == value) return; SetProperty(ref _isReorderEnabled, value); } }
        /// <summary>
        /// The getter builds a new list on every read, so callers that enumerate it get a snapshot
        /// of the selection. Each read also resets RenameToolTip and DeleteToolTip. For example,
        /// one default tab selected gives the no-rename tip, two tabs give the bulk-rename tip,
        /// none gives the select prompt, and one ordinary tab gives the plain rename tip.
        /// </summary>
        public List<CustomTabSettings> SelectedCustomTabsSettings
        {
            get
            {
                var res = new List<CustomTabSettings>();

                if (SelectedTabsSettings == null)
                {
                    return res;
                }

                foreach (var val in SelectedTabsSettings)
                {
                    // Items in the bound list that are not CustomTabSettings are skipped.
                    if (val is CustomTabSettings tab)
                    {
                        res.Add(tab);
                    }
                }

                var defaultTabSelected = res.Any(x => x.IsDefault);

                if (res != null && res.Any() && res?.Count == 1 && (res?.FirstOrDefault()?.IsDefault == true))
                {
                    RenameToolTip = Resources.ProjectsDialog_Tab_NoRename_ToolTip;
                }
                else if (res != null && res.Any() && res?.Count > 1)
                {
                    RenameToolTip = Resources.ProjectsDialog_Tab_BulkRename_NotSupported;
                }
                else if (res != null && !res.Any())
                {
                    RenameToolTip = Resources.ProjectDialog_TabRename_Select;
                }
                else
                {
                    RenameToolTip = Resources.Common_Rename;
                }

                // The delete tooltip switches to the default-tab message if any selected tab is
                // the default, even within a multi-selection.
                if (defaultTabSelected)
                {
                    DeleteToolTip = Resources.ProjectView_ManageTab_DefaultTab_RenameAndDelete_Tooltip;
                }
                else
                {
                    DeleteToolTip = Resources.Common_Delete;
                }

                return res;
            }
        }
        /// <summary>
        /// The single selected tab; DuplicateCustomTab works from this value, not from
        /// SelectedTabsSettings.
        /// </summary>
        public CustomTabSettings SelectedCustomTabSetting { get => _selectedCustomTabSetting; set { if (Equals(_selectedCustomTabSetting, value)) return; SetProperty(ref _selectedCustomTabSetting, value); } }
        public bool IsReordered { get => _isReordered; set { if (_isReordered == value) return; _isReordered = value; RefreshProperty(nameof(IsReordered)); } }

        #endregion

        #region Command Methods

        /// <summary>
        /// Runs when a tab's check state toggles. Passing a tab re-applies the last-tab rule so at
        /// least one tab stays checked, and the workspace is marked dirty even for a null
        /// parameter.
        /// </summary>
        private void CheckedAction(object parameter)
        {
            if (parameter != null)
            {
                if (parameter is CustomTabSettings && !string.IsNullOrWhiteSpace(lastCustomTabGuid))
                {
                    EnsureLastTabActive();
                }
            }
            MarkAsDirty();
        }

        /// <summary>
        /// The dialog is shown through the UI dispatcher, and its name, private flag and result are
        /// copied out before the tab is built.
        /// </summary>
        private void NewCustomTab()
        {
            var projectTabType = CustomTabType.Project;
            string newCustomTabName = null;
            bool isPrivateTab = false;

            // Get the new tab settings
            var result = false;
            UIUtils.UIDispatcher.Invoke(() =>
            {
                var view = new CustomTabSettingOperationView(AssociatedWindow.GetWindow());
                var viewModel = new CustomTabSettingOperationViewModel(projectTabType, CustomTabSettingOperationType.New)
                {
                    AssociatedWindow = view,
                    CloneCustomTabs = ClonedWorksapceSetting?.CustomTabsSettings?.ToList()
                };
                // Unlike rename and duplicate, no existing tab names are passed in for a new tab.
                viewModel.PrepareOperation(null);
                view.DataContext = viewModel;
                view.ShowDialog();

                newCustomTabName = viewModel.FilterName;
                isPrivateTab = viewModel.IsPrivateTab;
                result = viewModel.DialogResult;
            });

            // Add new tab settings
            if (result && !string.IsNullOrWhiteSpace(newCustomTabName))
            {
                // The new tab copies its search text, code, sorts and filter from the default tab
                // with this exact GUID; if that tab is absent from the cloned settings, nothing is
                // added even though the dialog was confirmed.
                var defaultTab = ClonedWorksapceSetting?.CustomTabsSettings?.FirstOrDefault(x => x.IsDefault && x.CustomTabGuid == "Default-Project-Tab");
                if (defaultTab != null)
                {
                    var defaultSorts = defaultTab?.Sorts?.ToList();
                    var defaultFilter = defaultTab?.Filter;
                    // The no-argument overload is used here, while duplicate passes the master
                    // list's order numbers.
                    var orderNumber = CustomTabSettingAdapter.GetNewOrderNumber();
                    var newCustomTabSetting = CustomTabSettings.NewWithClone(
                        projectTabType,
                        newCustomTabName,
                        orderNumber,
                        defaultTab.SearchText,
                        defaultTab?.Code,
                        isPrivateTab,
                        defaultSorts,
                        defaultFilter
                    );

                    // Update collections
                    NewCustomTabSettings.Add(newCustomTabSetting);
                    // Only entries whose GUID is not already in the master list get added, so
                    // passing the whole queue adds just the tab created here.
                    AddCustomTabToClonedCollection(NewCustomTabSettings);
                    // The old selection is cleared before the new tab becomes the sole selection,
                    // which also refreshes the rename and delete tooltips.
                    ClearSelection();
                    ScrollIntoView(newCustomTabSetting);
                    SelectedTabsSettings = new List<CustomTabSettings> { newCustomTabSetting };
                    SelectedCustomTabSetting = newCustomTabSetting;
                    _tabPrivateChanged = isPrivateTab;
                    MarkAsDirty();
                }
            }
        }

        /// <summary>
        /// Reached only when CanExecuteRenameCustomTab holds, meaning exactly one selected tab that
        /// is not the default. The first rename of a tab edits the selected object and queues the
        /// result of CustomTabSettings.Create; later renames edit that queued entry instead, so a
        /// tab is queued at most once.
        /// </summary>
        private void RenameCustomTab()
        {
            var selectedTab = SelectedCustomTabsSettings.FirstOrDefault();

            var view = new CustomTabSettingOperationView(AssociatedWindow.GetWindow());
            var viewModel = new CustomTabSettingOperationViewModel(selectedTab.CustomTabType, CustomTabSettingOperationType.Edit, selectedTab)
            {
                AssociatedWindow = view,
                CloneCustomTabs = ClonedWorksapceSetting?.CustomTabsSettings?.ToList()
            };
            viewModel.PrepareOperation(TabNames);
            view.DataContext = viewModel;
            view.ShowDialog();

            if (viewModel.DialogResult)
            {
                var updateTabSetting = UpdateTabSettings.FirstOrDefault(x => string.Equals(x.CustomTabGuid, selectedTab.CustomTabGuid));
                if (updateTabSetting == null)
                {
                    selectedTab.Name = viewModel.FilterName;
                    selectedTab.IsPrivate = viewModel.IsPrivateTab;

                    // EnsureEmail runs after the new values are applied and before the tab is
                    // queued.
                    EnsureEmail(selectedTab);

                    UpdateTabSettings.Add(CustomTabSettings.Create(selectedTab));
                }
                else
                {
                    // Update the name if needed
                    if (!string.Equals(updateTabSetting.Name, viewModel.FilterName))
                        updateTabSetting.Name = viewModel.FilterName;

                    // Update the Private property
                    updateTabSetting.IsPrivate = viewModel.IsPrivateTab;

                    EnsureEmail(updateTabSetting);
                }

                // Refresh MasterProjectCustomTabFilters values
                foreach (var renamedSetting in UpdateTabSettings)
                {
                    var setting = MasterProjectCustomTabFilters.FirstOrDefault(x => string.Equals(x.CustomTabGuid, renamedSetting.CustomTabGuid));
                    if (setting != null)
                    {
                        setting.Name = renamedSetting.Name;
                        setting.IsPrivate = renamedSetting.IsPrivate;
                        setting.Email = renamedSetting.Email;

                        renamedSetting.MarkAsDirty();
                    }
                }

                _tabRenamed = true;
                // Records only this rename's private state, replacing any earlier value.
                _tabPrivateChanged = viewModel.IsPrivateTab;

                MarkAsDirty();
            }
        }
        /// <summary>
        /// Fills in the email only when it is empty and the tab was created by the current user,
        /// compared case-insensitively. A tab with no creator gets no email.
        /// </summary>
        private void EnsureEmail(CustomTabSettings EditTab)
        {
            if (string.IsNullOrWhiteSpace(EditTab.Email) && string.Equals(EditTab.CreatedBy?.ToLowerInvariant(), CustomTabSettingAdapter.UserName?.ToLowerInvariant()))
            {
                EditTab.Email = CustomTabSettingAdapter.Email;
            }
        }

        /// <summary>
        /// True only for a single non-default selection that the user may edit: a company admin, or
        /// the tab's creator matched case-insensitively against the adapter's user name.
        /// </summary>
        private bool CanExecuteRenameCustomTab()
        {
            if (IsCustomTabSettingSelected && SelectedCustomTabsSettings.Count == 1)
            {
                if (IsCompanyAdmin || (SelectedCustomTabsSettings.Any(x => string.Equals(x.CreatedBy?.ToLowerInvariant(), CustomTabSettingAdapter.UserName?.ToLowerInvariant()))))
                {
                    return !IsDefaultTabSelected;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies SelectedCustomTabSetting under the name and private flag returned by the dialog,
        /// checks the copy and makes it the sole selection.
        /// </summary>
        private void DuplicateCustomTab()
        {
            // Get the duplicated tab settings
            var view = new CustomTabSettingOperationView(AssociatedWindow.GetWindow());
            var viewModel = new CustomTabSettingOperationViewModel(SelectedCustomTabSetting.CustomTabType, CustomTabSettingOperationType.Duplicate, SelectedCustomTabSetting)
            {
                AssociatedWindow = view,
                CloneCustomTabs = ClonedWorksapceSetting?.CustomTabsSettings?.ToList()
            };
            viewModel.PrepareOperation(TabNames);
            view.DataContext = viewModel;
            view.ShowDialog();

            // Add duplicated tab settings
            if (viewModel.DialogResult && !string.IsNullOrWhiteSpace(viewModel.FilterName))
            {
                // The order number is derived from all master order numbers, with a missing number
                // counted as 0.
                var orderNumber = CustomTabSettingAdapter.GetNewOrderNumber(MasterProjectCustomTabFilters.Select(x => x.OrderNumber.GetValueOrDefault()).ToList());
                var duplicatedCustomTabSetting = CustomTabSettings.Duplicate(SelectedCustomTabSetting, viewModel.FilterName, viewModel.IsPrivateTab, orderNumber);
                if (duplicatedCustomTabSetting != null)
                {
                    duplicatedCustomTabSetting.IsChecked = true;

                    // Update collections
                    DuplicateTabSettings.Add(duplicatedCustomTabSetting);
                    ClearSelection();
                    // Here the selection is cleared before the copy joins the collections; the
                    // order is reversed in NewCustomTab.
                    AddCustomTabToClonedCollection(DuplicateTabSettings);
                    ScrollIntoView(duplicatedCustomTabSetting);
                    SelectedTabsSettings = new List<CustomTabSettings> { duplicatedCustomTabSetting };
                    SelectedCustomTabSetting = duplicatedCustomTabSetting;
                    _tabPrivateChanged = viewModel.IsPrivateTab;
                    MarkAsDirty();
                }
            }
        }

        private bool CanExecuteDuplicateCustomTab()
        {
            return SelectedCustomTabSetting != null;
        }

        /// <summary>
        /// Asks for confirmation, with the plural message when more than one tab is selected, then
        /// handles each selected tab by whether it is still in the master list.
        /// </summary>
        private void DeleteCustomTab()
        {
            string promptText = Resources.ProjectsView_ManageTabs_DeleteTab_Confirmation_Message;
            if (SelectedCustomTabsSettings.Count > 1)
            {
                promptText = Resources.ProjectsView_ManageTabs_DeleteTabs_Confirmation_Message;
            }
            var dialogResult = Soap.MessageDialogs.MessageDialog.ShowYesNoDialog(
                promptText,
                MessageDialogStyle.Question);
            if (!dialogResult)
                return;

            // The getter returns a fresh list, so removing tabs from the collections inside this
            // loop does not change what is being enumerated.
            foreach (var tab in SelectedCustomTabsSettings)
            {
                var selectedTab = MasterProjectCustomTabFilters?.FirstOrDefault(x => string.Equals(x.CustomTabGuid, tab.CustomTabGuid));
                if (selectedTab != null)
                {
                    // A prebuilt tab that is not yet prebuild-removed is flagged IsRemoved and
                    // queued as an update, not a delete, before it leaves the views.
                    if (selectedTab.IsPrebuild && !selectedTab.IsPrebuildRemoved)
                    {
                        // Soft remove of a prebuilt tab
                        selectedTab.IsRemoved = true;
                        UpdateTabSettings.Add(selectedTab);
                        DeleteCustomTabSetting(selectedTab);
                        continue;
                    }

                    // Update the collections
                    selectedTab.IsDeleted = true;
                    DeleteTabSettings.Add(selectedTab);
                    if (UpdateTabSettings.Any(x => string.Equals(x.CustomTabGuid, tab.CustomTabGuid)))
                    {
                        UpdateTabSettings.Remove(tab);
                    }
                    if (NewCustomTabSettings.Any(x => string.Equals(x.CustomTabGuid, tab.CustomTabGuid)))
                    {
                        NewCustomTabSettings.Remove(tab);
                    }
                    if (DuplicateTabSettings.Any(x => string.Equals(x.CustomTabGuid, tab.CustomTabGuid)))
                    {
                        DuplicateTabSettings.Remove(tab);
                    }
                    if (selectedTab != null)
                    {
                        DeleteCustomTabSetting(selectedTab);
                    }
                }
                else
                {
                    // A tab missing from the master list leaves the views only if it was queued as
                    // an update or a duplicate.
                    var isTabUpdated = UpdateTabSettings.Any(x => string.Equals(x.CustomTabGuid, tab.CustomTabGuid));
                    if (isTabUpdated)
                        UpdateTabSettings.Remove(tab);

                    var isTabDuplicated = DuplicateTabSettings.Any(x => string.Equals(x.CustomTabGuid, tab.CustomTabGuid));
                    if (isTabDuplicated)
                        DuplicateTabSettings.Remove(tab);

                    if (isTabUpdated || isTabDuplicated)
                        DeleteCustomTabSetting(tab);
                }
            }

            // Deleting may have unchecked the last tab's only companions, so the last-tab rule
            // runs again.
            if (!string.IsNullOrWhiteSpace(lastCustomTabGuid))
            {
                EnsureLastTabActive();
            }

            ClearSelection();
            MarkAsDirty();
        }

        /// <summary>
        /// Despite its name, hasAllOtherTabsChecked is true when at least one checked tab lies
        /// outside the selection, so a delete can never remove every checked tab. The user must
        /// also be a company admin or the creator of every selected tab, and no default tab may be
        /// selected.
        /// </summary>
        private bool CanExecuteDeleteCustomTab()
        {
            bool hasAllOtherTabsChecked = MasterProjectCustomTabFilters.Any(x => x.IsChecked && !SelectedCustomTabsSettings.Contains(x));
            return IsCustomTabSettingSelected && !IsDefaultTabSelected && (IsCompanyAdmin || SelectedCustomTabsSettings.All(x => string.Equals(x.CreatedBy?.ToLowerInvariant(), CustomTabSettingAdapter.UserName?.ToLowerInvariant()))) && hasAllOtherTabsChecked;
        }

        /// <summary>
        /// The checked and unchecked lists must be captured before Save, because callers read them
        /// after the window closes.
        /// </summary>
        private void Ok()
        {
            // View
            CheckedCustomTabSettings = CustomTabsSettingsCollection.Where(x => x.IsChecked).ToList();
            // An unchecked tab counts only if it is not deleted and its GUID is in ActiveTabsGuid;
            // a null ActiveTabsGuid yields an empty list.
            UncheckedCustomTabSettings = CustomTabsSettingsCollection?.Where(x => !x.IsChecked && !x.IsDeleted && ActiveTabsGuid?.Contains(x.CustomTabGuid) == true)?.ToList();
            Save();
            ConfirmDialog();
            AssociatedSoapWindow.CloseWindow();
        }

        /// <summary>
        /// Enabled only when at least one tab is checked and the cloned workspace has been marked
        /// dirty.
        /// </summary>
        private bool CanExecuteOk()
        {
            var hasChanges = CustomTabsSettingsCollection?.Any(x => x.IsChecked) == true && ClonedWorkspaceInfo?.IsModelDirty == true;
            return hasChanges;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The collection view is created once, with the search filter and an ascending sort on
        /// OrderNumber. Its body runs synchronously, and the await of a completed task only
        /// satisfies the async signature.
        /// </summary>
        public async Task LoadDataAsync()
        {
            if (CustomTabSettingsCollectionView == null)
            {
                CustomTabSettingsCollectionView = CollectionViewSource.GetDefaultView(CustomTabsSettingsCollection);
                CustomTabSettingsCollectionView.Filter = FilterCustomTabSettings;
                CustomTabSettingsCollectionView.SortDescriptions.Add(new SortDescription(nameof(CustomTabSettings.OrderNumber), ListSortDirection.Ascending));
            }

            CustomTabsSettingsCollection.Clear();
            // Loaded tabs are appended to the master list, which is not cleared here.
            CloneCustomTabs = GetValidCustomTabSettings();
            if (CloneCustomTabs?.Any() == true)
                MasterProjectCustomTabFilters.AddRange(CloneCustomTabs);
            if (MasterProjectCustomTabFilters.Any())
            {
                // Order numbers are assigned before the tabs enter the bound collection, so the
                // view sorts them by those numbers.
                LoadLocalTabProfiles();

                foreach (var customTab in CloneCustomTabs)
                {
                    CustomTabsSettingsCollection.Add(customTab);
                }

                if (!string.IsNullOrWhiteSpace(lastCustomTabGuid))
                {
                    EnsureLastTabActive();
                }
            }
            await Task.CompletedTask;
        }

        /// <summary>
        /// Returns the result of Clone for each checked tab; before Ok has run, the list is the
        /// empty one made by Initialize.
        /// </summary>
        public List<CustomTabSettings> GetCheckedClonedCustomTabSettings()
        {
            return CheckedCustomTabSettings.Select(x => x.Clone()).ToList();
        }

        /// <summary>
        /// Returns the live queue, not a copy.
        /// </summary>
        public List<CustomTabSettings> GetUpdatedCustomTabSettings()
        {
            return UpdateTabSettings;
        }

        public List<CustomTabSettings> GetActiveUncheckedCustomTabs()
        {
            return UncheckedCustomTabSettings;
        }

        /// <summary>
        /// Only entries flagged IsDeleted are returned; prebuilt tabs that were soft-removed sit in
        /// the update queue instead.
        /// </summary>
        public List<CustomTabSettings> GetDeletedCustomTabSettings()
        {
            return DeleteTabSettings.Where(x => x.IsDeleted).ToList();
        }

        /// <summary>
        /// Re-sorts the master list by OrderNumber, with null numbers first under LINQ's default
        /// ordering, and flags a reorder; it assigns no numbers itself.
        /// </summary>
        public void UpdateOrderNumbersInMasterList()
        {
            MasterProjectCustomTabFilters = MasterProjectCustomTabFilters.OrderBy(x => x.OrderNumber)?.ToList();
            MarkAsDirty();
            IsReordered = true;
        }

        /// <summary>
        /// Replaces the update, duplicate and delete queues with empty lists but leaves
        /// NewCustomTabSettings as it is.
        /// </summary>
        public void Reset()
        {
            if (UpdateTabSettings.Any())
            {
                UpdateTabSettings = new List<CustomTabSettings>();
            }
            if (DuplicateTabSettings.Any())
            {
                DuplicateTabSettings = new List<CustomTabSettings>();
            }
            if (DeleteTabSettings.Any())
            {
                DeleteTabSettings = new List<CustomTabSettings>();
            }
            ClearSelection();
        }

        /// <summary>
        /// Gives each list a starting empty instance; the null checks mean a second call keeps the
        /// existing lists.
        /// </summary>
        private void Initialize()
        {
            if (CheckedCustomTabSettings == null)
            {
                CheckedCustomTabSettings = new List<CustomTabSettings>();
            }
            if (UncheckedCustomTabSettings == null)
            {
                UncheckedCustomTabSettings = new List<CustomTabSettings>();
            }
            if (MasterProjectCustomTabFilters == null)
            {
                MasterProjectCustomTabFilters = new List<CustomTabSettings>();
            }
            if (NewCustomTabSettings == null)
            {
                NewCustomTabSettings = new List<CustomTabSettings>();
            }
            if (UpdateTabSettings == null)
            {
                UpdateTabSettings = new List<CustomTabSettings>();
            }
            if (DuplicateTabSettings == null)
            {
                DuplicateTabSettings = new List<CustomTabSettings>();
            }
            if (DeleteTabSettings == null)
            {
                DeleteTabSettings = new List<CustomTabSettings>();
            }
        }

        /// <summary>
        /// Each master tab takes TabOrder from the local profile with the same GUID. Tabs with no
        /// profile are numbered upward from the current maximum: with matched orders 1, 2 and 5 and
        /// two unmatched tabs, those get 5 and 6. An empty or null profile collection changes
        /// nothing.
        /// </summary>
        private void LoadLocalTabProfiles()
        {
            var tabProfiles = CustomTabSettingAdapter.GetAllCustomTabsCollection();
            if (tabProfiles != null && tabProfiles.Any())
            {
                if (MasterProjectCustomTabFilters?.Any() == true)
                {
                    var customTabsWithNoOrderNumber = new List<CustomTabSettings>();
                    foreach (var customTabSetting in MasterProjectCustomTabFilters)
                    {
                        var tabProfile = tabProfiles.FirstOrDefault(x => x.TabGuid == customTabSetting.CustomTabGuid);
                        if (tabProfile != null)
                        {
                            customTabSetting.OrderNumber = tabProfile?.TabOrder;
                        }
                        else
                        {
                            customTabsWithNoOrderNumber.Add(customTabSetting);
                        }
                    }

                    //Assign high order number to custom tabs with no order number to sort all data properly
                    var highestOrderNumber = MasterProjectCustomTabFilters?.Max(x => x.OrderNumber).GetValueOrDefault() ?? 0;
                    // The counter starts at the maximum itself, not one above it.
                    foreach (var cTab in customTabsWithNoOrderNumber)
                    {
                        cTab.OrderNumber = highestOrderNumber;
                        highestOrderNumber++;
                    }
                }
            }
        }
        /// <summary>
        /// Deduplicates by GUID against the master list, so calling it with a whole queue adds only
        /// the entries not yet shown.
        /// </summary>
        private void AddCustomTabToClonedCollection(List<CustomTabSettings> tabSettings)
        {
            foreach (var tabSetting in tabSettings)
            {
                var customTabToAdd = MasterProjectCustomTabFilters.FirstOrDefault(x => string.Equals(x.CustomTabGuid, tabSetting.CustomTabGuid));
                if (customTabToAdd == null)
                {
                    AddCustomTabSetting(tabSetting);
                }
            }
        }

        /// <summary>
        /// If the last tab is the only checked one, or no tab is checked, it is forced checked and
        /// disabled. Otherwise it is enabled so it can be unchecked. With tabs A (last) and B
        /// checked, unchecking B leaves A checked and disabled.
        /// </summary>
        private void EnsureLastTabActive()
        {
            var lastTab = MasterProjectCustomTabFilters.FirstOrDefault(x => x.CustomTabGuid == lastCustomTabGuid);
            if (lastTab != null)
            {
                var enabledTab = MasterProjectCustomTabFilters.Count(x => x.CustomTabGuid != lastCustomTabGuid && x.IsChecked) > 0;
                lastTab.IsEnabled = enabledTab;
                if (!enabledTab)
                    lastTab.IsChecked = true;
            }
        }
        /// <summary>
        /// Adds the tab to the master list and bound collection by reference, and to the cloned
        /// workspace settings only if no entry there shares its GUID.
        /// </summary>
        private void AddCustomTabSetting(CustomTabSettings tabToAdd)
        {
            MasterProjectCustomTabFilters.Add(tabToAdd);
            CustomTabsSettingsCollection.Add(tabToAdd);
            var customTab = ClonedWorkspaceInfo?.WorkspaceSettings?.CustomTabsSettings?.FirstOrDefault(x => x.CustomTabGuid == tabToAdd.CustomTabGuid);
            if (customTab == null)
                ClonedWorkspaceInfo?.WorkspaceSettings?.CustomTabsSettings?.Add(tabToAdd);

            SelectedCustomTabsSettings.Add(tabToAdd);
        }
        /// <summary>
        /// Removes the tab from the master list and bound collection by reference, and from the
        /// cloned workspace settings by GUID.
        /// </summary>
        private void DeleteCustomTabSetting(CustomTabSettings tabToDelete)
        {
            MasterProjectCustomTabFilters.Remove(tabToDelete);
            CustomTabsSettingsCollection.Remove(tabToDelete);
            var customTabToRemove = ClonedWorkspaceInfo?.WorkspaceSettings?.CustomTabsSettings?.FirstOrDefault(x => x.CustomTabGuid == tabToDelete.CustomTabGuid);
            if (customTabToRemove != null)
                ClonedWorkspaceInfo?.WorkspaceSettings?.CustomTabsSettings?.Remove(customTabToRemove);
        }

        /// <summary>
        /// The adapter calls are blocked on synchronously. The order is updates, then new and
        /// duplicated tabs, then deletes, and names returned for updates and new tabs are copied
        /// back before the cache is written.
        /// </summary>
        private void Save()
        {
            var tabSettings = new List<CustomTabSettings>();
            if (NewCustomTabSettings.Any() || UpdateTabSettings.Any() || DuplicateTabSettings.Any() || DeleteTabSettings.Any())
            {
                if (UpdateTabSettings.Any())
                {
                    tabSettings = CustomTabSettingAdapter.UpdateCustomTabSettingAsync(WorkspaceGuid, UpdateTabSettings, _tabRenamed, _tabPrivateChanged).GetAwaiter().GetResult().ToList();
                    UpdateName(tabSettings, UpdateTabSettings);
                }

                // Union drops entries that compare equal under the type's equality, so a tab in
                // both queues is sent only once.
                var newTabs = DuplicateTabSettings.Union(NewCustomTabSettings).ToList();
                if (newTabs.Any())
                {
                    tabSettings = CustomTabSettingAdapter.NewCustomTabsSettingsAsync(WorkspaceGuid, newTabs, _tabPrivateChanged).ConfigureAwait(false).GetAwaiter().GetResult();
                    UpdateName(tabSettings);
                }

                if (DeleteTabSettings.Any())
                {
                    Action_DeleteTabSetting();
                }
            }

            // The per-tab dirty flags are cleared, then the master list is written to both the
            // cloned cache data and the local tab collection, whether or not anything was queued.
            MasterProjectCustomTabFilters.ForEach(x => x.MarkAsDirty(false));
            CustomTabSettingAdapter.UpdateAllCustomTabSettingInBasicCacheData(ClonedLocalBasicCache, MasterProjectCustomTabFilters);
            CustomTabSettingAdapter.SaveAllCustomTabsCollection(MasterProjectCustomTabFilters);

            if (_tabRenamed)
                _tabRenamed = false;
            if (_tabPrivateChanged)
                _tabPrivateChanged = false;
        }

        /// <summary>
        /// A returned name replaces the master entry's name only when the GUIDs match and the names
        /// differ ignoring case. For example, a local "plans" against a returned "Plans" is left
        /// alone, while "Plans (1)" replaces it. A matching queued entry is renamed the same way.
        /// </summary>
        private void UpdateName(List<CustomTabSettings> customTabsFromApi, List<CustomTabSettings> dirtyCustomTabFromLocal = null)
        {
            //Update the name from the newly created or updated tab names
            if (customTabsFromApi != null && customTabsFromApi.Any())
            {
                foreach (CustomTabSettings customTabFromApi in customTabsFromApi)
                {
                    var updatedName = customTabFromApi.Name;
                    var CustomTabToUpdateInMaster = MasterProjectCustomTabFilters.FirstOrDefault(x => string.Equals(x.CustomTabGuid, customTabFromApi.CustomTabGuid) && !string.Equals(x.Name.ToLower(), updatedName.ToLower()));
                    if (CustomTabToUpdateInMaster != null)
                    {
                        CustomTabToUpdateInMaster.Name = updatedName;

                        if (dirtyCustomTabFromLocal != null)
                        {
                            var dirtyCustomTab = dirtyCustomTabFromLocal.FirstOrDefault(x => string.Equals(x.CustomTabGuid, customTabFromApi.CustomTabGuid) && !string.Equals(x.Name.ToLower(), updatedName.ToLower()));
                            if (dirtyCustomTab != null)
                            {
                                dirtyCustomTab.Name = updatedName;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sends the GUIDs of every queued delete in a single call.
        /// </summary>
        private void Action_DeleteTabSetting()
        {
            var tabSettingToDeleteGuid = DeleteTabSettings.Select(x => x.CustomTabGuid).ToList();
            MelreNixAppHelper.Instance.DeleteCustomTabSettingsAsync(WorkspaceGuid, tabSettingToDeleteGuid).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// The flag can only be raised: once IsModelDirty is true, no call changes it, and passing
        /// false to a clean workspace leaves it false.
        /// </summary>
        public void MarkAsDirty(bool markIsDirty = true)
        {
            if (ClonedWorkspaceInfo != null && !ClonedWorkspaceInfo.IsModelDirty)
            {
                ClonedWorkspaceInfo.IsModelDirty = markIsDirty;
            }
        }

        /// <summary>
        /// Clears the bound list in place rather than replacing it through the setter.
        /// </summary>
        private void ClearSelection()
        {
            if (SelectedTabsSettings != null && SelectedTabsSettings.Count > 0)
                SelectedTabsSettings.Clear();
        }
        /// <summary>
        /// Scrolling happens only when the associated window is a CustomTabSettingManagerView whose
        /// list box is loaded, and it is queued at Loaded priority rather than run at once.
        /// </summary>
        private void ScrollIntoView(CustomTabSettings customTabSettings)
        {
            var window = AssociatedWindow as CustomTabSettingManagerView;
            if (window is not null && window.manageFilterListBox != null && window.manageFilterListBox.IsLoaded)
            {
                window.manageFilterListBox.Dispatcher.BeginInvoke(new Action(() => window.manageFilterListBox.ScrollIntoView(customTabSettings)),
                                                                  System.Windows.Threading.DispatcherPriority.Loaded);
                return;
            }
        }
        private BasicCacheData ClonedLocalBasicCache { get; }
        private string WorkspaceGuid => ClonedWorkspaceInfo?.WorkspaceGuid;

        private WorkspaceInfo ClonedWorkspaceInfo => ClonedLocalBasicCache?.PrimaryWorkspace;
        private WorkspaceSettings ClonedWorksapceSetting => ClonedWorkspaceInfo?.WorkspaceSettings;

        private List<CustomTabSettings> CloneCustomTabs { get => _cloneCustomTabs; set { if (Equals(_cloneCustomTabs, value)) return; _cloneCustomTabs = value; RefreshProperty(nameof(CloneCustomTabs)); } }

        /// <summary>
        /// Starts from the cloned workspace's tabs minus prebuild-removed ones, then drops private
        /// tabs for which MyCustomTab is false. The list is new, but the tab objects are shared
        /// with the workspace settings, so the IsEnabled changes below affect those objects too.
        /// Every remaining tab is enabled except the last tab, which starts disabled.
        /// </summary>
        private List<CustomTabSettings> GetValidCustomTabSettings()
        {
            var cloneCustomTabsSettings = ClonedWorksapceSetting?.CustomTabsSettings?.Where(x => !x.IsPrebuildRemoved).ToList();
            var privateTabNotForMe = cloneCustomTabsSettings?.Where(x => x.IsPrivateTab)?.ToList();
            if (privateTabNotForMe != null && privateTabNotForMe.Any())
            {
                foreach (var customTab in privateTabNotForMe)
                {
                    if (!customTab.MyCustomTab())
                    {
                        cloneCustomTabsSettings.Remove(customTab);
                    }
                }
            }

            if (cloneCustomTabsSettings != null && cloneCustomTabsSettings.Any())
            {
                cloneCustomTabsSettings.ForEach(c => c.IsEnabled = true);

                var lastEnabledTab = cloneCustomTabsSettings.FirstOrDefault(x => x.CustomTabGuid == lastCustomTabGuid);
                if (lastEnabledTab != null)
                    lastEnabledTab.IsEnabled = false;
            }

            return cloneCustomTabsSettings;
        }

        /// <summary>
        /// Objects that are not CustomTabSettings always pass; tabs pass when the search is blank
        /// or their name contains the text ignoring case, as tested by
        /// StringUtils.StringContainsIgnoreCase.
        /// </summary>
        private bool FilterCustomTabSettings(object obj)
        {
            bool filter = true;

            if (obj is CustomTabSettings customTabSetting)
            {
                // Search text
                if (!string.IsNullOrWhiteSpace(SearchText) && !StringUtils.StringContainsIgnoreCase(customTabSetting.Name, SearchText))
                    filter = false;
            }

            return filter;
        }

        /// <summary>
        /// Only changes to SelectedCustomTabSetting switch the duplicate tooltip between the select
        /// prompt and the duplicate message.
        /// </summary>
        private void CustomTabSettingManagerViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SelectedCustomTabSetting))
            {
                if (SelectedCustomTabSetting == null)
                {
                    DuplicateToolTip = Resources.ManageTabs_Select_A_Tab_To_Duplicate;
                }
                else
                {
                    DuplicateToolTip = Resources.ManageTabs_Duplicate_Selected_Tab;
                }
            }
        }
        /// <summary>
        /// Removes the PropertyChanged handler added in the constructor after the base cleanup
        /// runs.
        /// </summary>
        protected override void DisposeManaged()
        {
            base.DisposeManaged();

            PropertyChanged -= CustomTabSettingManagerViewModel_PropertyChanged;
        }
        #endregion
    }
}
