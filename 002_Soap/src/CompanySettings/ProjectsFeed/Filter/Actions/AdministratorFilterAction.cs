/*
 * Keeps the administrator entries of a shared FilterViewModel in step with administrator create,
 * modify and delete events. RefreshAdministratorFilters runs on the view model's UI dispatcher
 * with property-change notifications suppressed. It passes the event to a create, update or delete
 * handler, then rewrites the count on the "AllAdministrators" entry, refreshes the administrator
 * collection view and has the view model ensure its filter state. Entries are matched by comparing
 * each entry's Value text with the administrator's Email. New or renamed entries are placed by a
 * case-insensitive ordinal comparison of display text that skips the first entry.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Soap.CustomControls.TreeListView.FilterControl;
using Soap.Models;
using Soap.Utils;

namespace Soap.CompanySettings.ProjectsFeed.Filter.Actions
{
    public class AdministratorFilterAction
    {
        private readonly FilterViewModel _viewModel;

        public AdministratorFilterAction(FilterViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        public void RefreshAdministratorFilters(FilterOperationType operationType, AdminInfo adminInfo)
        {
            // A null adminInfo returns before dispatching, so the count, the collection view and
            // the filter state are left as they were.
            if (adminInfo == null) return;

            _viewModel.Parent.UIDispatcher.Invoke(() =>
            {
                _viewModel.SuppressPropertyChangeNotifications(() =>
                {
                    // An operation type other than these three skips the handlers but still runs
                    // the count update and refresh below.
                    switch (operationType)
                    {
                        case FilterOperationType.New:
                            HandleAdministratorCreate(adminInfo);
                            break;
                        case FilterOperationType.Modify:
                            HandleAdministratorUpdate(adminInfo);
                            break;
                        case FilterOperationType.Delete:
                            HandleAdministratorDelete(adminInfo);
                            break;
                    }

                    // Runs after the handler so the count reflects the entry just inserted or
                    // removed.
                    UpdateAllAdministratorsCount();
                    _viewModel.AdministratorCollection?.Refresh();
                    _viewModel.EnsureFilterState();
                });
            });
        }

        private void HandleAdministratorCreate(AdminInfo adminInfo)
        {
            // Deleted administrators are not added, and an existing entry with the same Email
            // stops the insert, so a repeated create event leaves a single entry.
            if (_viewModel.MasterFilterAdministrators == null || adminInfo == null || adminInfo.IsDeleted)
                return;

            var existingAdmin = _viewModel.MasterFilterAdministrators.FirstOrDefault(x =>
                x.Value != null && x.Value.ToString() == adminInfo.Email);
            
            if (existingAdmin != null)
                return;

            // The position comes from first and last name joined by a space, while the shown text
            // is FullName.
            string adminName = string.Format("{0} {1}", adminInfo.FirstName, adminInfo.LastName);
            var newAdminDesc = new FilterDescriptionViewModel(
                new FilterDescription("AdministratorFilter", adminInfo.FullName, adminInfo.Email, true));
            // Forwards changes on the entry to the view model; the delete handler removes this
            // subscription again.
            newAdminDesc.PropertyChanged += OnFilterItemPropertyChanged;

            int insertIndex = GetInsertIndexForAdministrator(adminName);
            _viewModel.MasterFilterAdministrators.Insert(insertIndex, newAdminDesc);
        }

        private void HandleAdministratorUpdate(AdminInfo adminInfo)
        {
            if (_viewModel.MasterFilterAdministrators == null || adminInfo == null)
                return;

            var existingAdmin = _viewModel.MasterFilterAdministrators.FirstOrDefault(x =>
                x.Value != null && x.Value.ToString() == adminInfo.Email);

            if (existingAdmin != null)
            {
                // The entry changes only when its display text does not contain the full name,
                // ignoring case; "Ann Lee (admin)" containing "Ann Lee" is left alone.
                if (!StringUtils.StringContainsIgnoreCase(existingAdmin.DisplayText, adminInfo.FullName))
                {
                    existingAdmin.SetDisplayText(adminInfo.FullName);

                    if (_viewModel.SelectedAdministrator != null &&
                        _viewModel.SelectedAdministrator == existingAdmin)
                    {
                        _viewModel.DefaultAdministratorText = adminInfo.FullName;
                    }

                    // Removing before reinserting moves the entry to its sorted place, and
                    // GetInsertIndexForAdministrator does not compare against the entry itself.
                    _viewModel.MasterFilterAdministrators.Remove(existingAdmin);
                    int insertIndex = GetInsertIndexForAdministrator(adminInfo.FullName);
                    _viewModel.MasterFilterAdministrators.Insert(insertIndex, existingAdmin);
                }
            }
        }

        private void HandleAdministratorDelete(AdminInfo adminInfo)
        {
            if (_viewModel.MasterFilterAdministrators == null || adminInfo == null)
                return;

            var existingAdmin = _viewModel.MasterFilterAdministrators.FirstOrDefault(x =>
                x.Value != null && x.Value.ToString() == adminInfo.Email);

            if (existingAdmin != null)
            {
                existingAdmin.PropertyChanged -= OnFilterItemPropertyChanged;

                // A selected entry that is being deleted passes the selection to the
                // "AllAdministrators" entry, or to null if there is none.
                if (_viewModel.SelectedAdministrator != null &&
                    _viewModel.SelectedAdministrator == existingAdmin)
                {
                    _viewModel.SelectedAdministrator = _viewModel.MasterFilterAdministrators
                        .FirstOrDefault(x => x.Value?.ToString() == "AllAdministrators");
                }

                _viewModel.MasterFilterAdministrators.Remove(existingAdmin);
                // Saved custom filters on this email are dropped as well, so the saved setting no
                // longer points at the removed administrator.
                ClearSavedFiltersForValue("AdministratorFilter", adminInfo.Email);
            }
        }

        /// <summary>
        /// Returns the index of the first entry from index 1 whose display text sorts after
        /// adminName, leaving index 0 as the head entry; with [All, "Ann", "Carl"] and "Bob", index
        /// 1 sorts before and index 2 after, so 2 is returned. A null list gives 0, and a blank
        /// name or no later entry gives Count.
        /// </summary>
        private int GetInsertIndexForAdministrator(string adminName)
        {
            if (_viewModel.MasterFilterAdministrators == null || string.IsNullOrWhiteSpace(adminName))
                return _viewModel.MasterFilterAdministrators?.Count ?? 0;

            for (int i = 1; i < _viewModel.MasterFilterAdministrators.Count; i++)
            {
                if (string.Compare(_viewModel.MasterFilterAdministrators[i].DisplayText, adminName,
                    StringComparison.OrdinalIgnoreCase) > 0)
                {
                    return i;
                }
            }
            return _viewModel.MasterFilterAdministrators.Count;
        }

        private void UpdateAllAdministratorsCount()
        {
            if (_viewModel.MasterFilterAdministrators == null || 
                _viewModel.MasterFilterAdministrators.Count == 0)
                return;

            var allAdminsItem = _viewModel.MasterFilterAdministrators
                .FirstOrDefault(x => x.Value?.ToString() == "AllAdministrators");
            
            if (allAdminsItem != null)
            {
                // One is subtracted for the "AllAdministrators" entry itself, so four entries show
                // "(3)".
                int adminCount = _viewModel.MasterFilterAdministrators.Count - 1;
                string displayText = string.Format("{0} ({1})",
                    Properties.Resources.ProjectsView_Tab_Filter_AdvancedFilters_Administrator_All,
                    adminCount);
                allAdminsItem.SetDisplayText(displayText);
            }
        }

        private void OnFilterItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            _viewModel.OnFilterItemPropertyChanged(sender, e);
        }

        private void ClearSavedFiltersForValue(string memberPath, string value)
        {
            // ToList takes a fixed snapshot of the matches before any of them are removed from the
            // setting.
            var filters = _viewModel.GetCustomFilters(memberPath)
                            ?.Where(f => f.Value == value)
                            ?.ToList();

            if (filters != null && filters.Any())
            {
                var projectFilter = _viewModel.CustomSetting?.Filter;
                if (projectFilter?.Filters != null)
                {
                    foreach (var filter in filters)
                    {
                        projectFilter.Filters.Remove(filter);
                    }
                }
            }
        }
    }
}
