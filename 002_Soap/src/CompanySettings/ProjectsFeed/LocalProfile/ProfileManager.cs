/*
 * Keeps the projects dialog's per-user layout: a ProjectDialogProfile read from JSON in
 * UserProfileSetting.Instance at construction, plus the open tab view models and the GUID of the
 * front tab, both set from outside. On close, SaveProfileOnClose records the front tab's view size
 * and the window size. It then merges each open tab's columns, sorts and flags into the stored tab
 * profiles and writes the profile back as JSON. EnsureLocalTabProfile folds in a single tab, and
 * DeleteUnusedTabProfiles prunes profiles whose GUID no longer appears in the given tab settings.
 * A lighter list of tab GUIDs and orders is stored under its own setting, apart from the dialog
 * profile.
 */
using Newtonsoft.Json;
using Soap.License.Login;
using Soap.MVVM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Soap.CompanySettings.ProjectsFeed.LocalProfile
{
    /// <summary>
    /// Every merge, delete and save works on DialogProfile and its TabProfiles list, editing them
    /// in place.
    /// </summary>
    public class ProfileManager : NotifyPropertyBase
    {
        private ProjectDialogProfile _dialogProfile;

        public ProfileManager()
        {
            // Loading here means DialogProfile already holds the stored or initial profile before
            // any other member is used.
            RefreshDialogProfile();
        }

        public ProjectDialogProfile DialogProfile
        {
            get { return _dialogProfile; }
            set
            {
                if (Equals(_dialogProfile, value)) return;
                SetProperty(ref _dialogProfile, value);
            }
        }

        private string _currentTabGuid;
        public string CurrentTabGuid
        {
            get { return _currentTabGuid; }
            set
            {
                // string.Equals here is ordinal and case-sensitive, so a GUID that differs only in
                // case counts as a change.
                if (string.Equals(_currentTabGuid , value)) return;
                _currentTabGuid = value;
                OnPropertyChanged(nameof(CurrentTabGuid));
            }
        }
        private List<ProjectsTabViewModel> _activeTabs;
        public List<ProjectsTabViewModel> ActiveTabs
        {
            get { return _activeTabs; }
            set
            {
                // List<T> does not override Equals, so this compares instances; adding or removing
                // items in the same list raises no notification.
                if (Equals(_activeTabs, value)) return;
                _activeTabs = value;
                OnPropertyChanged(nameof(ActiveTabs));
            }
        }
        
        /// <summary>
        /// The order a new tab gets: after every tab of the stored profile.
        /// </summary>
        public int DefaultTabOrder => (DialogProfile?.TabProfiles?.Select(x => x.TabOrder).DefaultIfEmpty(0).Max() ?? 0) + 1;

        /// <summary>
        /// "New Tab", or "New Tab (n)" with the first n no open tab uses yet.
        /// </summary>
        public string GenerateCustomTabName()
        {
            const string baseName = "New Tab";
            // Null tabs, settings and names are dropped, and a null ActiveTabs gives an empty set,
            // so the result is then plain "New Tab"; the set ignores case.
            var usedNames = new HashSet<string>(ActiveTabs?.Select(x => x?.CustomSetting?.Name).Where(x => x != null) ?? Enumerable.Empty<string>(), StringComparer.OrdinalIgnoreCase);
            var name = baseName;
            // Example: with "New Tab" and "new tab (2)" open, "New Tab" is taken, "New Tab (2)"
            // matches ignoring case, and "New Tab (3)" is returned.
            for (int i = 2; usedNames.Contains(name); i++)
            {
                name = $"{baseName} ({i})";
            }
            return name;
        }

        public void RefreshDialogProfile()
        {
            DialogProfile = FetchDialogProfile();
        }
        
        public ProjectDialogProfile FetchDialogProfile()
        {
            ProjectDialogProfile result = null;

            ProjectDialogProfile serializedProject = null;
                
            var json = UserProfileSetting.Instance.LastUsedProjectsDialogSettingsJson;
            // Null or empty JSON skips deserializing and falls through to the initial profile;
            // malformed JSON makes DeserializeObject throw, and nothing here catches it.
            if (!string.IsNullOrEmpty(json))
            {
                serializedProject = JsonConvert.DeserializeObject<ProjectDialogProfile>(json);
            }

            if (serializedProject != null)
            {
                // Stored JSON may lack tab profiles; an empty list lets later lookups and Add
                // calls run without null checks.
                if (serializedProject.TabProfiles == null)
                {
                    serializedProject.TabProfiles = new List<TabProfile>();
                }

                result = serializedProject;
            }
            else
            {
                // Also reached when the text deserializes to null, as the JSON literal null does.
                result = ProjectDialogProfile.Initialize();
            }

            return result;
        }
        
        public void SaveProfileOnClose(double height, double width)
        {
            // Runs first, while ActiveTabs and CurrentTabGuid still describe the open dialog, so
            // the size comes from the front tab.
            SetTabContentViewSize();
            DialogProfile.Height = height;
            DialogProfile.Width = width;
            // GetTabProfiles edits and returns the same list DialogProfile already holds, so this
            // mostly stores it back.
            DialogProfile.TabProfiles = GetTabProfiles();
            SaveProfile();
        }
        
        private void SetTabContentViewSize()
        {
            if (ActiveTabs == null)
            {
                return;
            }

            // The GUID match here uses ==, which is case-sensitive; no match, or a view that is
            // not a ProjectsTabContentView, leaves the saved TabViewHeight and TabViewWidth as
            // they were.
            ProjectsTabViewModel activeTabToClose = ActiveTabs.FirstOrDefault(x =>
                x.CustomSetting != null && x.CustomSetting.CustomTabGuid == CurrentTabGuid);
            if (activeTabToClose != null && activeTabToClose.AssociatedView != null)
            {
                ProjectsTabContentView activeView = activeTabToClose.AssociatedView as ProjectsTabContentView;
                if (activeView != null && activeView is FrameworkElement activeViewControl)
                {
                    DialogProfile.TabViewHeight = activeViewControl.ActualHeight;
                    DialogProfile.TabViewWidth  = activeViewControl.ActualWidth;
                }
            }
        }
        
        private List<TabProfile> GetTabProfiles()
        {
            List<TabProfile> localSavedTabProfiles = DialogProfile.TabProfiles;
            
            // With no open tabs, the saved profiles come back unchanged.
            if (ActiveTabs == null || !ActiveTabs.Any()) return localSavedTabProfiles;

            foreach (ProjectsTabViewModel vm in ActiveTabs)
            {
                if(vm?.CustomSetting == null || vm.TabProfile == null) {continue;}
                
                // The most recent changes are in the ActiveTab.
                var activeCustomSetting = vm.CustomSetting;
                var activeTabProfile    = vm.TabProfile;
                var visibleColumns  = vm.GetVisibleColumns();
                var excludedColumns = vm.GetExcludedColumns();

                // The flag is written onto the view model's own TabProfile, then copied into the
                // saved one by both helpers; the match ignores case.
                activeTabProfile.IsLastViewedTab = string.Equals(activeCustomSetting.CustomTabGuid, CurrentTabGuid, StringComparison.OrdinalIgnoreCase);

                // Matched by TabGuid ignoring case; no match means this tab has not been saved yet
                // and gets a new profile.
                var localSavedTabProfile = localSavedTabProfiles.FirstOrDefault(x =>
                    string.Equals(x.TabGuid, activeTabProfile.TabGuid, StringComparison.OrdinalIgnoreCase));

                if (localSavedTabProfile == null)
                {
                    CreateNewTabProfile(localSavedTabProfiles, activeCustomSetting, activeTabProfile, visibleColumns, excludedColumns);
                }
                else
                {
                    UpdateExistingTabProfile(localSavedTabProfile, activeCustomSetting, activeTabProfile, visibleColumns, excludedColumns);
                }
            }

            return localSavedTabProfiles;
        }
        
        private void CreateNewTabProfile(List<TabProfile> localSavedTabProfiles,
            Soap.Models.CustomTabSettings activeCustomSetting,
            TabProfile activeTabProfile,
            List<ColumnProfile> visibleColumns,
            List<ColumnProfile> excludedColumns)
        {
            // Create new tab profile from active settings
            var newTabProfile = TabProfile.Create(activeCustomSetting);
            // Null lists become empty ones, so the serialized profile holds empty arrays rather
            // than nulls.
            newTabProfile.ColumnProfiles = visibleColumns ?? new List<ColumnProfile>();
            newTabProfile.ExcludedColumns = excludedColumns ?? new List<ColumnProfile>();
            newTabProfile.SortProfiles = activeTabProfile.SortProfiles ?? new List<SortProfile>();
            newTabProfile.IsLastViewedTab = activeTabProfile.IsLastViewedTab;
            
            // Add to the collection
            localSavedTabProfiles.Add(newTabProfile);
        }
        
        private void UpdateExistingTabProfile(TabProfile localSavedTabProfile,
            Soap.Models.CustomTabSettings activeCustomSetting,
            TabProfile activeTabProfile,
            List<ColumnProfile> visibleColumns,
            List<ColumnProfile> excludedColumns)
        {
            localSavedTabProfile.IsChecked = activeCustomSetting.IsChecked;
            localSavedTabProfile.IsLastViewedTab = activeTabProfile.IsLastViewedTab;

            // Sorts are always replaced, even with an empty list, so clearing every sort in the
            // tab is kept.
            localSavedTabProfile.SortProfiles = activeTabProfile.SortProfiles ?? new List<SortProfile>();

            // Columns are replaced only when the tab reports at least one, so an empty or null
            // read keeps the columns saved earlier.
            if (visibleColumns != null && visibleColumns.Any())
            {
                localSavedTabProfile.ColumnProfiles = visibleColumns;
            }

            if (excludedColumns != null && excludedColumns.Any())
            {
                localSavedTabProfile.ExcludedColumns = excludedColumns;
            }
        }
        
        public List<SortProfile> GetSortProfiles(Soap.Models.CustomTabSettings tabSetting)
        {
            IList<Soap.Models.OrderDirection> sortConfigs = tabSetting.Sorts;
            var sortProfileList = new List<SortProfile>();
            
            // tabSetting and its Sorts must be non-null; entries keep their order, and a null
            // IsAscending becomes false.
            foreach (var orderDirection in sortConfigs)
            {
                var sortProfile = SortProfile.Create(orderDirection.MemberPath, 
                    orderDirection.IsAscending.GetValueOrDefault());
                
                sortProfileList.Add(sortProfile);
            }

            return sortProfileList;
        }
        
        public void EnsureLocalTabProfile(ProjectsTabViewModel activeTabToClose, bool saveProfile = false)
        {
            var TabSetting = activeTabToClose?.CustomSetting;
            if (TabSetting == null)
            {
                return;
            }

            // Cleared on the tab setting itself before anything is copied, so an existing saved
            // profile below receives IsChecked false.
            if (TabSetting.IsChecked)
            {
                TabSetting.IsChecked = false;
            }

            var sortProfileList = GetSortProfiles(TabSetting);
            var visibleColumns  = activeTabToClose.GetVisibleColumns();
            var excludedColumns = activeTabToClose.GetExcludedColumns();
            
            // An exact, case-sensitive GUID match, unlike the case-insensitive one in
            // GetTabProfiles.
            var savedTabProfile = DialogProfile.TabProfiles.FirstOrDefault(x =>
                string.Equals(x.TabGuid, TabSetting.CustomTabGuid));
            if (savedTabProfile == null)
            {
                savedTabProfile = TabProfile.Create(TabSetting);
                savedTabProfile.SortProfiles   = sortProfileList;
                savedTabProfile.ColumnProfiles = visibleColumns;
                savedTabProfile.ExcludedColumns = excludedColumns;

                DialogProfile.TabProfiles.Add(savedTabProfile);
            }
            else
            {
                savedTabProfile.SortProfiles = sortProfileList;
                savedTabProfile.IsChecked = TabSetting.IsChecked;
                // A null OrderNumber is stored as order 0.
                savedTabProfile.TabOrder = TabSetting.OrderNumber.GetValueOrDefault();
                
                // reset
                if (savedTabProfile.IsLastViewedTab)
                {
                    savedTabProfile.IsLastViewedTab = false;
                }
                // Both lists must be non-null here; an empty one keeps the columns saved earlier,
                // as in UpdateExistingTabProfile.
                if (visibleColumns.Count > 0)
                {
                    savedTabProfile.ColumnProfiles = visibleColumns;
                }

                if (excludedColumns.Count > 0)
                {
                    savedTabProfile.ExcludedColumns = excludedColumns;
                }
            }
            
            // Without saveProfile the change stays in memory until SaveProfile or
            // SaveProfileOnClose writes it.
            if (saveProfile)
            {
                SaveProfile();
            }
        }

        public TabProfile GetTabProfile(Soap.Models.CustomTabSettings guardianTab)
        {
            // A null guardianTab returns null.
            TabProfile privateTabProfile = null;
            
            if (guardianTab != null)
            {
                privateTabProfile = TabProfile.Create(guardianTab);
                privateTabProfile.SortProfiles = GetSortProfiles (guardianTab);

                double width = 0;
                // width lives outside the loop and a name without a case leaves it unchanged, so
                // that column reuses the previous column's width, or 0 when it comes first; for
                // ProjectName followed by an unlisted column both get 337.
                foreach (var item in guardianTab.ColumnConfigs)
                {
                    switch (item.ColumnName)
                    {
                        case "ProjectName" : width = 337; break;
                        case "Location" : width = 245; break;
                        case "Status" : width = 65; break;
                        case "FileSize" : width = 72; break;
                        case "LastSavedDate" : width = 90; break;
                        case "RevitVersion" : width = 72; break;
                        case "Administrator" : width = 263; break;
                        case "ProjectConfig" : width = 196; break;
                        case "Tags" : width = 342; break;
                        default :  break;
                    }
                    var columnProfile = ColumnProfile.Create(item.ColumnName, width);
                    
                    privateTabProfile.ColumnProfiles.Add(columnProfile);
                }
            }
            
            return privateTabProfile;
        }
        
        public void DeleteUnusedTabProfiles(List<Soap.Models.CustomTabSettings> cachedTabSettings)
        {
            // Null or empty input returns without deleting, so an empty cache never wipes the
            // stored profiles.
            if (cachedTabSettings == null || !cachedTabSettings.Any())
            {
                return;
            }
            
            // Default profiles and checked profiles are kept whatever the cache holds.
            var tabProfilesAbleToDelete = DialogProfile.TabProfiles.Where(x => !x.IsDefault && !x.IsChecked);

            if (tabProfilesAbleToDelete != null && tabProfilesAbleToDelete.Any())
            {
                // ToList fixes the matches before deleting; otherwise removal from TabProfiles
                // would happen while the lazy Where still enumerated it, and List<T> then throws
                // InvalidOperationException.
                var invalidProfiles = tabProfilesAbleToDelete.Where(x =>
                    !cachedTabSettings.Any(p => string.Equals(p.CustomTabGuid, x.TabGuid))).ToList();

                if (invalidProfiles != null && invalidProfiles.Any())
                {
                    // DeleteTabProfiles also saves, once, after the removals.
                    DeleteTabProfiles(invalidProfiles);
                }
            }
        }
        
        public void SaveProfile()
        {
            // Nothing is written while no profile is loaded, leaving the stored JSON as it was.
            if (DialogProfile == null)
            {
                return;
            }

            var json = JsonConvert.SerializeObject(DialogProfile);
            if (!string.IsNullOrWhiteSpace(json))
            {
                UserProfileSetting.Instance.LastUsedProjectsDialogSettingsJson = json;
            }
        }

        public void DeleteTabProfile(TabProfile tabToDelete)
        {
            // Only the first profile with an equal GUID (ordinal, case-sensitive) is removed, and
            // nothing is saved here.
            var tabProfile = DialogProfile?.TabProfiles?.FirstOrDefault(x => x.TabGuid == tabToDelete?.TabGuid);
            if (tabProfile != null)
            {
                DialogProfile.TabProfiles.Remove(tabProfile);
            }
        }

        public bool DeleteTabProfile(string tabProfileGuid)
        {
            bool result = false;
            // Returns true only when a profile was found and removed; duplicates with the same
            // GUID stay.
            var tabProfile = DialogProfile?.TabProfiles?.FirstOrDefault(x => x.TabGuid == tabProfileGuid);
            if (tabProfile != null)
            {
                DialogProfile.TabProfiles.Remove(tabProfile);
                result = true;
            }
            return result;
        }

        public void DeleteTabProfiles(List<TabProfile> privateTabProfiles)
        {
            if (privateTabProfiles != null && privateTabProfiles.Any())
            {
                // Each GUID is searched and removed in turn; the profile is saved once after the
                // loop, and not at all for null or empty input.
                foreach (var profile in privateTabProfiles)
                {
                    DeleteTabProfile(profile.TabGuid);
                }
                SaveProfile();
            }
        }
        
        public List<TabProfile> GetAllCustomTabsCollection()
        {
            // An empty list comes back when no JSON is stored; the JSON literal null would yield
            // null instead.
            var allCustomTabsCollection = new List<TabProfile>(); // Default Profile.
            var json = UserProfileSetting.Instance.AllCustomTabsCollectionJson;
            if (!string.IsNullOrWhiteSpace(json))
            {
                allCustomTabsCollection = JsonConvert.DeserializeObject<List<TabProfile>>(json);
            }

            return allCustomTabsCollection;
        }
        
        public void SaveAllCustomTabsCollection(List<Soap.Models.CustomTabSettings> customTabSettings)
        {
            // Null or empty input clears the stored setting instead of writing an empty array.
            if (customTabSettings == null || customTabSettings.Count == 0)
            {
                UserProfileSetting.Instance.AllCustomTabsCollectionJson = null;
                return;
            }

            var tabs = new List<TabProfile>();
            // We need to include the guid.
            foreach (var tab in customTabSettings)
            {
                // Only the GUID and the order are kept; a null OrderNumber becomes 0.
                var item = new TabProfile() { TabGuid = tab.CustomTabGuid, TabOrder = tab.OrderNumber ?? 0 };
                tabs.Add(item);
            }

            // tabs is a List<TabProfile>, so this calls the overload below, not this method again.
            SaveAllCustomTabsCollection(tabs);
        }

        public void SaveAllCustomTabsCollection(List<TabProfile> tabProfiles)
        {
            // Same clearing rule as the other overload, so an empty list from either path clears
            // the setting.
            if (tabProfiles == null || tabProfiles.Count == 0)
            {
                UserProfileSetting.Instance.AllCustomTabsCollectionJson = null;
                return;
            }
            var json = JsonConvert.SerializeObject(tabProfiles);
            UserProfileSetting.Instance.AllCustomTabsCollectionJson = json;
        }
    }
}
