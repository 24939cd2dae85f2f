/*
 * Restores the filter panel and the tree view's sort order to the saved custom setting, and
 * decides which filter sections start expanded. DiscardChanges first unchecks every filter list,
 * clears dates and labels, refreshes the four toggle properties and calls LoadSavedFilters. It
 * then rebuilds the sort descriptions from the tab profile. ExpandSectionForActiveFilter reads the
 * saved ProjectFilter and opens a section when a range or discrete filter uses one of that
 * section's member paths.
 */
using Soap.CustomControls.TreeListView;
using Soap.CustomControls.TreeListView.FilterControl;
using Soap.Models;
using Soap.Utils;
using System.ComponentModel;
using System.Linq;

namespace Soap.CompanySettings.ProjectsFeed.Filter.Actions
{
    public class FilterOperationsActions
    {
        private readonly FilterViewModel _viewModel;

        public FilterOperationsActions(FilterViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        public void DiscardChanges()
        {
            DiscardFilter();
            DiscardSorts();
        }

        private void DiscardFilter()
        {
            // The main search box is restored from CustomSetting.SearchText.
            _viewModel.MainSearchText = _viewModel.CustomSetting.SearchText;

            // Reset all active statuses for each inner collection
            ResetActiveCollection(_viewModel.WorksharedCollection);
            // Every list is unchecked before LoadSavedFilters runs at the end, so whatever that
            // call restores starts from an empty selection.
            ResetActiveCollection(_viewModel.SizeCollection);
            ResetActiveCollection(_viewModel.FileSizeTrendCollection);
            ResetActiveCollection(_viewModel.RevitVersionCollection);
            ResetActiveCollection(_viewModel.MasterFilterGroups);

            // Project Settings.
            ResetActiveCollection(_viewModel.MasterFilterAdministrators);
            ResetActiveCollection(_viewModel.MasterFilterProjectConfig);
            ResetActiveCollection(_viewModel.MasterFilterMappingConfig);

            ResetActiveDates();
            ResetActiveLabels();

            // The four toggles are not reset here; they are only refreshed by property name.
            _viewModel.RefreshProperty("ShowArchivedProjects");
            _viewModel.RefreshProperty("ShowOnlyMyProjects");
            _viewModel.RefreshProperty("ShowOverrideProjects");
            _viewModel.RefreshProperty("ShowCurrentlyOpenProjects");

            _viewModel.LoadSavedFilters();
        }

        private void DiscardSorts()
        {
            var gridColumns = _viewModel?.Tab?.RelevantColumns;
            // Sorts are left untouched unless the associated window is a ProjectsView1 and the tab
            // has at least one relevant column.
            if (_viewModel.AssociatedWindow is ProjectsView1 && gridColumns is not null && gridColumns.Any())
            {
                var extendedTreeListView = _viewModel.Tab.GetExtendedTreeView();
                var customSetting = _viewModel?.CustomSetting;
                var tabProfile = _viewModel?.Tab?.TabProfile;
                if (extendedTreeListView is not null)
                {
                    // All sort descriptions are cleared and every column arrow is set to None
                    // first, so columns with no matching profile entry end up unsorted.
                    extendedTreeListView.SortDescriptions.Clear();
                    foreach (CustomGridViewColumn column in gridColumns)
                    {
                        column.SortDirection = CustomSortDirection.None;
                    }

                    if (tabProfile?.SortProfiles?.Any() ?? false)
                    {
                        foreach (SortProfile sort in tabProfile.SortProfiles)
                        {
                            // Profile entries whose member path matches no column are skipped. The
                            // sort descriptions are added in profile order, so the first profile
                            // entry becomes the primary sort.
                            CustomGridViewColumn column = gridColumns.FirstOrDefault(x => x.SortOrFilterMemberPath == sort.MemberPath);
                            if (column is null)
                            {
                                continue;
                            }

                            column.SortDirection = sort.IsAscending ? CustomSortDirection.Ascending : CustomSortDirection.Descending;
                            ListSortDirection? sortingDirection = CustomSortDirectionMethods.GetListSortDirection(column.SortDirection);
                            if (sortingDirection.HasValue)
                            {
                                extendedTreeListView.SortDescriptions.Add(new SortDescription(column.SortOrFilterMemberPath, sortingDirection.Value));
                            }
                        }
                    }
                    else
                    {
                        // Without profile sorts, the fallback is RegisteredDate descending. If no
                        // column has that member path, the view stays unsorted.
                        CustomGridViewColumn column = gridColumns.FirstOrDefault(x => x.SortOrFilterMemberPath == "RegisteredDate");
                        if (column is not null)
                        {
                            column.SortDirection = CustomSortDirection.Descending;
                            ListSortDirection? sortingDirection = CustomSortDirectionMethods.GetListSortDirection(column.SortDirection);
                            if (sortingDirection.HasValue)
                            {
                                extendedTreeListView.SortDescriptions.Add(new SortDescription(column.SortOrFilterMemberPath, sortingDirection.Value));
                            }

                            // tabProfile may be null here, matching the earlier
                            // tabProfile?.SortProfiles guard.
                            if (tabProfile is not null)
                            {
                                // The fallback is written back into the profile as a SortProfile
                                // with IsAscending false, creating the list if it is null.
                                tabProfile.SortProfiles ??= [];

                                tabProfile.SortProfiles.Add(SortProfile.Create(column.SortOrFilterMemberPath, column.SortDirection == CustomSortDirection.Ascending));
                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Returns early when nothing is active; otherwise only active items are set to false.
        /// </summary>
        private void ResetActiveCollection(FilterDescriptionViewModelCollection filterCollection)
        {
            // Check if there are any active elements in the collection
            if (!filterCollection.Any(x => x.IsActive))
            {
                return;
            }

            foreach (FilterDescriptionViewModel filterDescription in filterCollection)
            {
                if (filterDescription.IsActive)
                {
                    filterDescription.IsActive = false;
                }
            }
        }

        private void ResetActiveLabels()
        {
            if (_viewModel.FilterLabels != null)
            {
                _viewModel.FilterLabels.Clear();
            }

            // Both the label match condition and the selection tray are hidden along with clearing
            // the labels.
            _viewModel.IsLabelMatchConditionVisible = false;
            _viewModel.IsLabelFilterSelectionTrayVisible = false;
        }

        private void ResetActiveDates()
        {
            _viewModel.ClearDates();
        }

        public void ExpandSectionForActiveFilter()
        {
            ProjectFilter activeFilter = _viewModel.CustomSetting.Filter;

            // Logic to check for file expandability.
            string fileSizeMemberPath = "FileSize";
            string fileSizeTrendMemberPath = "FileSizeTrend";
            // Example: a saved range filter on "FileSizeTrend" alone opens the file size section.
            // The comparisons use string.Equals, which is ordinal and case-sensitive.
            _viewModel.ExpandFileSizeSection = activeFilter.RangeFilters.Any(x => string.Equals(x.MemberPath, fileSizeMemberPath) || string.Equals(x.MemberPath, fileSizeTrendMemberPath));

            // Logic to check for date expandibity
            string registeredDateMemberPath = "RegisteredDate";
            string lastSavedDateMemberPath = "LastSavedDate";
            // The date section opens when a range filter targets RegisteredDate or LastSavedDate.
            _viewModel.ExpandDateSection = activeFilter.RangeFilters.Any(x => string.Equals(x.MemberPath, registeredDateMemberPath) || string.Equals(x.MemberPath, lastSavedDateMemberPath));

            // Logic to check for Label Expandibility.
            _viewModel.ExpandLabelSection = activeFilter?.TagFilter?.LabelsGuid?.Any() ?? false;

            // Logic to check for advanced expandibility
            string modelNameMemberPath = "ProjectName";
            string locationMemberPath = "Location";
            string registeredByMemberPath = "RegisteredBy";
            string lastSavedByMemberPath = "LastSavedBy";

            string administratorFilterMemberPath = "AdministratorFilter";
            string projectConfigFilterMemberPath = "ProjectConfigFilter";
            string mappingConfigFilterMemberPath = "MappingConfigFilter";

            // The advanced section opens when any discrete filter has one of these seven member
            // paths, so "Location" opens it but "location" does not.
            _viewModel.ExpandAdvancedSection = activeFilter.Filters.Any(x => string.Equals(x.Memberpath, administratorFilterMemberPath)
                                                                                || string.Equals(x.Memberpath, projectConfigFilterMemberPath)
                                                                                || string.Equals(x.Memberpath, mappingConfigFilterMemberPath)
                                                                                || string.Equals(x.Memberpath, modelNameMemberPath)
                                                                                || string.Equals(x.Memberpath, locationMemberPath)
                                                                                || string.Equals(x.Memberpath, registeredByMemberPath)
                                                                                || string.Equals(x.Memberpath, lastSavedByMemberPath));
        }
    }
}
