#region Global_Imports
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using FastCloner.Code;
using Soap.CompanySettings.ProjectsFeed;
using Soap.Models;
using ProjectInfo = Soap.Models.ProjectInfo;
using Soap.MVVM;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.VisualHierarchy;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using static Soap.Utils.RevitUtils;
using Soap.CompanySettings.ProjectsFeed.ProjectGroup;
using MelreNix.Model;
#endregion Global_Imports

namespace Soap.CompanySettings
{
    /// <summary>
    /// Master View Model for the Projects Feed functionality.
    /// Stores <see cref="BasicCacheData"/> which are used globally across different tabs.
    /// </summary>
    public partial class ProjectsViewModel : ViewModelBase
    {
        #region Privilege Control

        /// <summary>
        /// True if the logged-in user is NOT an administrator of ANY selected projects.
        /// </summary>
        public bool IsLoggedInUserNotAdminInAnySelectedProjects
        {
            get
            {
                if (CurrentTab?.SelectedHierarchyItems?.Any() ?? false)
                {
                    var projects = GetSelectedProjectsInfo_ProjectAndTemplate();

                    if (projects != null && projects.Any() && HasPrivilege_AllowAddAsProjectAdmin)
                    {
                        // Emails are matched as a substring of the comma-joined ProjectAdminEmails
                        // string. A project with blank admin emails counts as one the user does
                        // not administer. The result is true as soon as any one selected project
                        // lacks the user, and it can only be true when
                        // HasPrivilege_AllowAddAsProjectAdmin is set.
                        return projects.Any(x => x != null && (string.IsNullOrWhiteSpace(x.ProjectAdminEmails) ||
                                                               !x.ProjectAdminEmails.Contains(SoapApplication.LicenseInfo.UserEmail)));
                    }
                }

                // With no selection, no tab, or no resolvable projects, the user is never reported
                // as a non-admin.
                return false;
            }
        }

        /// <summary>
        /// Whether or not the selected project tree items include a project with Workshared already enabled.
        /// </summary>
        public bool IsSelectedItemWorkssharedEnabled => (CurrentTab?.SelectedProjects?.Any(x => x != null && (x.IsWorkshared ?? false)) ?? false) &&
                                                        (!IsCurrentUserProjectAdmin || IsLoggedInUserAdminInAnySelectedProjects);

        /// <summary>
        /// Whether or not the selected project tree items include a project that is not yet archived.
        /// </summary>
        public bool IsArchiveSelectedItemsEnabled => (CurrentTab?.SelectedProjects?.Any(x => x != null && !(x.IsArchieved ?? false)) ?? false) &&
                                                     (!IsCurrentUserProjectAdmin || IsLoggedInUserAdminInAnySelectedProjects);

        /// <summary>
        /// Whether or not the selected project tree items include a project that is already archived.
        /// </summary>
        public bool IsUnArchiveSelectedItemsEnabled => CurrentTab?.SelectedProjects?.Any(x => x != null && (x.IsArchieved ?? false)) ?? false;

        /// <summary>
        /// Whether or not the selected project tree items include a project that is registered.
        /// </summary>
        public bool IsUnRegisterSelectedItemsEnabled
        {
            get
            {
                var selectedProjects = GetSelectedProjectsInfo_ProjectAndTemplate();

                // A null result is treated like an empty selection.
                if (selectedProjects != null)
                    return selectedProjects.Count() > 0 && (!IsCurrentUserProjectAdmin || IsLoggedInUserAdminInAnySelectedProjects);

                return false;
            }
        }

        /// <summary>
        /// Refreshes the bindings that rely on the logged-in user's administrative status, as well as the project's archive/un-archive/un-register status.
        /// </summary>
        public void RefreshPermissionRelatedPropertiesForSelectedItems()
        {
            // These are all re-raised together because each depends on the current selection and
            // on the admin emails.
            RefreshProperty(nameof(IsLoggedInUserAdminInAnySelectedProjects));
            RefreshProperty(nameof(IsLoggedInUserNotAdminInAnySelectedProjects));
            RefreshProperty(nameof(IsArchiveSelectedItemsEnabled));
            RefreshProperty(nameof(IsUnArchiveSelectedItemsEnabled));
            RefreshProperty(nameof(IsUnRegisterSelectedItemsEnabled));
            RefreshProperty(nameof(IsSelectedItemWorkssharedEnabled));
        }

