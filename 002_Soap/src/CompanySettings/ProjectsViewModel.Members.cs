using System.Collections.Generic;
using System.Linq;
using Soap.CompanySettings.ProjectsFeed;
using Soap.CompanySettings.ProjectsFeed.Filter;
using Soap.CompanySettings.ProjectsFeed.LocalProfile;
using Soap.CompanySettings.ProjectsFeed.ManageCustomTab;
using Soap.Models;
using Soap.MVVM;
using Soap.MVVM.AyncCommand;

namespace Soap.CompanySettings
{
    /// <summary>
    /// Tab, search and profile members that the other ProjectsViewModel parts use.
    /// </summary>
    public partial class ProjectsViewModel
    {
        internal List<ProjectFeedInfo> masterFeedGroupsInfo;
        private string _headerSearchText;
        private bool _isFilterPanelOpened;
        private bool _isTabsLoading;
        private bool _unregisterOpenedProjectInProcess;

        /// <summary>
        /// The user's stored layout of this dialog: its tabs, their order and sorts.
        /// </summary>
        public ProfileManager ProfileManager { get; private set; }

        /// <summary>
        /// The search box in the dialog's header; a change is pushed into the current tab.
        /// </summary>
        public string HeaderSearchText
        {
            get => _headerSearchText;
            set
            {
                if (string.Equals(_headerSearchText, value)) return;
                _headerSearchText = value;
                OnPropertyChanged(nameof(HeaderSearchText));
            }
        }

        public bool IsFilterPanelOpened
        {
            get => _isFilterPanelOpened;
            set
            {
                if (_isFilterPanelOpened == value) return;
                _isFilterPanelOpened = value;
                OnPropertyChanged(nameof(IsFilterPanelOpened));
            }
        }

        /// <summary>
        /// True while the tabs are being (re)built, so tab changes are not handled meanwhile.
        /// </summary>
        public bool IsTabsLoading
        {
            get => _isTabsLoading;
            set
            {
                if (_isTabsLoading == value) return;
                _isTabsLoading = value;
                OnPropertyChanged(nameof(IsTabsLoading));
            }
        }

        /// <summary>
        /// True while the opened project is being unregistered; the dialog does not close meanwhile.
        /// </summary>
        public bool UnregisterOpenedProjectInProcess
        {
            get => _unregisterOpenedProjectInProcess;
            set
            {
                if (_unregisterOpenedProjectInProcess == value) return;
                _unregisterOpenedProjectInProcess = value;
                OnPropertyChanged(nameof(UnregisterOpenedProjectInProcess));
            }
        }

        /// <summary>
        /// Opens the tabs the stored profile has checked (the default tab where it checks none):
        /// default tabs, prebuilt tabs, then the user's own, in their stored order, and makes the
        /// last viewed (else the default, else the first) tab current.
        /// </summary>
        public void LoadTabs()
        {
            IsTabsLoading = true;
            try
            {
                EnsureDefaultTabProfile();
                EnsureDefaultCustomTabs();
                EnsurePrebuildCustomTabs();
                var otherProfiles = DialogProfile?.TabProfiles?.Where(x => x.IsChecked && !x.IsDefault && !x.IsPrebuild).ToList();
                otherProfiles?.ForEach(x => EnsureCustomTabContext(x, LocalWorkspaceSetting?.CustomTabsSettings?.FirstOrDefault(t => t.CustomTabGuid == x.TabGuid)));
                OrderTabsByOrderNumber();
            }
            finally
            {
                IsTabsLoading = false;
            }
            var currentTabGuid = DialogProfile?.GetLastViewedTab()?.TabGuid ?? DialogProfile?.GetDefaultTab()?.TabGuid;
            SetCurrentTab(Tabs.Any(x => x.CustomSetting?.CustomTabGuid == currentTabGuid) ? currentTabGuid : Tabs.FirstOrDefault()?.CustomSetting?.CustomTabGuid);
        }

