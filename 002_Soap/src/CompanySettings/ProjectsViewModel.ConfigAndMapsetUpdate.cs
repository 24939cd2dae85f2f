/*
 * Pushes project configuration, mapping set and project settings changes to the server, mirrors
 * the results into the local ProjectInfo objects and caches, and archives the selected projects.
 * The server calls are async methods that are blocked on with GetAwaiter().GetResult(), so every
 * method that calls them holds the calling thread until the server answers. GetUserSelectedMapset
 * shows the mapping dialog against a deep clone of the cache and returns the chosen mapping set,
 * the clone and an update summary. Those are the shapes that SetMapsetForProjects and
 * UpdateProjectInfoFromSummary take. The two SetUpdatedProjectSettingsFromSelectedProjectInfo
 * overloads copy edited settings from a dialog view model into a project. The archive command
 * gathers projects from the current tab and refreshes the tree afterwards.
 */
using Newtonsoft.Json;
using System.Text.Json;
using Soap.CompanySettings.ProjectsFeed;
using Soap.CompanySettings.ProjectsFeed.Filter;
using Soap.CompanySettings.ProjectsFeed.ProjectGroup;
using Soap.Events;
using Soap.Extensions;
using Soap.LoadIntersepter;
using Soap.LoadIntersepter.Dialogs;
using Soap.LoadIntersepter.Mappings;
using Soap.Mapping;
using Soap.MessageDialogs;
using Soap.MVVM;
using Soap.Properties;
using Soap.SessionCaching;
using MelreNix.Model;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Windows;
using Soap.Models;
using ProjectInfo = Soap.Models.ProjectInfo;
using Soap.Utils;
using Task = System.Threading.Tasks.Task;
using System.Threading;

