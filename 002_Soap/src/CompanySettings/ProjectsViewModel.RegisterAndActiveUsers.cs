/*
 * Registers the open Revit document as a project and keeps the projects view's open-project and
 * active-user display current. Registration first tries to reactivate the project behind the
 * cookie already stored in the document. If that fails, it asks the user for settings and creates
 * a new registration. Either way the result becomes CurrentOpenProject and is placed in the
 * current tab's tree. Sync management and SignalR subscriptions are then started for it. The rest
 * of the file gates and opens the broadcast-message dialog from the tree selection, and applies
 * open-project and active-user change events to the feed and to ActiveUsers, from which
 * ActiveUserStatus is rebuilt.
 */
#region

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Brush = System.Windows.Media.Brush;
using ColorConverter = System.Windows.Media.ColorConverter;
using Size = System.Windows.Size;
using Soap;
using Soap.CompanySettings;
using Soap.CompanySettings.ProjectRegistration;
using Soap.CustomControls;
using Soap.Mapping;
using Soap.Messaging;
using Soap.Events.Project;
using Soap.Models;
using ProjectInfo = Soap.Models.ProjectInfo;
using Soap.MVVM;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Soap.SyncTrafficManager.Managers;
using Soap.VisualHierarchy;
using Soap.CompanySettings.ProjectsFeed.ProjectGroup;
using Soap.Utils;
using Application = Autodesk.Revit.ApplicationServices.Application;
using MelreNix.Model;

#endregion

namespace Soap.CompanySettings
{
    public partial class ProjectsViewModel : ViewModelBase
    {
        #region Routed Event Handlers

