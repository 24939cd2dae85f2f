/*
 * Label-related behaviour of the projects view model: counting distinct active projects,
 * summarising who has a given project open, opening the label manager dialog and the edit and
 * filter label popups, and keeping label categories in sync when label events arrive. The edit and
 * filter popup view models are created lazily on first use and then reused. The filter popup is
 * built with whatever edit popup view model exists at that moment, and closing it also closes the
 * edit popup. Event handling starts with InitializeLabelEventAggregrator and ends with
 * CleanupForLabelEventAggregrator. Handlers run on the UI thread and update every tab's filter
 * categories and the helper's shared category copy.
 */
using Soap.CompanySettings.ProjectsFeed.EditLabelsPopup;
using Soap.CompanySettings.ProjectsFeed.FilterLabelsPopup;
using Soap.CompanySettings.ProjectsFeed.ProjectGroup;
using Soap.CompanySettings.ProjectsFeed.Filter;
using Soap.Labels;
using Soap.Labels.UI;
using Soap.Events.Labels;
using Soap.Model;
using Soap.MVVM;
using Soap.Prism.Events;
using Soap.Labels.UI.CustomControls;
using Soap.Models;
using Soap.Revit.Applications;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using Soap.VisualHierarchy;
using Soap.Analytics;

namespace Soap.CompanySettings
{
    public partial class ProjectsViewModel : ViewModelBase 
    {
        /// <summary>
        /// Counts distinct ProjectGuid values among active-user entries that are non-null, have a
        /// guid, are not family projects (a null flag counts as not family) and, unless
        /// includeArchived is set, are not archived. Example: entries A, archived A and family B
        /// give 1 either way, because the two A entries collapse into one.
        /// </summary>
        private int GetActiveModelsCount(bool includeArchived)
        {
            if (ActiveUsers == null) return 0;
            return ActiveUsers?
                    .Where(x => x != null &&
                                x.ProjectGuid != null &&
                                x.IsFamilyProject != true &&
                               (includeArchived || x.IsArchived != true)
                          )?.DistinctBy(x => x.ProjectGuid)?.Count() ?? 0;
        }

        /// <summary>
        /// Builds the active-users tooltip for one project from the shared ActiveUsers list.
        /// TotalActiveUserCount is the number of distinct usernames. The detail list holds at most
        /// six users, earliest opener first, one entry per user. If no entries match, the object is
        /// returned with its default values.
        /// </summary>
        internal static ProjectsActiveUsersDetail CreateToolTipForSelectedProject(string projectGuid)
        {
            var activeProjectFromSelection = ActiveUsers?.Where(x => x.ProjectGuid == projectGuid)?.ToList();

            ProjectsActiveUsersDetail c = new ProjectsActiveUsersDetail();

            if (activeProjectFromSelection != null && activeProjectFromSelection.Any())
            {
                c.TotalActiveUserCount = activeProjectFromSelection?.GroupBy(x => x.Username)?.Count() ?? 0;

                c.UsersWithTimeDetails = new List<ActiveUsersWithTimeDetail>();

                // A null OpenedTime sorts before every real time under LINQ ordering, so sessions
                // without a time come first.
                foreach (var item in activeProjectFromSelection.OrderBy(x => x.OpenedTime)) //order by time
                {
                    // Stops after six users. Users beyond six are still included in
                    // TotalActiveUserCount, so the count can exceed the list length.
                    if (c.UsersWithTimeDetails.Count == 6) break;
                    // A user with several sessions is added only once, at their earliest session.
                    // Example: u1 at 9:00, u2 at 9:10 and u1 at 9:30 give u1 (multiple sessions)
                    // and then u2, with a total of 2.
                    if (!c.UsersWithTimeDetails.Any(x => x.UserName == item.Username))
                    {
                        ActiveUsersWithTimeDetail detail = new ActiveUsersWithTimeDetail();
                        detail.UserName = item.Username;
                        // A missing open time subtracts the current time from itself, which gives
                        // a duration of about zero.
                        detail.ActiveTime = DateTime.UtcNow - (item.OpenedTime.HasValue ? item.OpenedTime.Value : DateTime.UtcNow);
                        detail.HasMultipleSessions = activeProjectFromSelection.Count(x => x.Username == item.Username) > 1;

                        c.UsersWithTimeDetails.Add(detail);
                    }
                }
            }

            return c;
        }

