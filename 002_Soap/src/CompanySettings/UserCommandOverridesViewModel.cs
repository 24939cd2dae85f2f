/*
 * Backs a page that lists per-user command overrides, where each row pairs a user name with a
 * command purpose code, a snooze preference and a user-can-edit flag. Rows load page by page
 * through an AsyncDataProvider whose fetch callback blocks on MelreNixAppHelper. Each arriving
 * page is merged into MasterUserSettingList, skipping user/purpose-code pairs it already holds,
 * and is then narrowed by SearchText into the UserCommandOverrides_Filtered collection the view
 * shows. Changing a project filter or the search text rebuilds the master list and the provider,
 * so loading restarts from the first page. Adding, editing and removing rows change the local rows
 * first, then send the affected overrides grouped per user as UserSettings through
 * AddUpdateOrRemoveUserSnoozeSettingInfoAsync, waiting synchronously for the call to finish.
 */
#region References

#region .Net

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

#endregion


#region SOAP

using Soap.CustomControls;
using Soap.Models;
using Soap.MVVM;
using Soap.Mapping;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.Utils;

using Autodesk.Revit.DB;

using Application = Autodesk.Revit.ApplicationServices.Application;
#endregion

#endregion

namespace Soap.CompanySettings
{
   public class UserCommandOverridesViewModel : ViewModelBase
   {
        /// <summary>
        /// Set by CancelPreviousRequest and consumed by the next page fetch, which cancels the
        /// previous fetch's token and clears the flag.
        /// </summary>
        private bool cancelPreviousRequest;
        /// <summary>
        /// Replaced with a new source on every page fetch and only the latest one is kept, so only
        /// the most recent request can be cancelled.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Read from the document cookie in the constructor; it becomes OpenProjectGuid whenever
        /// the open-project filter is switched on.
        /// </summary>
        string currentProjectGuid = string.Empty;

        /// <summary>
        /// These three values are handed to AsyncDataProviderOptions in ResetAsyncDataProviders;
        /// the skip count and page size of each fetch come back from the provider into
        /// GetPagedData_userSettings.
        /// </summary>
        const int FIRST_PAGE_SIZE = 40;
        const int PAGE_SIZE = 20;
        const int FETCH_THRESHOLD = 5;
        /// <summary>
        /// Dispatcher of the thread that built the view model, handed to every new
        /// AsyncDataProvider.
        /// </summary>
        private Dispatcher UIDispatcher;

        #region Data Members

        internal Application application;
        
        internal Document document;

        private List<UserSettings> _userCommadOverridesSettingsList;

        private IList _selectedUserCommandOverrides;

        private UserCmdOverrideInfo _currentUserCmdOverrideInfoItemBeingEdited;

        private string _sortColumn;

        private bool? _isAscending;

        private bool _showUsersOfOpenProject;

        private bool _showUsersOfAllMyProjects;

        private string _openProjectGuid;

        Dictionary<int, string> _userSnoozePreferenceList;

        /// <summary>
        /// Every row fetched since the last reset, plus rows added locally; ResetAsyncDataProviders
        /// swaps in a new empty list and gives that same instance to the new provider.
        /// </summary>
        private List<UserCmdOverrideInfo> _masterUserSettingList = new List<UserCmdOverrideInfo>();

        /// <summary>
        /// The rows the view shows, i.e. MasterUserSettingList narrowed by SearchText;
        /// ReFilterLocally updates it in place rather than replacing it.
        /// </summary>
        private ObservableCollection<UserCmdOverrideInfo> _userCommandOverrides_Filtered = new ObservableCollection<UserCmdOverrideInfo>();

        private AsyncDataProvider<UserCmdOverrideInfo> _asyncDataProvider_userSettings;
        
        #endregion


        #region Constructors

        /// <summary>
        /// Order matters here. currentProjectGuid must be read before the admin branch copies it
        /// into OpenProjectGuid, and the filters must be set before ResetAsyncDataProviders so the
        /// first fetch already uses them. The last call starts fetching the master command list and
        /// returns without waiting, so AddUserOverride later finds that task running or done.
        /// </summary>
        public UserCommandOverridesViewModel(Application application, Document document)
        {
            this.application = application;

            this.document = document;
           
            UIDispatcher = Dispatcher.FromThread(Thread.CurrentThread);

            // Remove is enabled only while at least one row is selected; a null selection counts
            // as none.
            RemoveUserOverrideCommand = new ActionRelayCommand(RemoveUserOverrides, () => SelectedUserCommandOverrides?.Count > 0);
            ShowUsersOfOpenProjectFilterCommand = new ActionRelayCommand(ShowUsersOfOpenProjectFilter);
            ShowUsersOfAllMyProjectsFilterCommand = new ActionRelayCommand(ShowUsersOfAllMyProjectsFilter);
            AddUserOverrideCommand = new ActionRelayCommand(AddUserOverride);

            currentProjectGuid = MappingHelper.GetSoapDocumentCookie(document);
            
            PopulateUserSnoozePreferenceList();

            // Project admins start with the open-project filter on, which also shows it as a
            // removable chip.
            if (IsProjectAdmin)
            {
                OpenProjectGuid = currentProjectGuid;
                ShowUsersOfOpenProject = true;
                PopulateFilters();
            }

            ResetAsyncDataProviders();
            GetMasterPostableCommandListSync(false);
        }
        #endregion