        /// <summary>
        /// The registration block runs only when the document's candidate element can be edited.
        /// The sync and SignalR steps at the end run whenever a current project with a cookie
        /// exists, so they also cover a project that was already current before the call.
        /// </summary>
        private async Task RegisterNewOpenProject()
        {
            // Without a document nothing is registered and no operation entry is created.
            if (!IsRevitDocumentAvailable) return;

            // The same tracker entry is used for the sync log, the forwarded sync session and the
            // SignalR subscription, so those steps are grouped under one operation.
            var ot = OperationTracker.NewEntry();

            // When this returns false the whole registration block is skipped, including the event
            // publish and property refreshes.
            if (MappingHelper.AttemptEditingCandidateElementForWorkshared(document))
            {
                ProjectRegister = true;
                // A non-empty cookie means the document was registered before, so reactivation is
                // tried before asking the user.
                var existingInactiveCookie = MappingHelper.GetSoapDocumentCookie(document);

                ProjectInfo updatedOpenProject = null;
                var option = CurrentTab?.RequestOption;
                if (!string.IsNullOrEmpty(existingInactiveCookie))
                {
                    // The activation call is waited on synchronously, so the method does not yield
                    // until the server has answered.
                    var projects = MelreNixAppHelper.Instance.ActivateProjectsByCookieAsync(ListUtils.New(existingInactiveCookie)).ConfigureAwait(false).GetAwaiter().GetResult();

                    if (projects != null && projects.Any())
                    {
                        updatedOpenProject = projects.FirstOrDefault(x => string.Equals(x.ProjectCookieGuid, existingInactiveCookie));
                        // Both the cookie and the file path must match. A copy of a registered
                        // file saved at another path carries the same cookie, fails the path test
                        // and falls through to the new-registration branch.
                        if (updatedOpenProject != null && string.Equals(updatedOpenProject.ProjectPath, CurrentProjectDocInfo.ProjectPath))
                        {
                            // The existing cookie is written back to the document instead of
                            // generating a new one, so the document stays linked to the
                            // reactivated project.
                            MappingHelper.SetOrGenerateSoapDocumentCookie(document, true, existingInactiveCookie);
                            updatedOpenProject.RevitDocument ??= document;
                            SessionLightCache.Instance.AwaitBasicData();
                            // The reactivated project is stored in the session cache before it is
                            // added to the feed and made current.
                            SessionLightCache.Instance.AddOrReplace_ProjectInfo(updatedOpenProject);
                            AddProjectToMasterAndVisualRoot(updatedOpenProject, option);
                            CurrentOpenProject = updatedOpenProject;
                            // This reads CurrentOpenProjectInfo, which depends on the assignment
                            // just above, so the two lines must stay in this order.
                            RevitSessionLocal.Instance.UserSession.AddProjectSession(SoapApplication.LicenseInfo.CompanyId, CurrentOpenProjectInfo.ProjectCookieGuid);
                        }
                        else
                        {
                            // Clearing the result sends control into the user-choice branch below.
                            updatedOpenProject = null;
                        }
                    }
                    else
                    {
                        // An empty or null activation result is handled the same way as a cookie
                        // mismatch.
                        updatedOpenProject = null;
                    }
                }

                // Reached when the document has no cookie, activation returned nothing, or the
                // returned project did not match.
                if (updatedOpenProject == null)
                {
                    var choice = GetProjectRegistrationSettingsViewModel.GetUserChoice(application, document);
                    // A cancelled choice leaves the whole method. The publish, the property
                    // refreshes and the sync/SignalR setup are all skipped, and ProjectRegister
                    // stays true.
                    if (choice == null)
                        return;

                    // A temporary entry is placed in the feed right away and becomes the current
                    // project, which the registration below sends when workspace info is available.
                    var temporary = LocalBasicData.Action_CreateNewProjectRegistration(document);
                    // If no temporary entry is created, the feed is left unchanged and
                    // CurrentOpenProject keeps its previous value on the next line.
                    if (temporary != null)
                        AddProjectToMasterAndVisualRoot(temporary, option);
                    CurrentOpenProject = temporary ?? CurrentOpenProject;

                    // Without workspace info the registration is not sent, and the temporary entry
                    // stays as the current project.
                    if (CurrentOpenProjectInfo != null && RevitSessionLocal.Instance.FetchWorkspaceInfo() != null)
                    {
                        RegisterProjectAfterChecks(choice);
                        SoapApplication.EnsureAdminToProject(CurrentOpenProjectInfo, false);
                    }
                }

                // This runs after both branches, so the button reflects whichever registration
                // outcome occurred.
                SoapApplication.EnsureCorrectRegistrationSettingPushButton(document);

                // The event carries the document so subscribers can tell which document's
                // registration changed.
                SoapApplication.EventAggregator.GetEvent<ProjectRegistrationChangeEvent>().Publish(new ProjectRegistrationChangeEventArgs()
                {
                    Document = document
                });
                EnsureAdminEmails(CurrentOpenProjectInfo);
                // These values derive from CurrentOpenProject, so bound views are told to re-read
                // them after it changes.
                RefreshProperty(nameof(CurrentOpenProjectInfo));
                RefreshProperty(nameof(CurrentOpenProjectGroupName));
                RefreshProperty(nameof(CurrentOpenProjectAdminNames));
                RefreshProperty(nameof(CurrentOpenProjectConfigName));
                RefreshProperty(nameof(CurrentOpenProjectMapsetName));
            }

            if (CurrentOpenProjectInfo != null && !string.IsNullOrEmpty(CurrentOpenProjectInfo.ProjectCookieGuid))
            {
                var applicableUserInteractionSettings =
                    SoapCommonUtils.GetApplicableUserInteractionSettings(CurrentOpenProjectInfo.ProjectCookieGuid, true);
                // Sync management starts only for workshared documents whose settings enable it. A
                // null settings object counts as disabled because of the == true test.
                if (document.IsWorkshared)
                {
                    if (applicableUserInteractionSettings?.EnableSyncManagement == true)
                    {
                        ClientSyncManager.Instance.AddLog(ot, "PVM.RegisterNewProject", $"ProjectGuid: {CurrentOpenProjectInfo.ProjectCookieGuid}");
                        await ClientSyncManager.Instance.WorksharedSessionStarted(ot.Forward(), document, CurrentOpenProjectInfo).ConfigureAwait(false);
                    }
                }

                // The SignalR subscription is made for every current project that has a cookie,
                // whether the document is workshared or not.
                MessageManager.Instance.SubscribeOrUnsubscribeSignalR_ForProject(CurrentOpenProjectInfo, ot);
            }
        }