        /// <summary>
        /// Gets the <see cref="ProjectInfo"/> for the Individual Project Tree View selection or Child Project Selection (by reaching up to the parent tag).
        /// </summary>
        /// <returns></returns>
        private IEnumerable<ProjectInfo> GetSelectedProjectsInfo_ProjectAndTemplate()
        {
            // Null is returned when there is no tab; callers must treat null as no selection.
            IEnumerable<ProjectInfo> selectedProjects = null;
            if (CurrentTab != null)
            {
                selectedProjects = CurrentTab.GetSelectedIndividualOrChildProjects();
            }

            return selectedProjects;
        }

        #endregion

        #region Revit Document Tooltips

        /// <summary>
        /// The text which should be used in Register this Project buttons
        /// </summary>
        public string RegisterCurrentProjectText
        {
            get
            {
                // Family documents get family wording. A missing document counts as a project.
                if (!IsRevitDocumentFamily)
                {
                    return Resources.ProjectsView_RegisterCurrentProjectText;
                }
                else
                {
                    return Resources.ProjectsView_RegisterCurrentFamilyText;
                }
            }
        }

        /// <summary>
        /// The text which should be used in Re-register this Project buttons
        /// </summary>
        public string ReregisterCurrentProjectText
        {
            get
            {
                if (!IsRevitDocumentFamily)
                {
                    return Resources.ProjectsView_ReregisterCurrentProjectText;
                }
                else
                {
                    return Resources.ProjectsView_ReregisterCurrentFamilyText;
                }
            }
        }

        /// <summary>
        /// The text which should be used in register tooltip
        /// </summary>
        public string RegisterCurrentProjectTooltip
        {
            get
            {
                if (!IsRevitDocumentFamily)
                {
                    return Resources.ProjectsView_RegisterCurrentProjectTooltip;
                }
                else
                {
                    return Resources.ProjectsView_RegisterCurrentFamilyTooltip;
                }
            }
        }

        /// <summary>
        /// The text which should be used in the Unregister tooltip
        /// </summary>
        public string UnregisterCurrentProjectTextTooltip
        {
            get
            {
                if (!IsRevitDocumentFamily)
                {
                    return Resources.ProjectsView_UnregisterCurrentProjectTooltip;
                }
                else
                {
                    return Resources.ProjectsView_UnregisterCurrentFamilyTooltip;
                }
            }
        }

        /// <summary>
        /// The text which should be used in the Unregister Buttons
        /// </summary>
        public string UnregisterCurrentProjectText
        {
            get
            {
                if (!IsRevitDocumentFamily)
                {
                    return Resources.ProjectsView_UnregisterCurrentProjectText;
                }
                else
                {
                    return Resources.ProjectsView_UnregisterCurrentFamilyText;
                }
            }
        }
        #endregion

        /// <summary>
        /// Information about the currently active document in Guardian
        /// </summary>
        public DocumentInformation CurrentProjectDocInfo
        {
            get => _currentProjectDocInfo;
            set
            {
                // Equals guard: the same value raises no change notification.
                if (Equals(_currentProjectDocInfo, value))
                    return;

                _currentProjectDocInfo = value;
                NotifyPropertyChanged(nameof(CurrentProjectDocInfo));
            }
        }

        /// <summary>
        /// Current open project Cookie ID (unique guid: stored on the Project's ExtensibleStorage)
        /// </summary>
        private string CurrentOpenProjectGuid
        {
            get { return _currentOpenProjectGuid; }
            set
            {
                // Ordinal string comparison; null and null are equal, so clearing twice notifies
                // once.
                if (string.Equals(_currentOpenProjectGuid, value))
                    return;

                _currentOpenProjectGuid = value;
                NotifyPropertyChanged(nameof(CurrentOpenProjectGuid));
            }
        }