        #region View Properties
        public ActionRelayCommand RemoveUserOverrideCommand { get; }
        public ActionRelayCommand ShowUsersOfOpenProjectFilterCommand { get; }
        public ActionRelayCommand ShowUsersOfAllMyProjectsFilterCommand { get; }
        public ActionRelayCommand AddUserOverrideCommand { get; }
		
        public List<UserSettings> UserCommadOverridesSettingsList
        {
            get { return _userCommadOverridesSettingsList; }
            set
            {
                if (Equals(_userCommadOverridesSettingsList, value)) return;
                _userCommadOverridesSettingsList = value;
                OnPropertyChanged(nameof(UserCommadOverridesSettingsList));
            }
        }

        /// <summary>
        /// Also raises a change for SelectedUserCommandOverrideList, because that list is computed
        /// from this one on every read.
        /// </summary>
        public IList SelectedUserCommandOverrides
        {
            get { return _selectedUserCommandOverrides; }
            set
            {
                if (Equals(_selectedUserCommandOverrides, value)) return;
                _selectedUserCommandOverrides = value;
                OnPropertyChanged(nameof(SelectedUserCommandOverrideList));
                OnPropertyChanged(nameof(SelectedUserCommandOverrides));
            }
        }
       
        /// <summary>
        /// Read from the license info on each access; the constructor checks it once to pick the
        /// initial filter.
        /// </summary>
        public bool IsProjectAdmin => Revit.Applications.SoapApplication.LicenseInfo.IsProjectAdminLogged;
        
        /// <summary>
        /// Builds a new list on each read by casting every selected object, so an entry that is not
        /// a UserCmdOverrideInfo becomes null. Each caller gets a snapshot that later selection
        /// changes do not alter.
        /// </summary>
        public List<UserCmdOverrideInfo> SelectedUserCommandOverrideList
        {
            get
            {
                var selectedUserCmdOverrideInfoList = new List<UserCmdOverrideInfo>();

                if (SelectedUserCommandOverrides?.Count > 0)
                {
                    foreach (var item in SelectedUserCommandOverrides)
                    {
                        selectedUserCmdOverrideInfoList.Add(item as UserCmdOverrideInfo);
                    }
                }

                return selectedUserCmdOverrideInfoList;
            }

        }

        public UserCmdOverrideInfo CurrentUserCmdOverrideInfoItemBeingEdited
        {
            get { return _currentUserCmdOverrideInfoItemBeingEdited; }
            set
            {
                if (Equals(_currentUserCmdOverrideInfoItemBeingEdited, value)) return;
                _currentUserCmdOverrideInfoItemBeingEdited = value;
                OnPropertyChanged(nameof(CurrentUserCmdOverrideInfoItemBeingEdited));
            }
        }
        
        public string SortColumn
        {
            get { return _sortColumn; }
            set
            {
                if (string.Equals(_sortColumn, value)) return;
                _sortColumn = value;
                OnPropertyChanged(nameof(SortColumn));
            }
        }

        public bool? IsAscending
        {
            get { return _isAscending; }
            set
            {
                if (Nullable.Equals(_isAscending, value)) return;
                _isAscending = value;
                OnPropertyChanged(nameof(IsAscending));
            }
        }

        /// <summary>
        /// Kept mutually exclusive with ShowUsersOfAllMyProjects by the two filter toggle methods,
        /// not by this setter.
        /// </summary>
        public bool ShowUsersOfOpenProject
        {
            get { return _showUsersOfOpenProject; }
            set
            {
                if (_showUsersOfOpenProject == value) return;
                _showUsersOfOpenProject = value;
                OnPropertyChanged(nameof(ShowUsersOfOpenProject));
                RefreshProperty(nameof(ShowUsersOfOpenProject));
            }
        }

        /// <summary>
        /// Only the toggle methods switch the other project filter off; this setter alone does not.
        /// </summary>
        public bool ShowUsersOfAllMyProjects
        {
            get { return _showUsersOfAllMyProjects; }
            set
            {
                if (_showUsersOfAllMyProjects == value) return;
                _showUsersOfAllMyProjects = value;
                OnPropertyChanged(nameof(ShowUsersOfAllMyProjects));
                RefreshProperty(nameof(ShowUsersOfAllMyProjects));
            }
        }

