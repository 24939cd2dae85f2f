using Soap.CompanySettings.ProjectsFeed.Filter.Actions;
using Soap.CustomControls.TreeListView.FilterControl;
using Soap.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace Soap.CompanySettings.ProjectsFeed.Filter.Actions
{
    /// <summary>
    /// Group-specific filtering actions for FilterViewModel.
    /// Handles Group table change events and manages Groups filters in the UI.
    /// </summary>
    public class GroupFilterAction

    {
        private readonly FilterViewModel _viewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupFilterAction"/> class.
        /// </summary>
        /// <param name="viewModel">The parent FilterViewModel instance.</param>
        public GroupFilterAction(FilterViewModel viewModel)

        {
            _viewModel = viewModel;
        }

        /// <summary>
        /// Refreshes group filters in the UI based on the changed group.
        /// Called when a group is created, modified, or deleted.
        /// </summary>
        /// <param name="operationType">The type of operation (New, Modify, Delete).</param>
        /// <param name="groupInfo">The affected group info, or null for refresh-all operations.</param>
        public void RefreshGroupFilters(FilterOperationType operationType, ProjectGroupInfo groupInfo)

        {
            // A null group means no targeted change, and this method does nothing for it, not even
            // the view refresh.
            if (groupInfo == null)
                return;

            // Marshalled onto the UI dispatcher because the bound filter collections may only be
            // changed from the UI thread, and the table change events that call this may arrive on
            // other threads.
            _viewModel.Parent.UIDispatcher.Invoke(() =>

            {
                // Notifications are held back while the list is edited so that one change does not
                // fire a storm of filter reloads; the single collection view refresh afterwards
                // redraws the dropdown once.
                _viewModel.SuppressPropertyChangeNotifications(() =>

                {
                    // Any other operation type, such as All, falls through with no list change and
                    // only refreshes the view.
                    switch (operationType)
                    {
                        case FilterOperationType.New:
                            HandleGroupCreate(groupInfo);
                            break;
                        case FilterOperationType.Modify:
                            HandleGroupUpdate(groupInfo);
                            break;
                        case FilterOperationType.Delete:
                            HandleGroupDelete(groupInfo);
                            break;
                    }
                    _viewModel.GroupCollection?.Refresh();
                });
            });
        }

        /// <summary>
        /// Handles the creation of a new group by adding it to the filter dropdown.
        /// Skips if a filter item with the same value already exists.
        /// </summary>
        /// <param name="groupInfo">The newly created group info.</param>
        private void HandleGroupCreate(ProjectGroupInfo groupInfo)
        {
            if (_viewModel.MasterFilterGroups == null || groupInfo == null)
                return;

            // Items are matched by their GroupGuid value, never by display name, because names can
            // be renamed or repeated while the guid stays stable.
            var existingItem = _viewModel.MasterFilterGroups

                .FirstOrDefault(x => x.Value != null && x.Value.ToString() == groupInfo.GroupGuid);

            // A duplicate create event for a group already in the list is ignored so the dropdown
            // never shows the same group twice.
            if (existingItem != null)
                return;

            // The count is refreshed before the item is built so the new entry shows an up-to-date
            // model count from the start.
            groupInfo.RefreshModelCount();

            var newGroupName = groupInfo.GroupDisplayName;

            // Filter description uses unique string value (GroupGuid) for API, while group DisplayText (group_name) remains visible to the user
            var newFilterItem = new FilterDescriptionViewModel(

                new FilterDescription("Group", newGroupName, groupInfo.GroupGuid));

            // The same handler is unhooked on delete; every item added here must stay subscribed
            // until it is removed, or selection changes on it would go unnoticed.
            newFilterItem.PropertyChanged += OnFilterItemPropertyChanged;

            // The index is computed before insertion against the current list, so the list stays
            // sorted by display name.
            var insertIndex = GetInsertIndexForGroup(newGroupName);
            _viewModel.MasterFilterGroups.Insert(insertIndex, newFilterItem);
        }

        /// <summary>
        /// Handles the update of an existing group by updating its display name and counts.
        /// If currently selected, refreshes the displayed filter text.
        /// </summary>
        /// <param name="groupInfo">The updated group info.</param>
        private void HandleGroupUpdate(ProjectGroupInfo groupInfo)

        {
            if (_viewModel.MasterFilterGroups == null || groupInfo == null)
                return;

            var groupItem = _viewModel.MasterFilterGroups

                .FirstOrDefault(x => x.Value != null && x.Value.ToString() == groupInfo.GroupGuid);

            if (groupItem == null)
                return;

            groupInfo.RefreshModelCount();

            // Filter description uses unique string value (GroupGuid) for API, while group DisplayText (group_name) remains visible to the user
            var displayText = groupInfo.GroupDisplayName;
            // Only the visible text changes; the guid value stays, so saved filters that point at
            // this group keep matching it.
            groupItem.SetDisplayText(displayText);

            // Reference equality is used because the selected item is this very list entry; if it
            // is selected, the collapsed dropdown text must follow the rename too.
            if (_viewModel.SelectedGroup != null && ReferenceEquals(_viewModel.SelectedGroup, groupItem))
            {

                _viewModel.DefaultGroupText = displayText;
            }

            var savedGroupFilters = _viewModel.GetCustomFilters("Group");

            if (savedGroupFilters != null && savedGroupFilters.Any(f => f.Value == groupInfo.GroupGuid))
            {

                // Reapplying the saved filters rebuilds the selection, so a renamed group that is
                // part of the saved filter shows its new name.
                _viewModel.SetSelectedGroup(savedGroupFilters);
            }
        }

        /// <summary>
        /// Handles the deletion of a group by removing it from the filter dropdown.
        /// If the deleted filter was active, resets to 'All Groups'.
        /// </summary>
        /// <param name="groupInfo">The deleted group info.</param>
        private void HandleGroupDelete(ProjectGroupInfo groupInfo)

        {
            if (_viewModel.MasterFilterGroups == null || groupInfo == null)
                return;

            var groupItem = _viewModel.MasterFilterGroups

                .FirstOrDefault(x => x.Value != null && x.Value.ToString() == groupInfo.GroupGuid);

            if (groupItem == null)
                return;

            // Unhooked before removal so the dropped item holds no reference back to this action
            // and raises no further filter changes.
            groupItem.PropertyChanged -= OnFilterItemPropertyChanged;
            _viewModel.MasterFilterGroups.Remove(groupItem);

            bool shouldSaveFilters = false;

            var savedGroupFilters = _viewModel.GetCustomFilters("Group");

            if (savedGroupFilters != null)
            {
                var groupFilterToRemove = savedGroupFilters

                    .FirstOrDefault(f => f.Value == groupInfo.GroupGuid);

                if (groupFilterToRemove != null)
                {
                    // The saved filter is taken out of both the local list and the persisted
                    // setting, so the two agree before saving.
                    savedGroupFilters.Remove(groupFilterToRemove);

                    if (_viewModel.CustomSetting?.Filter?.Filters != null)
                    {
                        _viewModel.CustomSetting?.Filter.Filters.Remove(groupFilterToRemove);
                    }

                    shouldSaveFilters = true;
                }

                // When no group filters remain, the selection falls back to the All Groups entry
                // so the feed is not left filtering on a group that no longer exists.
                if (!savedGroupFilters.Any())
                {
                    var allGroupsItem = _viewModel.MasterFilterGroups?

                        .FirstOrDefault(x => x.Value?.ToString() == "AllGroups");

                    _viewModel.SelectedGroup = allGroupsItem;
                    shouldSaveFilters = true;
                }

                // Saving is only triggered when something actually changed, which avoids a
                // needless write on every delete.
                if (shouldSaveFilters)

                {
                    _viewModel.Parent.SaveTabFilterCommand.Execute(null);
                }
            }
        }

        /// <summary>
        /// Returns the index at which a new group filter should be inserted, keeping the list alphabetically sorted.
        /// The built-in items (AllGroups, UngroupedProject) are skipped.
        /// </summary>
        /// <param name="groupName">The display name of the group being inserted.</param>
        /// <returns>The zero-based insertion index.</returns>
        private int GetInsertIndexForGroup(string groupName)
        {
            // With no list or a blank name the item is appended at the end; a null list gives
            // index 0.
            if (_viewModel.MasterFilterGroups == null || string.IsNullOrWhiteSpace(groupName))
                return _viewModel.MasterFilterGroups?.Count ?? 0;

            for (int i = 0; i < _viewModel.MasterFilterGroups.Count; i++)

            {
                var item = _viewModel.MasterFilterGroups[i];

                var value = item.Value?.ToString();

                // The built-in entries are skipped wherever they sit, so their fixed place is
                // never taken by a user group.
                if (value == "AllGroups" || value == "UngroupedProject")
                    continue;

                // Returns the first position whose name sorts after the new one, ignoring case;
                // for example inserting "beta" into [All, Ungrouped, Alpha, Gamma] gives index 3.
                if (string.Compare(item.DisplayText, groupName, StringComparison.OrdinalIgnoreCase) > 0)
                    return i;
            }

            return _viewModel.MasterFilterGroups.Count;
        }

        private void OnFilterItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _viewModel.OnFilterItemPropertyChanged(sender, e);
        }

        /// <summary>
        /// Removes all saved filters with the specified value for a given filter type.
        /// </summary>
        /// <param name="memberPath">The filter member path (e.g., "Group", "ProjectConfigFilter").</param>
        /// <param name="value">The filter value to match and remove.</param>
        [Obsolete("No in use for now.", true)]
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