        /// <summary>
        /// Whether or not there is an active Revit Document in-use.
        /// </summary>
        public bool IsRevitDocumentAvailable => document != null && document.IsValidObject;

        /// <summary>
        /// Whether or not the Revit Document is a Family.
        /// </summary>
        public bool IsRevitDocumentFamily => document != null && document.IsFamilyDocument;

        /// <summary>
        /// Whether or not the Revit Document is a Family Document.
        /// </summary>
        public bool IsFamilyModel => IsRevitDocumentAvailable && IsRevitDocumentFamily;

        /// <summary>
        /// Whether or not the Project is Registered with SOAP / Backendless
        /// </summary>
        public bool IsModelRegistered => CurrentOpenProject != null;

        /// <summary>
        /// Whether or not the Project is Registered and the Project is "Active".
        /// </summary>
        public bool IsModelRegisteredAndActive
        {
            get
            {
                // A registered project whose IsActive is null is reported as not active.
                if (IsModelRegistered && CurrentOpenProject.IsActive.HasValue)
                    return CurrentOpenProject.IsActive.Value;

                return false;
            }
        }

        /// <summary>
        ///  Whether or not the Project is Registered, Active, not a family, and has not been saved yet.
        /// </summary>
        public bool IsModelUnsaved => IsModelRegisteredAndActive && !IsFamilyModel && CurrentOpenProject.ProjectLastSavedDate == null;

        /// <summary>
        /// Whether or not the Project is Registered, but is NOT active (i.e. is archived).
        /// </summary>
        public bool IsInactiveProject => IsModelRegistered && !(CurrentOpenProject.IsActive ?? false);

        /// <summary>
        /// Whether or not the unsaved Revit Project is a Workshared Project, not detached, and is not the Central Model.
        /// </summary>
        /// <remarks>
        /// When Worksharing, going from a Subproject --> Central Model, the document may not be valid because there is a momentary transaction.
        /// 
        /// Any click events may lead to exceptions if the <see cref="IsRevitDocumentAvailable"/> property is false.
        /// Take note not to create any event triggers that depend on this property.
        /// </remarks>
        public bool DoesUnsavedProjectNeedsSyncing => IsRevitDocumentAvailable && (document.IsWorkshared && !document.IsDetached && !document.IsCentralModel());

        /// <summary>
        /// Currently registered Model is set here
        /// </summary>
        public ProjectInfo CurrentOpenProject
        {
            get => _currentOpenProject;
            set
            {
                // Re-setting the same instance raises nothing, so bindings are not refreshed for
                // an unchanged project.
                if (Equals(_currentOpenProject, value))
                    return;

                _currentOpenProject = value;

                // The backing field is assigned before these notifications because every dependent
                // property reads CurrentOpenProject. CurrentOpenProject itself is raised last,
                // after its dependents.
                NotifyPropertyChanged(nameof(CurrentOpenProjectAdminNames));
                NotifyPropertyChanged(nameof(IsModelRegistered));
                NotifyPropertyChanged(nameof(IsModelRegisteredAndActive));
                NotifyPropertyChanged(nameof(IsModelUnsaved));
                NotifyPropertyChanged(nameof(IsInactiveProject));
                NotifyPropertyChanged(nameof(CurrentOpenProjectInfo));
                NotifyPropertyChanged(nameof(CurrentOpenProjectConfigName));
                NotifyPropertyChanged(nameof(CurrentOpenProjectMapsetName));
                NotifyPropertyChanged(nameof(IsLoggedInUserAdminInCurrentProjects));
                NotifyPropertyChanged(nameof(CurrentOpenGroupInfo));
                NotifyPropertyChanged(nameof(CurrentOpenProjectGroupName));
                NotifyPropertyChanged(nameof(CurrentOpenProject));
            }
        }

        /// <summary>
        ///  Currently opened Model's Project Feed Info
        /// </summary>
        public ProjectFeedInfo CurrentOpenProjectFeedInfo
        {
            get => _currentOpenProjectFeedInfo;
            set
            {
                if (Equals(_currentOpenProjectFeedInfo, value))
                    return;

                _currentOpenProjectFeedInfo = value;

                // CurrentOpenedProjects is derived from the feed info, so it has to be raised
                // together with it.
                NotifyPropertyChanged(nameof(CurrentOpenedProjects));
                NotifyPropertyChanged(nameof(CurrentOpenProjectFeedInfo));
                // The feed info is both notified and refreshed.
                RefreshProperty(nameof(CurrentOpenProjectFeedInfo));
            }
        }

