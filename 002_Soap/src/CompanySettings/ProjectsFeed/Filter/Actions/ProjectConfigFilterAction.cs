using Soap.CompanySettings.ProjectsFeed.Filter.Actions;
using Soap.CustomControls.TreeListView.FilterControl;
using Soap.Models;
using Soap.Properties;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Soap.CompanySettings.ProjectsFeed.Filter.Actions
{
    /// <summary>
    /// Project config-specific filtering actions for FilterViewModel.
    /// Handles ProjectConfig table change events and manages ProjectConfig filters in the UI.
    /// </summary>
    public class ProjectConfigFilterAction
    {
        private readonly FilterViewModel _viewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectConfigFilterAction"/> class.
        /// </summary>
        /// <param name="viewModel">The parent FilterViewModel instance.</param>
        public ProjectConfigFilterAction(FilterViewModel viewModel)

        {
            _viewModel = viewModel;
        }

        /// <summary>
        /// Refreshes project config filters in the UI based on the changed project config.
        /// Called when a project config is created, modified, or deleted.
        /// </summary>
        /// <param name="projectConfig">The affected project config, or null for refresh-all operations.</param>
        /// <param name="operationType">The type of operation (New, Modify, Delete).</param>
        public void RefreshProjectConfigFilters(
            ProjectConfig projectConfig,
            FilterOperationType operationType = FilterOperationType.All)

        {
            // A null config means no targeted change, so nothing is refreshed.
            if (projectConfig == null)
                return;

            _viewModel.Parent.UIDispatcher.Invoke(() =>

            {
                _viewModel.SuppressPropertyChangeNotifications(() =>

                {
                    // All operation types take the same path here: saved filters are reconciled
                    // against the dropdown rather than handled per create, modify or delete.
                    HandleProjectConfigChanges(projectConfig);

                    _viewModel.ProjectConfigCollection?.Refresh();
                });
            });
        }

        /// <summary>
        /// Reconciles the saved project config filters with the filter dropdown items
        /// when the given project config is present in the dropdown or in a saved filter.
        /// </summary>
        /// <param name="projectConfig">The project config that changed.</param>
        private void HandleProjectConfigChanges(ProjectConfig projectConfig)
        {
            if (_viewModel.MasterFilterProjectConfig == null || projectConfig == null)
                return;

            var existingItem = _viewModel.MasterFilterProjectConfig

                .FirstOrDefault(x => x.Value != null && x.Value.ToString() == projectConfig.ProjectConfigGuid);

            // Reconciliation runs when the changed config is still in the dropdown or is referenced
            // by a saved filter; otherwise the saved filters are left untouched here.
            if (existingItem != null
                || _viewModel.GetCustomFilters("ProjectConfigFilter")?.Any(f => f.Value == projectConfig.ProjectConfigGuid) == true)
            {
                var savedProjectConfigFilters = _viewModel.GetCustomFilters("ProjectConfigFilter");

                if (savedProjectConfigFilters != null && savedProjectConfigFilters.Any())
                {
                    var hasSavedFilterChanges = false;
                    var invalidSavedFilters = new List<CustomFilter> { };

                    foreach (var savedConfig in savedProjectConfigFilters)

                    {
                        // A saved filter is invalid when its guid no longer matches any dropdown
                        // item, for example after that config was deleted.
                        var itemExist = _viewModel.MasterFilterProjectConfig
                            .Any(x => x.Value.ToString() == savedConfig.Value);

                        if (!itemExist)
                        {
                            invalidSavedFilters.Add(savedConfig);
                            // Invalid filters are removed from the persisted setting inside the
                            // loop but from the local list only afterwards, because the list is
                            // being enumerated and cannot be changed mid-loop.
                            _viewModel.CustomSetting?.Filter.Filters.Remove(savedConfig);
                            hasSavedFilterChanges = true;
                        }
                    }

                    foreach (var deleteProjectConfig in invalidSavedFilters)

                    {
                        var matchingItem = savedProjectConfigFilters.FirstOrDefault(x => x.Value.ToString() == deleteProjectConfig.Value.ToString());

                        if (matchingItem != null)
                        {
                            savedProjectConfigFilters.Remove(matchingItem);
                        }
                    }

                    if (hasSavedFilterChanges)
                    {
                        // After dropping invalid filters the settings are saved, the selection is
                        // reset to all configs and the feed is reloaded, so no stale config stays
                        // applied.
                        _viewModel.Parent.SaveTabFilterCommand.Execute(null);
                        _viewModel.SetSelectedProjectConfig(null);
                        _viewModel.Tab.LoadItemsAsync(true, true);
                    }
                    else
                    {
                        // When nothing was invalid the current saved filters are reapplied so the
                        // selection reflects any renamed config.
                        _viewModel.SetSelectedProjectConfig(savedProjectConfigFilters);
                    }
                }
                else
                {
                    // No saved filters remain for ProjectConfig - clear the selection to reflect 'All Project Configs'
                    _viewModel.SetSelectedProjectConfig(null);
                }
            }
        }

        private void OnFilterItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _viewModel.OnFilterItemPropertyChanged(sender, e);
        }

        /// <summary>
        /// Returns the index at which a new project config filter should be inserted, keeping the list alphabetically sorted.
        /// </summary>
        /// <param name="configName">The display name of the project config being inserted.</param>
        /// <returns>The zero-based insertion index.</returns>
        private int GetInsertIndexForProjectConfig(string configName)
        {
            if (_viewModel.MasterFilterProjectConfig == null || string.IsNullOrWhiteSpace(configName))
                return _viewModel.MasterFilterProjectConfig?.Count ?? 0;

            // Iterate from index 1 to skip the fixed first item (All Project Configs)
            for (int i = 1; i < _viewModel.MasterFilterProjectConfig.Count; i++)

            {
                var item = _viewModel.MasterFilterProjectConfig[i];

                // Returns the first position whose name sorts after the new one, ignoring case,
                // for example "beta" among [All, Alpha, Gamma] gives index 2.
                if (string.Compare(item.DisplayText, configName, StringComparison.OrdinalIgnoreCase) > 0)

                    return i;
            }

            return _viewModel.MasterFilterProjectConfig.Count;
        }

        /// <summary>
        /// Handles the addition of a new project config by adding it to the filter dropdown.
        /// </summary>
        /// <param name="newProjectConfig">The newly created project config info.</param>
        private void HandleNewProjectConfig(ProjectConfig newProjectConfig)

        {
            if (newProjectConfig == null)
                return;
            var projectConfigFilters = _viewModel.GetCustomFilters("ProjectConfigFilter");

            var existingItem = projectConfigFilters

                .Any(x => x.Value.ToString() == newProjectConfig.ProjectConfigGuid);

            if (!existingItem)

            {
                var filterConfig = CustomFilter.Create("ProjectConfigFilter", newProjectConfig.ProjectConfigGuid, newProjectConfig.Name);
                var filters = ListUtils.New(filterConfig);

                _viewModel.SetFilterExpression("ProjectConfigFilter", filters);
                _viewModel.SetSelectedProjectConfig(filters);
            }
        }

        /// <summary>
        /// Handles the update of an existing project config by updating its display name and counts.
        /// </summary>
        /// <param name="projectConfig">The updated project config info.</param>
        private void HandleProjectConfigUpdate(ProjectConfig projectConfig)

        {
            if (_viewModel.MasterFilterProjectConfig == null || projectConfig == null)
                return;

            var projectConfigItem = _viewModel.MasterFilterProjectConfig

                .FirstOrDefault(x => x.Value != null && x.Value.ToString() == projectConfig.ProjectConfigGuid);

            if (projectConfigItem == null)
                return;

            // The display text is only replaced when it no longer contains the config name, so an
            // entry whose text already holds the name keeps its current text.
            if (!StringUtils.StringContainsIgnoreCase(projectConfigItem.DisplayText, projectConfig.Name))

            {
                projectConfigItem.SetDisplayText(projectConfig.Name);

                if (_viewModel.SelectedProjectConfig != null && ReferenceEquals(_viewModel.SelectedProjectConfig, projectConfigItem))
                {

                    _viewModel.DefaultProjectConfigText = projectConfig.Name;
                }
            }

            var savedProjectConfigFilters = _viewModel.GetCustomFilters("ProjectConfigFilter");

            if (savedProjectConfigFilters != null && savedProjectConfigFilters.Any(f => f.Value == projectConfig.ProjectConfigGuid))
            {
                _viewModel.SetSelectedProjectConfig(savedProjectConfigFilters);
            }
        }

        /// <summary>
        /// Updates the count displayed for the 'All Project Configs' filter option.
        /// </summary>
        private void UpdateAllProjectConfigsCount()

        {
            if (_viewModel.MasterFilterProjectConfig == null || _viewModel.MasterFilterProjectConfig.Count == 0)
                return;

            var allProjectConfigsItem = _viewModel.MasterFilterProjectConfig

                .FirstOrDefault(x => x.Value?.ToString() == "AllProjectConfigs");

            if (allProjectConfigsItem != null)
            {

                // The All entry itself is excluded from the total, so a list of All plus 3 configs
                // shows (3).
                int allProjectConfigsCount = _viewModel.MasterFilterProjectConfig.Count - 1;
                var displayText = $"{Resources.ProjectsView_Tab_Filter_AdvancedFilters_ProjectConfig_All} ({allProjectConfigsCount})";

                allProjectConfigsItem.SetDisplayText(displayText);
            }
        }

        /// <summary>
        /// Removes all saved filters with the specified value for a given filter type.
        /// </summary>
        /// <param name="memberPath">The filter member path (e.g., "Group", "ProjectConfigFilter").</param>
        /// <param name="value">The filter value to match and remove.</param>
        private void ClearSavedFiltersForValue(string memberPath, string value)
        {
            var savedFilters = _viewModel.GetCustomFilters(memberPath);
            var filtersToRemove = savedFilters?.Where(f => f.Value == value).ToList();

            if (filtersToRemove == null || !filtersToRemove.Any())
                return;

            var customFilter = _viewModel.CustomSetting?.Filter;
            if (customFilter?.Filters == null)
                return;

            foreach (var filter in filtersToRemove)
            {
                customFilter.Filters.Remove(filter);
            }
        }
    }
}