        /// <summary>
        /// Marks the workspace's default tab as the default (the back end's copy does not carry the
        /// flag); a profile that opens no tab opens it.
        /// </summary>
        private void EnsureDefaultTabProfile()
        {
            var defaultTab = LocalWorkspaceSetting?.CustomTabsSettings?.FirstOrDefault(x => x.CustomTabGuid == CustomTabSettingAdapter.DefaultProjectTabGuid);
            if (defaultTab == null) return;
            defaultTab.IsDefault = true;
            if (DialogProfile.HasActiveTab) return;
            defaultTab.IsChecked = true;
            var defaultTabProfile = DialogProfile.TabProfiles.FirstOrDefault(x => x.TabGuid == defaultTab.CustomTabGuid);
            if (defaultTabProfile == null) DialogProfile.TabProfiles.Add(defaultTabProfile = ProfileManager.GetTabProfile(defaultTab));
            defaultTabProfile.IsDefault = defaultTabProfile.IsChecked = true;
        }

        /// <summary>
        /// Makes the open tab with this guid current; an unknown guid leaves the current tab.
        /// </summary>
        private void SetCurrentTab(string customTabGuid)
        {
            var tab = Tabs.FirstOrDefault(x => string.Equals(x.CustomSetting?.CustomTabGuid, customTabGuid));
            if (tab == null) return;
            ProfileManager.CurrentTabGuid = customTabGuid;
            CurrentTab = tab;
        }

        /// <summary>
        /// Opens a tab for the saved tab unless one is open already; a missing profile is built
        /// from the tab's settings.
        /// </summary>
        private void EnsureCustomTabContext(TabProfile tabProfile, CustomTabSettings customTab)
        {
            if (customTab == null || Tabs.Any(x => string.Equals(x.CustomSetting?.CustomTabGuid, customTab.CustomTabGuid))) return;
            Tabs.Add(new ProjectsTabViewModel(this, customTab, tabProfile ?? ProfileManager.GetTabProfile(customTab)));
        }

        /// <summary>
        /// Updates the group filter of every open tab for a group that was added, renamed or deleted.
        /// </summary>
        private void RefreshGroupFilterForActiveTabs(FilterOperationType operationType, ProjectFeedInfo feedInfo)
        {
            foreach (var tab in Tabs.ToList())
            {
                tab.Filter?.RefreshGroupFilters(operationType, feedInfo?.ProjectGroup);
            }
        }

        /// <summary>
        /// Updates the mapping configuration filter of every open tab.
        /// </summary>
        private void RefreshMappingConfigFilter(MappingSet selectedMappingSet)
        {
            foreach (var tab in Tabs.ToList())
            {
                tab.Filter?.RefreshMappingConfigFilters(selectedMappingSet);
            }
        }

        /// <summary>
        /// Updates the project configuration filter of every open tab.
        /// </summary>
        private void RefreshProjectConfigFilter(ProjectConfig projectConfig)
        {
            foreach (var tab in Tabs.ToList())
            {
                tab.Filter?.RefreshProjectConfigFilters(projectConfig);
            }
        }

        private void InitializeTabAndFilterCommands()
        {
            ShowFilterPanelCommand = new ActionRelayCommand(ShowFilterPanel);
            AddTabCommand = AsyncCommand.Create(AddTab, CanAddTab);
            CloseTabCommand = AsyncParameterCommand.Create(CloseTab, CanCloseTab);
            ManageTabCommand = new ActionRelayCommand(ShowManageTab);
            SaveTabFilterCommand = new ActionRelayCommand(SaveTabFilter, CanExecuteSaveTabFilter);
            DiscardTabFilterCommand = new ActionRelayCommand(DiscardTabFilter, CanExecuteDiscardTabFilter);
        }

        private void ClearTab()
        {
            Tabs.Clear();
        }

        public void SaveProfile() => ProfileManager.SaveProfile();

        public void RefreshDialogProfile() => ProfileManager.RefreshDialogProfile();

        /// <summary>
        /// Stores the dialog's size with the profile when the dialog closes.
        /// </summary>
        public void SaveDialogProfile(double height, double width) => ProfileManager.SaveProfileOnClose(height, width);
    }
}