        /// <summary>
        /// Gets <see cref="ProjectFeedInfo"/> for the currently opened project. Includes other project's that belongs to the same <see cref="GroupInfo"/> as the currently open project.
        /// NOT a reference to the Individual Project Tree View.
        /// </summary>
        public IList<ProjectInfo> CurrentOpenedProjects => CurrentOpenProjectFeedInfo?.ProjectGroup?.Projects;

        /// <summary>
        /// Gets <see cref="ProjectInfo"/> for the currently opened project. 
        /// The project is also contained in <see cref="CurrentOpenedProjects"/>.
        /// </summary>
        public ProjectInfo CurrentOpenProjectInfo => CurrentOpenProject;

        /// <summary>
        /// Gets <see cref="GroupInfo"/>: which signifies the Project's Project "Group" (a Project "Group" is analogous information to an individual <see cref="Models.ProjectFeedInfo"/>).
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// Not to be confused with a Child Project's "<see cref="ParentProjectInfo"/>".
        /// </remarks>
        public ProjectGroupInfo CurrentOpenGroupInfo
        {
            get
            {
                ProjectGroupInfo currentOpenGroupInfo = null;
                if (CurrentOpenProject != null && CurrentOpenProject.GroupInfo != null)
                {
                    currentOpenGroupInfo = CurrentOpenProject.GroupInfo;
                }

                return currentOpenGroupInfo;
            }
        }

        /// <summary>
        /// Returns whether the logged-in user is an administrator of the last selected individual or child project.
        /// </summary>
        [Obsolete]
        public bool IsLoggedInUserAdminInProject
        {
            get
            {
                var isLoggedInUserAdminInProject = false;
                var lastSelectedHierarchyItem = CurrentTab.LastSelectedHierarchyItem;
                // Only project-type feed items and child projects are checked. Groups and other
                // items report false.
                if (lastSelectedHierarchyItem?.ProjectFeedInfo is { } && lastSelectedHierarchyItem.ProjectFeedInfo.ProjectFeedTypeEnum == ProjectFeedType.Project)
                {
                    isLoggedInUserAdminInProject = lastSelectedHierarchyItem.ProjectFeedInfo.Project.IsLoggedInUserAdminInProject;
                }
                else if (lastSelectedHierarchyItem != null && lastSelectedHierarchyItem.IsChildProject)
                {
                    isLoggedInUserAdminInProject = lastSelectedHierarchyItem.ProjectInfo.IsLoggedInUserAdminInProject;
                }

                return isLoggedInUserAdminInProject;
            }
        }


        /// <summary>
        /// Gets the active user status for project
        /// </summary>
        public string ActiveUserStatus
        {
            get => _activeUserStatus;
            set
            {
                // Ordinal comparison; an unchanged status raises nothing.
                if (string.Equals(_activeUserStatus, value))
                    return;

                _activeUserStatus = value;
                NotifyPropertyChanged(nameof(ActiveUserStatus));
                RefreshProperty(nameof(ActiveUserStatus));
            }
        }

        /// <summary>
        /// Get/Set Active Users
        /// </summary>
        public static List<RevitActiveUser> ActiveUsers { get; set; }

