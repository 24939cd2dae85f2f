/*
 * Lets the user change which mapping set is assigned to the open Revit project or to a batch of
 * projects, add the licensed user as an administrator of projects, sync the current document's
 * identity, and open the project settings dialog. Mapset changes go through GetUserSelectedMapset
 * and SetMapsetForProjects. The chosen set is then swapped into the master and local caches, and a
 * ProjectMappingConfigurationChangedEvent is published. Admin changes edit two administrator lists
 * on each project, ProjectSettings.Administrators and the mirrored
 * ProjectSettingsAbstract.Administrators, and then save in batches and update central.
 * SetCurrentDocumentInfo fills CurrentOpenProjectGuid, which PopulateCurrentProject and the other
 * methods here rely on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Soap.CompanySettings.ProjectsFeed;
using Soap.Events.Project;
using Soap.Mapping;
using Soap.Models;
using ProjectInfo = Soap.Models.ProjectInfo;
using Soap.MVVM;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Soap.Utils;
using MelreNix.Model;
using MelreNixModels = MelreNix.Model;
using Soap.ProjectConfigs;
using Soap.CustomControls;

namespace Soap.CompanySettings
{
    public partial class ProjectsViewModel : ViewModelBase
    {
        /// <summary>
        /// Rebinds the master copy of a project to the LocalMappingSet instance whose Id matches
        /// the updated project's mapset, so the master list and the local open-project cache share
        /// one object. If no local set has that Id, both copies end up with a null mapset. The name
        /// property is refreshed whether or not anything was changed.
        /// </summary>
        private void UpdateCurrentExistingProjectMapset(ProjectInfo updatedProjectInfo)
        {
            ProjectInfo projectInfo = this.GetSingleProjectOrTemplateFromMasterUsingProjectGuid(updatedProjectInfo.ProjectCookieGuid);
            // The update runs only when the master lookup finds an entry whose cookie guid matches
            // the updated project's guid.
            if (projectInfo != null && updatedProjectInfo != null && string.Equals(projectInfo.ProjectCookieGuid, updatedProjectInfo.ProjectCookieGuid))
            {
                // The instance is taken from LocalMappingSet rather than from
                // updatedProjectInfo.MappingSet, so later edits to the local set show through on
                // this project.
                MappingSet setMapping = LocalMappingSet.FirstOrDefault(x => x.Id == updatedProjectInfo.MappingSet?.Id);
                projectInfo.MappingSet = setMapping;
                projectInfo.ModifiedByName = updatedProjectInfo.ModifiedByName;
                projectInfo.ModifiedDate = updatedProjectInfo.ModifiedDate;

                //Update local cache too
                var localcacheProjectInfo = LocalOpenProjects.FirstOrDefault(x => string.Equals(x.ProjectCookieGuid, updatedProjectInfo.ProjectCookieGuid));
                // The local open-projects cache gets only the new mapset, not the modified-by name
                // and date.
                if (localcacheProjectInfo != null)
                {
                    localcacheProjectInfo.MappingSet = setMapping;
                }
            }
            RefreshProperty("CurrentOpenProjectMapsetName");
        }


        /// <summary>
        /// Prompts for a mapset with the current one's name preselected. The returned company
        /// summary is applied even if the user keeps the same set. Saving, cache sync, tree
        /// refiltering and the change event happen only when a different set is chosen.
        /// </summary>
        private void OpenCurrentProjectMapset()
        {
            if (CurrentOpenProjectInfo == null)
                return;

            UpdateCompanySummary updateCompanySummary;
            var selectedMapset = GetUserSelectedMapset(CurrentOpenProjectInfo?.MappingSet?.Name, application, document, LocalBasicData, out var updateBasicData, AssociatedWindow, out updateCompanySummary);
            UpdateProjectInfoFromSummary(updateCompanySummary);
            // A project with no mapset has a null Id, so any chosen set counts as different.
            // Choosing the set the project already has, with the same Id, saves nothing.
            if (selectedMapset != null && selectedMapset.Id != CurrentOpenProjectInfo.MappingSet?.Id)
            {
                // A null project list limits the save to the current open project.
                SetMapsetForProjects(CurrentOpenProjectInfo, null, updateBasicData, selectedMapset);
                // Runs after the save, so the master and cache copies pick up the mapset just set
                // on CurrentOpenProjectInfo.
                UpdateCurrentExistingProjectMapset(CurrentOpenProjectInfo);
                CurrentTab?.FilterAndSetSelectionOnTreeviewItems();
                RefreshMappingConfig(selectedMapset);
            }
        }

        /// <summary>
        /// Broadcasts the new mapset through the application event aggregator, so subscribers
        /// elsewhere can reload their mapping configuration.
        /// </summary>
        private void RefreshMappingConfig(MappingSet mappingSet)
        {
            var args = new ProjectMappingConfigurationChangedEventArgs()
            {
                UpdatedMappingSet = mappingSet
            };
            SoapApplication.EventAggregator.GetEvent<ProjectMappingConfigurationChangedEvent>().Publish(args);
        }

        /// <summary>
        /// The clicked tree item only supplies the mapset to preselect. The targets are whatever
        /// GetUnarchivedProjectsAndTemplates returns, narrowed for project admins.
        /// </summary>
        private void ChangeMultipleProjectMapset(object projectInfoObj)
        {
            var selectedProjectInfo = GetProjectOrTemplateFromHierarchyItem(projectInfoObj);
            if (selectedProjectInfo != null)
            {
                var selectedProjectsInfo = GetUnarchivedProjectsAndTemplates();
                if (selectedProjectsInfo != null && selectedProjectsInfo.Any())
                {
                    if (IsCurrentUserProjectAdmin)
                    {
                        //Only update the mapset for those projects/templates where the user is admin
                        selectedProjectsInfo = selectedProjectsInfo.Where(x => x.ProjectAdminEmails.Contains(SoapApplication.LicenseInfo.UserEmail));
                    }
                    // ToList runs the deferred Where filter once, before the dialog opens.
                    HandleChangeMultipleProjectMapset(selectedProjectInfo, selectedProjectsInfo.ToList());
                }
            }
        }

        /// <summary>
        /// Unlike OpenCurrentProjectMapset, this applies the company summary only when the chosen
        /// set differs. Refiltering the tree and publishing both refresh events happen whenever any
        /// set is chosen, even the unchanged one.
        /// </summary>
        private void HandleChangeMultipleProjectMapset(ProjectInfo selectedProjectInfo, IEnumerable<ProjectInfo> selectedProjectsInfo)
        {
            if (selectedProjectInfo != null)
            {
                var selectedMapset = GetUserSelectedMapset(selectedProjectInfo.MappingSet?.Name, application, document, LocalBasicData, out var updateBasicData, AssociatedWindow, out var updateCompanySummary);
                if (selectedMapset != null)
                {
                    if (selectedMapset.Id != selectedProjectInfo?.MappingSet?.Id)
                    {
                        UpdateProjectInfoFromSummary(updateCompanySummary);
                        // A List<ProjectInfo> implements IList, so the cast succeeds for the list
                        // built by ChangeMultipleProjectMapset. Any sequence that is not a list
                        // would become null here.
                        var selectedProjectsListInfo = selectedProjectsInfo as IList;
                        SetMapsetForProjects(selectedProjectInfo, selectedProjectsListInfo, updateBasicData, selectedMapset);
                    }
                    CurrentTab?.FilterAndSetSelectionOnTreeviewItems();
                    RefreshMappingConfig(selectedMapset);
                    RefreshMappingConfigFilter(selectedMapset);
                }
            }
        }

        /// <summary>
        /// Adds the user as admin of the open project, then places the project into the current
        /// tab's feed so it shows in the tree. Templates are made admin but never inserted into the
        /// feed or tree.
        /// </summary>
        private void MakeMeAdminForCurrentProject()
        {
            if (CurrentOpenProjectInfo == null || CurrentTab == null)
                return;

            //Add current logged in user as project admin
            AddAsAdminToSelectedProjects(new List<ProjectInfo> { CurrentOpenProjectInfo });

            //Grouping - Get admin projects group
            //Populate mastercollection for admin groups
            //Add the project to its corresponding admin group;
            if (!CurrentOpenProjectInfo.HasGroupInfo)
            {
                // With no group info, the project goes straight into the master feed as a
                // top-level entry before it is added to the visual root.
                if (CurrentOpenProjectInfo.IsProject && !CurrentOpenProjectInfo.IsTemplate)
                {
                    var mainProjectsFeedHierarchy = CurrentTab.MasterProjectsFeedInfo;
                    mainProjectsFeedHierarchy.Add(CurrentOpenProjectFeedInfo);
                    CurrentTab.AddGroupOrProjectToVisualRoot(CurrentTab.VisualRoot, CurrentOpenProjectFeedInfo, CurrentTab.DisplayContext, CurrentTab.RootItem);
                    SetSelection(CurrentTab.VisualRoot, CurrentOpenProjectInfo.ProjectCookieGuid, true);
                }
            }
            else if (CurrentOpenProjectInfo.IsProject && !CurrentOpenProjectInfo.IsTemplate)
            {
                //Check if item already exists in the Project feed. Revit Workspace(project & template) groups.
                var mainProjectsFeedHierarchy = CurrentTab.MasterProjectsFeedInfo;
                // Looks for an existing group entry in the master feed with the same GroupId.
                var groupFeedData = mainProjectsFeedHierarchy.FirstOrDefault(x => x.ProjectFeedTypeEnum == ProjectFeedType.ProjectGroup && x.GroupId == CurrentOpenProjectInfo.GroupId);
                if (groupFeedData != null && groupFeedData.ProjectGroup != null)
                {
                    // A group entry may carry a null Projects list, so one is created before
                    // adding.
                    if (groupFeedData.ProjectGroup.Projects == null)
                        groupFeedData.ProjectGroup.Projects = new List<ProjectInfo>();

                    // Matching by cookie guid keeps the project from being listed twice when this
                    // runs again.
                    var filteredItem = groupFeedData.ProjectGroup.Projects.FirstOrDefault(x => x.ProjectCookieGuid == CurrentOpenProjectInfo.ProjectCookieGuid);
                    if (filteredItem == null)
                    {
                        groupFeedData.ProjectGroup.Projects.Add(CurrentOpenProjectInfo);
                    }
                    CurrentTab.AddGroupOrProjectToVisualRoot(CurrentTab.VisualRoot, CurrentOpenProjectFeedInfo, CurrentTab.DisplayContext, CurrentTab.RootItem);
                }
                else
                {
                    // With no matching group entry, the tree is updated first and then a new entry
                    // built from the project is added to the master feed.
                    CurrentTab.AddGroupOrProjectToVisualRoot(CurrentTab.VisualRoot, CurrentOpenProjectFeedInfo, CurrentTab.DisplayContext, CurrentTab.RootItem);
                    var newProjectFeedInfo = ProjectFeedInfo.CreateFeedInfoWithGroup(CurrentOpenProjectInfo);
                    mainProjectsFeedHierarchy.Add(newProjectFeedInfo);
                }
                SetSelection(CurrentTab.VisualRoot, CurrentOpenProjectInfo.ProjectCookieGuid, false, true);

            }
            // Runs for both branches, and also when nothing was inserted, so the tree view is
            // always rebuilt after the admin change.
            CurrentTab.RefreshExtendedTreeCollectionViewAndSetSelection();

            RefreshPropertiesOnAdminUpdate();
            RefreshProperty("IsLoggedInUserAdminInCurrentProjects");
        }

        /// <summary>
        /// Acts only on selected projects where the user is not yet in the mirrored administrator
        /// list. A null abstract or a null list counts as "not admin". Projects already
        /// administered are left untouched.
        /// </summary>
        private void MakeMeAdminAction(object parameter)
        {
            if (CurrentTab?.SelectedProjects?.Any() == true)
            {
                var selectedProjectInfos = CurrentTab.SelectedProjects
                .Where(x => x.ProjectSettingsAbstract == null || x.ProjectSettingsAbstract.Administrators == null || !x.ProjectSettingsAbstract.Administrators.Any(a => a.Email.StringContainsIgnoreCase(SoapApplication.LicenseInfo.UserEmail)))
                .ToList();

                AddAsAdminToSelectedProjects(selectedProjectInfos);
                RefreshPropertiesOnAdminUpdate();
                RefreshProperty("IsLoggedInUserAdminInAnySelectedProjects");
                RefreshProperty("IsLoggedInUserNotAdminInAnySelectedProjects");
            }
        }

        /// <summary>
        /// The local alreadyAdmin is true when at least one selected project lacks the user as
        /// admin, false when the user is admin in every selected project, and null when there is no
        /// tab or selection.
        /// </summary>
        private bool CanMakeAdmin(object parameter)
        {
            //Menuitem - stop clicks when disableddue to selections change
            var alreadyAdmin = CurrentTab?.SelectedProjects?.Any(x => x.ProjectSettingsAbstract == null || x.ProjectSettingsAbstract.Administrators == null || !x.ProjectSettingsAbstract.Administrators.Any(a => a.Email.StringContainsIgnoreCase(SoapApplication.LicenseInfo.UserEmail)));
            // The parameter is expected as a List<object> with MenuItemMetaData first. Any other
            // shape skips the tooltip update but still returns the same result.
            var args = parameter as List<object>;
            if (args != null && args.Count > 0)
            {
                var menuData = args[0] as MenuItemMetaData;
                if (menuData != null)
                {
                    // A false value (admin everywhere) shows the already-administrator tooltip.
                    // Null or true shows the generic not-available text.
                    if (alreadyAdmin == false)
                        menuData.DisabledToolTip = Resources.ProjectsView_Already_Administrator;
                    else
                        menuData.DisabledToolTip = Resources.Common_Not_Available;
                }
            }
            // Null is treated as true, so with no selection the privilege and three-dot checks
            // alone decide. For example, with three selected projects that all list the user, the
            // result is false.
            return HasPrivilege_AllowAddAsProjectAdmin && CanExecuteThreeDotCommandForSelectedProject() && (alreadyAdmin ?? true);
        }

        /// <summary>
        /// Puts the user in both administrator lists of each project, then saves. The order is:
        /// in-memory edits, the open project's email string, the batch save, the interaction-flag
        /// reset, and the central update. A null list does nothing.
        /// </summary>
        private void AddAsAdminToSelectedProjects(List<ProjectInfo> selectedProjectInfos)
        {
            //collect all these projectCookie guids and update the modified details.. and somehow update the modified fields back in the main collection
            if (selectedProjectInfos != null)
            {
                foreach (ProjectInfo project in selectedProjectInfos)
                {
                    //Retrieve Project Settings from server, if possible
                    if (project.ProjectSettings == null)
                    {
                        // This is expected to fill project.ProjectSettings from the server, so the
                        // null check is repeated afterwards.
                        ProjectSettings.Perform_GetProjectSettings(project);
                        if (project.ProjectSettings == null)
                        {
                            // If no settings came back, a fresh ProjectSettings is built, tied to
                            // the company license and the project's cookie guid.
                            var projectSettings = new ProjectSettings();
                            projectSettings.CompanyLicenseGuid = SoapApplication.LicenseInfo.CompanyId;
                            projectSettings.ProjectCookieGuid = project.ProjectCookieGuid;
                            project.SetProjectSettings(projectSettings);
                            projectSettings?.ProjectSettingsDetail?.UserInteractionSettings?.EnsureCompletionValidators();
                        }

                        if (project.ProjectSettingsAbstract == null)
                        {
                            project.ProjectSettingsAbstract = new ProjectSettingsAbstract();
                            // HasProjectOverride is true when interaction settings or sync
                            // settings exist, or when there is at least one project transaction.
                            project.HasProjectOverride = project.ProjectSettings.UserInteractionSettings != null || project.ProjectSettings.SyncSettings != null || project.ProjectSettings?.ProjectTransactions?.Count > 0;
                            project.ProjectSettingsAbstract.RefreshProperty(nameof(ProjectSettingsAbstract.Administrators));
                            project.ProjectSettingsAbstract.RefreshProperty(nameof(ProjectSettingsAbstract.HasProjectOverride));
                        }

                    }

                    if (project?.ProjectSettings?.Administrators == null)
                        project.ProjectSettings.Administrators = new List<ProjectAdministrator>();

                    // string.Equals is an exact ordinal comparison, so the user is added only if
                    // no entry has exactly the same email. The timestamp is UTC.
                    if (!project.ProjectSettings.Administrators.Any(x => string.Equals(x.Email, SoapApplication.LicenseInfo.UserEmail)))
                    {
                        project.ProjectSettings.Administrators.Add(new ProjectAdministrator { Email = SoapApplication.LicenseInfo.UserEmail, DateAdded = DateTime.UtcNow });
                        project.IsModelDirty = true;
                    }
                    #region Mirrored Project Administrators
                    // The abstract list mirrors the settings list. MakeMeAdminAction and
                    // CanMakeAdmin read the abstract list, so it must get the same entry.
                    if (project != null && project.ProjectSettingsAbstract == null)
                    {
                        project.ProjectSettingsAbstract = new ProjectSettingsAbstract();
                    }
                    if (project != null && project.ProjectSettingsAbstract.Administrators == null)
                    {
                        project.ProjectSettingsAbstract.Administrators = new List<ProjectAdministrator>();
                    }
                    if (!project.ProjectSettingsAbstract.Administrators.Any(x => string.Equals(x.Email, SoapApplication.LicenseInfo.UserEmail)))
                    {
                        project.ProjectSettingsAbstract.Administrators.Add(new ProjectAdministrator { Email = SoapApplication.LicenseInfo.UserEmail, DateAdded = DateTime.UtcNow });
                        project.IsModelDirty = true;
                    }
                    // Called per project after both lists hold the user.
                    EnsureAdminEmails(project);
                    #endregion
                }

                if (selectedProjectInfos != null && selectedProjectInfos.Any(x => string.Equals(x.ProjectCookieGuid, CurrentOpenProjectGuid)))
                {
                    var currentOpenProjectInfo = selectedProjectInfos != null ? selectedProjectInfos.Where(x => string.Equals(x.ProjectCookieGuid, CurrentOpenProjectGuid)).FirstOrDefault() : null;
                    if (currentOpenProjectInfo.ProjectSettings.Administrators?.Any(x => string.Equals(x.Email, SoapApplication.LicenseInfo.UserEmail)) == true)
                    {
                        if (string.IsNullOrEmpty(currentOpenProjectInfo.ProjectAdminEmails))
                            currentOpenProjectInfo.ProjectAdminEmails = SoapApplication.LicenseInfo.UserEmail;
                        else
                            currentOpenProjectInfo.ProjectAdminEmails += $",{SoapApplication.LicenseInfo.UserEmail}";
                        RefreshProperty(nameof(IsLoggedInUserAdminInCurrentProjects));
                    }
                }

                // Called once for the whole list, after every project has both administrator lists
                // updated in memory.
                UpdateProjectSettingsInBatches(selectedProjectInfos);

                // The flag is reset after the save, on both the detail-level and the top-level
                // interaction settings, whichever exist.
                foreach (ProjectInfo projectInfo in selectedProjectInfos)
                {
                    ProjectSettings projectSettings = projectInfo?.ProjectSettings;
                    if (projectSettings?.ProjectSettingsDetail?.UserInteractionSettings != null)
                    {
                        projectSettings.ProjectSettingsDetail.UserInteractionSettings.CheckAndResetRTFRefCreateNewFlag();
                    }

                    if (projectSettings?.UserInteractionSettings != null)
                    {
                        projectSettings.UserInteractionSettings.CheckAndResetRTFRefCreateNewFlag();
                    }
                }

                UpdateProjectAdminInCentral(selectedProjectInfos);
            }

        }

        /// <summary>
        /// Only a valid Revit document is processed. The guid comes from the cached project info
        /// when there is one, otherwise from the document's stored cookie. The six notifications
        /// let bindings that depend on the document state re-read it.
        /// </summary>
        private void SetCurrentDocumentInfo()
        {
            if (document?.IsValidObject ?? false)
            {
                var projectInformation = SessionLightCache.Instance.GetProjectInfo(document, false, nameof(SetCurrentDocumentInfo));
                if (projectInformation != null)
                {
                    CurrentProjectDocInfo = DocumentInformation.Create(document, projectInformation);
                    CurrentOpenProjectGuid = projectInformation.ProjectCookieGuid;
                }
                else
                {
                    CurrentProjectDocInfo = DocumentInformation.Create(document, null);
                    CurrentOpenProjectGuid = MappingHelper.GetSoapDocumentCookie(document);
                }
                RefreshProperty(nameof(CurrentProjectDocInfo));
                RefreshProperty(nameof(IsRevitDocumentAvailable));
                RefreshProperty(nameof(IsModelRegistered));
                RefreshProperty(nameof(IsModelRegisteredAndActive));
                RefreshProperty(nameof(IsModelUnsaved));
                RefreshProperty(nameof(IsInactiveProject));
            }
        }

        /// <summary>
        /// The string == operator compares values, so the match is by guid text. No match sets
        /// CurrentOpenProject to null. An empty guid leaves the previous value in place.
        /// </summary>
        private void PopulateCurrentProject()
        {
            if (!IsRevitDocumentAvailable)
                return;

            if (!string.IsNullOrEmpty(CurrentOpenProjectGuid))
            {
                var cloudProjectInfo = LocalOpenProjects.FirstOrDefault(x => x.ProjectCookieGuid == CurrentOpenProjectGuid);
                CurrentOpenProject = cloudProjectInfo;
            }
        }

        /// <summary>
        /// Rebinds the open project's mapset and config to the non-deleted local instances with
        /// matching ids, and sets each to null when none matches. For a deleted or missing project,
        /// the feed's project reference is cleared. Settings are then fetched if absent.
        /// </summary>
        [Obsolete]
        public void SetCurrentProjectFeedInfo()
        {
            //This routine syncs everything with Revit.. Mapset, Config, SyncSettings, UserInteractionSettings
            if (IsRevitDocumentAvailable)
            {
                // Runs when there is either a guid or a registered model.
                if (!string.IsNullOrEmpty(CurrentOpenProjectGuid) || IsModelRegistered)
                {
                    if (CurrentOpenProjectInfo != null)
                    {
                        if (!CurrentOpenProjectInfo.IsDeleted.GetValueOrDefault(false))
                        {
                            //Mapset related
                            if (LocalMappingSet != null)
                            {
                                //Always ensure we have to equalent mapset no matter the server version.. because while revit is close, the user might have changed a different mapset to the same model guid
                                var mapset = LocalMappingSet.FirstOrDefault(x => !x.IsDeleted.GetValueOrDefault(false) && x.Id == CurrentOpenProjectInfo.MappingSet?.Id);
                                // For example, if the project's mapset Id points to a set now
                                // flagged deleted locally, the lookup fails and the mapset is
                                // cleared.
                                if (mapset != null)
                                {
                                    CurrentOpenProjectInfo.MappingSet = mapset;
                                }
                                else
                                {
                                    CurrentOpenProjectInfo.MappingSet = null;
                                }
                            }

                            //Config related
                            if (LocalProjectsConfig != null)
                            {
                                //Always ensure we have to equalent mapset no matter the server version.. 
                                var config = LocalProjectsConfig.FirstOrDefault(x => !x.IsDeleted.GetValueOrDefault(false) && x.ProjectConfigGuid == CurrentOpenProjectInfo.ProjectConfigGuid);
                                if (config != null)
                                {
                                    CurrentOpenProjectInfo.ProjectConfig = config;
                                }
                                else
                                {
                                    CurrentOpenProjectInfo.ProjectConfig = null;
                                }
                            }
                        }
                        else if (CurrentOpenProjectFeedInfo != null
                                && CurrentOpenProjectFeedInfo.Project != null)
                        {
                            //Archived, hide from open projects in Revit
                            CurrentOpenProjectFeedInfo.Project = null;

                        }
                        RefreshPropertiesOnAdminUpdate();
                    }
                    else
                    {
                        //Archived, hide from open projects in Revit
                        if (CurrentOpenProjectFeedInfo != null
                        && CurrentOpenProjectFeedInfo.Project != null)
                            CurrentOpenProjectFeedInfo.Project = null;
                        RefreshPropertiesOnAdminUpdate();
                    }
                }
                else if (CurrentOpenProjectFeedInfo != null
                && CurrentOpenProjectFeedInfo.Project != null)
                {
                    CurrentOpenProjectFeedInfo.Project = null;
                }

                //Get ProjectSettings
                if (CurrentOpenProjectInfo?.ProjectSettings == null)
                {
                    ProjectSettings.Perform_GetProjectSettings(CurrentOpenProjectInfo);
                }

                //Have this code to ensure that collection is not having null value
                if (CurrentOpenProjectInfo != null &&
                    CurrentOpenProjectInfo.ProjectSettings != null &&
                    CurrentOpenProjectInfo.ProjectSettings.ProjectSettingsDetail != null &&
                    CurrentOpenProjectInfo.ProjectSettings.ProjectSettingsDetail.UserInteractionSettings != null)
                {
                    // Runs only when the whole settings chain is non-null.
                    CurrentOpenProjectInfo.ProjectSettings.ProjectSettingsDetail.UserInteractionSettings.EnsureCompletionValidators();
                }
            }
        }

        /// <summary>
        /// Shows the project settings dialog and saves settings to the persistence service. 
        /// </summary>
        private bool ShowProjectSettings(ProjectInfo projectInfo, List<ProjectInfo> selectedProjectInfos)
        {
            // Returns true only when the settings dialog is confirmed. It returns false when there
            // is no project or the config prompt ends with None.
            bool result = false;
            if (projectInfo != null)
            {
                if (projectInfo.ProjectSettings == null)
                {
                    ProjectSettings.Perform_GetProjectSettings(projectInfo);
                }

                // When the project has no settings detail, a newer project config is checked for
                // before the dialog opens.
                bool isProjectSettingsAvailable = projectInfo?.ProjectSettings?.ProjectSettingsDetail != null;

                #region Check Project Config Override

                // Only check for Project Config override when there is no project config override only
                ProjectConfig selectedProjectConfig = null;
                UpdateProjectConfigAction? action = UpdateProjectConfigAction.None;

                if (!isProjectSettingsAvailable)
                {
                    // Blocks the calling thread until the async config lookup finishes.
                    selectedProjectConfig = GetUpdatedProjectConfig(projectInfo?.ProjectConfig)
                                            .ConfigureAwait(false)
                                            .GetAwaiter()
                                            .GetResult();

                    if (selectedProjectConfig != null)
                    {
                        action = UpdateConfigSelectionDialog.ShowUpdateConfigSelectionDialog(AssociatedWindow?.GetWindow());
                    }
                }
                
                // Choosing None in the config prompt ends here without opening the settings
                // dialog. A null action is not equal to None, so it falls through to the dialog.
                if (selectedProjectConfig != null && action == UpdateProjectConfigAction.None)
                {
                    return result;
                }

                #endregion Check Project Config Override

                // True only when two or more projects are selected. A null list gives false.
                var isMultipleUpdate = selectedProjectInfos?.Count > 1;

                List<string> guids = new List<string>();
                // These values are read before the dialog opens, so they hold the settings as they
                // were before any edit. They are passed to UpdateSelectedProjectsInfo afterwards.
                var dontShowAfterPostableCommands = Soap.Models.UserInteractionSettings.GetDontShowAfterPostableCommands();
                List<string> dontShowAfterPostableCommandsCodes = dontShowAfterPostableCommands?.Select(x => x.CommandCode)?.ToList();
                var promptOnUnpin = projectInfo?.ProjectSettings?.ProjectSettingsDetail?.UserInteractionSettings?.PromptUserForUnpin;
                var promptOnDeleteWithDependents = projectInfo?.ProjectSettings?.ProjectSettingsDetail?.UserInteractionSettings?.PromptUserForDeleteWithDependents;
                var notifyOnDeleteWithDependents = projectInfo?.ProjectSettings?.ProjectSettingsDetail?.UserInteractionSettings?.IsNotifyOnDeleteWithDependents;
                bool? PrefetchTagCategoryFiltersEnabled = projectInfo?.ProjectSettings?.ProjectSettingsDetail?.UserInteractionSettings?.EnableSyncManagement;
                //Ensure that we have latest opened template.. switching tabs or wizard opening/closing might cause the collection to reset
                projectInfo?.ProjectSettings?.ProjectSettingsDetail?.UserInteractionSettings?.EnsureCompletionValidators(); 

                ProjectSettingsView projectsettingsview = new ProjectSettingsView(AssociatedWindow?.GetWindow());
                ProjectSettingsViewModel projectsettingsvm =
                    new ProjectSettingsViewModel(document, application, projectInfo, isMultipleUpdate, isProjectSettingsAvailable, null);

                projectsettingsview.DataContext = projectsettingsvm;
                projectsettingsvm.AssociatedWindow = projectsettingsview;
                // ShowDialog returns bool?, and a null result is treated as cancel.
                result = projectsettingsview.ShowDialog() ?? false;

                if (result)
                {
                    // isProjectSettingsAvailable is passed for two parameters. The guids list is
                    // passed empty.
                    UpdateSelectedProjectsInfo(projectInfo, selectedProjectInfos, isProjectSettingsAvailable,
                        isProjectSettingsAvailable, guids, promptOnUnpin, promptOnDeleteWithDependents,
                        notifyOnDeleteWithDependents, PrefetchTagCategoryFiltersEnabled,
                        projectsettingsvm, true, dontShowAfterPostableCommandsCodes, this, AssociatedWindow?.GetWindow());
                    // Project configs and their filter are updated only when the dialog marked
                    // settings dirty.
                    if (projectsettingsvm.IsProjectSettingsDirty)
                    {
                        UpdateProjectConfigs(selectedProjectInfos, projectsettingsvm.CurrentProjectConfig, true);
                        RefreshProjectConfigFilter(projectsettingsvm.CurrentProjectConfig);
                    }
                }
                // Refreshed whether the dialog was confirmed or cancelled.
                RefreshProperty(nameof(CurrentOpenProjectConfigName));

                // Clears the binding after the dialog closes, so the view no longer holds the
                // settings view model.
                projectsettingsview.DataContext = null;
            }

            return result;
        }
    }
}