namespace Soap.CompanySettings
{
    public partial class ProjectsViewModel : ViewModelBase
    {
        /// <summary>
        /// For each project id listed in the summary, finds the matching entry in the current tab's
        /// master feed and re-reads that project from the server by its guid. It then swaps in the
        /// local MappingSet instance with the same Id. A null summary or an empty id list changes
        /// nothing, and ids with no feed entry, or with no project returned, are skipped.
        /// </summary>
        public void UpdateProjectInfoFromSummary(UpdateCompanySummary summary)
        {
            if (summary != null)
            {
                if (summary is not null)
                {
                    if (summary.ProjetInfoUpdated?.Any() ?? false)
                    {
                        var masterProjectFeedInfo = this.CurrentTab.MasterProjectsFeedInfo;
                        foreach (var projectIdItem in summary.ProjetInfoUpdated)
                        {
                            // FirstOrDefault means only the first feed entry with this id is
                            // updated if the id occurs more than once.
                            var projfeedInfo = masterProjectFeedInfo.FirstOrDefault(x => x.ProjectIdIndividual == projectIdItem);
                            if (projfeedInfo != null)
                            {
                                // Blocks the calling thread until the server returns the project.
                                var projectInfo = MelreNixAppHelper.Instance.GetProjectInfoByCookieAsync(projfeedInfo.ProjectGuidIndividual).ConfigureAwait(false).GetAwaiter().GetResult();
                                if (projectInfo != null)
                                {
                                    MappingSet existingMapset = null;
                                    if (projectInfo.MappingSet != null)
                                    {
                                        // Resolved by Id against LocalMappingSet, so the result
                                        // stays null when the server's mapping set Id is not
                                        // present locally.
                                        existingMapset = this.LocalMappingSet.FirstOrDefault(x => x.Id == projectInfo.MappingSet?.Id);
                                    }
                                    switch (projfeedInfo.ProjectFeedTypeEnum)
                                    {
                                        case ProjectFeedType.Project:
                                            // Assigned even when existingMapset is null, so a
                                            // plain project whose mapping set is missing or
                                            // unknown locally ends up with no mapping set.
                                            projfeedInfo.Project.MappingSet = existingMapset;
                                            break;
                                        case ProjectFeedType.ProjectGroup:
                                            {
                                                if (projfeedInfo.ProjectGroup?.Projects?.Any() ?? false)
                                                {
                                                    // Only a child whose current mapping set already has
                                                    // the same Id is touched, and only the first such
                                                    // child. For example, if a child holds mapping set
                                                    // Id 5 and existingMapset has Id 5, the child's
                                                    // object is replaced by the local instance. A null
                                                    // existingMapset matches nothing.
                                                    var innerProjInfo = projfeedInfo.ProjectGroup.Projects.Where(x => x.MappingSet != null && existingMapset != null && x.MappingSet.Id == existingMapset.Id).FirstOrDefault();
                                                    if (innerProjInfo != null)
                                                    {
                                                        innerProjInfo.MappingSet = existingMapset;
                                                    }
                                                }
                                                break;
                                            }
                                        default:
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true straight away when the server reports no newer copy of the config, judged
        /// by its guid and ModifiedDateUtc. When a newer copy exists, it asks the user and returns
        /// true only if they choose OK. The argument must not be null.
        /// </summary>
        public static bool CheckForFreshConfigCopy(ProjectConfig dirtyProjectConfigs)
        {
            bool isProceed = false;
            // Pre-check for newest copy of Project Config
            bool hasNewerCopy = MelreNixAppHelper.Instance.CheckIfProjectConfigIsUpdatedSYNC(dirtyProjectConfigs.ProjectConfigGuid, dirtyProjectConfigs.ModifiedDateUtc);
            if (hasNewerCopy)
            {
                isProceed = MessageDialog.ShowOKCancelDialog(Resources.ProjectConfig_LatestCopy_Available, MessageDialogStyle.Question);
            }
            else
            {
                isProceed = true;
            }
            return isProceed;
        }

        private static void UpdateProjectSettingsInBatches(List<ProjectInfo> projectInfosToUpdate)
        {
            // Null entries are dropped first. Each item gets a weight of 1 with 40 as the limit,
            // so how the list is split depends only on how many projects there are.
            List<List<ProjectInfo>> setOfProjectInfoLists = ListUtils.SplitListByItemWeightage(ListUtils.WhereNN(projectInfosToUpdate).ToList(), x => 1, 40);
            if (setOfProjectInfoLists?.Count > 1)
            {
                // Logging happens only when more than one batch was produced, and reports the
                // requested count, the batch count and the total number of items across the
                // batches.
                DiagnosticLogging.Instance.LogIfEnabled(() => $"UpdateProjectSettingsInBatches, {(projectInfosToUpdate?.Count ?? 0)} requested, split in {(setOfProjectInfoLists?.Count ?? 0)} sets, total {(setOfProjectInfoLists?.Sum(x => x?.Count ?? 0) ?? 0)}");
            }

            // Batches are sent one after another, each blocking until done. An exception in one
            // batch propagates and the later batches are not sent.
            foreach (var projSetting in setOfProjectInfoLists)
            {
                MelreNixAppHelper.Instance.UpdateProjectSettingsForProjectsAsync(projSetting).ConfigureAwait(false).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Shows the override-choice dialog modally, owned by the optional window. It returns
        /// whatever choice the view model holds after the dialog closes, which can be null.
        /// </summary>
        public static ProjectSettingsOverrideChoice? ShowProjectSettingsOverrideChoiceDialog(string configName, bool isConfigSettingLockForProjectAdmins, Window window = null)
        {
            ProjectSettingsOverrideChoiceDialogViewModel viewModel = new ProjectSettingsOverrideChoiceDialogViewModel(configName, isConfigSettingLockForProjectAdmins);
            ProjectSettingsOverrideChoiceDialog view = new ProjectSettingsOverrideChoiceDialog(window);
            view.DataContext = viewModel;
            viewModel.AssociatedWindow = view;
            view.ShowDialog();
            return viewModel?.SettingsOverrideChoice;
        }

        private static void SetUpdatedProjectSettingsFromSelectedProjectInfo(ProjectInfo selectedProjectInfo, ProjectSettingsViewModel viewModel, ProjectsViewModel projectsViewModel)
        {
            // When any transaction is flagged IsDeleted, the detail keeps only the non-deleted
            // ones before cloning. For example, [A deleted, B] becomes [B], and [A deleted]
            // becomes an empty list, which is stored as null.
            if (viewModel.ProjectSettings != null && viewModel.ProjectSettings.ProjectSettingsDetail != null
                && (viewModel.ProjectSettings.ProjectSettingsDetail.ProjectTransactions?.Any(x => x.IsDeleted) ?? false))
            {
                List<ProjectTransaction> trnscList = viewModel.ProjectSettings.ProjectSettingsDetail.ProjectTransactions?.Where(x=>x.IsDeleted == false)?.ToList();
                if (trnscList?.Any() != true) trnscList = null;
                viewModel.ProjectSettings.ProjectSettingsDetail.SetProjectTransactions(trnscList);
            }

            // The deep clone separates the project's copy from the dialog's objects. Re-parenting
            // makes the clone's detail point at the clone and not at the dialog's settings.
            ProjectSettings updatedProjectSettings = viewModel.ProjectSettings.DeepClone();
            updatedProjectSettings.ProjectSettingsDetail?.SetParentProjectSettings(updatedProjectSettings);

            if (selectedProjectInfo.ProjectSettings == null)
            {
                ProjectSettings.Perform_GetProjectSettings(selectedProjectInfo);
            }

            // Still null after the load attempt, so a fresh settings object is created, carrying
            // the license and owner company over from the edited settings.
            if (selectedProjectInfo.ProjectSettings == null)
            {
                selectedProjectInfo.ProjectSettings = new ProjectSettings();
                selectedProjectInfo.ProjectSettings.CompanyLicenseGuid = updatedProjectSettings.CompanyLicenseGuid;
                selectedProjectInfo.ProjectSettings.EntityDBOwnerCompanyId = updatedProjectSettings.EntityDBOwnerCompanyId;
            }

            selectedProjectInfo.ProjectSettings.ProjectCookieGuid = selectedProjectInfo.ProjectCookieGuid;
            selectedProjectInfo.ProjectSettings.ProjectAdminInfoListForAddedOrRemovedSendEmail = updatedProjectSettings.ProjectAdminInfoListForAddedOrRemovedSendEmail;
            selectedProjectInfo.IsModelDirty = true;
            // IsModelDirty is set before SetProjectSettings, so the project is marked changed
            // however the call below handles it.
            selectedProjectInfo.SetProjectSettings(selectedProjectInfo.ProjectSettings);

            // Without a ProjectsViewModel this branch sets the details and administrators and
            // returns early. The config assignment, the master-project propagation and the
            // AppliedConfigName refresh below are skipped.
            if (projectsViewModel == null)
            {
                if (viewModel.RestoreActionResult == RestoreCompanySettingsAction.Reconnect)
                {
                    // A Reconnect result clears the local settings details and does not copy the
                    // edited ones.
                    selectedProjectInfo.SetProjectSettingDetails_local(null);
                }
                else
                {
                    selectedProjectInfo.SetProjectSettingDetails_local(updatedProjectSettings.ProjectSettingsDetail);
                }

                selectedProjectInfo?.ProjectSettings?.ProjectSettingsDetail?.UserInteractionSettings?.EnsureCompletionValidators();
                selectedProjectInfo.ProjectSettings.Administrators = updatedProjectSettings.Administrators;
                return;
            }

            if (selectedProjectInfo != null)
            {
                if (selectedProjectInfo?.ProjectSettings != null)
                {
                    if (viewModel.RestoreActionResult == RestoreCompanySettingsAction.Reconnect)
                    {
                        selectedProjectInfo.SetProjectSettingDetails_local(null);
                    }
                    else
                    {
                        selectedProjectInfo.SetProjectSettingDetails_local(updatedProjectSettings.ProjectSettingsDetail);
                    }

                    selectedProjectInfo?.ProjectSettings?.ProjectSettingsDetail?.UserInteractionSettings?.EnsureCompletionValidators();
                }
            }
            selectedProjectInfo.ProjectConfig = viewModel.CurrentProjectConfig;

            // With a multi-selection, administrators are copied only for the project whose cookie
            // guid equals the edited settings' cookie guid, and they go to the master project
            // resolved from the tree. Other selected projects keep their administrators here.
            if (viewModel.MultipleSelected)
            {
                if (selectedProjectInfo.ProjectCookieGuid == updatedProjectSettings.ProjectCookieGuid)
                {
                    ProjectInfo selectedMasterProject = null;
                    var selectedHierarchyItem = projectsViewModel?.CurrentTab?.LastSelectedHierarchyItem;
                    if (selectedHierarchyItem != null)
                    {
                        // A top-level plain project entry gives its Project, and a child row gives
                        // its own ProjectInfo. Any other kind of row, such as a group, leaves
                        // selectedMasterProject null, so nothing more is copied.
                        if (!selectedHierarchyItem.IsChildProject && selectedHierarchyItem.ProjectFeedInfo != null && selectedHierarchyItem.ProjectFeedInfo.ProjectFeedTypeEnum == ProjectFeedType.Project)
                        {
                            selectedMasterProject = selectedHierarchyItem.ProjectFeedInfo.Project;
                        }
                        else if (selectedHierarchyItem.IsChildProject)
                        {
                            selectedMasterProject = selectedHierarchyItem.ProjectInfo;
                        }
                    }
                    if (selectedMasterProject != null)
                    {
                        selectedMasterProject.ProjectConfig = viewModel.CurrentProjectConfig;
                        selectedMasterProject.ProjectSettings.Administrators = updatedProjectSettings.Administrators;
                        selectedMasterProject.ProjectSettings.ProjectAdminInfoListForAddedOrRemovedSendEmail = updatedProjectSettings.ProjectAdminInfoListForAddedOrRemovedSendEmail;
                        projectsViewModel.EnsureAdminEmails(selectedMasterProject);
                    }
                }
            }
            else
            {
                // Single selection copies the administrators onto the project itself and then lets
                // EnsureAdminEmails work on it.
                selectedProjectInfo.ProjectSettings.Administrators = updatedProjectSettings.Administrators;
                projectsViewModel.EnsureAdminEmails(selectedProjectInfo);
            }

            // Raises a change for AppliedConfigName so bindings pick up the config assigned above.
            selectedProjectInfo.RefreshProperty(nameof(ProjectInfo.AppliedConfigName));
        }

        /// <summary>
        /// Variant for the administrators dialog. It always copies the cloned settings details,
        /// with no Reconnect case, and it also writes the administrators into
        /// ProjectSettingsAbstract, creating that object when it is missing, before
        /// EnsureAdminEmails.
        /// </summary>
        private void SetUpdatedProjectSettingsFromSelectedProjectInfo(ProjectInfo selectedProjectInfo, ProjectAdministratorsViewModel viewModel)
        {
            ProjectSettings updatedProjectSettings = viewModel.ProjectSettings.DeepClone();

            if (updatedProjectSettings != null)
            {
                updatedProjectSettings.ProjectSettingsDetail?.SetParentProjectSettings(viewModel.ProjectSettings);
            }

            // Same load-then-create fallback as the static overload. The new settings take the
            // license and owner company from the clone.
            if (selectedProjectInfo.ProjectSettings == null)
            {
                ProjectSettings.Perform_GetProjectSettings(selectedProjectInfo);
            }

            if (selectedProjectInfo.ProjectSettings == null)
            {
                selectedProjectInfo.ProjectSettings = new ProjectSettings();
                selectedProjectInfo.ProjectSettings.CompanyLicenseGuid = updatedProjectSettings.CompanyLicenseGuid;
                selectedProjectInfo.ProjectSettings.EntityDBOwnerCompanyId = updatedProjectSettings.EntityDBOwnerCompanyId;
            }

            selectedProjectInfo.ProjectSettings.ProjectCookieGuid = selectedProjectInfo.ProjectCookieGuid;
            selectedProjectInfo.ProjectSettings.ProjectAdminInfoListForAddedOrRemovedSendEmail = updatedProjectSettings.ProjectAdminInfoListForAddedOrRemovedSendEmail;
            selectedProjectInfo.IsModelDirty = true;
            selectedProjectInfo.SetProjectSettingDetails_local(updatedProjectSettings != null ? updatedProjectSettings.ProjectSettingsDetail : null);
            selectedProjectInfo?.ProjectSettings?.ProjectSettingsDetail?.UserInteractionSettings?.EnsureCompletionValidators();
            selectedProjectInfo.ProjectSettings.Administrators = updatedProjectSettings.Administrators;

            // The abstract is created here if absent, so the administrators assignment below
            // always has a target.
            if (selectedProjectInfo.ProjectSettingsAbstract == null)
            {
                selectedProjectInfo.ProjectSettingsAbstract = new ProjectSettingsAbstract();
            }
            if (selectedProjectInfo.ProjectSettingsAbstract != null)
            {
                selectedProjectInfo.ProjectSettingsAbstract.Administrators = updatedProjectSettings.Administrators;
            }
            EnsureAdminEmails(selectedProjectInfo);
        }

        private static void updateProjectConfigForProjects(List<ProjectInfo> projectInfoList, ProjectConfig updatedProjectConfig, ProjectsViewModel projectsViewModel = null)
        {
            // Does nothing when the config or its guid is null or empty. Otherwise it sends every
            // project's cookie guid to the server in a single call.
            if (!string.IsNullOrEmpty(updatedProjectConfig?.ProjectConfigGuid))
            {
                //updating each project in DB
                var updatedProjectinfoList = MelreNixAppHelper.Instance.UpdateProjectConfigByProjectCookieAsync(updatedProjectConfig?.ProjectConfigGuid, updatedProjectConfig?.Name, projectInfoList.Select(x => x.ProjectCookieGuid).ToList()).ConfigureAwait(false).GetAwaiter().GetResult();
                //update all objects in cache
                if (updatedProjectinfoList != null)
                {
                    // The config is pushed into the shared basic cache only after the server
                    // returned a list. A null result leaves the cache and the local projects
                    // untouched, but the UI refresh below still runs.
                    if (updatedProjectConfig != null)
                    {
                        SessionLightCacheSync.Instance.BasicCache.Action_AcquireProjectConfigsDetails(Utils.ListUtils.New(updatedProjectConfig));
                    }
                    foreach (var pInfo in projectInfoList)
                    {
                        var updatedProject = updatedProjectinfoList.FirstOrDefault(x => string.Equals(x.ProjectCookieGuid, pInfo.ProjectCookieGuid));
                        // Every local project receives the config object, whether or not the
                        // server returned a row for it.
                        pInfo.ProjectConfig = updatedProjectConfig;
                        if (updatedProject != null)
                        {
                            // The server's row, matched by cookie guid, supplies the config name,
                            // guid and modification stamp.
                            pInfo.ProjectConfigGuid = updatedProject?.ProjectConfigGuid;
                            pInfo.ProjectConfigName = updatedProject?.ProjectConfigName;
                            pInfo.ModifiedByName = updatedProject.ModifiedByName;
                            pInfo.ModifiedDate = updatedProject.ModifiedDate;
                        }
                        else
                        {
                            // With no matching server row, the values fall back to the local
                            // config, the current username and the current UTC time.
                            pInfo.ProjectConfigGuid = updatedProjectConfig.ProjectConfigGuid;
                            pInfo.ProjectConfigName = updatedProjectConfig.Name;
                            pInfo.ModifiedByName = MelreNixAppHelper.Instance.Username;
                            pInfo.ModifiedDate = DateTime.UtcNow;
                        }
                    }
                }
                //update Applied Config Name in UI
                if (projectsViewModel != null)
                {
                    // Raised only when a ProjectsViewModel was passed, so the config name shown
                    // for the open project is re-read.
                    projectsViewModel.RefreshProperty(nameof(CurrentOpenProjectConfigName));
                }

            }
        }

        /// <summary>
        /// Applies one mapping set to either the passed list of projects or the single current
        /// project. The list takes precedence when it is non-empty, and items that are not
        /// ProjectInfo are skipped. A null mapping set, or one without an Id, returns before
        /// anything is changed.
        /// </summary>
        private void SetMapsetForProjects(ProjectInfo currentOrSelectedProjectInfo, IList projectInfoIList, Soap.Models.BasicCacheData cacheCopy, Soap.Models.MappingSet selectedMapset)
        {

            if (selectedMapset == null)
            {
                return;
            }
            if (!selectedMapset.Id.HasValue)
            {
                return;
            }
            // Stored before the server call, so LocalBasicData holds the cache copy even if the
            // server returns nothing.
            LocalBasicData = cacheCopy;

            List<ProjectInfo> projectInfos = new List<ProjectInfo>();//here we will inject selected projects info list to get updated
            if (projectInfoIList != null && projectInfoIList.Count > 0)
            {
                foreach (var item in projectInfoIList)
                {
                    if (item is ProjectInfo pInfo)
                    {
                        projectInfos.Add(pInfo);
                    }
                }
            }
            else if (currentOrSelectedProjectInfo != null)
            {
                projectInfos.Add(currentOrSelectedProjectInfo);
            }

            // If neither a list nor a single project was given, an empty list of cookie guids is
            // sent.
            var updatedProjectinfoList = MelreNixAppHelper.Instance.UpdateMapsetByProjectCookieAsync(projectInfos.Select(x => x.ProjectCookieGuid).ToList(), selectedMapset.Id.Value).ConfigureAwait(false).GetAwaiter().GetResult();

            //now we have latest projectinfo in hand which needs to be updated in UI
            if (updatedProjectinfoList != null)
            {
                foreach (var updatedProjectInfo in updatedProjectinfoList)
                {
                    var projectInfo = projectInfos.FirstOrDefault(x => string.Equals(x.ProjectCookieGuid, updatedProjectInfo.ProjectCookieGuid));
                    if (projectInfo != null)
                    {
                        // The mapping set is looked up by the Id the server reported, not by
                        // selectedMapset. If that Id is not found locally, the project and the
                        // session cache both receive null.
                        var mapset = LocalMappingSet.FirstOrDefault(x => x.Id == updatedProjectInfo.MappingSet?.Id);
                        projectInfo.MappingSet = mapset;
                        projectInfo.ModifiedByName = updatedProjectInfo.ModifiedByName;
                        projectInfo.ModifiedDate = updatedProjectInfo.ModifiedDate;
                        // Keeps the session cache's mapping set for this project the same as the
                        // one just set on the ProjectInfo.
                        SessionLightCache.Instance.setMapSet(projectInfo.ProjectCookieGuid, mapset);
                    }
                }
            }
        }

        internal static Models.MappingSet GetUserSelectedMapset(string? selectedMappingSetName, Autodesk.Revit.ApplicationServices.Application application, Document document, Models.BasicCacheData currentLocalCache, out Models.BasicCacheData cacheCopy, IAssociatedWindow parentWindow, out UpdateCompanySummary summary)
        {
            // The dialog works on a deep clone, so edits made in it never reach the caller's
            // cache. The clone is returned through cacheCopy.
            cacheCopy = currentLocalCache.DeepClone();
            try
            {
                // The dialog is shown only on a thread that has a Dispatcher. On any other thread
                // the method falls through and returns null with a null summary, while cacheCopy
                // still holds the clone.
                Dispatcher currentDispatcher = Dispatcher.FromThread(Thread.CurrentThread);
                if (currentDispatcher != null)
                {
                    if (currentDispatcher.CheckAccess())
                    {
                        // The preselection is matched by name and is null when no mapping set has
                        // that name.
                        Models.MappingSet perSelectedMapset = cacheCopy.MappingSetList.FirstOrDefault(x => x.Name == selectedMappingSetName);

                        var mappingViewModel = new MappingConfigurationViewModel(cacheCopy, application, document, perSelectedMapset, false);
                        MappingConfigurationView local_mappingView = new MappingConfigurationView(parentWindow?.GetWindow());
                        mappingViewModel.AssociatedWindow = local_mappingView;
                        local_mappingView.DataContext = mappingViewModel;
                        local_mappingView.ShowDialog();
                        // Read before the DataContext is cleared below.
                        Models.MappingSet? selectedMapset = mappingViewModel.SelectedMapset;
                        //clear viewmodel refernece from view to release memory
                        local_mappingView.DataContext = null;

                        // Confirming with ChangeToSelection returns the dialog's choice, and
                        // confirming without it returns the preselected mapping set, which may be
                        // null. Cancelling returns null. A summary is returned only on confirm.
                        if (mappingViewModel.DialogResult)
                        {
                            summary = mappingViewModel.UpdateCompanySummary;
                            if (mappingViewModel.ChangeToSelection)
                            {
                                return selectedMapset;
                            }
                            else
                            {
                                return perSelectedMapset;
                            }
                        }
                        else
                        {
                            summary = null;
                        }
                    }
                }
            }
            catch (Exception exe)
            {
                // On any exception the error is logged with the document's properties and shown to
                // the user. cacheCopy is set to null, unlike the non-UI-thread path.
                summary = null;
                DiagnosticLogging.Instance.LogException(exe, PropertyContainer.Create().CollectDocumentProperties(document));
                StringUtils.ShowGuardianExceptionDialog(exe, document);
                cacheCopy = null;
                return null;
            }
            summary = null;
            return null;
        }

        private void ArchiveProjectsInfo(object parameter)
        {
            // Runs only when projects or a group are selected, and only after the user confirms
            // the warning.
            if (CurrentTab?.SelectedProjects?.Any() == true || (CurrentTab?.IsGroupSelected ?? false))
            {
                if (!MessageDialog.ShowOKCancelDialog(Resources.ProjectsView_ArchiveProject_WarningMessage, MessageDialogStyle.None, Resources.ProjectsView_Archive, null, Resources.ProjectsView_Archive_Model))
                {
                    return;
                }
                List<ProjectInfo> projectInfos_SelectedProjects = new List<ProjectInfo>();
                if (CurrentTab.SelectedProjects?.Any() == true)
                {
                    // Directly selected projects are added whether or not they are already
                    // archived. Projects from selected groups are added only when they are not
                    // archived yet.
                    projectInfos_SelectedProjects.AddRange(CurrentTab?.SelectedProjects);//all individual projects with archived and unarchived
                }
                if (CurrentTab.IsGroupSelected)
                {
                    var groupProjects = CurrentTab.SelectedGroups.SelectMany(x => x.Projects.Where(y => !y.IsArchieved.GetValueOrDefault(false)));//get all projects from selected groups which are un archieved
                    if (groupProjects != null && groupProjects.Any())
                    {
                        projectInfos_SelectedProjects.AddRange(groupProjects);
                    }
                }
                // A project selected directly and also inside a selected group appears once.
                // DistinctBy keeps the first occurrence, which is the directly selected one.
                projectInfos_SelectedProjects = projectInfos_SelectedProjects.DistinctBy(x => x.ProjectCookieGuid)
                                .ToList();
                ArchiveAndUnarchiveProjectsInfo(projectInfos_SelectedProjects, false);
                // Group counts are recomputed only after the archive call has updated the
                // projects, which is why the order of these two calls matters.
                RefreshGroupCountBaseOnArchiveChildModel(); //This line has to be kept after 'ArchiveAndUnarchiveProjectsInfo'

                // When archived projects are shown, the tree is refreshed and both command states
                // are re-evaluated. Otherwise the filter is reapplied and the selection cleared.
                if (CurrentTabFilter?.ShowArchivedProjects == true)
                {
                    CurrentTab.RefreshExtendedTreeCollectionViewAndSetSelection();
                    RefreshProperty("IsUnArchiveSelectedItemsEnabled");
                    RefreshProperty("IsArchiveSelectedItemsEnabled");
                }
                else
                {
                    // Passes true only when the current tab is a Project tab.
                    CurrentTab.ApplyingFilterOnTreeView(CurrentTab.CustomSetting.CustomTabType == CustomTabType.Project);
                    CurrentTab.UnSelectTreeViewItems();
                }
            }
        }

        private bool CanExecuteArchiveProjectItems(object parameter)
        {
            bool result = false;
            // The project-admin check runs only when the selection can be archived at all.
            // Otherwise the command stays disabled.
            if (CanArchiveProjectItems())
            {
                result = CanProjectAdminExecuteModelAction(parameter);
            }

            return result;
        }

        private bool CanArchiveProjectItems()
        {
            return this.CanExecuteThreeDotArchiveCommandForSelection();
        }
    }
}