        /// <summary>
        /// Select a project in project feed
        /// </summary>
        /// <param name="hierarchyRoot">Root node</param>
        /// <param name="projectGuid">Project guid</param>
        /// <param name="individualProjectOrTemplateSelection">If selection needs to be proposed for individual project selection or not</param>
        private void SetSelection(GenericHierarchyRoot hierarchyRoot, string projectGuid = null, bool individualProjectOrTemplateSelection = true, bool childProjectSelection = false)
        {
            // A blank guid, a missing root or no tab selects nothing.
            if (string.IsNullOrWhiteSpace(projectGuid) || hierarchyRoot == null || CurrentTab == null)
                return;

            GenericHierarchyItem itemToSelect = null;
            // Individual/template lookup wins over child lookup. With both flags false, nothing is
            // selected.
            if (individualProjectOrTemplateSelection)
                itemToSelect = CurrentTab.FindIndividualProjectInTreeView(projectGuid, hierarchyRoot);
            else if (childProjectSelection)
                itemToSelect = CurrentTab.FindChildProjectInTreeView(projectGuid);
            if (itemToSelect != null && itemToSelect.Payload != null)
            {
                // Only ProjectFeedHierarchyItem payloads are selected. Other payload types leave
                // the selection as it is.
                if (itemToSelect.Payload is ProjectFeedHierarchyItem projectFeedHierarchyItem && projectFeedHierarchyItem is ProjectFeedHierarchyItem projectFeedHierarchyItemPayload)
                {
                    CurrentTab.SetTreeViewItemSeletion(new List<ProjectFeedHierarchyItem> { projectFeedHierarchyItemPayload }, hierarchyRoot);

                    // The owning group is expanded only when the project has a group with a
                    // non-blank guid.
                    if (projectFeedHierarchyItemPayload.ProjectInfo != null && projectFeedHierarchyItemPayload.ProjectInfo.GroupInfo != null && !string.IsNullOrWhiteSpace(projectFeedHierarchyItemPayload.ProjectInfo.GroupInfo.GroupGuid))
                        CurrentTab.ExpandGroup(new List<string> { projectFeedHierarchyItemPayload.ProjectInfo.GroupInfo.GroupGuid }, false);
                }
            }
        }
        #region Project Administration Related Methods

        /// <summary>
        /// Depending on what administrator data is available in the newProjectInfo object, create a string array.
        /// Pass that information to <see cref="SetProjectAdminNamesAndTooltip"/>.
        /// </summary>
        /// <param name="newProjectInfo"></param>
        public void EnsureAdminEmails(ProjectInfo newProjectInfo)
        {
            if (newProjectInfo == null)
                return;

            IList<ProjectAdministrator> administrators = null;

            // The abstract settings' admin list is preferred. The full ProjectSettings list is
            // only consulted when the abstract one is null or empty.
            if (newProjectInfo.ProjectSettingsAbstract != null && newProjectInfo.ProjectSettingsAbstract.Administrators != null &&
                newProjectInfo.ProjectSettingsAbstract.Administrators.Any())
            {
                administrators = newProjectInfo.ProjectSettingsAbstract.Administrators;
            }

            // An empty administrators list is treated the same as a missing one, so a project with
            // an empty list in both places ends up with no admins.
            if (administrators == null && newProjectInfo.ProjectSettings != null && newProjectInfo.ProjectSettings.Administrators != null &&
                newProjectInfo.ProjectSettings.Administrators.Any())
            {
                administrators = newProjectInfo.ProjectSettings.Administrators;
            }

            string[] addedOrRemovedAdminEmails = null;
            // Null is passed on when no administrators were found; SetProjectAdminNamesAndTooltip
            // then clears the admin fields.
            if (administrators != null && administrators.Any())
            {
                addedOrRemovedAdminEmails = administrators.Select(x => x.Email).ToArray();
            }

            SetProjectAdminNamesAndTooltip(newProjectInfo, addedOrRemovedAdminEmails);
        }

