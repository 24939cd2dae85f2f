/*
 * Turns the checked state of the projects feed's filter lists into filter expressions on the
 * shared FilterViewModel and then reloads the tab's items. The Select All and Select None commands
 * set IsActive on the checkable items of the bound collection and call DebounceFilter.
 * DebounceFilter waits one second, rebuilds the group filter and every multiselect filter from the
 * active items, then calls FilterChanged. The "Immediately" methods skip the wait and rebuild only
 * the requested filter. Each rebuild either sets a filter for a member path from the active items
 * or clears the saved filter for that path when no item is active.
 */
using Soap.CustomControls.TreeListView;
using Soap.CustomControls.TreeListView.FilterControl;
using Soap.Models;
using Soap.MVVM;
using Soap.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;

namespace Soap.CompanySettings.ProjectsFeed.Filter.Actions
{
    public class FilterManagementActions
    {
        private readonly FilterViewModel _viewModel;
        /// <summary>
        /// Token source of the pending delayed refresh; each DebounceFilter call cancels the
        /// previous one, so only the last call within the one-second window applies the filters.
        /// </summary>
        private CancellationTokenSource _debounceTokenSource;

        public FilterManagementActions(FilterViewModel viewModel)
        {
            _viewModel = viewModel;

            SelectAllCommand = new ActionRelayParameterCommand(SelectAll, CanExecuteSelectAll);
            SelectNoneCommand = new ActionRelayParameterCommand(SelectNone, CanExecuteSelectNone);
        }

        public ActionRelayParameterCommand SelectAllCommand { get; }
        public ActionRelayParameterCommand SelectNoneCommand { get; }

        /// <summary>
        /// Accepts either the collection itself or a ListCollectionView over it, and yields only
        /// checkable items. Any other parameter type, or a view whose source is not a
        /// FilterDescriptionViewModelCollection, leaves the result null. Callers treat null as
        /// nothing to change and as a disabled command.
        /// </summary>
        private void EnsureParameterCollection(object parameter, out List<FilterDescriptionViewModel> castedCollection)
        {
            castedCollection = null;
            if (parameter is FilterDescriptionViewModelCollection collection)
            {
                castedCollection = collection.Where(x => x.IsCheckable).ToList();
            }

            else if (parameter is ListCollectionView listCollection)
            {
                castedCollection = (listCollection.SourceCollection as FilterDescriptionViewModelCollection)?.Where(x => x.IsCheckable).ToList();

                // For GroupFilter, we also need to ensure that the filtered list is used, if the user has
                // searched for any particular group.
                string groupSearch = _viewModel?.GroupSearchText;
                // The group search narrows only the ListCollectionView branch. With search text
                // "des", only items whose DisplayText matches "des" under StringContainsIgnoreCase
                // are kept, so Select All or Select None then touches only the groups the search
                // leaves in the list.
                if (!string.IsNullOrWhiteSpace(groupSearch))
                {
                    castedCollection = castedCollection?.Where(x => x.DisplayText.StringContainsIgnoreCase(groupSearch)).ToList();
                }
            }
        }

        private void SelectAll(object parameter)
        {
            if (parameter is null)
            {
                return;
            }

            EnsureParameterCollection(parameter, out List<FilterDescriptionViewModel> castedCollection);
            // An empty or unresolved list changes nothing and schedules no refresh.
            if (castedCollection != null && castedCollection.Any())
            {
                foreach (FilterDescriptionViewModel item in castedCollection)
                {
                    item.IsActive = true;
                }

                // Going through the debounce lets repeated clicks within a second collapse into
                // one filter rebuild and one reload.
                DebounceFilter();
            }
        }

        private bool CanExecuteSelectAll(object parameter)
        {
            if (parameter is null)
            {
                return false;
            }

            EnsureParameterCollection(parameter, out List<FilterDescriptionViewModel> castedCollection);

            // Enabled only while at least one checkable item is unchecked, so Select All turns off
            // once everything is checked. The list is rebuilt on every CanExecute query.
            return castedCollection != null && castedCollection.Any(x => !x.IsActive);
        }

        private void SelectNone(object parameter)
        {
            if (parameter is null)
            {
                return;
            }

            EnsureParameterCollection(parameter, out List<FilterDescriptionViewModel> castedCollection);
            if (castedCollection != null && castedCollection.Any())
            {
                foreach (FilterDescriptionViewModel item in castedCollection)
                {
                    item.IsActive = false;
                }

                DebounceFilter();
            }
        }