        public string OpenProjectGuid
        {
            get { return _openProjectGuid; }
            set
            {
                if (string.Equals(_openProjectGuid, value)) return;
                _openProjectGuid = value;
                OnPropertyChanged(nameof(OpenProjectGuid));
            }
        }

        public Dictionary<int, string> UserSnoozePreferenceList
        {
            get { return _userSnoozePreferenceList; }
            set
            {
                if (Equals(_userSnoozePreferenceList, value)) return;
                _userSnoozePreferenceList = value;
                OnPropertyChanged(nameof(UserSnoozePreferenceList));
            }
        }

        public List<UserCmdOverrideInfo> MasterUserSettingList
        {
            get { return _masterUserSettingList; }
            set
            {
                if (Equals(_masterUserSettingList, value)) return;
                _masterUserSettingList = value;
                OnPropertyChanged(nameof(MasterUserSettingList));
            }
        }

        public ObservableCollection<UserCmdOverrideInfo> UserCommandOverrides_Filtered
        {
            get { return _userCommandOverrides_Filtered; }
            set
            {
                if (Equals(_userCommandOverrides_Filtered, value)) return;
                _userCommandOverrides_Filtered = value;
                OnPropertyChanged(nameof(UserCommandOverrides_Filtered));
            }
        }

        public AsyncDataProvider<UserCmdOverrideInfo> AsyncDataProvider_userSettings
        {
            get { return _asyncDataProvider_userSettings; }
            set
            {
                if (Equals(_asyncDataProvider_userSettings, value)) return;
                _asyncDataProvider_userSettings = value;
                OnPropertyChanged(nameof(AsyncDataProvider_userSettings));
            }
        }

        private List<TaggbleItem> _activeFilterInfoList;
        public List<TaggbleItem> ActiveFilterInfoList
        {
            get { return _activeFilterInfoList; }
            set
            {
                if (Equals(_activeFilterInfoList, value)) return;
                _activeFilterInfoList = value;
                OnPropertyChanged(nameof(ActiveFilterInfoList));
                RefreshProperty(nameof(ActiveFilterInfoList));
            }
        }