        /// <summary>
        /// Configures information about the administrator(s) of the project, namely <see cref="ProjectInfo.ProjectAdminEmails"/> and <see cref="ProjectInfo.ProjectAdminNames"/>, <see cref="ProjectInfo.ProjectAdminNamesTooltip"/>.
        /// </summary>
        /// <param name="projectInfo"></param>
        /// <param name="addedOrRemovedAdminEmails"></param>
        private void SetProjectAdminNamesAndTooltip(ProjectInfo projectInfo, string[] addedOrRemovedAdminEmails)
        {
            if (projectInfo == null)
                return;

            // Use backendless admin base to get details like names for admin emails from the added or removed admin emails
            var activeAdminEmails = addedOrRemovedAdminEmails?.Any() ?? false && addedOrRemovedAdminEmails.Length != 0 ? AllBackendlessAdminsOfCompany
                ?.Where(x => addedOrRemovedAdminEmails.Contains(x.Email))
                ?.Select(n => n.Email)
                ?.ToArray()
                : null;

            // No admins, or none of the given emails known to the company admin list, resets the
            // project to empty emails and the NoneString label.
            if (activeAdminEmails == null || activeAdminEmails.Length == 0)
            {
                projectInfo.ProjectAdminEmails = string.Empty;
                projectInfo.ProjectAdminNames = NoneString;
                projectInfo.ProjectAdminNamesTooltip = projectInfo.ProjectAdminNames;
            }
            else if (activeAdminEmails.Length == 1)
            {
                // Exactly one admin: the email is stored alone. If no company admin entry carries
                // that email, the name falls back to NoneString.
                projectInfo.ProjectAdminEmails = activeAdminEmails.FirstOrDefault();
                var adminName = AllBackendlessAdminsOfCompany.FirstOrDefault(x => string.Equals(x.Email, activeAdminEmails.FirstOrDefault()))?.Name;
                projectInfo.ProjectAdminNames = adminName ?? NoneString;
                projectInfo.ProjectAdminNamesTooltip = projectInfo.ProjectAdminNames;
            }
            else if (activeAdminEmails.Length > 1)
            {
                projectInfo.ProjectAdminEmails = string.Join(",", activeAdminEmails);
                projectInfo.ProjectAdminNames = MultipleString;

                // Only emails that are present in AllBackendlessAdminsOfCompany produce a name. If
                // none match, the tooltip stays an empty string rather than NoneString.
                var concatAdminNames = AllBackendlessAdminsOfCompany.Where(x => activeAdminEmails.Contains(x.Email)).Select(n => n.Name);
                var tooltipText = string.Empty;
                if (concatAdminNames.Any())
                    tooltipText = string.Join(", ", concatAdminNames);
                projectInfo.ProjectAdminNamesTooltip = tooltipText;
            }

            // The permission bindings read ProjectAdminEmails, which was just rewritten, so they
            // have to be re-evaluated after every admin change. That includes the case where the
            // admins are cleared.
            RefreshPermissionRelatedPropertiesForSelectedItems();
        }

        #endregion

        #region Soap Gem - Project Feed Related Methods

        /// <summary>
        /// Gets the Project Info object from <see cref="ProjectFeedHierarchyItem"/> - regardless of whether it is a <see cref="ProjectFeedHierarchyItem.IsChildProject"/> or <see cref="ProjectFeedHierarchyItem.ProjectFeedInfo"/>.<see cref="ProjectFeedInfo.Project"/>
        /// </summary>
        /// <param name="projectInfoObject"></param>
        /// <returns></returns>
        private ProjectInfo GetProjectOrTemplateFromHierarchyItem(object projectInfoObject)
        {
            ProjectInfo projectInfo = null;
            // A child project takes its own ProjectInfo. Otherwise the feed's Project is used, and
            // anything else yields null.
            if (projectInfoObject is ProjectFeedHierarchyItem genericHierarchyItem)
            {
                if (genericHierarchyItem.IsChildProject)
                {
                    projectInfo = genericHierarchyItem.ProjectInfo;
                }
                else if (genericHierarchyItem.ProjectFeedInfo.Project != null)
                {
                    projectInfo = genericHierarchyItem.ProjectFeedInfo.Project;
                }
            }

            return projectInfo;
        }

        /// <summary>
        /// Gets a single project or child project (exclusive) from all projects provided a project's uid.
        /// </summary>
        /// <param name="projectOrTemplateGuid"></param>
        /// <returns></returns>
        private ProjectInfo GetSingleProjectOrTemplateFromMasterUsingProjectGuid(string projectOrTemplateGuid)
        {
            ProjectInfo projectInfo = null;

            // Without a tab the lookup returns null rather than failing.
            if (CurrentTab != null)
                projectInfo = CurrentTab.GetSingleProjectOrChildProjectInfo(projectOrTemplateGuid);

            return projectInfo;
        }

