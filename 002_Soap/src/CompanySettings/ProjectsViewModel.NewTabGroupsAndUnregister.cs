/*
 * Handles three actions on the projects view: creating a custom tab cloned from the current one,
 * managing project groups and optionally assigning the selected projects to a group, and
 * unregistering the selected projects or the projects in selected groups. Each action shows a
 * dialog, saves through an adapter or app helper with ConfigureAwait(false), and then changes the
 * tab collection, tree and cache, going back through the UI dispatcher where needed.
 * ManageProjectGroupTabCollection and RecalculateProjectGroupsCount apply saved group changes to
 * CurrentTab and to every open tab. The actions share CurrentTab, TabSetting, CurrentTabFilter,
 * LocalBasicData and CurrentOpenProjectInfo.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using Soap.CompanySettings.ProjectsFeed.ManageCustomTab;
using Soap.CompanySettings.ProjectsFeed.Filter;
using Soap.CompanySettings.ProjectsFeed.ProjectGroup;
using Soap.MessageDialogs;
using Soap.Messaging;
using Soap.MVVM;
using Soap.Mapping;
using Soap.Models;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
#pragma warning disable IDE0130 // Namespace does not match folder structure
namespace Soap.CompanySettings
#pragma warning restore IDE0130 // Namespace does not match folder structure
{
    public partial class ProjectsViewModel : ViewModelBase
    {
        /// <summary>
        /// Nothing is saved if the dialog is cancelled or the name is blank; otherwise the new tab
        /// copies the current tab's columns, sorts, filter, search text and code, is saved for the
        /// workspace, and becomes the current tab.
        /// </summary>
        private async Task CreateNewCustomTab()
        {
            var tabType = TabSetting.CustomTabType;
            string newCustomTabName = null;
            bool isPrivateTab = false;
            bool result = false;
            CustomTabSettingOperationView customTabSettingView = null;
            // The dialog is created and shown modally inside the dispatcher call. The locals it
            // fills are read after the await, once ShowDialog has returned.
            await Utils.UIUtils.UIDispatcher.InvokeAsync(() =>
            {
                customTabSettingView = new(AssociatedWindow.GetWindow());
                CustomTabSettingOperationViewModel viewModel = new(tabType, CustomTabSettingOperationType.New)
                {
                    AssociatedWindow = customTabSettingView,
                    CloneCustomTabs = LocalWorkspaceSetting?.CustomTabsSettings?.ToList()
                };
                viewModel.PrepareOperation(null);
                customTabSettingView.DataContext = viewModel;
                customTabSettingView.ShowDialog();
                newCustomTabName = viewModel.FilterName;
                isPrivateTab = viewModel.IsPrivateTab;
                result = viewModel.DialogResult;
            });
            if (result && !string.IsNullOrWhiteSpace(newCustomTabName))
            {
                var newOrderNumber = CustomTabSettingAdapter.GetNewOrderNumber();
                // The visible columns are written into TabSetting before cloning, so the new tab
                // starts with the current column layout.
                var visibleColumns = CurrentTab.GetVisibleColumns();
                TabSetting?.SetColumnConfig(visibleColumns);
                var newSorts = TabSetting?.Sorts?.ToList();
                var newFilters = TabSetting?.Filter;
                // The custom date is cleared while a quick range is selected before the clone is
                // built. It is set again below only when the save returns settings.
                CurrentTabFilter.ClearCustomDateIfQuickRangeSelected();
                var clonedNewTabSetting = CustomTabSettings.NewWithClone(tabType, newCustomTabName, newOrderNumber, CurrentTabFilter.MainSearchText, TabSetting?.Code, isPrivateTab, newSorts, newFilters);
                List<CustomTabSettings> clonedNewTabsSettings = ListUtils.New(clonedNewTabSetting);
                // After ConfigureAwait(false) the code may run off the UI thread, which is why the
                // tab collection is changed through the dispatcher below.
                var savedTabsSettings = await CustomTabSettingAdapter.NewCustomTabsSettingsAsync(LocalWorkspaceInfo?.WorkspaceGuid, clonedNewTabsSettings).ConfigureAwait(false);
                // Success means a non-empty returned list; null or empty leaves the cache and the
                // tabs unchanged.
                if (savedTabsSettings?.Any() ?? false)
                {
                    CurrentTabFilter.SetCustomDateIfQuickRangeExists();
                    // The cache and the tab collection get the locally built setting, not the
                    // returned ones, and the new tab is selected by its CustomTabGuid.
                    CustomTabSettingAdapter.AddCustomTabToBasicCacheData(LocalBasicData, clonedNewTabsSettings);
                    await Utils.UIUtils.UIDispatcher.InvokeAsync(() =>
                    {
                        ManageTabCollection(clonedNewTabsSettings);
                        SetCurrentTab(clonedNewTabSetting.CustomTabGuid);
                    });
                }
            }
        }

        /// <summary>
        /// When isFromSelection is true, the individual projects selected before the dialog opens
        /// are captured. After any group changes are saved, each of them is added to the group
        /// chosen in the dialog.
        /// </summary>
        private async Task EditProjectGroupsAsync(bool isFromSelection)
        {
            List<ProjectFeedInfo> originallySelectedProjectFeedsInfo = null;
            if (isFromSelection && (CurrentTab?.SelectedHierarchyItems?.Any() ?? false))
                originallySelectedProjectFeedsInfo = CurrentTab?.SelectedHierarchyItems?.Where(x => x.IsIndividualProject).Select(x => x.ProjectFeedInfo).ToList();

            // Unlike CreateNewCustomTab, this dialog is built without the dispatcher, so this
            // method has to start on the UI thread.
            var window = new ManageProjectGroupsView(AssociatedWindow.GetWindow());
            ManageProjectGroupsViewModel viewModel = new(isFromSelection);
            window.DataContext = viewModel;
            viewModel.AssociatedWindow = window;
            window.ShowDialog();
            if (viewModel.DialogResult)
            {
                // The server is called only if at least one of the added, edited or deleted lists
                // is non-empty; otherwise saveResult stays null.
                bool isHavingUpdatedProjectGroups = viewModel.AddedProjectGroups?.Any() == true || viewModel.EditedProjectGroups?.Any() == true || viewModel.DeletedProjectGroups?.Any() == true;
                SaveProjectGroupsResponse saveResult = null;
                if (isHavingUpdatedProjectGroups)
                {
                    RequestOptionSaveProjectGroups requestOption = new()
                    {
                        AddedProjectGroups = viewModel.AddedProjectGroups,
                        EditedProjectGroups = viewModel.EditedProjectGroups,
                        DeletedProjectGroups = viewModel.DeletedProjectGroups?.Select(x => x.GroupGuid)?.ToList(),
                    };
                    saveResult = await MelreNixAppHelper.Instance.SaveProjectGroupsAsync(requestOption).ConfigureAwait(false);
                    if (saveResult?.Result == true)
                    {
                        await UIDispatcher.InvokeAsync(() =>
                        {
                            // The tree is updated from the lists the server returned, so added
                            // groups carry whatever the save filled in, such as their guid.
                            ManageProjectGroupTabCollection(saveResult.AddedProjectGroups, saveResult.EditedProjectGroups, saveResult.DeletedProjectGroups?.Select(x => x.GroupGuid));
                            RecalculateProjectGroupsCount(this);
                        });
                    }
                }

                if (isFromSelection
                    && viewModel.SelectedProjectGroup != null
                    && (originallySelectedProjectFeedsInfo?.Any() ?? false))
                {
                    var ot = OperationTracker.NewEntry();
                    var selectedProjectGroup = viewModel.SelectedProjectGroup;
                    if (selectedProjectGroup != null)
                    {
                        // A group created in the dialog has no guid yet. It is swapped for the
                        // saved copy that DeepEquals matches, and if none matches, the dialog's
                        // object is used. Example: A, B and C are selected, the user picks new
                        // group N, the save returns N with a guid, and A, B and C are each added
                        // to that saved N.
                        if (string.IsNullOrWhiteSpace(selectedProjectGroup.GroupGuid) && saveResult != null)
                        {
                            var newAdded = saveResult?.AddedProjectGroups?.FirstOrDefault(x => x.DeepEquals(selectedProjectGroup, false));
                            if (newAdded != null)
                                selectedProjectGroup = newAdded;
                        }

                        await UIDispatcher.InvokeAsync(() =>
                        {
                            // The selection is rebuilt from the projects captured before the
                            // dialog opened, matched on the project guid ignoring case. The dialog
                            // and the save can change the tab, and group assignment must apply to
                            // the same projects the user chose.
                            var itemsToSelect = CurrentTab.SourceProjects
                                .Where(p => p.ProjectFeedInfo != null && originallySelectedProjectFeedsInfo.Any(x => string.Equals(p.ProjectFeedInfo.ProjectGuidIndividual, x.ProjectGuidIndividual, StringComparison.OrdinalIgnoreCase)))
                                .ToList();
                            CurrentTab.SetTreeViewItemSeletion(itemsToSelect, CurrentTab.VisualRoot);

                            foreach (var selectedP in itemsToSelect.Select(x => x.ProjectFeedInfo.Project).Where(x => x != null))
                            {
                                // Each project gets its own forwarded tracker entry. A failed add
                                // shows its message and the loop goes on with the next project.
                                var c = ot.Forward();
                                var result = Expanders.AddProjectToGroup(selectedP, selectedProjectGroup, ot: c, openProjectInfo: CurrentOpenProjectInfo);
                                if (result.Item1 == false)
                                    MessageDialog.ShowOKDialog(result.Item2);
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Runs only when a non-null project or a group is selected and the user confirms the
        /// warning. The directly selected projects and the projects of the selected groups are
        /// gathered into one list.
        /// </summary>
        internal async Task UnregisterProjectsCommand()
        {
            var ot = OperationTracker.NewEntry();
            if ((CurrentTab?.SelectedProjects?.Any(x => x != null) == true || CurrentTab?.IsGroupSelected == true)
                && MessageDialog.ShowOKCancelDialog(Properties.Resources.ProjectsView_UnregisterProject_WarningMessage, MessageDialogStyle.None
                    , caption: Properties.Resources.ProjectsView_Unregister, iconAsset: null, checkBoxText: Properties.Resources.ProjectsView_Unregister_Model, imageLink: "warning16_enable.png", isUseCache: false))
            {
                List<ProjectInfo> models = [];
                if (CurrentTab.SelectedProjects?.Any() == true)
                    models.AddRange(CurrentTab?.SelectedProjects);

                if (CurrentTab.IsGroupSelected)
                {
                    var projectsInGroups = CurrentTab.SelectedGroups.SelectMany(x => x.Projects);
                    if (projectsInGroups?.Any() == true)
                        models.AddRange(projectsInGroups);
                }

                bool allowToUnregister = true;
                // Duplicates are removed by ProjectCookieGuid. For example, a project selected
                // directly and also inside a selected group is unregistered once.
                models = models.DistinctBy(x => x.ProjectCookieGuid).ToList();
                if (models?.Any() == true)
                {
                    List<ProjectInfo> unregisterProjects = [];
                    foreach (var item in models)
                    {
                        // When IsCurrentUserProjectAdmin is true, a project is kept only if its
                        // admin emails contain the licensed user's email. When it is false,
                        // allowToUnregister stays true and every gathered project is kept.
                        if (IsCurrentUserProjectAdmin)
                            allowToUnregister = item.ProjectAdminEmails.Contains( SoapApplication.LicenseInfo.UserEmail);

                        if (allowToUnregister)
                            unregisterProjects.Add(item);
                    }

                    // Code after this await may run off the UI thread.
                    await UnregisterProjects(unregisterProjects).ConfigureAwait(false);

                    RefreshGroupCountBasedOnUnregisterModels();

                    UnregisterPostProcess(unregisterProjects);
                    // If the project that is open was unregistered, its SignalR subscription is
                    // toggled. The cookie guids are compared ordinally and case matters.
                    if (unregisterProjects.Any(x => string.Equals(x.ProjectCookieGuid, CurrentOpenProjectInfo?.ProjectCookieGuid)))
                        MessageManager.Instance.SubscribeOrUnsubscribeSignalR_ForProject(CurrentOpenProjectInfo, ot: ot);
                }
            }
        }

        /// <summary>
        /// Brings the tree and the master list in line with the groups saved in the manage-groups
        /// dialog: new groups are added, renamed ones take their new name, and deleted ones give
        /// their projects back as single projects.
        /// </summary>
        private void ManageProjectGroupTabCollection(IEnumerable<ProjectFeedInfo> addedProjectGroups, IEnumerable<ProjectFeedInfo> editedProjectGroups, IEnumerable<string> deletedProjectGroupGuids)
        {
            // Without a current tab, none of the saved changes are applied.
            if (CurrentTab == null)
                return;

            foreach (var addedGroup in addedProjectGroups ?? Enumerable.Empty<ProjectFeedInfo>())
            {
                // setSelected is false, so adding groups does not change the current selection.
                AddNewGroupToMasterAndTree(addedGroup, setSelected: false);
                RefreshGroupFilterForActiveTabs(FilterOperationType.New, addedGroup);
            }

            foreach (var editedGroup in editedProjectGroups ?? Enumerable.Empty<ProjectFeedInfo>())
            {
                // An edited group is matched among the group rows by GroupGuid, ordinal and
                // case-sensitive. The new name is copied to the row and its ProjectGroup and
                // stored in LocalBasicData. The filter refresh runs even when no row matches.
                var existing = CurrentTab.MasterProjectsFeedInfo?.FirstOrDefault(x => x.ProjectFeedTypeEnum == MelreNix.Model.ProjectFeedType.ProjectGroup && string.Equals(x.GroupGuid, editedGroup.GroupGuid));
                if (existing?.ProjectGroup != null && editedGroup.ProjectGroup != null)
                {
                    existing.Name = editedGroup.Name;
                    existing.ProjectGroup.Name = editedGroup.ProjectGroup.Name;
                    UpdateGroupInLocalBasicData(editedGroup.ProjectGroup);
                }
                RefreshGroupFilterForActiveTabs(FilterOperationType.Modify, editedGroup);
            }

            var deleted = deletedProjectGroupGuids?
                .Select(guid => CurrentTab.MasterProjectsFeedInfo?.FirstOrDefault(x => x.ProjectFeedTypeEnum == MelreNix.Model.ProjectFeedType.ProjectGroup && string.Equals(x.GroupGuid, guid)))
                .Where(x => x != null)
                .ToList();
            if (deleted?.Any() == true)
            {
                // canCallApi is false because the server has already deleted these groups. The
                // projects that DeleteGroup returns are put back in the tree as individual
                // projects.
                var individualProjectsFeeds = DeleteGroup(deleted, canCallApi: false);
                if (individualProjectsFeeds?.Any() == true)
                    AddIndividualProjectsToTreeview(individualProjectsFeeds, false);
                RefreshGroupFilterOnDelete(deleted);
            }
            else
            {
                // The tree is filtered and sorted again here only when no group was deleted.
                CurrentTab.FilterAndSorting(CurrentTab.VisualRoot, CurrentTab.RequestOption);
            }
        }

        /// <summary>
        /// Recounts the models of every group shown in the open tabs.
        /// </summary>
        private static void RecalculateProjectGroupsCount(ProjectsViewModel viewModel)
        {
            // A null view model or a null tab list does nothing. Every open tab is scanned, not
            // only CurrentTab, and each group row's model count is refreshed.
            foreach (var tab in viewModel?.Tabs ?? Enumerable.Empty<ProjectsFeed.ProjectsTabViewModel>())
            {
                foreach (var feed in tab.MasterProjectsFeedInfo?.Where(x => x.ProjectFeedTypeEnum == MelreNix.Model.ProjectFeedType.ProjectGroup) ?? Enumerable.Empty<ProjectFeedInfo>())
                {
                    feed.ProjectGroup?.RefreshModelCount();
                }
            }
        }
    }
}