        /// <summary>
        /// Does nothing when no tab is current, and CurrentOpenProjectFeedInfo then keeps its old
        /// value. Otherwise the project is wrapped as a feed entry and inserted into the tree if
        /// the tab accepts it. It is then selected, and the tab's filter and sort are reapplied.
        /// </summary>
        private void AddProjectToMasterAndVisualRoot(ProjectInfo updatedOpenProject, RequestOptionProjectFeedPagedWithCustomTab requestOption)
        {
            if (CurrentTab == null)
                return;

            var projectFeedInfo = ProjectFeedInfo.CreateProject(updatedOpenProject);

            // Check if it is registered with group name
            EnsureGroupInfoForCurrentOpenProject(projectFeedInfo.Project);

            // This is set before validation, so it holds the new entry even when the tab rejects
            // the project below.
            CurrentOpenProjectFeedInfo = projectFeedInfo;

            // Now CurrentOpenProject could be an individual or a project group
            if (CurrentTab.ValidateIndividualOrChildProject(CurrentTab.CustomSetting?.CustomTabType == CustomTabType.Project,
                    updatedOpenProject, requestOption))
            {
                // The last-saved date is updated only for projects the tab accepts.
                SoapApplication.UpdateLastSavedDate(document, true);

                if (updatedOpenProject.HasGroupInfo)
                {
                    // A grouped project is shown only if its group already exists in the tab's
                    // master feed. When no group with that GUID is found, nothing is added or
                    // selected.
                    var groupFeedInfo = CurrentTab.MasterProjectsFeedInfo.Where(x =>
                            x.ProjectFeedTypeEnum == ProjectFeedType.ProjectGroup &&
                            string.Equals(x.GroupGuid, updatedOpenProject.GroupInfo.GroupGuid))
                        .FirstOrDefault();
                    if (groupFeedInfo != null)
                    {
                        var visualGroupNode = CurrentTab.FindGroupInTreeView(groupFeedInfo.GroupGuid);
                        if (visualGroupNode?.Payload != null)
                        {
                            var payload = visualGroupNode.Payload as ProjectFeedHierarchyItem;
                            // The group entry is added again under the existing group node's
                            // payload. Only after that is the child looked up by its cookie and
                            // selected.
                            CurrentTab.AddGroupOrProjectToVisualRoot(CurrentTab.VisualRoot, groupFeedInfo, CurrentTab.DisplayContext, payload);

                            var visualChildNode = CurrentTab.FindChildProjectInTreeView(updatedOpenProject.ProjectCookieGuid);
                            if (visualChildNode?.Payload is ProjectFeedHierarchyItem childNode)
                            {
                                CurrentTab.SetTreeViewItemSeletion(ListUtils.NewNN(childNode),
                                    CurrentTab.VisualRoot);
                            }
                        }
                    }
                }
                else
                {
                    // An ungrouped project is added directly under the tab's root item and then
                    // found by cookie for selection.
                    CurrentTab.AddGroupOrProjectToVisualRoot(CurrentTab.VisualRoot, CurrentOpenProjectFeedInfo, CurrentTab.DisplayContext, CurrentTab.RootItem);
                    var visualIndividualNode = CurrentTab.FindIndividualProjectInTreeView(updatedOpenProject.ProjectCookieGuid, CurrentTab.VisualRoot);
                    if (visualIndividualNode?.Payload is ProjectFeedHierarchyItem individualNode)
                    {
                        CurrentTab.SetTreeViewItemSeletion(ListUtils.NewNN(individualNode),
                            CurrentTab.VisualRoot);
                    }
                }

                // Filtering runs after insertion, so the new node follows the tab's current filter
                // and sort settings and may be hidden by them.
                CurrentTab.FilterAndSorting(CurrentTab.VisualRoot, CurrentTab.RequestOption);
            }
        }

        private bool CanRegisterNewOpenProject()
        {
            // Mirrors the first guard in RegisterNewOpenProject, so the command is enabled only
            // when a document is available.
            return IsRevitDocumentAvailable;
        }