        /// <summary>
        /// Opens the label manager modally, owned by the associated window. ShowDialog blocks until
        /// the dialog closes, so the check below sees every deletion made in it.
        /// </summary>
        private void OpenLabelManager()
        {
            var manageLabelWindow = new LabelManagerView();
            var manageLabelViewModel = new LabelManagerViewModel(manageLabelWindow);

            manageLabelWindow.DataContext = manageLabelViewModel;
            manageLabelWindow.Owner = AssociatedWindow.GetWindow();
            manageLabelWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            manageLabelWindow.ShowDialog();

            // Labels deleted in the manager are removed from the current tab's filter and the
            // filter is saved. The guid list is then cleared so the same deletions are not applied
            // again.
            if (manageLabelViewModel.DeletedLabelGuids.Any())
            {
                CurrentTabFilter.RefreshSavedLabel(manageLabelViewModel.DeletedLabelGuids);
                manageLabelViewModel.DeletedLabelGuids.Clear();
                SaveTabFilter();
            }
        }

        private void AddLabel()
        {
            LabelManagerHelper.AddNewLabel(null, null);
        }

        private bool CanAddLabel() => true;

        /// <summary>
        /// Resets the edit popup's placement target and open flag. This does nothing if the popup
        /// was never created.
        /// </summary>
        private void EditLabelsPopupClosed()
        {
            if (EditLabelsPopupViewModel != null)
            {
                EditLabelsPopupViewModel.PlacementTargetForEditLabelsPopup = null;
                EditLabelsPopupViewModel.IsEditLabelsPopupOpen = false;
            }
        }

        /// <summary>
        /// Requires a UI element to anchor to and a non-null selection. It passes a list snapshot
        /// of the selection and the filter popup view model, which may still be null if that popup
        /// has not been opened yet.
        /// </summary>
        private void OpenEditLabelsPopup(object obj)
        {
            if (obj is UIElement targetElement && CurrentTab.SelectedHierarchyItems != null)
            {
                if (EditLabelsPopupViewModel == null) EditLabelsPopupViewModel = new EditLabelsPopupViewModel(this);
                EditLabelsPopupViewModel.OpenEditLabelsPopupPopup(targetElement, CurrentTab.SelectedHierarchyItems?.ToList(), FilterLabelsPopupViewModel);
            }
        }

        /// <summary>
        /// Closing the filter popup also runs the edit popup close command, so both popups end up
        /// closed together.
        /// </summary>
        private void FilterLabelsPopupClosed()
        {
            if (FilterLabelsPopupViewModel != null)
            {
                FilterLabelsPopupViewModel.IsFilterLabelsPopupOpen = false;
                FilterLabelsPopupViewModel.PlacementTargetForFilterLabelsPopup = null;
                EditLabelsPopupClosedCommand.Execute(null);
            }
        }