        public ProjectInfo GetSingleProjectOrTemplateFromMasterUsingProjectGuidForEditTagPopupUsage(string projectOrTemplateGuid)
        {
            return GetSingleProjectOrTemplateFromMasterUsingProjectGuid(projectOrTemplateGuid);
        }

        [Obsolete]
        private IEnumerable<ProjectInfo> GetMultipleProjectOrTemplateFromMasterUsingProjectGuid(string projectOrTemplateGuid)
        {
            IEnumerable<ProjectInfo> projectInfo = null;

            if (CurrentTab != null)
                projectInfo = CurrentTab.GetMultipleProjectOrChildProjectInfo(projectOrTemplateGuid);

            return projectInfo;
        }

        /// <summary>
        /// Test conditions where the hierarchy root's selection lead to conditional logic.
        /// </summary>
        /// <returns>
        /// If there is at least 1 selected individual or child project, but not, "All Registered User's Projects", return true.
        /// </returns>
        private bool CanExecuteThreeDotCommandForSelectedProject()
        {
            var isParentCommandEnabled = false;
            if (CurrentTab != null)
            {
                // == true folds a null SelectedHierarchyItems into false. Selecting a group always
                // disables the command, even when projects are selected too.
                bool satisfiesCondition = CurrentTab.SelectedHierarchyItems?.Any(x => x.IsIndividualOrChildProject) == true;

                isParentCommandEnabled = !CurrentTab.IsGroupSelected && satisfiesCondition;
            }

            return isParentCommandEnabled;
        }

        /// <summary>
        /// Test conditions where the GROUP of the hierarchy's selection can be archived.
        /// </summary>
        /// <returns>
        /// If the group is selected and there is at least 1 group selected with child, return true.
        /// If "Any" of the selected Individual or Child projects are not archived and the group is not selected, return true.
        /// </returns>
        private bool CanExecuteThreeDotArchiveCommandForSelection()
        {
            bool isParentCommandEnabled = false;
            if (CurrentTab != null)
            {
                bool satisfiesCondition1 = CurrentTab.SelectedIndividualProjects?.Any(x => (x.IsArchieved ?? false) == false) == true ||
                                           CurrentTab.SelectedChildProjects?.Any(x => (x.IsArchieved ?? false) == false) == true;

                bool satisfiesCondition2 = true;
                if (CurrentTab.IsGroupSelected)
                {
                    // A single selected group without child projects disables the group branch,
                    // even if other selected groups have unarchived projects.
                    bool groupHasNoChild = CurrentTab.SelectedGroups?.Any(x => x.HasChildProjects == false) == true;
                    // A group only counts when it has child projects and at least one of them is
                    // not archived. A null IsArchieved is treated as not archived.
                    bool atleastOneGroupHasProjects = CurrentTab.SelectedGroups?.Any(x => x.HasChildProjects == true && x.Projects.Any(y => (y.IsArchieved ?? false) == false)) == true;

                    satisfiesCondition2 = atleastOneGroupHasProjects;
                    if (groupHasNoChild)
                    {
                        satisfiesCondition2 = false;
                    }
                }

                // && binds tighter than ||, so this reads (group selected AND group condition) OR
                // any unarchived individual/child project. For example, a selected empty group
                // plus one unarchived child project still enables the command.
                isParentCommandEnabled = CurrentTab.IsGroupSelected && satisfiesCondition2 || satisfiesCondition1;
            }

            return isParentCommandEnabled;
        }

