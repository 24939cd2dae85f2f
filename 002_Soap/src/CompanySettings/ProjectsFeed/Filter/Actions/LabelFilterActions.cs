using Soap.Model;
using Soap.Models;
using Soap.MVVM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Soap.CompanySettings.ProjectsFeed.Filter.Actions
{
    /// <summary>
    /// Label-specific filtering actions for FilterViewModel.
    /// Handles Label table change events and manages Label filters in the UI.
    /// </summary>
    public class LabelFilterActions
    {
        private readonly FilterViewModel _viewModel;

        /// <summary>
        /// Relay command to toggle the label match condition between "match all" and "match any" modes.
        /// </summary>
        public ActionRelayCommand LabelMatchConditionCommand { get; private set; }

        /// <summary>
        /// Relay command to clear the currently selected label filter.
        /// </summary>
        public ActionRelayCommand ClearSelectedFilterLabelCommand { get; private set; }

        /// <summary>
        /// Relay command to add a label to the active filter selection.
        /// </summary>
        public ActionRelayParameterCommand AddLabelToFilterCommand { get; private set; }

        /// <summary>
        /// Relay command to remove a label from the active filter selection.
        /// </summary>
        public ActionRelayParameterCommand RemoveLabelFromFilterCommand { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LabelFilterActions"/> class.
        /// </summary>
        /// <param name="viewModel">The parent FilterViewModel instance.</param>
        public LabelFilterActions(FilterViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        /// <summary>
        /// Initializes the relay commands for label filtering.
        /// </summary>
        public void InitializeCommands()
        {
            LabelMatchConditionCommand = new ActionRelayCommand(LabelMatchCondition);
            ClearSelectedFilterLabelCommand = new ActionRelayCommand(ClearSelectedFilterLabel);
            AddLabelToFilterCommand = new ActionRelayParameterCommand(AddLabelToFilter);
            RemoveLabelFromFilterCommand = new ActionRelayParameterCommand(RemoveLabelFromFilter);
        }

        /// <summary>
        /// Toggles the label match condition between "match all selected" and "match any selected" modes.
        /// </summary>
        private void LabelMatchCondition()
        {
            // The flag is flipped first and the new value then pushed into the saved tag filter,
            // so view model and setting agree before the reload.
            _viewModel.LabelMatchAll = !_viewModel.LabelMatchAll;

            _viewModel.CustomSetting?.Filter?.TagFilter?.SetMatchAll(_viewModel.LabelMatchAll);

            // Every label change ends with a forced reload that also drops the cached ids, since
            // the set of matching projects can change with the match mode.
            EnsureFilterStateAndLoad();
        }

        /// <summary>
        /// Clears all selected labels from the filter and resets the tag filter.
        /// </summary>
        private void ClearSelectedFilterLabel()
        {
            if (_viewModel.FilterLabels?.Any() == true)

            {
                _viewModel.FilterLabels.Clear();
            }
            // The saved label filter is cleared as well as the visible list, otherwise the next
            // load would still filter by the old labels.
            _viewModel.ClearSavedLabelsFilter();

            ShowLabelSelectionTray();

            EnsureFilterStateAndLoad();

        }

        /// <summary>
        /// Adds or removes a label from the filter selection. If the label is already selected, it is removed.
        /// </summary>
        /// <param name="filterParameter">The <see cref="Label"/> item to toggle in the filter.</param>
        private void AddLabelToFilter(object filterParameter)
        {
            if (filterParameter is not Label lbl)
                return;

            // Makes sure a list exists before the lookup, so the first label can be added when
            // none was selected yet.
            _viewModel.FilterLabels ??= [];

            // Labels are matched by Guid, so the same label passed as a different object still
            // counts as selected.
            var matchingFilter = _viewModel.FilterLabels?.FirstOrDefault(x => x.Item?.Guid == lbl.Guid);

            if (matchingFilter == null)
            {
                var selectedLabel = new SelectableItem<Label>(lbl, true);

                _viewModel.FilterLabels?.Add(selectedLabel);

                AddLabelFilterToCustomSetting();
            }
            else
            {
                // A second pick of an already selected label acts as a toggle and removes it.
                RemoveLabelFromFilterCommand.Execute(matchingFilter.Item);
            }

            // The list is replaced by a new collection sorted by name, so bindings see a fresh
            // instance and the tray stays alphabetical.
            _viewModel.FilterLabels = new ObservableCollection<SelectableItem<Label>>(

                _viewModel.FilterLabels.OrderBy(x => x.Item?.Name).ToList());

            if (!_viewModel.ExpandLabelSection)
            {
                _viewModel.ExpandLabelSection = true;
            }
        }

        /// <summary>
        /// Persists the currently selected labels as a tag filter in the custom settings and updates the UI.
        /// </summary>
        private void AddLabelFilterToCustomSetting()

        {
            // The tag filter is rebuilt from the whole current selection rather than appended to,
            // so it always holds exactly the selected label guids.
            var tagFilter = CustomTagFilter.Create(

                [.. _viewModel.FilterLabels.Select(x => x.Item.Guid)],

                 _viewModel.LabelMatchAll);

            _viewModel.SetLabelFilter("Tags", tagFilter);

            ShowLabelSelectionTray();
            EnsureFilterStateAndLoad();

        }

        /// <summary>
        /// Removes a label from the filter selection and updates the tag filter and UI state.
        /// </summary>
        /// <param name="filterParameter">The <see cref="Label"/> item to remove from the filter.</param>
        private void RemoveLabelFromFilter(object filterParameter)
        {
            if (filterParameter is not Label lbl)
                return;

            _viewModel.FilterLabels ??= [];

            var match = _viewModel.FilterLabels?.FirstOrDefault(x => x.Item?.Guid == lbl.Guid);

            if (match != null)
            {
                _viewModel.FilterLabels?.Remove(match);
                var tagFilter = _viewModel.CustomSetting?.Filter?.TagFilter;

                // Only the matching guid is removed from the saved tag filter; the match mode and
                // other labels stay as they are.
                var itemToRemove = tagFilter?.LabelsGuid?.FirstOrDefault(x => x == match.Item.Guid);

                if (itemToRemove != null)
                {
                    tagFilter.LabelsGuid.Remove(itemToRemove);
                }

                ShowLabelSelectionTray();
                EnsureFilterStateAndLoad();
            }
        }

        /// <summary>
        /// Updates visibility flags for the label match condition and the filter selection tray
        /// based on the current label selection count.
        /// </summary>
        public void ShowLabelSelectionTray()
        {
            // The all or any switch only matters with two or more labels, so it is shown only
            // then, while the tray shows for one or more.
            var hasMultipleSelections = _viewModel.FilterLabels.Count > 1;
            _viewModel.IsLabelMatchConditionVisible = hasMultipleSelections;
            _viewModel.IsLabelFilterSelectionTrayVisible = _viewModel.FilterLabels.Count > 0;
        }

        /// <summary>
        /// Ensures the filter state is applied and triggers an asynchronous reload of the tab items.
        /// </summary>
        private void EnsureFilterStateAndLoad()
        {
            _viewModel.EnsureFilterState();
            // Passes forceLoad and cache invalidation so a filter change is never served from
            // stale cached results.
            _viewModel.Tab.LoadItemsAsync(true, true);
        }
    }
}
