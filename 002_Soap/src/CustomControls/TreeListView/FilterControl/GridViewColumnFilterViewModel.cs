/*
 * Holds the state behind a column's sort-and-filter popup and works out which filters the user
 * added, changed or removed. A caller sets the visibility flags, FilterOptions and
 * SortOrFilterMemberPath, then calls Prepare. Prepare stores the sort direction, the current
 * filters and the callback, then runs PrepareFilterOptions. That method marks matching options
 * active and builds Filter1, the single free-value filter. ApplyFilters compares the edited
 * options and Filter1 against AllFilters and passes the differences to the stored callback. CanOk
 * runs that same comparison without the callback, so the OK command is enabled only while
 * something differs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Soap.MVVM;

namespace Soap.CustomControls.TreeListView.FilterControl
{
    public class GridViewColumnFilterViewModel : ViewModelBase
    {
        private Visibility _sortVisibility;
        /// <summary>
        /// Starts at None and is normally overwritten by Prepare.
        /// </summary>
        private CustomSortDirection _sortDirection = CustomSortDirection.None;
        /// <summary>
        /// The filters in effect when the popup opened; ApplyFilters compares against this
        /// collection and PrepareFilterOptions seeds the UI from it.
        /// </summary>
        private FilterDescriptionCollection _allFilters;
        private Visibility _filterOptionsVisibility;
        private FilterDescriptionViewModelCollection _filterOptions;
        private FilterDescriptionViewModel _filter1;
        private Visibility _filter1Visibility;
        /// <summary>
        /// Defaults to String, so PrepareFilterOptions builds an empty text filter unless the
        /// caller picks another type or sets null.
        /// </summary>
        private FilterDescriptionType? _filter1Type = FilterDescriptionType.String;
        /// <summary>
        /// Stored by Prepare and invoked by ApplyFilters when its raiseEvent argument is true.
        /// </summary>
        private Action<SortOrFilterChangedEventArgs> _sortOrFilterChangedCallback;

        #region Commands
        private Soap.MVVM.ActionRelayCommand _OkCommand;
        /// <summary>
        /// Gets / sets the OkCommand.
        /// </summary>
        public Soap.MVVM.ActionRelayCommand OkCommand
        {
            get => _OkCommand;
            set
            {
                if (Equals(_OkCommand, value)) return;
                _OkCommand = value;
                this.OnPropertyChanged(nameof(OkCommand));
            }
        }

        private Soap.MVVM.ActionRelayCommand _CancelCommand;
        /// <summary>
        /// Gets / sets the CancelCommand.
        /// </summary>
        public Soap.MVVM.ActionRelayCommand CancelCommand
        {
            get => _CancelCommand;
            set
            {
                if (Equals(_CancelCommand, value)) return;
                _CancelCommand = value;
                this.OnPropertyChanged(nameof(CancelCommand));
            }
        }
        #endregion Commands


        private string _SortOrFilterMemberPath;
        /// <summary>
        /// Gets / sets the member path of interest.
        /// </summary>
        public string SortOrFilterMemberPath
        {
            get => _SortOrFilterMemberPath;
            set
            {
                // Ordinal comparison, so paths differing only in case count as different and raise
                // a change notification.
                if (string.Equals(_SortOrFilterMemberPath, value, StringComparison.Ordinal))
                    return;
                _SortOrFilterMemberPath = value;
                this.OnPropertyChanged(nameof(SortOrFilterMemberPath));
            }
        }

        /// <summary>
        /// Gets / sets the sort visibility.
        /// </summary>
        public Visibility SortVisibility
        {
            get
            {
                return this._sortVisibility;
            }

            set
            {
                // The equality check comes before SetProperty, so assigning the same value raises
                // no change notification.
                if (this._sortVisibility == value)
                {
                    return;
                }

                this.SetProperty(ref this._sortVisibility, value);
            }
        }

        /// <summary>
        /// Gets / sets the FilterOptions visibility.
        /// </summary>
        public Visibility FilterOptionsVisibility
        {
            get
            {
                return this._filterOptionsVisibility;
            }

            set
            {
                if (this._filterOptionsVisibility == value)
                {
                    return;
                }

                this.SetProperty(ref this._filterOptionsVisibility, value);
            }
        }

        /// <summary>
        /// Gets / sets the current sort direction.
        /// </summary>
        public CustomSortDirection SortDirection
        {
            get
            {
                return this._sortDirection;
            }

            set
            {
                if (this._sortDirection == value)
                {
                    return;
                }

                this.SetProperty(ref this._sortDirection, value);
            }
        }

        /// <summary>
        /// Gets all filters.
        /// </summary>
        public FilterDescriptionCollection AllFilters => this._allFilters;

        /// <summary>
        /// Gets / sets the FilterOptions of type <see cref="FilterDescriptionViewModelCollection"/>.
        /// </summary>
        public FilterDescriptionViewModelCollection FilterOptions
        {
            get
            {
                return this._filterOptions;
            }

            set
            {
                // Swapping collections moves the ItemChanged subscription. The old collection is
                // unhooked first so its later item edits no longer reach this view model, and the
                // new one is hooked after the assignment.
                if (Equals(this._filterOptions, value))
                {
                    return;
                }

                if (this._filterOptions != null)
                {
                    this._filterOptions.ItemChanged -= this.OnFilterOptionsItemChanged;
                }

                this.SetProperty(ref this._filterOptions, value);

                if (this._filterOptions != null)
                {
                    this._filterOptions.ItemChanged += this.OnFilterOptionsItemChanged;
                }
            }
        }

        /// <summary>
        /// Gets / sets the Filter1 of type <see cref="FilterDescriptionViewModel"/>.
        /// </summary>
        public FilterDescriptionViewModel Filter1
        {
            get
            {
                return this._filter1;
            }

            set
            {
                if (Equals(this._filter1, value))
                {
                    return;
                }

                this.SetProperty(ref this._filter1, value);
            }
        }

        /// <summary>
        /// Gets / sets the Filter1Visibility visibility.
        /// </summary>
        public Visibility Filter1Visibility
        {
            get
            {
                return this._filter1Visibility;
            }

            set
            {
                if (this._filter1Visibility == value)
                {
                    return;
                }

                this.SetProperty(ref this._filter1Visibility, value);
            }
        }

        /// <summary>
        /// Gets / sets the type of the filter in filter1.
        /// </summary>
        public FilterDescriptionType? Filter1Type
        {
            get
            {
                return this._filter1Type;
            }

            set
            {
                // Nullable.Equals treats two nulls as equal and null versus a value as different.
                if (Nullable.Equals(this._filter1Type, value))
                {
                    return;
                }

                this.SetProperty(ref this._filter1Type, value);
            }
        }

        /// <summary>
        /// Gets the callback to be invoked when user applies filters.
        /// </summary>
        public Action<SortOrFilterChangedEventArgs> SortOrFilterChangedCallback => this._sortOrFilterChangedCallback;


        /// <summary>
        /// Initializes a new instance of the <see cref="GridViewColumnFilterViewModel"/> class.
        /// </summary>
        public GridViewColumnFilterViewModel()
        {
            // CanOk is passed as the command's can-execute check, so whether OK is enabled depends
            // on ApplyFilters finding changes.
            this.OkCommand = new ActionRelayCommand(this.Ok, this.CanOk);
            this.CancelCommand = new ActionRelayCommand(this.Cancel);
        }

        /// <summary>
        /// The visibility flags, FilterOptions and SortOrFilterMemberPath must already be set,
        /// because PrepareFilterOptions reads them. The fields are written directly rather than
        /// through the setters, so no change notification is raised for SortDirection here.
        /// </summary>
        public void Prepare(CustomSortDirection sortDirection, FilterDescriptionCollection allFilters, System.Action<SortOrFilterChangedEventArgs> sortOrFilterChangedCallback)
        {
            this._sortDirection = sortDirection;
            this._allFilters = allFilters;
            this._sortOrFilterChangedCallback = sortOrFilterChangedCallback;

            this.PrepareFilterOptions();
        }

        /// <summary>
        /// Returns true if any filter has changes from its initial state
        /// </summary>
        /// <param name="raiseEvent"></param>
        /// <returns></returns>
        public bool ApplyFilters(bool raiseEvent = true)
        {
            // Becomes true only if at least one filter lands in either list. The same answer
            // drives both the return value and the OK button state.
            bool filtersHaveChanges = false;

            // A changed filter is reported as its old version in filtersRemoved plus its new
            // version here, not as a single entry.
            var filtersAddedOrModified = new FilterDescriptionCollection();
            var filtersRemoved = new FilterDescriptionCollection();

            if (this.FilterOptions != null && this.FilterOptions.Count > 0)
            {
                foreach (var filterOption in this.FilterOptions)
                {
                    // Tag options hold a Tag whose individual TagValues carry their own IsActive
                    // flags. They are compared value by value instead of through the option's own
                    // IsActive.
                    if (filterOption.FilterDescription.MemberPath == "Tags")
                    {
                        if (filterOption.Value is Soap.Models.Tag filterTag)
                        {
                            // Both clones get fresh empty TagValues lists, so they collect only
                            // the differences and the option's own filterTag values are not
                            // touched.
                            var newTag = Soap.Models.Tag.Clone(filterTag, false);
                            newTag.TagValues = new List<Soap.Models.TagValue>(); ;

                            var removedTag = Soap.Models.Tag.Clone(filterTag, false);
                            removedTag.TagValues = new List<Soap.Models.TagValue>();

                            if (filterTag.TagValues is not null && filterTag.TagValues.Any())
                            {
                                // get existing filter for this tag if it exists...
                                var existingTagFilter = this.AllFilters.FirstOrDefault(x => x.MemberPath == filterOption.FilterDescription.MemberPath && x.DisplayText == filterOption.DisplayText);
                                IList<Soap.Models.TagValue> existingTagValues = null;

                                if (existingTagFilter is not null)
                                {
                                    if (existingTagFilter.Value is Soap.Models.Tag tg && tg.TagValues is not null && tg.TagValues.Any())
                                    {
                                        existingTagValues = tg.TagValues;
                                    }
                                }

                                // Example: the existing filter holds values A and B, and the
                                // option has A inactive, B active and C active. A goes to
                                // removedTag, C goes to newTag, and B is left out because it is
                                // unchanged.
                                foreach (var tagValueItem in filterTag.TagValues)
                                {
                                    if (existingTagValues is not null && existingTagValues.Any())
                                    {
                                        // Values are matched by their Value field, not by
                                        // reference, because the option's values and the stored
                                        // filter's values are separate objects.
                                        if (existingTagValues.FirstOrDefault(x => x.Value == tagValueItem.Value) is not null)
                                        {
                                            if (!tagValueItem.IsActive)
                                            {
                                                removedTag.TagValues.Add(Soap.Models.TagValue.Clone(tagValueItem));
                                            }
                                        }
                                        else
                                        {
                                            if (tagValueItem.IsActive)
                                            {
                                                newTag.TagValues.Add(Soap.Models.TagValue.Clone(tagValueItem));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Since we do not have anything to compare to, simply take all active tag values...
                                        if (tagValueItem.IsActive)
                                        {
                                            newTag.TagValues.Add(Soap.Models.TagValue.Clone(tagValueItem));
                                        }
                                    }
                                }
                            }

                            // Each list gets a tag filter entry only when at least one value
                            // changed in that direction. An untouched tag therefore contributes
                            // nothing.
                            if (newTag.TagValues.Any())
                            {
                                filtersAddedOrModified.Add(new FilterDescription(memberPath: filterOption.FilterDescription.MemberPath, displayText: filterOption.DisplayText, value: newTag) { IsValueFilter = true });
                            }

                            if (removedTag.TagValues.Any())
                            {
                                filtersRemoved.Add(new FilterDescription(memberPath: filterOption.FilterDescription.MemberPath, displayText: filterOption.DisplayText, value: removedTag) { IsValueFilter = true });
                            }
                        }
                    }
                    else
                    {
                        // Non-tag options are matched by member path and display text. An active
                        // option with a stored filter, or an inactive option without one, is
                        // unchanged and reported nowhere.
                        var existingFilter = this.AllFilters?.FirstOrDefault(x => x.MemberPath == filterOption.FilterDescription.MemberPath && x.DisplayText == filterOption.DisplayText);

                        if (existingFilter is not null)
                        {
                            if (!filterOption.IsActive)
                            {
                                // The stored instance is reported, not the option's description,
                                // so the receiver gets the same object it handed in through
                                // AllFilters.
                                filtersRemoved.Add(existingFilter);
                            }
                        }
                        else
                        {
                            if (filterOption.IsActive)
                            {
                                filtersAddedOrModified.Add(filterOption.FilterDescription);
                            }
                        }
                    }
                }
            }

            // Filter1 takes part only when its editor is shown and it has a description. A hidden
            // Filter1 is ignored even if it holds a value.
            if (this.Filter1Visibility == Visibility.Visible && this.Filter1 is not null && this.Filter1.FilterDescription is not null)
            {
                var result = false;
                // Only the member path and the IsValueFilter flag are matched here, not the
                // display text, so at most one value filter per column is considered.
                var existingFilter = this.AllFilters?.FirstOrDefault(x => x.MemberPath == this.Filter1.FilterDescription.MemberPath && x.IsValueFilter);

                if (existingFilter is not null)
                {
                    if (this.Filter1Type.HasValue)
                    {
                        switch (this.Filter1Type.Value)
                        {
                            case FilterDescriptionType.String:
                                // String filters count as unchanged when the new value Equals the
                                // stored one. Any edit, including clearing the text, makes result
                                // false.
                                if (this.Filter1.FilterDescription.Value.Equals(existingFilter.Value))
                                {
                                    result = true;
                                }
                                break;
                            case FilterDescriptionType.DateTime:
                                var filter1Range = this.Filter1.Value as Soap.Models.RangeFilter;
                                if (filter1Range is not null)
                                {
                                    var existingFilterRange = existingFilter.Value as Soap.Models.RangeFilter;

                                    if (existingFilterRange is not null)
                                    {
                                        // A DateTime range counts as unchanged only when both ends
                                        // are filled in and both strings match the stored range
                                        // exactly. A half-filled range always counts as changed.
                                        if (!string.IsNullOrWhiteSpace(filter1Range.FromRange) && !string.IsNullOrWhiteSpace(filter1Range.ToRange))
                                        {
                                            if (filter1Range.FromRange.Equals(existingFilterRange.FromRange) && filter1Range.ToRange.Equals(existingFilterRange.ToRange))
                                            {
                                                result = true;
                                            }
                                        }
                                    }
                                }
                                break;
                        }

                        // A stored filter that differs is always reported as removed. Below, a
                        // replacement is added only if the new value is usable, so clearing
                        // Filter1 yields a pure removal.
                        if (!result)
                        {
                            // Filter exists and will either be removed or modified
                            filtersRemoved.Add(existingFilter);
                        }
                    }
                }

                // Reached when no stored value filter exists or the stored one differs.
                if (!result)
                {
                    if (this.Filter1.Value is not null)
                    {
                        var addOrModify = false;

                        switch (this.Filter1Type.Value)
                        {
                            case FilterDescriptionType.String:
                                // Only non-blank text produces a filter, so blank input never adds
                                // an empty filter.
                                if (this.Filter1.Value is string str)
                                {
                                    if (!string.IsNullOrWhiteSpace(str))
                                    {
                                        addOrModify = true;
                                    }
                                }
                                break;
                            case FilterDescriptionType.DateTime:
                                if (this.Filter1.Value is Soap.Models.RangeFilter range)
                                {
                                    // A one-sided range is completed in place on Filter1's
                                    // RangeFilter, so this also happens when CanOk runs the
                                    // comparison. With only From set, To becomes the end of that
                                    // same local day, 23:59:59.999.
                                    if (!string.IsNullOrWhiteSpace(range.FromRange) && string.IsNullOrWhiteSpace(range.ToRange) ) 
                                    {
                                        if(DateTime.TryParse(range.FromRange, out DateTime fromDate))
                                        {
                                            // In a zone at UTC+2, 23:59:59.999 local becomes
                                            // 21:59:59.999 UTC. It is written in round-trip "O"
                                            // format so the stored string carries the UTC offset.
                                            var dt = new DateTime(fromDate.Year, fromDate.Month, fromDate.Day, 23, 59, 59, 999);
                                            dt = DateTime.SpecifyKind(dt, DateTimeKind.Local);
                                            range.ToRange = dt.ToUniversalTime().ToString("O");
                                        }
                                    }
                                    else if (string.IsNullOrWhiteSpace(range.FromRange) && !string.IsNullOrWhiteSpace(range.ToRange))
                                    {
                                        if (DateTime.TryParse(range.ToRange, out DateTime toDate))
                                        {
                                            // With only To set, From becomes midnight local time
                                            // on that same day. It is converted to UTC the same
                                            // way, so a single picked date turns into a one-day
                                            // range ending on it.
                                            var dt = new DateTime(toDate.Year, toDate.Month, toDate.Day, 0, 0, 0);
                                            dt = DateTime.SpecifyKind(dt, DateTimeKind.Local);
                                            range.FromRange = dt.ToUniversalTime().ToString("O");
                                        }
                                    }

                                    // After the fill-in, a range is usable only if both ends are
                                    // set. A one-sided value that failed DateTime.TryParse leaves
                                    // one end blank and adds nothing.
                                    if (!string.IsNullOrWhiteSpace(range.FromRange) && !string.IsNullOrWhiteSpace(range.ToRange))
                                    {
                                        addOrModify = true;
                                    }
                                }
                                break;
                        }

                        // The clone of Filter1's description is what gets reported.
                        if (addOrModify)
                        {
                            // Filter either does not already exist or exists but its value has changed...
                            filtersAddedOrModified.Add(this.Filter1.FilterDescription.Clone());
                        }
                    }
                }
            }

            if (filtersAddedOrModified.Count > 0 || filtersRemoved.Count > 0)
            {
                filtersHaveChanges = true;
            }

            // CanOk passes false, so the comparison runs without notifying anyone; only the OK
            // path reports results.
            if (raiseEvent)
            {
                // The callback runs even when both lists are empty, so a sort-direction change
                // alone still reaches the receiver.
                this.SortOrFilterChangedCallback?.Invoke(new SortOrFilterChangedEventArgs(
                    sortDirection: this.SortDirection,
                    addedFilters: filtersAddedOrModified,
                    removedFilters: filtersRemoved
                ));
            }

            return filtersHaveChanges;
        }

        public void PrepareFilterOptions()
        {
            // Does nothing unless a filter section is shown, so the visibility flags must be set
            // before Prepare or this call.
            if (this.FilterOptionsVisibility == Visibility.Visible || this.Filter1Visibility == Visibility.Visible)
            {
                if (this.AllFilters is not null)
                {
                    foreach (var filterItem in this.AllFilters)
                    {
                        // Note: Filter1 (value filter) is not relevant to check for Tags...
                        if (filterItem.IsValueFilter)
                        {
                            // A stored value filter for this column becomes Filter1, built from a
                            // Clone so edits in the popup work on that clone rather than on the
                            // AllFilters entry directly.
                            if (filterItem.MemberPath.Equals(this.SortOrFilterMemberPath))
                            {
                                this.Filter1 = new FilterDescriptionViewModel(filterItem.Clone());
                            }
                        }
                        else
                        {
                            if (this.FilterOptions is not null)
                            {
                                // Options are matched to stored filters by member path and display
                                // text, the same key ApplyFilters uses. Stored filters with no
                                // matching option are skipped.
                                var existingFilterOption = this.FilterOptions.FirstOrDefault(x => x.FilterDescription.MemberPath == filterItem.MemberPath && x.DisplayText == filterItem.DisplayText);
                                if (existingFilterOption is not null)
                                {
                                    if (existingFilterOption.FilterDescription.MemberPath == "Tags")
                                    {
                                        if (existingFilterOption.Value is Soap.Models.Tag tag)
                                        {
                                            if (filterItem.Value is Soap.Models.Tag fli)
                                            {
                                                if (tag.TagValues is not null && tag.TagValues.Any())
                                                {
                                                    if (fli.TagValues is not null && fli.TagValues.Any())
                                                    {
                                                        foreach (var filterItemTagValue in fli.TagValues)
                                                        {
                                                            // Each stored tag value switches on the option's
                                                            // value with the same Value field. Stored values
                                                            // that the option no longer lists are ignored.
                                                            var foundMatch = tag.TagValues.FirstOrDefault(x => x.Value == filterItemTagValue.Value);
                                                            if (foundMatch is not null)
                                                            {
                                                                foundMatch.IsActive = true;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Plain options are only switched on here, never off.
                                        // Options start in whatever state the caller built them
                                        // with.
                                        existingFilterOption.IsActive = true;
                                    }
                                }
                            }
                        }
                    }
                }

                // With no stored value filter for this column, an empty Filter1 of the chosen type
                // is created. If Filter1Type is null, Filter1 stays null and ApplyFilters skips
                // it.
                if (this.Filter1 is null)
                {
                    if (this.Filter1Type.HasValue)
                    {
                        switch (this.Filter1Type.Value)
                        {
                            case FilterDescriptionType.String:

                                // An empty string value means ApplyFilters adds nothing until the
                                // user types non-blank text.
                                this.Filter1 = new FilterDescriptionViewModel(new FilterDescription()
                                {
                                    ComparisonOperator = ComparisonOperator.Equal,
                                    IsValueFilter = true,
                                    MemberPath = this.SortOrFilterMemberPath,
                                    Type = typeof(string),
                                    Value = string.Empty
                                });
                                break;
                            case FilterDescriptionType.DateTime:
                                // Starts as a Between filter with an empty RangeFilter for this
                                // column. ApplyFilters needs at least one end filled in before it
                                // produces a filter.
                                this.Filter1 = new FilterDescriptionViewModel(new FilterDescription()
                                {
                                    ComparisonOperator = ComparisonOperator.Between,
                                    IsValueFilter = true,
                                    MemberPath = this.SortOrFilterMemberPath,
                                    Type = typeof(DateTime),
                                    Value = new Soap.Models.RangeFilter(memberPath: this.SortOrFilterMemberPath)
                                });
                                break;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Clears only the sections that are visible and leaves AllFilters and the callback
        /// untouched. Nothing is reported until ApplyFilters runs.
        /// </summary>
        public void ResetSortAndFilters()
        {
            if (this.SortVisibility == Visibility.Visible)
            {
                this.SortDirection = CustomSortDirection.None;
            }

            if(this.FilterOptionsVisibility == Visibility.Visible)
            {
                if (this.FilterOptions is not null)
                {
                    foreach (var option in this.FilterOptions)
                    {
                        // Tag options are cleared value by value, matching how ApplyFilters reads
                        // them.
                        if (option.FilterDescription.MemberPath == "Tags")
                        {
                            if (option.Value is Soap.Models.Tag tag)
                            {
                                if (tag.TagValues is not null && tag.TagValues.Any())
                                {
                                    foreach (var item in tag.TagValues)
                                    {
                                        item.IsActive = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            option.IsActive = false;
                        }
                    }
                }
            }

            if(this.Filter1Visibility == Visibility.Visible)
            {
                // Filter1 is set to null rather than emptied. ApplyFilters then skips it, and a
                // later PrepareFilterOptions call would build a fresh default.
                this.Filter1 = null;
            }
        }

        #region Commands
        private void Ok()
        {
            // OK does nothing unless the associated view is a GridViewColumnFilterControl. The
            // view's handler then takes over.
            if (this.AssociatedView is GridViewColumnFilterControl filterControl)
            {
                filterControl.OnOkButtonClick(this, null);
            }              
        }
        /// <summary>
        /// Returns true only when the edited state differs from AllFilters. It can also fill in the
        /// missing end of a one-sided date range as a side effect.
        /// </summary>
        public bool CanOk()
        {
            return this.ApplyFilters(raiseEvent: false);
        }

        private void Cancel()
        {
            // Same view check as Ok; for any other view type Cancel does nothing.
            if(this.AssociatedView is GridViewColumnFilterControl filterControl)
            {
                filterControl.OnCancelButtonClick(this, null);
            }     
        }
        #endregion Commands

        private void OnFilterOptionsItemChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only IsActive changes on an option trigger the CanExecute call; other property
            // changes are ignored.
            if (e.PropertyName == nameof(FilterDescriptionViewModel.IsActive))
            {
                this.OkCommand.CanExecute(null);
            }
        }
    }
}