        /// <summary>
        /// The dialog's input is chosen by priority: the tree selection first, then the current
        /// open project if it is active, otherwise no project at all.
        /// </summary>
        private void SendMessage(object parameter)
        {
            List<ProjectFeedInfo> projectFeedInfos = null;
            IEnumerable<ProjectFeedHierarchyItem> projectListItems = null;
            var isCurrentOpenProject = false;
            if (CurrentTab?.SelectedHierarchyItems?.Any() == true)
            {
                projectListItems = CurrentTab?.SelectedHierarchyItems;
            }
            else if (CurrentOpenProjectFeedInfo != null)
            {
                isCurrentOpenProject = true;
                projectFeedInfos = new List<ProjectFeedInfo> {CurrentOpenProjectFeedInfo};
            }

            if (projectListItems?.Any() == true)
            {
                isCurrentOpenProject = true;
                List<ProjectFeedInfo> projects;
                // A single selected child project is passed as its ProjectInfo. A single group or
                // individual project is passed as its feed entry.
                if (projectListItems != null && projectListItems.Count() == 1)
                {
                    var firstOrDefault = projectListItems.FirstOrDefault();
                    if (firstOrDefault.IsChildProject)
                    {
                        BroadcastMessageAdapter.ShowSendBroadcastMessageView(AssociatedWindow, firstOrDefault.ProjectInfo);
                        return;
                    }

                    projectFeedInfos = new List<ProjectFeedInfo> {firstOrDefault.ProjectFeedInfo};
                    BroadcastMessageAdapter.ShowSendBroadcastMessageView(AssociatedWindow, isCurrentOpenProject, projectFeedInfos);
                    return;
                }

                // Because CanSendMessage rejects a child combined with any feed type, this branch
                // normally receives only child projects, for example three child models of one
                // group.
                if (projectListItems.Any(x => x.IsChildProject))
                {
                    var infos = projectListItems.Select(x => x.ProjectInfo).ToList();
                    BroadcastMessageAdapter.ShowSendBroadcastMessageView(AssociatedWindow, isCurrentOpenProject, infos);
                    return;
                }

                // Several items of one feed type, for example two individual projects, arrive here
                // as feed entries.
                projects = projectListItems.Select(x => x.ProjectFeedInfo).ToList();
                BroadcastMessageAdapter.ShowSendBroadcastMessageView(AssociatedWindow, isCurrentOpenProject, projects);
                return;
            }

            // Reached when nothing is selected. An inactive current project opens the dialog with
            // no project.
            if (CurrentOpenProjectInfo?.IsActive == true)
            {
                BroadcastMessageAdapter.ShowSendBroadcastMessageView(AssociatedWindow, CurrentOpenProjectInfo, null);
                return;
            }

            BroadcastMessageAdapter.ShowSendBroadcastMessageView(AssociatedWindow, null, null);
        }

        /// <summary>
        /// Both checks must pass. The selection-shape rule runs first, and the admin role rule is
        /// checked only when that rule allows sending.
        /// </summary>
        private bool CanExecuteSendMessage(object parameter)
        {
            bool b = false;
            if (CanSendMessage())
            {
                b = CanProjectAdminExecuteModelAction(parameter);
            }
            
            return b;
        }
        
        /// <summary>
        /// Users who are not project admins get true straight away. For project admins, every
        /// project inside the selected groups and every selected individual or child project must
        /// pass CheckRoleForModelAction.
        /// </summary>
        private bool CanProjectAdminExecuteModelAction(object parameter)
        {
            var canExecute = false;
            if (IsCurrentUserProjectAdmin)
            {
                // This stays true only while every selected project passes
                // CheckRoleForModelAction. An empty selection leaves it true.
                var allRolesSatisfied = true;
                // The groups are flattened to their projects, so one failing child in a selected
                // group disables the action.
                var projectGroups = CurrentTab.SelectedGroups?.SelectMany(x => x.Projects)?.ToList();
                if (projectGroups != null && projectGroups.Any())
                {
                    allRolesSatisfied  = projectGroups.All(x => x.CheckRoleForModelAction());
                }

                if (allRolesSatisfied)
                {
                    var individualOrChildProjects = CurrentTab.GetSelectedIndividualOrChildProjects();
                    if (individualOrChildProjects != null && individualOrChildProjects.Any())
                    {
                        // The individual projects are checked only if the grouped projects all
                        // passed.
                        allRolesSatisfied  = individualOrChildProjects.All(x=> x.CheckRoleForModelAction());
                    }
                }
                
                if (allRolesSatisfied)
                {
                    canExecute = true;
                }
                else
                {
                    // The parameter is expected to be a list whose first element is the menu
                    // item's metadata. Any other shape leaves the tooltip unchanged.
                    if (parameter is List<object> parameters)
                    {
                        if (parameters.Count > 0 && parameters[0] is MenuItemMetaData item)
                        {
                            item.DisabledToolTip = Resources.ProjectsView_You_Must_Be_Assigned_As_Admin;
                        }
                    }
                }
            }
            else
            {
                canExecute = true;
            }

            return canExecute;
        }