        /// <summary>
        /// Opens the filter popup only when the clicked row matches an item in the current
        /// selection. Groups are matched by GroupGuid, child projects by ProjectInfo's cookie guid,
        /// and plain projects by ProjectFeedInfo.Project's cookie guid. A clicked row outside the
        /// selection opens nothing.
        /// </summary>
        private void OpenFilterLabelsPopup(object obj)
        {
            if (obj is NMorePillClickParameter)
            {
                var clickParameter = obj as NMorePillClickParameter;

                // Created before any of the checks below, so it exists even when no popup ends up
                // opening.
                if (FilterLabelsPopupViewModel == null) FilterLabelsPopupViewModel = new FilterLabelsPopupViewModel(this, EditLabelsPopupViewModel);

                if (clickParameter?.RowData is GenericHierarchyItem hierarchyItem)
                {
                    var projectFeedItem = hierarchyItem.Payload as ProjectFeedHierarchyItem;

                    if (projectFeedItem != null && CurrentTab.SelectedHierarchyItems != null)
                    {
                        ProjectFeedHierarchyItem selectedProjectFeedHierarchyItem = null;
                        if (projectFeedItem.IsGroup)
                        {
                            selectedProjectFeedHierarchyItem = CurrentTab.SelectedHierarchyItems?.FirstOrDefault(x => x.IsGroup == true && x.ProjectFeedInfo?.GroupGuid == projectFeedItem.ProjectFeedInfo?.GroupGuid);
                        }
                        else if (projectFeedItem.IsChildProject)
                        {
                            selectedProjectFeedHierarchyItem = CurrentTab.SelectedHierarchyItems?.FirstOrDefault(x => x.IsChildProject == true && x.ProjectInfo?.ProjectCookieGuid == projectFeedItem.ProjectInfo?.ProjectCookieGuid);
                        }
                        else if (projectFeedItem.ProjectFeedInfo?.ProjectFeedTypeEnum == ProjectFeedType.Project)
                        {
                            selectedProjectFeedHierarchyItem = CurrentTab.SelectedHierarchyItems?.FirstOrDefault(x => x.IsChildProject == false
                                                                                                                && x.IsGroup == false
                                                                                                                && x.ProjectFeedInfo?.Project?.ProjectCookieGuid == projectFeedItem.ProjectFeedInfo?.Project?.ProjectCookieGuid);
                        }

                        if (selectedProjectFeedHierarchyItem != null)
                        {
                            FilterLabelsPopupViewModel.OpenFilterLabelsPopup(clickParameter.TargetElement,
                                                                             selectedProjectFeedHierarchyItem,
                                                                             CurrentTabFilter?.FilterLabels?.ToList(), this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A label clicked in the smart tag panel is added to the current tab's filter through the
        /// filter's own command.
        /// </summary>
        private void LabelClickCommandFromSmartTagPanel(object obj)
        {
            if (obj is Soap.Models.Label == true)
            {
                var label = obj as Soap.Models.Label;
                CurrentTabFilter.AddLabelToFilterCommand.Execute(label);
            }
        }


        /// <summary>
        /// Both subscriptions deliver on the UI thread. The returned tokens are kept so the cleanup
        /// method can dispose them.
        /// </summary>
        public void InitializeLabelEventAggregrator()
        {
            _labelCategoryToken = SoapApplication.EventAggregator.GetEvent<LabelCategoryUpdatedEvent>().Subscribe(OnLabelCategoryUpdated, ThreadOption.UIThread);
            _labelToken = SoapApplication.EventAggregator.GetEvent<LabelUpdatedEvent>().Subscribe(OnLabelUpdated, ThreadOption.UIThread);
        }

        public void CleanupForLabelEventAggregrator()
        {
            _labelCategoryToken?.Dispose();
            _labelToken?.Dispose();
        }

        /// <summary>
        /// Only Created and Renamed are handled; any other category update type is ignored.
        /// </summary>
        private void OnLabelCategoryUpdated(LabelCategoryUpdatedEventArgs args)
        {
            switch (args.UpdateType)
            {
                case LabelCategoryUpdateType.Created:
                    AddNewlyCreatedLabelCategoryInProjectDialogData(args);
                    break;

                case LabelCategoryUpdateType.Renamed:
                    RenameOfGivenLabelCategoryUsedInProjectDialog(args);
                    break;
            }
        }

        /// <summary>
        /// Runs for each tab over a snapshot of Tabs. A category whose guid is not already present
        /// is added to that tab's filter list and to the helper's shared copy, which receives a
        /// deep copy rather than the same instance.
        /// </summary>
        private void AddNewlyCreatedLabelCategoryInProjectDialogData(LabelCategoryUpdatedEventArgs args)
        {

            foreach (var projectTab in Tabs?.ToList())
            {
                var a = projectTab?.Filter?.AllLabelCategories?.Where(x => x.Guid == args?.UpdatedCategory?.Guid)?.FirstOrDefault();
                if (a == null)
                {
                    if (args?.UpdatedCategory != null) projectTab?.Filter?.AllLabelCategories?.Add(args?.UpdatedCategory);
                    if (projectTab != null)
                    {
                        //order alphabetically after new addition:
                        if (projectTab.Filter?.AllLabelCategories != null)
                        {
                            // Replaces the collection with a sorted one: default categories first,
                            // since false orders before true, then by name. Example: Zeta
                            // (default), Beta and Alpha become Zeta, Alpha, Beta.
                            projectTab.Filter.AllLabelCategories = new ObservableCollection<LabelCategory>(projectTab?.Filter?.AllLabelCategories
                                                                                        ?.OrderBy(x => !x.IsDefaultCategory)
                                                                                        ?.ThenBy(x => x.Name)?.ToList());
                        }
                    }
                }

                // The shared copy is checked on each tab's pass, so only the first pass adds the
                // category and later passes find it already there.
                var b = LabelManagerHelper.Instance?.AllProjectLabelCategoriesCopy?.Where(x => x.Guid == args?.UpdatedCategory?.Guid)?.FirstOrDefault();
                if (b == null)
                {
                    if (args?.UpdatedCategory != null) LabelManagerHelper.Instance?.AllProjectLabelCategoriesCopy?.Add(args?.UpdatedCategory?.DeepCopy());
                    if (projectTab != null)
                    {
                        //order alphabetically after new addition:
                        if (projectTab.Filter?.AllLabelCategories != null)
                        {
                            LabelManagerHelper.Instance.AllProjectLabelCategoriesCopy = new List<LabelCategory>(LabelManagerHelper.Instance?.AllProjectLabelCategoriesCopy
                                                                                                                                            ?.OrderBy(x => !x.IsDefaultCategory)
                                                                                                                                            ?.ThenBy(x => x.Name)?.ToList());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renames matching categories in place by guid, in every tab's filter and in the shared
        /// copy. The shared copy is set to the same name on each pass.
        /// </summary>
        private void RenameOfGivenLabelCategoryUsedInProjectDialog(LabelCategoryUpdatedEventArgs args)
        {
            foreach (var projectTab in Tabs?.ToList())
            {
                var a = projectTab?.Filter?.AllLabelCategories?.Where(x => x.Guid == args?.UpdatedCategory?.Guid)?.FirstOrDefault();
                if (a != null) a.Name = args?.UpdatedCategory?.Name;

                var b = LabelManagerHelper.Instance?.AllProjectLabelCategoriesCopy?.Where(x => x.Guid == args?.UpdatedCategory?.Guid)?.FirstOrDefault();
                if (b != null) b.Name = args?.UpdatedCategory?.Name;
            }
        }

        /// <summary>
        /// Dispatches label changes to the matching handler by update type; any other update type
        /// is ignored.
        /// </summary>
        private void OnLabelUpdated(LabelUpdatedEventArgs args)
        {
            switch (args.UpdateType)
            {
                case LabelUpdateType.Created:
                    AddNewlyCreatedLabelInProjectDialogData(args);
                    break;

                case LabelUpdateType.Updated:
                    UpdateColorOfGivenLabelUsedInProjectDialog(args);
                    break;

                case LabelUpdateType.Renamed:
                    RenameNameOfGivenLabelUsedInProjectDialog(args);
                    break;

                case LabelUpdateType.MovedToAnotherCategory:
                    MoveGivenLabelToAnotherCatInProjectDialogData(args);
                    break;
            }
        }

    }
}
