/*
 * Manages the RegisteredDate and LastSavedDate filters of a shared FilterViewModel: its
 * quick-range checkbox flags, its from and to date strings, and the CustomRangeFilter entries
 * saved in its custom setting. On load, saved filters are read back into flags and dates, and
 * quick ranges then have their computed dates copied back into the saved filter. When a quick
 * range or a pair of dates is chosen, ManageDateRangeFilter builds a CustomRangeFilter from the
 * view model's date strings. It replaces the saved filter for that column, marks the setting dirty
 * and reloads the tab's items. Date strings are UTC in round-trip "O" format. They must be written
 * to the view model before ManageDateRangeFilter reads them.
 */
using System;
using Soap.CustomControls.TreeListView.FilterControl;
using Soap.Models;
using Soap.Utils;

namespace Soap.CompanySettings.ProjectsFeed.Filter.Actions
{
    public class DateFilterActions
    {
        private readonly FilterViewModel _viewModel;

        public DateFilterActions(FilterViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        #region Load and Apply Saved Filters

        public void LoadSavedDateFiltersAndApplyQuickRanges()
        {
            // Each column's load is bracketed by its own suppression flag on the view model, set
            // before the load and cleared after it.
            _viewModel.SuppressRegisterDateQuickRangeChanges = true;
            LoadSavedDateFilter("RegisteredDate", isRegisteredDate: true);
            _viewModel.SuppressRegisterDateQuickRangeChanges = false;

            _viewModel.SuppressLastSavedDateQuickRangeChanges = true;
            LoadSavedDateFilter("LastSavedDate", isRegisteredDate: false);
            _viewModel.SuppressLastSavedDateQuickRangeChanges = false;
            
            // Runs after both loads because it copies the dates that ApplySavedDateQuickRange has
            // just computed into saved quick-range filters that hold no dates.
            SetCustomDateIfQuickRangeExists();
        }

        private void LoadSavedDateFilter(string memberPath, bool isRegisteredDate)
        {
            var savedFilter = _viewModel.GetSingleRangeFilter(memberPath);
            if (savedFilter != null)
            {
                // A saved quick range takes priority over stored dates. A Custom range with both
                // ends restores the strings as stored. Any other case, such as Custom with a blank
                // end or no range type, loads nothing.
                if (savedFilter.RangeType.HasValue && savedFilter.RangeType != (int)DateRangeType.Custom)
                {
                    var rangeType = GetValidRangeType((DateRangeType)savedFilter.RangeType);
                    ApplySavedDateQuickRange(rangeType, isRegisteredDate);
                }
                else if (!string.IsNullOrWhiteSpace(savedFilter.FromRange) &&
                         !string.IsNullOrWhiteSpace(savedFilter.ToRange) &&
                         savedFilter.RangeType == (int)DateRangeType.Custom)
                {
                    if (isRegisteredDate)
                    {
                        _viewModel.RegisteredFromDate = savedFilter.FromRange;
                        _viewModel.RegisteredToDate = savedFilter.ToRange;
                    }
                    else
                    {
                        _viewModel.LastSavedFromDate = savedFilter.FromRange;
                        _viewModel.LastSavedToDate = savedFilter.ToRange;
                    }
                }
            }
        }

        /// <summary>
        /// Maps range types that have no checkbox to the closest one that has. Today and Yesterday
        /// become Last2Days, LastMonth becomes Last30Days and Last3Months becomes Last90Days, and
        /// other types pass through. For the registered date, Last2Days matches no flag, so all its
        /// flags stay cleared while its dates still cover that range.
        /// </summary>
        private DateRangeType GetValidRangeType(DateRangeType rangeType)
        {
            switch (rangeType)
            {
                case DateRangeType.Today:
                case DateRangeType.Yesterday:
                    return DateRangeType.Last2Days;
                case DateRangeType.LastMonth:
                    return DateRangeType.Last30Days;
                case DateRangeType.Last3Months:
                    return DateRangeType.Last90Days;
                default:
                    return rangeType;
            }
        }

        private void ApplySavedDateQuickRange(DateRangeType rangeType, bool isRegisteredDate)
        {
            // Set quick range flags without triggering filter application
            if (isRegisteredDate)
            {
                SetRegisterDateQuickRangeInternal(rangeType);
            }
            else
            {
                SetLastSavedDateQuickRangeInternal(rangeType);
            }
            
            // Set dates without triggering ApplyRegisteredDate/ApplyLastSavedDate
            SetDateBasedOnRangeType(rangeType, isRegisteredDate);
        }

        /// <summary>
        /// Fills From and To on a saved filter whose range type is not Custom (a null type
        /// included) and whose dates are both blank, using the view model's current strings.
        /// Filters that already hold a date, or are Custom, are left unchanged.
        /// </summary>
        public void SetCustomDateIfQuickRangeExists()
        {
            var registeredFilter = _viewModel.GetSingleRangeFilter("RegisteredDate");
            if (registeredFilter != null &&
                string.IsNullOrWhiteSpace(registeredFilter.FromRange) &&
                string.IsNullOrWhiteSpace(registeredFilter.ToRange) &&
                registeredFilter.RangeType != (int)DateRangeType.Custom)
            {
                registeredFilter.FromRange = _viewModel.RegisteredFromDate;
                registeredFilter.ToRange = _viewModel.RegisteredToDate;
            }

            var lastSavedFilter = _viewModel.GetSingleRangeFilter("LastSavedDate");
            if (lastSavedFilter != null &&
                string.IsNullOrWhiteSpace(lastSavedFilter.FromRange) &&
                string.IsNullOrWhiteSpace(lastSavedFilter.ToRange) &&
                lastSavedFilter.RangeType != (int)DateRangeType.Custom)
            {
                lastSavedFilter.FromRange = _viewModel.LastSavedFromDate;
                lastSavedFilter.ToRange = _viewModel.LastSavedToDate;
            }
        }

        #endregion

        #region Register Date Methods

        /// <summary>
        /// Blanks From and To on the chosen column's saved filter when it holds both dates and its
        /// range type is not Custom. Only the range type remains, and
        /// SetCustomDateIfQuickRangeExists can later fill the dates again from the view model.
        /// </summary>
        public void ClearCustomDateIfQuickRangeSelected(bool resetRegisteredDate = true)
        {
            bool isChanged = false;
            CustomRangeFilter existingFilter = null;

            if (resetRegisteredDate)
            {
                var registeredFilter = _viewModel.GetSingleRangeFilter("RegisteredDate");
                if (registeredFilter != null &&
                    !string.IsNullOrWhiteSpace(registeredFilter.FromRange) &&
                    !string.IsNullOrWhiteSpace(registeredFilter.ToRange) &&
                    registeredFilter.RangeType != (int)DateRangeType.Custom)
                {
                    isChanged = true;
                    existingFilter = registeredFilter;
                }
            }
            else
            {
                var lastSavedFilter = _viewModel.GetSingleRangeFilter("LastSavedDate");
                if (lastSavedFilter != null &&
                    !string.IsNullOrWhiteSpace(lastSavedFilter.FromRange) &&
                    !string.IsNullOrWhiteSpace(lastSavedFilter.ToRange) &&
                    lastSavedFilter.RangeType != (int)DateRangeType.Custom)
                {
                    isChanged = true;
                    existingFilter = lastSavedFilter;
                }
            }

            if (isChanged && existingFilter != null)
            {
                existingFilter.FromRange = null;
                existingFilter.ToRange = null;
            }
        }

        /// <summary>
        /// Clears every saved range filter for the column first, then adds the new one only if it
        /// has a non-Custom range type or both dates; a Custom filter with a blank end therefore
        /// leaves the column with no saved filter.
        /// </summary>
        private void SetRangeFilterForDate(string memberPath, CustomRangeFilter rangeFilterValue)
        {
            _viewModel.ClearSavedRangeFilters(memberPath);

            var projectFilter = _viewModel.CustomSetting?.Filter;
            bool hasValidQuickRange = rangeFilterValue.RangeType.HasValue &&
                rangeFilterValue.RangeType != (int)DateRangeType.Custom;
            bool hasValidDates = !string.IsNullOrWhiteSpace(rangeFilterValue?.FromRange) &&
                !string.IsNullOrWhiteSpace(rangeFilterValue?.ToRange);

            if (hasValidQuickRange || hasValidDates)
            {
                projectFilter.RangeFilters.Add(rangeFilterValue);
            }
        }

        /// <summary>
        /// Acts only on two shapes of input. With both dates and start not after end, it builds and
        /// saves a filter and then reloads. With both dates null, it clears the saved filter and
        /// then reloads. One missing date, or a start after the end, changes nothing and skips the
        /// reload. The arguments only choose the case, since the saved strings are read from the
        /// view model.
        /// </summary>
        private void ManageDateRangeFilter(DateTime? startDate, DateTime? endDate, 
            DateRangeType? rangeType, bool isRegisteredDate)
        {
            bool isBothDatesSelected = startDate.HasValue && endDate.HasValue;
            bool hasValidDateRange = startDate.HasValue && endDate.HasValue && 
                startDate <= endDate && endDate >= startDate;
            string columnName = isRegisteredDate ? "RegisteredDate" : "LastSavedDate";
            bool needsRefresh = false;

            if (isBothDatesSelected && hasValidDateRange)
            {
                string fromDateStr = isRegisteredDate ? 
                    _viewModel.RegisteredFromDate : 
                    _viewModel.LastSavedFromDate;
                string toDateStr = isRegisteredDate ? 
                    _viewModel.RegisteredToDate : 
                    _viewModel.LastSavedToDate;

                CustomRangeFilter rangeFilterValue;
                // With a range type the filter records which quick range was used, so a later load
                // can restore the checkbox; ApplyRegisteredDate and ApplyLastSavedDate pass none
                // and get the three-argument Create.
                if (rangeType.HasValue)
                {
                    rangeFilterValue = CustomRangeFilter.Create(
                        columnName,
                        fromDateStr,
                        toDateStr,
                        (int)rangeType.Value);
                }
                else
                {
                    rangeFilterValue = CustomRangeFilter.Create(
                        columnName,
                        fromDateStr,
                        toDateStr);
                }

                // If Create returns null, the column's saved filter is cleared and no reload
                // follows.
                if (rangeFilterValue != null)
                {
                    _viewModel.CustomSetting.MarkAsDirty(true);
                    SetRangeFilterForDate(columnName, rangeFilterValue);
                    needsRefresh = true;
                }
                else
                {
                    _viewModel.ClearSavedRangeFilters(columnName);
                }
            }
            else if (!startDate.HasValue && !endDate.HasValue)
            {
                _viewModel.ClearSavedRangeFilters(columnName);
                needsRefresh = true;
            }

            if (needsRefresh)
            {
                // Reached only after a filter was saved or cleared, so unchanged input does not
                // reload the items.
                _viewModel.Tab.LoadItemsAsync(true, true);
            }
        }

        /// <summary>
        /// Resets only the flags and the date strings; the saved filter is untouched and nothing
        /// reloads until ManageDateRangeFilter is called with null dates.
        /// </summary>
        public void ClearDate(bool clearRegisteredDate = true)
        {
            if (clearRegisteredDate)
            {
                ClearAllRegisterDateQuickRanges();
                _viewModel.RegisteredFromDate = _viewModel.RegisteredToDate = null;
            }
            else
            {
                ClearAllLastSavedDateQuickRanges();
                _viewModel.LastSavedFromDate = _viewModel.LastSavedToDate = null;
            }
        }

        /// <summary>
        /// Sets exactly one of the three register flags, or none for other types; Last30Days turns
        /// on only RegisterDateLast30Days. It then writes the dates, saves the filter and reloads.
        /// </summary>
        public void SetExclusiveRegisterDateQuickRange(DateRangeType rangeType)
        {
            _viewModel.RegisterDateLast7Days = (rangeType == DateRangeType.Last7Days);
            _viewModel.RegisterDateLast30Days = (rangeType == DateRangeType.Last30Days);
            _viewModel.RegisterDateLast90Days = (rangeType == DateRangeType.Last90Days);

            _viewModel.RefreshProperty("RegisterDateLast7Days");
            _viewModel.RefreshProperty("RegisterDateLast30Days");
            _viewModel.RefreshProperty("RegisterDateLast90Days");

            // Must run before ManageDateRangeFilter, which reads the date strings written here
            // rather than its own arguments.
            SetDateBasedOnRangeType(rangeType, isRegisteredDate: true);
            
            DateRange dateRange = DateRangeHelper.GetRange(rangeType);
            ManageDateRangeFilter(dateRange.From, dateRange.To, rangeType, isRegisteredDate: true);
        }

        [Obsolete]
        private void ApplyRegisteredDateQuickRange(DateRangeType rangeType, bool isChecked)
        {
            if (isChecked)
            {
                SetDateBasedOnRangeType(rangeType, isRegisteredDate: true);
                DateRange dateRange = DateRangeHelper.GetRange(rangeType);
                ManageDateRangeFilter(dateRange.From, dateRange.To, rangeType, isRegisteredDate: true);
            }
            else
            {
                ClearDate();
                ManageDateRangeFilter(null, null, rangeType, isRegisteredDate: true);
            }
        }

        /// <summary>
        /// With both arguments left as null, this clears the saved registered-date filter and
        /// reloads.
        /// </summary>
        public void ApplyRegisteredDate(DateTime? startDate = null, DateTime? endDate = null)
        {
            ManageDateRangeFilter(startDate, endDate, null, isRegisteredDate: true);
        }

        public bool AnyRegisterDateQuickRangeSelected()
        {
            return _viewModel.RegisterDateLast7Days || 
                   _viewModel.RegisterDateLast30Days || 
                   _viewModel.RegisterDateLast90Days;
        }

        public void ClearAllRegisterDateQuickRanges()
        {
            _viewModel.RegisterDateLast7Days = false;
            _viewModel.RegisterDateLast30Days = false;
            _viewModel.RegisterDateLast90Days = false;
        }

        #endregion

        #region Last Saved Date Methods

        /// <summary>
        /// Same steps as SetExclusiveRegisterDateQuickRange, using the last-saved flags for 2, 7
        /// and 30 days.
        /// </summary>
        public void SetExclusiveLastSavedDateQuickRange(DateRangeType rangeType)
        {
            _viewModel.LastSavedDateLast2Days = (rangeType == DateRangeType.Last2Days);
            _viewModel.LastSavedDateLast7Days = (rangeType == DateRangeType.Last7Days);
            _viewModel.LastSavedDateLast30Days = (rangeType == DateRangeType.Last30Days);

            _viewModel.RefreshProperty("LastSavedDateLast2Days");
            _viewModel.RefreshProperty("LastSavedDateLast7Days");
            _viewModel.RefreshProperty("LastSavedDateLast30Days");

            SetDateBasedOnRangeType(rangeType, isRegisteredDate: false);
            
            DateRange dateRange = DateRangeHelper.GetRange(rangeType);
            ManageDateRangeFilter(dateRange.From, dateRange.To, rangeType, isRegisteredDate: false);
        }

        [Obsolete]
        private void ClearLastSavedDate(DateRangeType rangeType, bool isChecked)
        {
            ClearDate(clearRegisteredDate: false);
            ManageDateRangeFilter(null, null, rangeType, isRegisteredDate: false);
        }

        public void ApplyLastSavedDate(DateTime? startDate = null, DateTime? endDate = null)
        {
            ManageDateRangeFilter(startDate, endDate, null, isRegisteredDate: false);
        }

        public bool AnyLastSavedDateQuickRangeSelected()
        {
            return _viewModel.LastSavedDateLast2Days || 
                   _viewModel.LastSavedDateLast7Days || 
                   _viewModel.LastSavedDateLast30Days;
        }

        public void ClearAllLastSavedDateQuickRanges()
        {
            _viewModel.LastSavedDateLast2Days = false;
            _viewModel.LastSavedDateLast7Days = false;
            _viewModel.LastSavedDateLast30Days = false;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// SpecifyKind marks the range ends as local time, so ToUniversalTime shifts them by the
        /// machine's offset; local midnight at UTC+2 becomes 22:00 UTC of the day before, written
        /// with a trailing Z.
        /// </summary>
        private void SetDateBasedOnRangeType(DateRangeType rangeType, bool isRegisteredDate)
        {
            DateRange range = DateRangeHelper.GetRange(rangeType);
            DateTime utcFromDate = DateTime.SpecifyKind(range.From, DateTimeKind.Local);
            DateTime utcToDate = DateTime.SpecifyKind(range.To, DateTimeKind.Local);

            if (isRegisteredDate)
            {
                _viewModel.RegisteredFromDate = utcFromDate.ToUniversalTime().ToString("O");
                _viewModel.RegisteredToDate = utcToDate.ToUniversalTime().ToString("O");
            }
            else
            {
                _viewModel.LastSavedFromDate = utcFromDate.ToUniversalTime().ToString("O");
                _viewModel.LastSavedToDate = utcToDate.ToUniversalTime().ToString("O");
            }
        }
        #endregion
      
      /// <summary>
      /// Clears all three register flags, then sets at most one, with Last2Days or any other
      /// unmatched type leaving all cleared. Unlike SetExclusiveRegisterDateQuickRange it neither
      /// saves a filter nor reloads, which suits restoring a saved state on load.
      /// </summary>
      private void SetRegisterDateQuickRangeInternal(DateRangeType rangeType)
        {
            ClearAllRegisterDateQuickRanges();
            
            switch (rangeType)
            {
                case DateRangeType.Last7Days:
                    _viewModel.RegisterDateLast7Days = true;
                    break;
                case DateRangeType.Last30Days:
                    _viewModel.RegisterDateLast30Days = true;
                    break;
                case DateRangeType.Last90Days:
                    _viewModel.RegisterDateLast90Days = true;
                    break;
            }
            
            _viewModel.RefreshProperty("RegisterDateLast7Days");
            _viewModel.RefreshProperty("RegisterDateLast30Days");
            _viewModel.RefreshProperty("RegisterDateLast90Days");
        }

        /// <summary>
        /// Same as SetRegisterDateQuickRangeInternal for the last-saved flags, where Last90Days or
        /// any other unmatched type leaves all three cleared.
        /// </summary>
        private void SetLastSavedDateQuickRangeInternal(DateRangeType rangeType)
        {
            ClearAllLastSavedDateQuickRanges();
            
            switch (rangeType)
            {
                case DateRangeType.Last2Days:
                    _viewModel.LastSavedDateLast2Days = true;
                    break;
                case DateRangeType.Last7Days:
                    _viewModel.LastSavedDateLast7Days = true;
                    break;
                case DateRangeType.Last30Days:
                    _viewModel.LastSavedDateLast30Days = true;
                    break;
            }
            
            _viewModel.RefreshProperty("LastSavedDateLast2Days");
            _viewModel.RefreshProperty("LastSavedDateLast7Days");
            _viewModel.RefreshProperty("LastSavedDateLast30Days");
        }
    }
}