        private bool CanSendMessage()
        {
            // This counts distinct feed types, not selected items. For example, two individual
            // projects give one type, while one individual project plus one group give two.
            var items = CurrentTab?.SelectedHierarchyItems?.Where(x=> x.ProjectFeedInfo != null).Select(x => x.ProjectFeedInfo.ProjectFeedTypeEnum).Distinct();
            var isChildProject = CurrentTab?.SelectedHierarchyItems?.Where(x => x.IsChildProject).Any() ?? false;
            // A non-null but empty selection reaches the final return false below. Only a null
            // selection falls back to the admin or active-project test.
            if (CurrentTab?.SelectedHierarchyItems != null)
            {
                // Disabled if more than one projectfeed with include child project
                if (isChildProject && items != null && items.Count() > 1)
                    return false;
                
                // Disalbe if more than one projectfeed
                if (isChildProject == false && items != null && items.Count() > 1)
                    return false;
                
                // Enabled if only Child models are selected
                if (isChildProject && (items == null || items.Count() == 0))
                    return true;
                
                // Enabled if only one project
                if (isChildProject == false && items != null && items.Count() == 1)
                    return true;

                // Covers a child selected together with exactly one feed type, and an empty
                // selection.
                return false;
            }

            // True when the user is a company admin or the current open project is active.
            return IsCompanyAdmin | CurrentOpenProjectInfo?.IsActive == true;
        }

        /// <summary>
        /// Events for family projects are ignored. A current project with a blank ProjectGuid is
        /// looked up by its cookie instead, and it is added to the feed only when the tab filters
        /// on Status.
        /// </summary>
        private void OpenProjectChanged(OpenProjectChangeEventArgs eventArgs)
        {
            var openProjectDetail = eventArgs?.OpenProjectDetail;
            if (openProjectDetail == null)
                return;

            if (openProjectDetail.CurrentOpenProject?.IsFamilyProject == true)
                return;

            var isUnlistedOpenProject = openProjectDetail.CurrentOpenProject != null && string.IsNullOrWhiteSpace(openProjectDetail.ProjectGuid);
            // True when any filter targets the Status member path, because open state changes can
            // then change which projects belong in the tab.
            var hasStatusFilter = TabSetting?.Filter?.Filters?.Any(x => x.Memberpath == "Status") == true;

            if (isUnlistedOpenProject)
            {
                var existingProject = GetSingleProjectOrTemplateFromMasterUsingProjectGuid(openProjectDetail.CurrentOpenProject.ProjectCookieGuid);
                if (existingProject == null)
                {
                    // Without a Status filter, an unlisted open project is not inserted into the
                    // feed.
                    if (hasStatusFilter)
                    {
                        openProjectDetail.CurrentOpenProject.IsOpened = openProjectDetail.CurrentlyOpen;
                        // The tree is changed on the UI dispatcher, which runs the insertion
                        // synchronously.
                        UIDispatcher.Invoke(() =>
                        {
                            CurrentTab.SignalR_AddIndividualAndChildProjectToMasterAndTreeView(openProjectDetail.CurrentOpenProject, CurrentTab.RequestOption);
                        });
                    }
                }
                else
                {
                    existingProject.IsOpened = openProjectDetail.CurrentlyOpen;
                }
            }
            else
            {
                var openExistingProjectInfo = GetSingleProjectOrTemplateFromMasterUsingProjectGuid(openProjectDetail.ProjectGuid);
                if (openExistingProjectInfo != null)
                {
                    // On a non-default tab with a Status filter, a project that has just closed is
                    // removed instead of being updated.
                    if (!TabSetting.IsDefault && hasStatusFilter && !openProjectDetail.CurrentlyOpen)
                    {
                        UIDispatcher.Invoke(() =>
                        {
                            CurrentTab.SignalR_RemoveIndividualAndChildProjectFromMasterAndTreeview(openExistingProjectInfo.GroupInfo, openExistingProjectInfo);
                        });
                    }
                    else
                    {
                        openExistingProjectInfo.IsOpened = openProjectDetail.CurrentlyOpen;
                    }
                }

                // Filtering and sorting are reapplied only in this branch. The unlisted branch
                // above does not refresh them.
                CurrentTab?.FilterAndSorting(CurrentTab.VisualRoot, CurrentTab.RequestOption);
            }
        }