        /// <summary>
        /// Test conditions where the GROUP of the hierarchy's selection can be un-registered.
        /// </summary>
        /// <returns>
        /// True if
        ///  the GROUP is selected and there is at least 1 selected group child, OR
        ///  "Any" of the selected hierarchy items are NOT group.
        /// </returns>
        private bool CanExecuteThreeDotUnregisterCommandForSelection()
        {
            bool isParentCommandEnabled = false;
            if (CurrentTab != null)
            {
                bool satisfiesCondition1 = CurrentTab.SelectedIndividualProjects?.Any() == true ||
                                           CurrentTab.SelectedChildProjects?.Any() == true;

                bool satisfiesCondition2 = true;
                if (CurrentTab.IsGroupSelected)
                {
                    // Any selected group with no child projects turns the group branch off,
                    // whatever the other selected groups hold.
                    bool groupHasNoChild = CurrentTab.SelectedGroups?.Any(x => x.HasChildProjects == false) == true;
                    bool atleastOneGroupHasProjects = CurrentTab.SelectedGroups?.Any(x => x.HasChildProjects == true) == true;

                    satisfiesCondition2 = atleastOneGroupHasProjects;
                    if (groupHasNoChild)
                    {
                        satisfiesCondition2 = false;
                    }
                }

                // Same precedence as the archive check: (group selected AND group condition) OR
                // any selected individual/child project. Archive state is not considered here.
                isParentCommandEnabled = CurrentTab.IsGroupSelected && satisfiesCondition2 || satisfiesCondition1;
            }

            return isParentCommandEnabled;
        }

        /// <summary>
        /// Update the project configs for the list of selected projects.
        /// </summary>
        /// <param name="selectedProjects"></param>
        /// <param name="updatedProjectConfig"></param>
        /// <param name="updateCache"></param>
        /// <remarks>
        /// If the <paramref name="selectedProjects"/> do not contain the current project (in Autodesk.Revit.DB.Document), <see cref="CurrentOpenProject"/> will remain unchanged.
        /// </remarks>
        private void UpdateProjectConfigs(List<ProjectInfo> selectedProjects, ProjectConfig updatedProjectConfig, bool updateCache = true)
        {
            // A null or empty list leaves both the cache and CurrentOpenProject untouched.
            if (selectedProjects != null && selectedProjects.Any())
            {
                foreach (var selectedProject in selectedProjects)
                {
                    //Update our cached project and tree selection.
                    var foundProjectOrTemplateInMaster = CurrentTab.GetSingleProjectOrChildProjectInfo(selectedProject.ProjectCookieGuid);
                    if (foundProjectOrTemplateInMaster != null)
                    {
                        // A null config is allowed and clears the config guid and name on the tree
                        // copy.
                        foundProjectOrTemplateInMaster.ProjectConfig = updatedProjectConfig;
                        foundProjectOrTemplateInMaster.ProjectConfigGuid = updatedProjectConfig?.ProjectConfigGuid;
                        foundProjectOrTemplateInMaster.ProjectConfigName = updatedProjectConfig?.Name;

                        // The local cache is written only when updateCache is set. The in-tree
                        // copy above is always updated.
                        if (updateCache)
                            LocalBasicData.Action_Project_UpdateProjectConfig(selectedProject, updatedProjectConfig);
                    }

                    //If the user selected the currently open project, update Guardian's global object as well.
                    if (CurrentOpenProject != null && string.Equals(CurrentOpenProject.ProjectCookieGuid, selectedProject.ProjectCookieGuid))
                    {
                        LocalBasicData.AddOrReplace_ProjectInfo(selectedProject);
                    }
                }
            }
        }

        /// <summary>
        /// Update project info for project or child projects.
        /// Get the project info from local cache/object.
        /// </summary>
        /// <param name="updatedProjects"></param>
        /// <param name="projectConfig"></param>
        /// <param name="projectMapset"></param>
        /// <param name="admins"></param>
        private void UpdateProjectInfoPostAction(IEnumerable<ProjectInfo> updatedProjects, bool projectConfig = false, bool projectMapset = false, bool admins = false)
        {
            if (updatedProjects != null && updatedProjects.Any())
            {
                foreach (var updatedProject in updatedProjects)
                {
                    //Update our cached project and tree selection.
                    var foundProjectOrTemplateInMaster = CurrentTab.GetSingleProjectOrChildProjectInfo(updatedProject.ProjectCookieGuid);
                    // Projects not found in the tree are skipped silently. The flag parameters do
                    // not change what is copied.
                    if (foundProjectOrTemplateInMaster != null)
                        foundProjectOrTemplateInMaster.AcquireBasicInfo(updatedProject);
                }
            }
        }
        #endregion
    }
}