        public string _searchText;
        /// <summary>
        /// Each change rebuilds the filter chips and restarts loading from the first page with a
        /// new empty master list. The text is therefore sent with the server query as well as used
        /// by the local filter.
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                if (string.Equals(_searchText, value)) return;
                _searchText = value;
                OnPropertyChanged(nameof(SearchText));
                PopulateFilters();
                ResetAsyncDataProviders();
            }
        }

        private bool _isUserSettingsBeingLoaded;
        public bool IsUserSettingsBeingLoaded
        {
            get { return _isUserSettingsBeingLoaded; }
            set
            {
                if (_isUserSettingsBeingLoaded == value) return;
                _isUserSettingsBeingLoaded = value;
                OnPropertyChanged(nameof(IsUserSettingsBeingLoaded));
                RefreshProperty(nameof(IsUserSettingsBeingLoaded));
            }
        }
        
        private List<string> _existingUsernames;
        public List<string> ExistingUsernames
        {
            get => _existingUsernames;
            set
            {
                if (Equals(_existingUsernames, value)) return;
                _existingUsernames = value;
                OnPropertyChanged(nameof(ExistingUsernames));
            }
        }
        
        /// <summary>
        /// Loads the company user names on first use, blocking the calling thread; later calls
        /// reuse the list, which AddUserOverride extends with newly chosen names.
        /// </summary>
        private void EnsureExistingUsernameList()
        {
            if (ExistingUsernames == null)
            {
                populateUsernameList().ConfigureAwait(false).GetAwaiter().GetResult();
            }
        }
        
        /// <summary>
        /// A null result from the helper yields an empty list, so ExistingUsernames is never null
        /// after this runs and the load is not repeated. The await uses ConfigureAwait(false), so
        /// its continuation does not need the thread that is blocked in EnsureExistingUsernameList.
        /// The returned 1 is a constant and carries no data.
        /// </summary>
        private async Task<int> populateUsernameList()
        {
            this.ExistingUsernames = (await MelreNixAppHelper.Instance.GetAllCompanyUsersAsync().ConfigureAwait(false))?.Distinct()?.ToList() ?? new List<string>();
            
            return 1;
        }

        #endregion Methods
        
        private List<MasterPostableCommandInfo> masterPostableCommandList;
        private Task<IList<MasterPostableCommandInfo>> masterPostableCommandTask;

        /// <summary>
        /// Caches the filtered command list on the first call, which blocks until the fetch started
        /// in the constructor completes. A null result is not cached, so the next call filters the
        /// finished task's result again.
        /// </summary>
        private List<MasterPostableCommandInfo> GetMasterPostableCommandList()
        {
            if (this.masterPostableCommandList == null)
            {
                this.masterPostableCommandList = this.GetMasterPostableCommandListSync(true);
            }
            
            return this.masterPostableCommandList;
        }
        
        public List<MasterPostableCommandInfo> GetMasterPostableCommandListSync(bool @await)
        {
            if (this.masterPostableCommandTask == null)
            {
                this.masterPostableCommandTask = this.perform_GetMasterPostableCommands();
            }
            
            if (this.masterPostableCommandTask != null && @await)
            {
                var masterPostableCommands = this.masterPostableCommandTask.GetAwaiter().GetResult();
                return masterPostableCommands?.Where(x => x.DontShowAfter == null || string.Equals(x.DontShowAfter, SoapApplication.LicenseInfo?.AppVersion)).ToList();
            }
            
            return null;
        }

        private async Task<IList<MasterPostableCommandInfo>> perform_GetMasterPostableCommands()
        {
            return await MelreNixAppHelper.Instance.GetAndCacheMasterPostableCommands().ConfigureAwait(false);
        }
        
        /// <summary>
        /// Acts only when the dialog returns true and at least one user was chosen. One row is
        /// built per chosen user, all sharing the command, snooze value, edit flag and current
        /// time. A user who already has a master row with that purpose code gets that row updated
        /// in place; otherwise the new row is appended. The view is re-filtered before the blocking
        /// save, so it updates first.
        /// </summary>
        private void AddUserOverride()
        {
            this.EnsureExistingUsernameList();
            
            var view = new AddUserCommandOverrideView(null);
            var viewModel = new AddUserCommandOverrideViewModel(this.ExistingUsernames, this.GetMasterPostableCommandList(), UserSnoozePreferenceList);
            view.DataContext = viewModel;
            viewModel.AssociatedWindow = view;
            var res = view.ShowDialog();
            if (true == res)
            {
                var selectedUsernames = viewModel.SelectedUsernames;
                if (selectedUsernames != null && selectedUsernames.Any())
                {
                    // Adds names not yet known, so the next dialog offers them too.
                    selectedUsernames.Where(x => !this.ExistingUsernames.Contains(x)).ToList().ForEach(x =>
                    {
                        this.ExistingUsernames.Add(x);
                    });

                    // Rows are matched on the purpose code derived from the chosen command code,
                    // not on the command code itself.
                    var masterPostableCommand = viewModel.CommandList.FirstOrDefault(x => string.Equals(x.CommandCode, viewModel.SelectedCommandCode));
                    var purposeCode         = CommandUtils.GetGuardianCommandPurposeCode(viewModel.SelectedCommandCode);
                    var name                = masterPostableCommand.Name;
                    var userCmdOverrideInfo = new List<UserCmdOverrideInfo>();
                    foreach (var user in viewModel.SelectedUsernames)
                    {
                        var currenUserCmdOverrideInfo = new UserCmdOverrideInfo();
                        currenUserCmdOverrideInfo.UserName              = user;
                        currenUserCmdOverrideInfo.CmdPrpsCode           = purposeCode;
                        currenUserCmdOverrideInfo.CommandName           = name;
                        currenUserCmdOverrideInfo.UserCanEdit           = viewModel.UserCanEdit;
                        currenUserCmdOverrideInfo.OverrideDate          = DateTime.Now;
                        currenUserCmdOverrideInfo.PreferenceValue       = viewModel.SelectedSnoozeValue;

                        userCmdOverrideInfo.Add(currenUserCmdOverrideInfo);

                        if (MasterUserSettingList?.Any(x => x.UserName == user && string.Equals(x.CmdPrpsCode, purposeCode)) == true)
                        {
                            UpdateExistingOverride(purposeCode, user, currenUserCmdOverrideInfo);
                        }
                        else
                        {
                            MasterUserSettingList?.Add(currenUserCmdOverrideInfo);
                        }
                    }

                    if (userCmdOverrideInfo != null && userCmdOverrideInfo.Any())
                    {
                        ReFilterLocally();
                        AddOrUpdateUserSettings(userCmdOverrideInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the edit flag, date and snooze value onto the row already in
        /// MasterUserSettingList, keeping that object. The row already shown in the filtered
        /// collection therefore changes in place instead of being duplicated.
        /// </summary>
        private void UpdateExistingOverride(string purposeCode, string user, UserCmdOverrideInfo userCmdOverrideInfo)
        {
            var existingOverride = MasterUserSettingList?.FirstOrDefault(x => x.UserName == user && string.Equals(x.CmdPrpsCode, purposeCode));

            existingOverride.UserCanEdit        = userCmdOverrideInfo.UserCanEdit;
            existingOverride.OverrideDate       = userCmdOverrideInfo.OverrideDate;
            existingOverride.PreferenceValue    = userCmdOverrideInfo.PreferenceValue;
        }

       
        #region Methods

        /// <summary>
        /// Sends the new or changed rows grouped per user and blocks until the helper call
        /// completes.
        /// </summary>
        private void AddOrUpdateUserSettings(List<UserCmdOverrideInfo> userCmdOverridesToBeAdded)
        {
            var userSettingsList = new List<UserSettings>();

            userSettingsList = CreateUserSettingsOfSelectedUserCmdOverrideInfo(userCmdOverridesToBeAdded, false);


            MelreNixAppHelper.Instance.AddUpdateOrRemoveUserSnoozeSettingInfoAsync(userSettingsList).ConfigureAwait(false).GetAwaiter().GetResult();

        }
      
        /// <summary>
        /// Toggles the all-my-projects filter; switching it on also clears the open-project filter
        /// and its GUID. Either way the chips are rebuilt and loading restarts, because
        /// GetPagedData_userSettings sends the user's email only while this filter is on.
        /// </summary>
        private void ShowUsersOfAllMyProjectsFilter()
        {
            ShowUsersOfAllMyProjects = !ShowUsersOfAllMyProjects;
            if (ShowUsersOfAllMyProjects)
            {
                ShowUsersOfOpenProject = false;
                OpenProjectGuid = string.Empty;
            }

            PopulateFilters();
            ResetAsyncDataProviders();
        }

        /// <summary>
        /// Switching on sets OpenProjectGuid to the current document's project and turns the other
        /// filter off. Switching off clears OpenProjectGuid, so later fetches send an empty project
        /// GUID.
        /// </summary>
        private void ShowUsersOfOpenProjectFilter()
        {
            ShowUsersOfOpenProject = !ShowUsersOfOpenProject;
            if (ShowUsersOfOpenProject)
            {
                OpenProjectGuid = currentProjectGuid;
                ShowUsersOfAllMyProjects = false;
            }
            else
            {
                OpenProjectGuid = string.Empty;
            }

            PopulateFilters();
            ResetAsyncDataProviders();
        }

        /// <summary>
        /// Builds one removable chip per active filter, in this order: open project, all my
        /// projects, search text. A project chip's DeleteAction calls that filter's own toggle,
        /// which turns it off because it is on. The search chip clears SearchText, whose setter
        /// reloads.
        /// </summary>
        public void PopulateFilters()
        {
            var filterList      = new List<TaggbleItem>();
            var isSearchTerm    = !string.IsNullOrEmpty(SearchText);

            if (ShowUsersOfOpenProject)
            {
                filterList.Add(new TaggbleItem() { Caption = Resources.UserCommandOverrideView_Filter_ShowUsersOfOpenProjects, IsDeletable = true, DeleteAction = ShowUsersOfOpenProjectFilter });

            }

            if (ShowUsersOfAllMyProjects)
            {
                filterList.Add(new TaggbleItem() { Caption = Resources.UserCommandOverrideView_Filter_ShowUsersOfAllMyProjects, IsDeletable = true, DeleteAction = ShowUsersOfAllMyProjectsFilter });
            }

            if (isSearchTerm)
            {
                filterList.Add(new TaggbleItem() { Caption = string.Format(Resources.ContentLoader_Filter_SearchTerm, SearchText), IsDeletable = true, DeleteAction = () => { SearchText = string.Empty; } });

            }

            ActiveFilterInfoList = filterList;
        }

        /// <summary>
        /// Only marks the request; the token itself is cancelled at the start of the next page
        /// fetch. Before any fetch there is no token source, so the flag stays false.
        /// </summary>
        internal void CancelPreviousRequest()
        {
            if (cancellationTokenSource != null)
            {
                cancelPreviousRequest = true;
            }
        }
        
        /// <summary>
        /// Marks the running request, creates a fresh empty master list, builds a new provider
        /// around that same list and resets its index to zero. It then re-filters, which empties
        /// the visible collection before new pages arrive.
        /// </summary>
        internal void ResetAsyncDataProviders()
        {
            CancelPreviousRequest();
            
            var asyncDataProviderOptions = new AsyncDataProviderOptions { FirstPageSize = FIRST_PAGE_SIZE, RegularPageSize = PAGE_SIZE, FetchThreashold = FETCH_THRESHOLD, UseSkipTop = true };
            
            MasterUserSettingList = new List<UserCmdOverrideInfo>();
            AsyncDataProvider_userSettings = new AsyncDataProvider<UserCmdOverrideInfo>(MasterUserSettingList, asyncDataProviderOptions, UIDispatcher, NewDataArrived_userSettings, DataFetchingStatusUpdatedDelegate_userSettings, GetPagedData_userSettings);
            AsyncDataProvider_userSettings.LastUsedIndex(0, false);

            ReFilterLocally();

        }
        /// <summary>
        /// The provider calls this for each page. It cancels the prior fetch's token if a reset
        /// asked for it, creates a fresh token, and defaults the sort to Username descending when
        /// none is set. The query sends the project GUID, the user's email only under the
        /// all-my-projects filter, and the search text. A cancelled request returns null instead of
        /// a page.
        /// </summary>
        private IPagedDataResponse<UserCmdOverrideInfo> GetPagedData_userSettings(string continuationToken, string customaPagingContinuationCode, int skipCount, int pageSize)
        {
            if (cancellationTokenSource != null && cancelPreviousRequest)
            {
                cancellationTokenSource.Cancel();
                cancelPreviousRequest = false;
            }

            cancellationTokenSource = new CancellationTokenSource();

            if (SortColumn == null)
                SortColumn = "Username";

            if (!IsAscending.HasValue)
                IsAscending = false;

            try
            {
                return MelreNixAppHelper.Instance.GetUsersCommandOverridesPagedFromSearchIndexAsync(OpenProjectGuid, ShowUsersOfAllMyProjects ? SoapApplication.LicenseInfo.UserEmail : string.Empty , SearchText, SortColumn, IsAscending.GetValueOrDefault(), skipCount, pageSize, cancellationTokenSource.Token).ConfigureAwait(false).GetAwaiter().GetResult();
            }
            catch (OperationCanceledException)
            {
                //do nothing
            }
            return null;
        }
        /// <summary>
        /// Mirrors the provider's fetch state into IsUserSettingsBeingLoaded for the view.
        /// </summary>
        private void DataFetchingStatusUpdatedDelegate_userSettings(bool requestActive)
        {
            IsUserSettingsBeingLoaded = requestActive;
        }
        /// <summary>
        /// Merges the page into the master list and refreshes the view, then checks whether any of
        /// the newly appended rows match SearchText. When none do, for example with an empty page
        /// or a page of rows already held, LastUsedIndex(0, true) is called on the provider.
        /// </summary>
        private void NewDataArrived_userSettings(IEnumerable<UserCmdOverrideInfo> newRecords)
        {
            var filteredList = ReFilterLocallyToDataList(NewProjectInfoDataArrived(MasterUserSettingList, newRecords), SearchText);
            if (filteredList?.Any() != true)
            {
                AsyncDataProvider_userSettings.LastUsedIndex(0, true);
            }
        }
        /// <summary>
        /// The condition holds for any non-null newRecords, empty ones included. A record is
        /// skipped when the master list already has a row with the same UserName and CmdPrpsCode.
        /// Only the appended rows are returned, and the view is re-filtered even when nothing was
        /// added.
        /// </summary>
        private List<UserCmdOverrideInfo> NewProjectInfoDataArrived(List<UserCmdOverrideInfo> masterList, IEnumerable<UserCmdOverrideInfo> newRecords)
        {
            var newList = new List<UserCmdOverrideInfo>();
            if (newRecords?.Any() == true || newRecords?.Count() == 0)
            {
                // we dont want to repeat same
                newList = newRecords.Where(x => !masterList.Any(y => y.UserName == x.UserName && y.CmdPrpsCode == x.CmdPrpsCode)).ToList();
                masterList.AddRange(newList);
            }
            AllUserSettingsListChanged();

            return newList;
        }
        public void AllUserSettingsListChanged()
        {
            ReFilterLocally();
        }
        /// <summary>
        /// Brings UserCommandOverrides_Filtered in line with the filtered master list without
        /// replacing it: rows no longer matching are removed, missing ones added, and existing ones
        /// kept. Each visible row's handler is detached before it is attached, so repeated runs do
        /// not subscribe an already subscribed row twice.
        /// </summary>
        private void ReFilterLocally()
        {
            var filteredList = ReFilterLocally(MasterUserSettingList, false);

            if (UserCommandOverrides_Filtered == null)
            {
                UserCommandOverrides_Filtered = new ObservableCollection<UserCmdOverrideInfo>(filteredList);
            }
            else
            {

                ListUtils.RemoveItems(UserCommandOverrides_Filtered, UserCommandOverrides_Filtered.Except(filteredList).ToList());
                ListUtils.AddRange(UserCommandOverrides_Filtered, filteredList.Where(x => !UserCommandOverrides_Filtered.Contains(x)).ToList());

                // to manage the changed override item correctly
                foreach (var item in UserCommandOverrides_Filtered)
                {
                    item.PropertyChanged -= OverrideItem_PropertyChanged;
                    item.PropertyChanged += OverrideItem_PropertyChanged;
                }
            }

            RefreshProperty(nameof(SelectedUserCommandOverrides));
            RefreshProperty(nameof(MasterUserSettingList));
        }

        /// <summary>
        /// Set while an edit is being copied to the other selected rows and saved, so the property
        /// changes that copying raises do not re-enter OverrideItem_PropertyChanged.
        /// </summary>
        private bool _isUpdationInProgress;
        private bool IsUpdationInProgress
        {
            get { return _isUpdationInProgress; }
            set
            {
                if (_isUpdationInProgress == value) return;
                _isUpdationInProgress = value;
                OnPropertyChanged(nameof(IsUpdationInProgress));
            }
        }
        /// <summary>
        /// Reacts only to PreferenceValue and UserCanEdit changes. The new value is copied to every
        /// selected row. The selected rows are then saved in one blocking call, together with the
        /// edited row when no selected row shares its purpose code. The finally block clears the
        /// guard even if the save throws, so later edits are not ignored.
        /// </summary>
        private void OverrideItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is UserCmdOverrideInfo currenUserCmdOverrideInfo && !IsUpdationInProgress)
            {
                if (string.Equals(e.PropertyName, nameof(currenUserCmdOverrideInfo.PreferenceValue)) ||  string.Equals(e.PropertyName, nameof(currenUserCmdOverrideInfo.UserCanEdit)))
                {
                    try
                    {
                        IsUpdationInProgress = true;

                        // To Update Preference in all selected CommandOveride
                            UpdateSelectedUserCmdOverrideInfo(e.PropertyName, currenUserCmdOverrideInfo);

                        // Create UserSetting
                        var userSettingsList = new List<UserSettings>();
                        var selectedUserCmdOverrideInfoList = SelectedUserCommandOverrideList;
                        
                        if (selectedUserCmdOverrideInfoList != null && !selectedUserCmdOverrideInfoList.Any(x => x.CmdPrpsCode == currenUserCmdOverrideInfo.CmdPrpsCode) )
                        {
                            selectedUserCmdOverrideInfoList.Add(currenUserCmdOverrideInfo);
                        }

                        userSettingsList = CreateUserSettingsOfSelectedUserCmdOverrideInfo(selectedUserCmdOverrideInfoList, false);
                       

                        // Update UserSetting
                        MelreNixAppHelper.Instance.AddUpdateOrRemoveUserSnoozeSettingInfoAsync(userSettingsList).ConfigureAwait(false).GetAwaiter().GetResult();
                    }
                    finally
                    {
                        IsUpdationInProgress = false;
                    }
                }
            }
        }

        /// <summary>
        /// For each selected row, copies the changed property from the edited row only where that
        /// row's value differs from that of CurrentUserCmdOverrideInfoItemBeingEdited. Rows whose
        /// value already equals it are left untouched and raise no change.
        /// </summary>
        private void UpdateSelectedUserCmdOverrideInfo(string propertyName, UserCmdOverrideInfo currentUserCmdOverrideInfo)
        {
            foreach (var item in SelectedUserCommandOverrideList)
            {
                if (string.Equals(propertyName,nameof(currentUserCmdOverrideInfo.PreferenceValue)))
                {
                    if (item.PreferenceValue != CurrentUserCmdOverrideInfoItemBeingEdited.PreferenceValue)
                    {
                        item.PreferenceValue = currentUserCmdOverrideInfo.PreferenceValue;
                    }
                }

                if (string.Equals(propertyName, nameof(currentUserCmdOverrideInfo.UserCanEdit)))
                {
                    if (item.UserCanEdit != CurrentUserCmdOverrideInfoItemBeingEdited.UserCanEdit)
                    {
                        item.UserCanEdit = currentUserCmdOverrideInfo.UserCanEdit;
                    }
                }
            }
        }

        /// <summary>
        /// Filters the given list by the current SearchText.
        /// </summary>
        private List<UserCmdOverrideInfo> ReFilterLocally(List<UserCmdOverrideInfo> masterList, bool isForProjectTemplates)
        {
            return ReFilterLocallyToDataList(masterList, SearchText);
        }
        /// <summary>
        /// Case-insensitive substring match, through ToLower, on UserName, CommandName and the
        /// OverrideDate text; a null or empty search keeps every row. For example, the search "ANN"
        /// matches a row whose UserName is "User_Ann01". A null CommandName counts as no match on
        /// that field.
        /// </summary>
        private static List<UserCmdOverrideInfo> ReFilterLocallyToDataList(List<UserCmdOverrideInfo> masterList, string searchText)
        {
            Func<UserCmdOverrideInfo, bool> search;

            if (string.IsNullOrEmpty(searchText))
                search = scf => true;
            else
                search = scf => scf.UserName.ToLower().Contains(searchText.ToLower()) || scf?.CommandName?.ToLower()?.Contains(searchText.ToLower()) == true || scf.OverrideDate.Value.ToString().ToLower().Contains(searchText.ToLower());


            return masterList.Where(search).ToList();
        }

        /// <summary>
        /// Maps the preference keys 0, 1, 2, 3 and 99 to their resource captions; AddUserOverride
        /// passes the dictionary to the add dialog.
        /// </summary>
        public void PopulateUserSnoozePreferenceList()
        {
            var userSnoozePreferenceList = new Dictionary<int, string>();
            userSnoozePreferenceList.Add(0, Resources.CommandOverride_SnoozeSettings_Everytime);
            userSnoozePreferenceList.Add(1, Resources.CommandOverride_SnoozeSettings_OncePerSession);
            userSnoozePreferenceList.Add(2, Resources.CommandOverride_SnoozeSettings_Every3Days);
            userSnoozePreferenceList.Add(3, Resources.CommandOverride_SnoozeSettings_Every7Days);
            userSnoozePreferenceList.Add(99, Resources.GuardianInterventionView_UserSnoozePreferences_Never);

            UserSnoozePreferenceList = userSnoozePreferenceList;
        }
        /// <summary>
        /// Builds the removal request from the selection, with each override carrying a null snooze
        /// preference. It then drops those rows from the master list and the visible collection,
        /// and blocks on the save. Nothing happens when nothing is selected.
        /// </summary>
        private void RemoveUserOverrides()
        {
            var userSettingsList = new List<UserSettings>();

            if (SelectedUserCommandOverrideList?.Any() == true)
            {
                userSettingsList = CreateUserSettingsOfSelectedUserCmdOverrideInfo(SelectedUserCommandOverrideList, true);

                // Rows leave the master list and the visible collection. The request is built first, while the
                // selection still lists them.
                var removedOverrides = SelectedUserCommandOverrideList;
                MasterUserSettingList?.RemoveAll(x => removedOverrides.Contains(x));
                ListUtils.RemoveItems(UserCommandOverrides_Filtered, SelectedUserCommandOverrideList);

                MelreNixAppHelper.Instance.AddUpdateOrRemoveUserSnoozeSettingInfoAsync(userSettingsList).ConfigureAwait(false).GetAwaiter().GetResult();


            }

         
        }

        /// <summary>
        /// Groups rows by UserName into one UserSettings per user, each holding one
        /// UserCommandOverride per distinct CommandName. A later row whose command name that user
        /// already has is dropped. For example, rows (a, Cmd1), (a, Cmd2), (b, Cmd1) give two
        /// UserSettings: a with two overrides and b with one. A null or empty input returns an
        /// empty list.
        /// </summary>
        private List<UserSettings> CreateUserSettingsOfSelectedUserCmdOverrideInfo(List<UserCmdOverrideInfo> userCmdOverrideInfoList, bool isForRemove)
        {
           var userSettingsList = new List<UserSettings>();

            if (userCmdOverrideInfoList != null && userCmdOverrideInfoList.Any())
            {
                foreach (var selectedItem in userCmdOverrideInfoList)
                {
                    var userSettings = userSettingsList?.FirstOrDefault(x => string.Equals(x.Username, selectedItem.UserName));
                    if (userSettings == null)
                    {
                        userSettings = new UserSettings();
                        userSettings.Username = selectedItem.UserName;
                        userSettingsList.Add(userSettings);
                    }

                    if (userSettings.CommandOverrides == null)
                    {
                        userSettings.CommandOverrides = new List<UserCommandOverride>();
                    }

                    // The initializer's UserCanEdit is overwritten from the row a few lines below.
                    var userCommandOverride = new UserCommandOverride() { UserCanEdit = true };

                    userCommandOverride.CommandPurposeCode       = selectedItem.CmdPrpsCode;
                    userCommandOverride.CommandName              = selectedItem.CommandName;
                    userCommandOverride.UserCanEdit              = selectedItem.UserCanEdit;
                    userCommandOverride.OverrideDate             = selectedItem.OverrideDate;

                    // For removal the snooze preference is sent as null; otherwise the row's own
                    // value is sent.
                    if (isForRemove)
                    {
                        userCommandOverride.CommandSnoozePreference = null;
                    }
                    else
                    {
                        userCommandOverride.CommandSnoozePreference = selectedItem.PreferenceValue;
                    }

                    userCommandOverride.SettingsType             = selectedItem.SettingsType;
                    userCommandOverride.RuleGuid                 = selectedItem.RuleGuid;

                    if (userSettings.CommandOverrides?.Any(x => string.Equals(x.CommandName, userCommandOverride.CommandName)) != true)
                    {
                        userSettings.CommandOverrides.Add(userCommandOverride);
                    }
                }
            }

            return userSettingsList;
        }

        #endregion
    }
}
