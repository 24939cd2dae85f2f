/*
 * Handles the projects tab strip and its filter panel: commands that toggle the panel, add, close
 * and manage custom tabs, and save or discard a tab's filter. Tabs is the shared collection of tab
 * view models. ProfileManager, LocalWorkspaceInfo and LocalBasicData hold the stored tab profiles
 * and cached settings, and each operation updates them alongside Tabs. The manage-tabs dialog
 * collects new, edited, unchecked and deleted tab settings. ManageTabCollection applies those to
 * Tabs and the profile, and ShowManageTab then chooses which tab becomes current. Saving a filter
 * writes the current tab's setting through CustomTabSettingAdapter and, only on success, refreshes
 * the cache and marks the filter clean.
 */
using Soap.CompanySettings.ProjectsFeed;
using Soap.CompanySettings.ProjectsFeed.Filter;
using Soap.CompanySettings.ProjectsFeed.LocalProfile;
using Soap.CompanySettings.ProjectsFeed.ManageCustomTab;
using Soap.Models;
using Soap.MVVM;
using Soap.MVVM.AyncCommand;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Soap.CompanySettings
{
    public partial class ProjectsViewModel : ViewModelBase
    {
        #region accordion panel

        /// <summary>
        /// Like every command property here, the setter returns early on an equal value, so
        /// OnPropertyChanged fires only when the command object really changes.
        /// </summary>
        public ActionRelayCommand ShowFilterPanelCommand
        {
            get => _showFilterPanelCommand;
            set
            {
                if (object.Equals(_showFilterPanelCommand, value))
                    return;
                _showFilterPanelCommand = value;
                OnPropertyChanged(() => this.ShowFilterPanelCommand);
            }
        }

        /// <summary>
        /// Flips the flag rather than setting it, so one command both opens and closes the panel;
        /// the change runs through UIDispatcher.Invoke so the bound property is set on the
        /// dispatcher thread.
        /// </summary>
        private void ShowFilterPanel()
        {
            UIDispatcher.Invoke(
                new Action(() =>
                {
                    IsFilterPanelOpened = !IsFilterPanelOpened;
                }));
        }

        public AsyncCommand<object> AddTabCommand
        {
            get => _addTabCommand;
            set
            {
                if (object.Equals(_addTabCommand, value))
                    return;
                _addTabCommand = value;
                OnPropertyChanged(() => this.AddTabCommand);
            }
        }

        public AsyncParameterCommand<object> CloseTabCommand
        {
            get => _closeTabCommand;
            set
            {
                if (object.Equals(_closeTabCommand, value))
                    return;
                _closeTabCommand = value;
                OnPropertyChanged(() => this.CloseTabCommand);
            }
        }

        public ActionRelayCommand ManageTabCommand
        {
            get => _manageTabCommand;
            set
            {
                if (object.Equals(_manageTabCommand, value))
                    return;
                _manageTabCommand = value;
                OnPropertyChanged(() => this.ManageTabCommand);
            }
        }

        public ActionRelayCommand SaveTabFilterCommand
        {
            get => _saveTabFilterCommand;
            set
            {
                if (object.Equals(_saveTabFilterCommand, value))
                    return;
                _saveTabFilterCommand = value;
                OnPropertyChanged(() => this.SaveTabFilterCommand);
            }
        }
        public ActionRelayCommand DiscardTabFilterCommand
        {
            get => _discardTabFilterCommand;
            set
            {
                if (object.Equals(_discardTabFilterCommand, value))
                    return;
                _discardTabFilterCommand = value;
                OnPropertyChanged(() => this.DiscardTabFilterCommand);
            }
        }


        /// <summary>
        /// Finds the workspace's stored setting with the same GUID and unchecks it, then pushes
        /// LocalBasicData into the basic cache. The cache update runs even when no GUID matched,
        /// but nothing runs if the argument or the workspace's settings list is null.
        /// </summary>
        private void CloseCurrentTabAndUpdateBasicCache(CustomTabSettings removeCurrentCustomTabSetting)
        {
            var customTabSettings = LocalWorkspaceInfo?.WorkspaceSettings?.CustomTabsSettings;
            if (removeCurrentCustomTabSetting is not null && customTabSettings is not null)
            {
                var customTab = customTabSettings.FirstOrDefault(x => string.Equals(x.CustomTabGuid, removeCurrentCustomTabSetting.CustomTabGuid));
                if (customTab is not null)
                {
                    customTab.IsChecked = false;
                }
                CustomTabSettingAdapter.UpdateBasicCache(LocalBasicData);
            }
        }

        private async Task AddTab()
        {
            await AddNewCustomTabAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Adding a tab is allowed only for a company admin who is not also the current project
        /// admin.
        /// </summary>
        private bool CanAddTab()
        {
            return IsCompanyAdmin && !IsCurrentUserProjectAdmin;
        }

        /// <summary>
        /// Order matters: the tab's profile is ensured while the view model still exists, then the
        /// stored setting is unchecked and the cache updated, and only then is it dropped from
        /// Tabs. Any argument that is not a ProjectsTabViewModel is ignored.
        /// </summary>
        private async Task CloseTab(object arg)
        {
            if (arg is ProjectsTabViewModel tabVm)
            {
                ProfileManager.EnsureLocalTabProfile(tabVm, true);
                CloseCurrentTabAndUpdateBasicCache(tabVm.CustomSetting);
                RemoveTab(tabVm);
            }
            await Task.CompletedTask;
        }

        /// <summary>
        /// Keeps at least one tab open: with a single tab the close command is disabled. The
        /// parameter is not used.
        /// </summary>
        private bool CanCloseTab(object parameter)
        {
            return Tabs.Count > 1;
        }
        
        private void RemoveTab(ProjectsTabViewModel tab)
        {
            if (tab != null)
            {
                Tabs.Remove(tab);
            }
        }

        /// <summary>
        /// Task.Yield lets the caller return before the rest runs as a continuation. The new tab
        /// copies the current tab's type, search text, code, privacy, sorts and filter, but gets a
        /// generated name and the default order. Sorts?.ToList() gives it its own list, and a null
        /// list stays null. CurrentTab must not be null here.
        /// </summary>
        private async Task AddNewCustomTabAsync()
        {
            await Task.Yield();

            var newTabName = ProfileManager.GenerateCustomTabName();
            var currentSetting = CurrentTab.CustomSetting;
            var juniorNewTab = CustomTabSettings.NewWithClone(currentSetting.CustomTabType, newTabName, ProfileManager.DefaultTabOrder, currentSetting.SearchText,
                currentSetting.Code, currentSetting.IsPrivateTab, currentSetting.Sorts?.ToList(), currentSetting.Filter);
            var newCustomTabViewModel = ProjectsTabViewModel.CreateProjectsTabViewModel(juniorNewTab, this, ProfileManager);

            OnPropertyChanged(() => this.CurrentTab);
            Tabs.Add(newCustomTabViewModel);

            // The profile is saved after the tab is added and before it is selected by GUID.
            SaveProfile();
            SetCurrentTab(juniorNewTab.CustomTabGuid);
        }

        public Point PreferredPointForEditLabelsPopup
        {
            get => _preferredPointForEditLabelsPopup;
            set
            {
                if (Point.Equals(_preferredPointForEditLabelsPopup, value))
                    return;
                _preferredPointForEditLabelsPopup = value;
                OnPropertyChanged(() => this.PreferredPointForEditLabelsPopup);
            }
        }
        /// <summary>
        /// Raises change notification twice for the same property: once through OnPropertyChanged
        /// and once through RefreshProperty.
        /// </summary>
        public bool IsGroupInfoLoading
        {
            get => _isGroupInfoLoading;
            set
            {
                if (_isGroupInfoLoading == value)
                    return;
                _isGroupInfoLoading = value;
                OnPropertyChanged(() => this.IsGroupInfoLoading);
                RefreshProperty("IsGroupInfoLoading");
            }
        }

        [Obsolete("Command is no longer in use")]
        public AsyncCommand<object> NewGroupCommandAsync
        {
            get => _newGroupCommandAsync;
            set
            {
                if (object.Equals(_newGroupCommandAsync, value))
                    return;
                _newGroupCommandAsync = value;
                OnPropertyChanged(() => this.NewGroupCommandAsync);
            }
        }
        public AsyncParameterCommand<object> RenameGroupCommandAsync
        {
            get => _renameGroupCommandAsync;
            set
            {
                if (object.Equals(_renameGroupCommandAsync, value))
                    return;
                _renameGroupCommandAsync = value;
                OnPropertyChanged(() => this.RenameGroupCommandAsync);
            }
        }
        public AsyncCommand<object> OpenManageProjectGroupCommand
        {
            get => _openManageProjectGroupCommand;
            set
            {
                if (object.Equals(_openManageProjectGroupCommand, value))
                    return;
                _openManageProjectGroupCommand = value;
                OnPropertyChanged(() => this.OpenManageProjectGroupCommand);
            }
        }
        public ActionRelayParameterCommand DeleteProjectGroupCommand
        {
            get => _deleteProjectGroupCommand;
            set
            {
                if (object.Equals(_deleteProjectGroupCommand, value))
                    return;
                _deleteProjectGroupCommand = value;
                OnPropertyChanged(() => this.DeleteProjectGroupCommand);
            }
        }

        #region TabManager

        /// <summary>
        /// Opens the manage-tabs dialog modally and applies its edits only when DialogResult is
        /// true. The current GUID is captured before any tab is removed, because it is the last
        /// fallback for selection. The single-tab GUID is passed to the dialog only when exactly
        /// one tab is open.
        /// </summary>
        private void ShowManageTab()
        {
            string currentTabGuid = CurrentTab?.CustomSetting?.CustomTabGuid;
            string lastTabGuid = null;

            if (Tabs.Count == 1 && CurrentTab != null)
            {
                lastTabGuid = CurrentTab.CustomSetting.CustomTabGuid;
            }

            var currentTabGuids = Tabs.Select(t => t.CustomSetting.CustomTabGuid).ToList();
            var tabManagerView = new CustomTabSettingManagerView(this.AssociatedWindow.GetWindow());
            var dataContext = new CustomTabSettingManagerViewModel(lastTabGuid)
            {
                AssociatedWindow = tabManagerView,
                ActiveTabsGuid = currentTabGuids
            };

            tabManagerView.DataContext = dataContext;
            tabManagerView.ShowDialog();

            if (dataContext.DialogResult)
            {
                // All four change lists are read from the dialog before dataContext.Reset() is
                // called further down.
                var newCustomTabs = dataContext.GetCheckedClonedCustomTabSettings();
                var updatedCustomTabs = dataContext.GetUpdatedCustomTabSettings();
                var uncheckedActiveTabs = dataContext.GetActiveUncheckedCustomTabs();
                var deleteCustomTabs = dataContext.GetDeletedCustomTabSettings();

                // Prebuilt tabs that the dialog flagged as removed arrive among the updates; they
                // are moved into the delete list, which is created if the dialog returned none.
                var prebuildRemovedCustomTabSetting = updatedCustomTabs?.Where(x => x.IsPrebuild && x.IsPrebuildRemoved).ToList();
                if (prebuildRemovedCustomTabSetting?.Any() == true)
                {
                    deleteCustomTabs ??= new();
                    deleteCustomTabs.AddRange(prebuildRemovedCustomTabSetting);
                }

                dataContext.Reset();

                // Only deletions of tabs that are currently open matter for selection. Together
                // with the unchecked open tabs, the last of them marks the tab whose position
                // guides the next choice. Its index is taken now, before ManageTabCollection
                // removes it.
                var modifiedDeletedTabs = deleteCustomTabs.Where(x => currentTabGuids.Contains(x.CustomTabGuid)).ToList();
                var modifiedActiveTabs = uncheckedActiveTabs?.Union(modifiedDeletedTabs ?? new List<CustomTabSettings>()).ToList();
                var lastTabFromRemoveCollection = modifiedActiveTabs?.LastOrDefault();

                var removedTab = Tabs.FirstOrDefault(x => string.Equals(x.CustomSetting.CustomTabGuid, lastTabFromRemoveCollection?.CustomTabGuid));
                int deletedTabIndex = Tabs.IndexOf(removedTab);

                // Newly checked tabs that are not already open are the ones to add. Edited tabs
                // that are already open are candidates for reselection.
                var customTabForBasicCache = newCustomTabs?.Where(ct => !currentTabGuids.Contains(ct.CustomTabGuid)).ToList();
                var prevFilteredCustomTabSetting = updatedCustomTabs?.Where(ct => currentTabGuids.Contains(ct.CustomTabGuid)).ToList();

                ManageTabCollection(customTabForBasicCache, deleteCustomTabs, updatedCustomTabs, uncheckedActiveTabs, dataContext.IsReordered);

                string nextActiveTabGuid = null;

                // Selection priority: the last added tab; else the tab left of the removed tab's
                // old index, clamped to the new count (removing index 3 of 5 leaves 4 tabs and
                // selects index 2); else the first tab when the removed tab was at index 0; else
                // the most recently modified edited open tab; else the tab that was current
                // before.
                if (customTabForBasicCache?.Any() == true)
                {
                    nextActiveTabGuid = customTabForBasicCache.LastOrDefault().CustomTabGuid;
                }
                else if (removedTab != null && deletedTabIndex > 0 && Tabs.Count > 0)
                {
                    int nextTabIndex = Math.Min(deletedTabIndex - 1, Tabs.Count - 1);
                    nextActiveTabGuid = Tabs[nextTabIndex].CustomSetting.CustomTabGuid;
                }
                else if (removedTab != null && Tabs.Count > 0)
                {
                    nextActiveTabGuid = Tabs[0].CustomSetting.CustomTabGuid;
                }
                else if (prevFilteredCustomTabSetting?.Any() == true)
                {
                    var lastModifiedTab = GetLastModifiedActiveTab(prevFilteredCustomTabSetting);
                    nextActiveTabGuid = lastModifiedTab?.CustomTabGuid ?? prevFilteredCustomTabSetting.FirstOrDefault()?.CustomTabGuid;
                }
                else
                {
                    nextActiveTabGuid = currentTabGuid;
                }
           
                SetCurrentTab(nextActiveTabGuid);
            }

            // Ensures that the modals managedTabView is properly flushed out, making it ready for the next opening
            tabManagerView.DataContext = null;
        }
        /// <summary>
        /// Ignores tabs whose ModifiedDate is the DateTime default and returns the one with the
        /// latest date. Given dates default, 1 May and 3 May, it returns the 3 May tab. If no tab
        /// has a date it returns the first in the list, and it returns null for a null or empty
        /// list.
        /// </summary>
        private CustomTabSettings GetLastModifiedActiveTab(List<CustomTabSettings> modifiedActiveTabs)
        {
            if (modifiedActiveTabs == null || !modifiedActiveTabs.Any())
            {
                return null;
            }
            return modifiedActiveTabs.Where(tab => tab.ModifiedDate != default(DateTime))
                                     .OrderByDescending(tab => tab.ModifiedDate)
                                     .FirstOrDefault() ?? modifiedActiveTabs.FirstOrDefault();
        }
        /// <summary>
        /// Applies dialog changes in a fixed order: deletions, additions, edits of name and
        /// privacy, unchecked tabs, then reordering. Deletions run first so that added tabs are not
        /// checked against tabs that are about to go away.
        /// </summary>
        private void ManageTabCollection(List<CustomTabSettings> newCustomTabs,
                                         List<CustomTabSettings> deletedCustomTabs = null,
                                         List<CustomTabSettings> updatedCustomTabs = null,
                                         List<CustomTabSettings> uncheckedActiveTabs = null,
                                         bool isReordered = false)
        {
            bool isSaveProfileReq = false;

            if (deletedCustomTabs is not null && deletedCustomTabs.Any())
            {
                isSaveProfileReq = false;

                // An open tab loses its profile and its view model and always forces a save. For a
                // tab that is not open, the flag takes DeleteTabProfile's return value instead.
                foreach (var removeCustomTab in deletedCustomTabs)
                {
                    var removedTabVm = Tabs.FirstOrDefault(x => string.Equals(x.CustomSetting.CustomTabGuid, removeCustomTab.CustomTabGuid));
                    if (removedTabVm != null)
                    {
                        ProfileManager.DeleteTabProfile(removeCustomTab.CustomTabGuid);
                        RemoveTab(removedTabVm);
                        isSaveProfileReq = true;
                    }
                    else
                    {
                        isSaveProfileReq = ProfileManager.DeleteTabProfile(removeCustomTab.CustomTabGuid);
                    }
                }

              
                
                if (isSaveProfileReq)
                {
                    isSaveProfileReq = false;
                    this.SaveProfile();
                    
                }
            }
            if (newCustomTabs is not null && newCustomTabs.Any())
            {
                // The dialog profile is reloaded before the lookup so that TabProfiles contains
                // the newly created tabs. Tabs that are already open are skipped, so duplicates in
                // the list add one tab only.
                this.RefreshDialogProfile();

                DiagnosticLogging.Instance.LogIfEnabled(() => $"Manage Tab Multiple New Tab [GUID:{string.Join(",", newCustomTabs.Select(x => x.CustomTabGuid))}][NAME:{string.Join(",", newCustomTabs.Select(x => x.Name))}]");

                foreach (var newCustomTab in newCustomTabs)
                {
                    if (!Tabs.Any(x => string.Equals(x.CustomSetting.CustomTabGuid, newCustomTab.CustomTabGuid)))
                    {
                        var tabProfile = DialogProfile?.TabProfiles?.FirstOrDefault(x => string.Equals(x.TabGuid, newCustomTab.CustomTabGuid));

                        if (tabProfile != null)
                        {
                            tabProfile.IsChecked = newCustomTab.IsChecked;
                        }

                        EnsureCustomTabContext(tabProfile, newCustomTab);
                    }
                }

                // Any addition forces a reorder, so new tabs take their stored positions rather
                // than staying at the end.
                isReordered = true;
            }
            if (updatedCustomTabs is not null && updatedCustomTabs.Any())
            {
                foreach (var updatedTab in updatedCustomTabs)
                {
                    // Open tabs flagged as prebuilt-removed are skipped. Only Name and IsPrivate
                    // are copied, and then the dialog's copy is marked not dirty.
                    var existingTab = Tabs.FirstOrDefault(x => !x.CustomSetting.IsPrebuildRemoved && string.Equals(x.CustomSetting.CustomTabGuid, updatedTab.CustomTabGuid));
                    if (existingTab != null)
                    {
                        existingTab.CustomSetting.Name = updatedTab.Name;
                        existingTab.CustomSetting.IsPrivate = updatedTab.IsPrivate;
                        updatedTab.MarkAsDirty(false);
                    }
                }
            }
            if (uncheckedActiveTabs is not null && uncheckedActiveTabs.Any())
            {
                foreach (var uncheckedActiveTab in uncheckedActiveTabs)
                {
                    var removedTabVm = Tabs.FirstOrDefault(x => string.Equals(x.CustomSetting.CustomTabGuid, uncheckedActiveTab.CustomTabGuid));
                    if (removedTabVm != null)
                    {
                        // Unchecked tabs keep their profile, via EnsureLocalTabProfile without the
                        // second argument, before removal. The profile is saved once after the
                        // loop, even when no open tab matched.
                        ProfileManager.EnsureLocalTabProfile(removedTabVm);
                        RemoveTab(removedTabVm);
                    }
                }
                this.SaveProfile();
            }

            if (isReordered)
            {
                OrderTabsByOrderNumber();
            }
        }
        /// <summary>
        /// Copies each open tab's TabOrder from its profile into OrderNumber and leaves tabs
        /// without a profile at their current number. It then rebuilds Tabs sorted by that number.
        /// OrderBy is stable, so tabs with equal numbers keep their relative order. Nothing changes
        /// when either collection is null or empty.
        /// </summary>
        private void OrderTabsByOrderNumber()
        {
            var tabProfiles = ProfileManager.GetAllCustomTabsCollection();
            if (tabProfiles is not null && tabProfiles.Any())
            {
                if (Tabs is not null && Tabs.Any())
                {
                    foreach (var tab in Tabs)
                    {
                        var tabProfile = tabProfiles.FirstOrDefault(x => string.Equals(x.TabGuid, tab.CustomSetting.CustomTabGuid));
                        if (tabProfile is not null)
                        {
                            tab.CustomSetting.OrderNumber = tabProfile.TabOrder;

                        }
                    }
                    var temp = Tabs.OrderBy(t => t.CustomSetting.OrderNumber).ToList();
                    // IgnoreTabsCollectionChange is true only while Tabs is cleared and refilled,
                    // and it is reset once the sorted tabs are back.
                    IgnoreTabsCollectionChange = true;
                    ClearTab();
                    Tabs.AddRange(temp);
                    IgnoreTabsCollectionChange = false;
                }
            }
        }

        /// <summary>
        /// Saves the current tab's visible columns and filter. The custom date is cleared while a
        /// quick range is selected and restored only after a successful save. More than one sort
        /// collapses to the default order directions.
        /// </summary>
        private void SaveTabFilter()
        {
            // Filter Changed             
            var columnConfig = CurrentTab.GetVisibleColumns();
            TabSetting?.SetColumnConfig(columnConfig);

            CurrentTabFilter.ClearCustomDateIfQuickRangeSelected();
            if (TabSetting?.Sorts?.Count > 1)
            {
                TabSetting.Sorts = OrderDirection.GetDefaultOrderDirections();
            }

            // The asynchronous update is waited on synchronously. A null or empty result skips
            // every step below, leaving the filter dirty and its custom date cleared.
            var dataUpdated = CustomTabSettingAdapter.UpdateCustomTabSettingAsync(LocalWorkspaceInfo.WorkspaceGuid, ListUtils.New(TabSetting), false, false).GetAwaiter().GetResult();
            if (dataUpdated?.Any() == true)
            {
                // On success the filter is marked clean, the basic cache is updated and the tab
                // reloads its setting from the saved original. IsFilterChanged is then read back
                // from IsDirty rather than forced to false.
                FilterStateManager.Instance.MarkAsClean(TabSetting);
                CurrentTabFilter.SetCustomDateIfQuickRangeExists();

                CustomTabSettingAdapter.UpdateCurrentTabSettingsInBasicCacheData(LocalBasicData, TabSetting);

                CurrentTab.AcquireCustomTabSettingFromOriginal();

                CurrentTabFilter.EnsureSaveToolTip();
                CurrentTabFilter.IsFilterChanged = TabSetting.IsDirty;
            }
        }
        private bool CanExecuteSaveTabFilter()
        {
            // Disabled when there is no current filter.
            return CurrentTabFilter?.EnableSaveAction ?? false;
        }
        private void DiscardTabFilter()
        {
            CurrentTabFilter.DiscardFilter();
        }
        private bool CanExecuteDiscardTabFilter()
        {
            // Enabled only when the tab setting exists and is dirty; a null setting counts as not
            // dirty.
            return (TabSetting?.IsDirty).GetValueOrDefault();
        }

        #endregion TabManager

        #endregion
    }
}