        /// <summary>
        /// An active user is identified by project GUID, opened time and username together. An
        /// inactive event removes every matching entry, and an active event adds the user only when
        /// no match exists, which avoids duplicates.
        /// </summary>
        private void ProjectActiveUserChanged(ProjectActiveUserEventArgs eventArgs)
        {
            var activeUser = eventArgs?.ActiveUser;
            if (activeUser == null)
                return;

            var matchingUsers = ActiveUsers?.Where(x => x.ProjectGuid == activeUser.ProjectGuid
                                                        && x.OpenedTime == activeUser.OpenedTime
                                                        && string.Equals(x.Username, activeUser.Username)).ToList();

            if (activeUser.IsActive != true)
            {
                if (matchingUsers != null && matchingUsers.Any())
                {
                    foreach (var user in matchingUsers)
                    {
                        // Removal loops over the ToList copy, so ActiveUsers is not being
                        // enumerated while it is changed.
                        ActiveUsers.Remove(user);
                    }
                }
            }
            else if (ActiveUsers != null && !ActiveUsers.Any(x => x.ProjectGuid == activeUser.ProjectGuid
                                                                  && x.OpenedTime == activeUser.OpenedTime
                                                                  && string.Equals(x.Username, activeUser.Username)))
            {
                ActiveUsers.Add(activeUser);
            }

            EnsureProjectActiveUser();
        }

        /// <summary>
        /// Counts distinct usernames, not sessions. For example, user A in two projects plus user B
        /// in one project gives three entries, two groups and a result of 2. Entries without a
        /// project GUID and family projects are skipped, and archived ones are skipped unless
        /// archived projects are shown.
        /// </summary>
        private int GetActiveUserCount()
        {
            var includeArchivedProjects = CurrentTabFilter?.ShowArchivedProjects ?? false;
            return ActiveUsers?.Where(x => x?.ProjectGuid != null
                                           && x.IsFamilyProject != true
                                           && (includeArchivedProjects || x.IsArchived != true))
                .GroupBy(x => x.Username)
                .Count() ?? 0;
        }

        /// <summary>
        /// The filter listeners are removed only on the disposing path. The feed event unsubscribe
        /// runs after base disposal on both paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                SubscribeAndUnsubscribeFilterPropertyChanged(false);
            }

            base.Dispose(disposing);
            UnsubscribeProjectFeedEvent();
        }

        private async Task FetchRevitActiveUsersAsync()
        {
            // The list is created if missing, so later events can add to it even when the fetch
            // fails.
            ActiveUsers ??= new List<RevitActiveUser>();

            var activeUsers = await MelreNixAppHelper.Instance.FetchRevitActiveUsersAsync().ConfigureAwait(false);
            // A null or empty fetch keeps the previous list instead of clearing it.
            if (activeUsers != null && activeUsers.Any())
            {
                ActiveUsers = activeUsers.ToList();
            }

            EnsureProjectActiveUser();
        }

        private void EnsureProjectActiveUser()
        {
            // Runs on the UI dispatcher because ActiveUserStatus is bound to the view.
            UIUtils.UIDispatcher.Invoke(() =>
            {
                string userText = null;
                string modelText = null;

                // One user selects the singular resource and more than one the plural. Zero leaves
                // userText null.
                var userCount = GetActiveUserCount();
                if (userCount == 1)
                    userText = Resources.ProjectsDialog_TotalActiveUserInRevit;
                else if (userCount > 1)
                    userText = Resources.ProjectsDialog_TotalActiveUsersInRevit;

                var modelCount = GetActiveModelsCount(CurrentTabFilter?.ShowArchivedProjects ?? false);
                if (modelCount == 1)
                    modelText = $" {modelCount} {Resources.ProjectsDialog_TotalActiveModelInRevit}";
                else if (modelCount > 1)
                    modelText = $" {modelCount} {Resources.ProjectsDialog_TotalActiveModelsInRevit}";

                // The count is joined directly to the user text, and the model text brings its own
                // leading space. With zero users the status is null even when models are open.
                ActiveUserStatus = !string.IsNullOrWhiteSpace(userText) ? $"{userCount}{userText}{modelText}" : null;
                RefreshProperty(nameof(ActiveUserStatus));
            });
        }

        #endregion
    }
}