        private bool CanExecuteSelectNone(object parameter)
        {
            if (parameter is null)
            {
                return false;
            }

            EnsureParameterCollection(parameter, out List<FilterDescriptionViewModel> castedCollection);

            // Mirror of CanExecuteSelectAll: enabled only while at least one checkable item is
            // checked.
            return castedCollection != null && castedCollection.Any(x => x.IsActive);
        }

        /// <summary>
        /// Rebuilds the "Group" filter from the active MasterFilterGroups. Group is handled here
        /// rather than in ApplyMultiSelectFilter, whose configuration switch has no Group case.
        /// </summary>
        private void ApplyGroupFilter()
        {
            // Collect selected names.
            List<CustomFilter> filters = CustomFilter.Create(_viewModel.MasterFilterGroups.Where(x => x.IsActive).ToList(), false);

            if (filters.Any())
            {
                // Logic to prevent the filters from being applied to default selections.
                _viewModel.SuppressPropertyChangeNotifications(() => { _viewModel.SelectedGroup = null; });

                // SelectedGroup is reset before the expression is set, and the reset runs without
                // raising property-change notifications.
                _viewModel.SetFilterExpression("Group", filters);
            }
            else
            {
                // When no group is checked, the saved group filters are cleared unless the
                // selected group's value is "UngroupedProject", in which case they stay as they
                // are.
                if (!(_viewModel.SelectedGroup?.Value?.ToString()?.Equals("UngroupedProject") ?? false))
                {
                    _viewModel.ClearSavedCustomFilters("Group");
                }
            }
        }

        /// <summary>
        /// rangeFilter chooses CustomRangeFilter.Create, SetRangeFilter and ClearSavedRangeFilters
        /// in place of the CustomFilter methods; the member path is the same either way. A type
        /// with no configuration, such as Group, returns early and changes nothing.
        /// </summary>
        private void ApplyMultiSelectFilter(MultiselectFilterType multiSelectFilter, bool rangeFilter = false)
        {
            // Determine the filter configuration based on the multiselect filter type.
            FilterConfiguration filterConfig = GetMultiselectFilterConfiguration(multiSelectFilter);
            if (filterConfig == null)
            {
                return;
            }

            List<FilterDescriptionViewModel> activeFilters = filterConfig.FilterDescriptions.Where(x => x.IsActive).ToList();

            // Apply the filter using the appropriate creation method.
            if (!rangeFilter)
            {
                List<CustomFilter> filters = CustomFilter.Create(activeFilters, false);
                if (filters.Any())
                {
                    // Clear the default selection to prevent applying duplicate filters.
                    _viewModel.SuppressPropertyChangeNotifications(() => { filterConfig.ClearSelectedProperty?.Invoke(); });

                    _viewModel.SetFilterExpression(filterConfig.MemberPath, filters);
                }
                else
                {
                    // Clear any previously applied filter.
                    _viewModel.ClearSavedCustomFilters(filterConfig.MemberPath);
                }
            }
            else
            {
                List<CustomRangeFilter> filters = CustomRangeFilter.Create(activeFilters);
                if (filters.Any())
                {
                    // Clear the default selection to prevent applying duplicate filters.
                    _viewModel.SuppressPropertyChangeNotifications(() => { filterConfig.ClearSelectedProperty?.Invoke(); });

                    _viewModel.SetRangeFilter(filterConfig.MemberPath, filters);
                }
                else
                {
                    // Clear any previously applied filter.
                    _viewModel.ClearSavedRangeFilters(filterConfig.MemberPath);
                }
            }
        }

