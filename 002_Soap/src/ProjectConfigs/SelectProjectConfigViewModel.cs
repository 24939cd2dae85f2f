/*
 * Builds the list of project configurations offered for selection from the session cache and
 * exposes it through a sorted, searchable collection view. The constructor decides what the list
 * holds: an optional leading null "none" entry, or, in multi-select mode, every config except the
 * current one, with configs locked for a logged-in project admin also removed. Each config is
 * wrapped in a SelectableItem before binding. Typing in SearchText re-runs the filter over the
 * view. The proceed command is enabled only while SelectedProjectConfig is set.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Soap.Model;
using Soap.Models;
using Soap.MVVM;
using Soap.SessionCaching;
using Soap.Utils;
using System.Windows.Data;

namespace Soap.ProjectConfigs
{
    public class SelectProjectConfigViewModel : ViewModelBase
    {
        private List<SelectableItem<ProjectConfig>> _projectConfigList;
        private SelectableItem<ProjectConfig> _selectedProjectConfig;
        private List<SelectableItem<ProjectConfig>> _selectedProjectConfigList;
        private bool _allowProjectConfigMultiSelect;
        private string _windowTitle;
        private IList _selectedProjectConfigs;

        public ActionRelayCommand ProceedWithActionCommand { get; }

        public List<SelectableItem<ProjectConfig>> ProjectConfigList
        {
            get => _projectConfigList;
            set
            {
                if (Equals(_projectConfigList, value)) return;
                _projectConfigList = value;
                OnPropertyChanged();
            }
        }

        public SelectableItem<ProjectConfig> SelectedProjectConfig
        {
            get => _selectedProjectConfig;
            set
            {
                if (Equals(_selectedProjectConfig, value)) return;
                _selectedProjectConfig = value;
                OnPropertyChanged();
            }
        }

        public List<SelectableItem<ProjectConfig>> SelectedProjectConfigList
        {
            get => _selectedProjectConfigList;
            set
            {
                if (Equals(_selectedProjectConfigList, value)) return;
                _selectedProjectConfigList = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The view reads this flag to choose Extended or Single list selection and to decide
        /// whether OK asks for confirmation.
        /// </summary>
        public bool AllowProjectConfigMultiSelect
        {
            get => _allowProjectConfigMultiSelect;
            set
            {
                if (_allowProjectConfigMultiSelect == value) return;
                _allowProjectConfigMultiSelect = value;
                OnPropertyChanged();
            }
        }

        public string WindowTitle
        {
            get => _windowTitle;
            private set
            {
                if (string.Equals(_windowTitle, value)) return;
                _windowTitle = value;
                OnPropertyChanged();
            }
        }

        public IList SelectedProjectConfigs
        {
            get => _selectedProjectConfigs;
            set
            {
                if (Equals(_selectedProjectConfigs, value)) return;
                _selectedProjectConfigs = value;
                OnPropertyChanged();
                RefreshProperty(nameof(SelectedProjectConfigs));
            }
        }

        public SelectProjectConfigViewModel(ProjectConfig selectedProjectConfig, bool addNoneOption, bool allowProjectConfigMultiSelect = false)
        {
            // A null result from the cache becomes an empty list, so the later filtering and
            // wrapping run on an empty list.
            var projectConfigList = SessionLightCache.Instance.GetAllProjectConfig() ?? new List<ProjectConfig>();

            if (addNoneOption)
            {
                // The null at index 0 is wrapped like any config, giving a SelectableItem whose
                // Item is null; the search filter hides it.
                projectConfigList?.Insert(0, null);
            }

            // The multi-select filter also drops null entries, so a none option added above does
            // not survive in this mode.
            if (allowProjectConfigMultiSelect)
            {
                //Config dropdown needs to remove current used config for Propagate functionality
                var projectConfigWithoutCurrent = projectConfigList?.Where(x => x != null && x.Id != selectedProjectConfig?.Id);
                if (IsProjectAdminLogged())
                {
                    // Only project admins lose the configs whose settings are locked for them.
                    // Other users see every config except the current one.
                    projectConfigWithoutCurrent = projectConfigWithoutCurrent?.Where(x => x != null && !x.IsConfigSettingLockedForCurrentProjectAdmin()).ToList();
                }
                projectConfigList = projectConfigWithoutCurrent?.ToList();
            }

            ProjectConfigList = projectConfigList?.Select(x => new SelectableItem<ProjectConfig>(x)).ToList();
            // The match is by ProjectConfigGuid. If selectedProjectConfig is null, its GUID is
            // null, and the none entry's GUID is null too; string.Equals(null, null) is true, so
            // with addNoneOption the none entry is preselected.
            SelectedProjectConfig = ProjectConfigList?.FirstOrDefault(x => string.Equals(x?.Item?.ProjectConfigGuid, selectedProjectConfig?.ProjectConfigGuid));

            AllowProjectConfigMultiSelect = allowProjectConfigMultiSelect;
            if (AllowProjectConfigMultiSelect)
            {
                WindowTitle = "Select Project Configurations";
            }
            else
            {
                WindowTitle = "Select Project Configuration";
            }

            // configure search filter 
            ProjectConfigsCollectionView = CollectionViewSource.GetDefaultView(ProjectConfigList);
            // The filter and sort are set on the list's default view, which WPF shares with any
            // control bound straight to the same list.
            ProjectConfigsCollectionView.Filter = FilterProjectConfigs;
            // The sort path goes through the wrapper to the config's Name, so the display is
            // alphabetical whatever order the cache returned.
            ProjectConfigsCollectionView.SortDescriptions.Add(new SortDescription("Item.Name", ListSortDirection.Ascending));
            // Execute does nothing; the command is used only for its CanExecute, which keeps
            // proceed disabled while nothing is selected.
            ProceedWithActionCommand = new ActionRelayCommand(
                execute: () => { },
                canExecute: () => SelectedProjectConfig != null
            );
        }

        private string _searchText;
        public string SearchText
        {
            get => _searchText;
            set
            {
                // The comparison is ordinal, so a change in letter case alone still counts as new
                // text and refreshes the view.
                if (string.Equals(_searchText, value, System.StringComparison.Ordinal)) return;
                SetProperty(ref _searchText, value);
                // Refresh re-runs FilterProjectConfigs on every item against the new text.
                ProjectConfigsCollectionView?.Refresh();
            }
        }

        private ICollectionView _projectConfigsCollectionView;
        public ICollectionView ProjectConfigsCollectionView
        {
            get => _projectConfigsCollectionView;
            set
            {
                if (Equals(_projectConfigsCollectionView, value)) return;
                _projectConfigsCollectionView = value;
                OnPropertyChanged();
            }
        }

        private bool FilterProjectConfigs(object obj)
        {
            var result = true;
            // Objects that are not SelectableItem<ProjectConfig> always pass the filter.
            if (obj is SelectableItem<ProjectConfig> modelItem)
            {
                // Blank search shows everything. A search hides a null "none" entry, which has
                // no name to match.
                if (!string.IsNullOrWhiteSpace(SearchText) && (modelItem.Item == null || !StringUtils.StringContainsIgnoreCase(modelItem.Item.Name, SearchText)))
                {
                    result = false;
                }
            }
            return result;
        }

        private static bool IsProjectAdminLogged()
        {
            // Missing license info counts as not an admin, so the locked-config filter is skipped.
            return Revit.Applications.SoapApplication.LicenseInfo?.IsProjectAdminLogged ?? false;
        }
    }
}