        /// <summary>
        /// Retrieves the filter configuration details for a given multiselect filter category.
        /// </summary>
        /// <param name="filterType">The multiselect filter category.</param>
        /// <returns>
        /// An instance of <see cref="FilterConfiguration"/> containing the member path, the filter descriptions, and a callback
        /// to clear the associated UI selection.
        /// </returns>
        private FilterConfiguration GetMultiselectFilterConfiguration(MultiselectFilterType filterType)
        {
            // Each case binds a member path to its source collection and to the setter that clears
            // its single-selection property. Group and any other unlisted value return null.
            switch (filterType)
            {
                case MultiselectFilterType.RevitVersion:
                    return new FilterConfiguration
                    {
                        MemberPath = "RevitVersion",
                        FilterDescriptions = _viewModel.RevitVersionCollection,
                        ClearSelectedProperty = () => _viewModel.SelectedRevitVersion = null
                    };
                case MultiselectFilterType.FileSize:
                    return new FilterConfiguration
                    {
                        MemberPath = "FileSize",
                        FilterDescriptions = _viewModel.SizeCollection,
                        ClearSelectedProperty = () => _viewModel.SelectedFileSize = null
                    };
                case MultiselectFilterType.FileSizeTrend:
                    return new FilterConfiguration
                    {
                        MemberPath = "FileSizeTrend",
                        FilterDescriptions = _viewModel.FileSizeTrendCollection,
                        ClearSelectedProperty = () => _viewModel.SelectedFileSizeTrend = null
                    };
                case MultiselectFilterType.Administrator:
                    return new FilterConfiguration
                    {
                        MemberPath = "AdministratorFilter",
                        FilterDescriptions = _viewModel.MasterFilterAdministrators,
                        ClearSelectedProperty = () => _viewModel.SelectedAdministrator = null
                    };
                case MultiselectFilterType.ProjectConfig:
                    return new FilterConfiguration
                    {
                        MemberPath = "ProjectConfigFilter",
                        FilterDescriptions = _viewModel.MasterFilterProjectConfig,
                        ClearSelectedProperty = () => _viewModel.SelectedProjectConfig = null
                    };
                case MultiselectFilterType.MappingConfig:
                    return new FilterConfiguration
                    {
                        MemberPath = "MappingConfigFilter",
                        FilterDescriptions = _viewModel.MasterFilterMappingConfig,
                        ClearSelectedProperty = () => _viewModel.SelectedMappingConfig = null
                    };
                default:
                    return null;
            }
        }

        private void ApplyWorksharedFilter()
        {
            // The worksharing filter is not part of DebounceFilter; it is applied only through
            // ApplyWorksharedFilterImmediately. Unlike the other filters, it passes true to
            // CustomFilter.Create and clears no selected property.
            List<CustomFilter> filters = CustomFilter.Create(_viewModel.WorksharedCollection.Where(x => x.IsActive).ToList(), true);
            if (filters.Any())
            {
                _viewModel.SetFilterExpression("IsWorkshared", filters);
            }
            else
            {
                _viewModel.ClearSavedCustomFilters("IsWorkshared");
            }
        }

        public void ApplyMultiSelectFilterImmediately(MultiselectFilterType multiSelectFilter)
        {
            // Group goes to ApplyGroupFilter because GetMultiselectFilterConfiguration returns
            // null for it.
            if (multiSelectFilter == MultiselectFilterType.Group)
            {
                ApplyGroupFilter();
            }
            else
            {
                ApplyMultiSelectFilter(multiSelectFilter);
            }

            FilterChanged();
        }

        public void ApplyWorksharedFilterImmediately()
        {
            ApplyWorksharedFilter();

            FilterChanged();
        }

        /// <summary>
        /// As an async void method, it does not catch exceptions other than TaskCanceledException,
        /// and callers cannot await it.
        /// </summary>
        public async void DebounceFilter()
        {
            // Example: calls at 0 ms and 400 ms cancel the first delay, so the filters are rebuilt
            // once, at about 1400 ms.
            _debounceTokenSource?.Cancel();
            _debounceTokenSource = new CancellationTokenSource();

            CancellationToken token = _debounceTokenSource.Token;

            try
            {
                // Wait for 1 second.
                await Task.Delay(1000, token);

                ApplyGroupFilter();

                // Apply other filters.
                ApplyMultiSelectFilter(MultiselectFilterType.RevitVersion, true);
                ApplyMultiSelectFilter(MultiselectFilterType.FileSize, true);
                ApplyMultiSelectFilter(MultiselectFilterType.FileSizeTrend);
                ApplyMultiSelectFilter(MultiselectFilterType.Administrator);
                ApplyMultiSelectFilter(MultiselectFilterType.ProjectConfig);
                ApplyMultiSelectFilter(MultiselectFilterType.MappingConfig);

                // Runs only when the delay was not cancelled, so a superseded call neither
                // rebuilds filters nor reloads.
                FilterChanged();
            }
            catch (TaskCanceledException)
            {
                // Task was canceled: ignore.
            }
        }

        private void FilterChanged()
        {
            // Filter state is settled before the tab reloads its items from it.
            _viewModel.EnsureFilterState();
            _viewModel.Tab.LoadItemsAsync(true, true);
        }
        /// <summary>
        /// Marked obsolete with error set to true, so any call to it fails to compile.
        /// </summary>
        [System.Obsolete("No longer used", true)]
        public void ApplyGroupFilterImmediately()
        {

        }
    }
}
