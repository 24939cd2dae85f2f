/*
 * Archives, unarchives and unregisters projects for the projects view, opens the sync monitor and
 * project-central dialogs, and registers the open document as a new project. Each action has a
 * CanExecute gate that combines a three-dot selection check with a project-admin check. Archive
 * results from the service are copied back into the selected items, local open projects and active
 * users, and the rows are then removed from the tree. Unregistering runs UnregisterProjects first,
 * then UnregisterPostProcess on the UI dispatcher, which updates the tree and publishes a
 * registration change. All of these paths read and change CurrentTab, CurrentOpenProjectInfo and
 * document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Autodesk.Revit.DB;
using Soap.Utils;
using Soap.ProjectCentral;
using Soap.Properties;
using Soap.Mapping;
using Soap.Revit.Applications;
using Soap.Models;
using ProjectInfo = Soap.Models.ProjectInfo;
using Soap.MVVM;
using Soap.SessionCaching;
using Soap.SyncTrafficManager.Managers;
using Soap.SyncTrafficManager;
using Soap;
using Soap.Messaging;
using Soap.VisualHierarchy;
using Soap.CustomControls;
using Soap.CompanySettings.ProjectsFeed;

namespace Soap.CompanySettings
{
	public partial class ProjectsViewModel : ViewModelBase
	{
		/// <summary>
		/// Refreshes archived-child counts. When groups are selected, each one is refreshed
		/// directly. When child projects are selected, their groups are looked up by GroupGuid in
		/// the tab's master feed, and the feed's ProjectGroup is refreshed rather than the
		/// project's own GroupInfo.
		/// </summary>
		private void RefreshGroupCountBaseOnArchiveChildModel()
		{
			if (CurrentTab.IsGroupSelected)
			{
				foreach (ProjectGroupInfo selectedGroupInfo in CurrentTab.SelectedGroups)
				{
					selectedGroupInfo.RefreshArchiveChildModelCount(TabSetting);
				}
			}
			else
			{
				// The null-conditional chain gives null when there is no tab or no child
				// selection, and projects without group info are dropped. There is no Distinct, so
				// two selected children in one group refresh that group twice.
				IEnumerable<ProjectGroupInfo> groups = CurrentTab?.SelectedChildProjects?.Where((ProjectInfo x) => x.HasGroupInfo)?.Select((ProjectInfo x) => x.GroupInfo);
				if (groups != null && groups.Any())
				{
					foreach (ProjectGroupInfo selectedGroupInfo2 in groups)
					{
						ProjectFeedInfo projectFeedInfo = CurrentTab.MasterProjectsFeedInfo.FirstOrDefault((ProjectFeedInfo x) => x.GroupGuid == selectedGroupInfo2.GroupGuid);
						if (projectFeedInfo?.ProjectGroup != null)
						{
							projectFeedInfo.ProjectGroup.RefreshArchiveChildModelCount(TabSetting);
						}
					}
				}
			}
		}
		/// <summary>
		/// Local archive flags are updated first, then group counts, tree view, filter and
		/// deselection follow. Deselecting last keeps the selection available to the earlier steps.
		/// </summary>
		private void UnarchiveProjectsInfo(object parameter)
		{
			if (CurrentTab?.SelectedProjects?.Any() == true)
			{
				ArchiveAndUnarchiveProjectsInfo(CurrentTab.SelectedProjects, true);
				RefreshGroupCountBaseOnArchiveChildModel();
				CurrentTab.RefreshExtendedTreeCollectionViewAndSetSelection();
				// The filter flag is true only for a tab whose custom type is Project.
				CurrentTab.ApplyingFilterOnTreeView(CurrentTab.CustomSetting.CustomTabType == CustomTabType.Project, null);
				CurrentTab.UnSelectTreeViewItems();
			}
		}
		/// <summary>
		/// The admin check runs only when unarchiving is possible; otherwise the result stays
		/// false.
		/// </summary>
		private bool CanExecuteUnarchiveProjectItems(object parameter)
		{
			bool result = false;
			if (CanUnarchiveProjectItems())
			{
				result = CanProjectAdminExecuteModelAction(parameter);
			}
			return result;
		}
		private bool CanUnarchiveProjectItems()
		{
			return CanExecuteThreeDotCommandForSelectedProject() && IsUnArchiveSelectedItemsEnabled;
		}
		/// <summary>
		/// Sends the selection's cookie ids to the service, with setArchived set to the negation of
		/// unArchive (unArchive true gives setArchived false). The service returns the updated
		/// projects. Each returned project updates the matching selected item, local open project
		/// and active users, and then its tree node is removed.
		/// </summary>
		private void ArchiveAndUnarchiveProjectsInfo(IEnumerable<ProjectInfo> projectCollection, bool unArchive = false)
		{
			if (projectCollection?.Any() != true) return;
			IEnumerable<string> projectCookieIds = projectCollection.Select((ProjectInfo x) => x.ProjectCookieGuid);
			// Blocks the calling thread until the async update finishes. ConfigureAwait(false)
			// lets the continuation run without the captured context.
			List<ProjectInfo> projectInfoList = MelreNixAppHelper.Instance.UpdateArchiveFlagByProjectCookieAsync(projectCookieIds?.ToList(), setArchived: !unArchive).ConfigureAwait(continueOnCapturedContext: false).GetAwaiter().GetResult();
			if (projectInfoList?.Any() == true)
			{
				foreach (ProjectInfo updatedProjectInfoItem in projectInfoList)
				{
					// Matches by cookie guid. A returned project with no match here still updates
					// the other copies below.
					ProjectInfo project = projectCollection.FirstOrDefault((ProjectInfo x) => Equals(x.ProjectCookieGuid, updatedProjectInfoItem.ProjectCookieGuid));
					if (project != null)
					{
						project.IsArchieved = updatedProjectInfoItem.IsArchieved;
						project.ModifiedByName = updatedProjectInfoItem.ModifiedByName;
						project.ModifiedDate = updatedProjectInfoItem.ModifiedDate;
					}
					ProjectInfo projectInfo = LocalOpenProjects.Where((ProjectInfo x) => Equals(x.ProjectCookieGuid, updatedProjectInfoItem.ProjectCookieGuid))?.FirstOrDefault();
					// The local open copy is written only when its archive flag differs from the
					// returned one.
					if (projectInfo != null && projectInfo.IsArchieved != updatedProjectInfoItem.IsArchieved)
					{
						projectInfo.IsArchieved = updatedProjectInfoItem.IsArchieved;
					}
					if (ActiveUsers != null)
					{
						foreach (RevitActiveUser item in ActiveUsers.Where((RevitActiveUser y) => Equals(y.SoapProjectCookieId, updatedProjectInfoItem.ProjectCookieGuid))?.ToList())
						{
							item.IsArchived = updatedProjectInfoItem.IsArchieved;
						}
					}
					// The top-level lookup runs first. For grouped projects its result is replaced
					// by the child lookup, even when the child lookup returns null.
					GenericHierarchyItem genericHierarchyItem = CurrentTab.FindIndividualProjectInTreeView(updatedProjectInfoItem.ProjectCookieGuid, CurrentTab.VisualRoot);
					if (updatedProjectInfoItem.HasGroupInfo)
					{
						genericHierarchyItem = CurrentTab.FindChildProjectInTreeView(updatedProjectInfoItem.ProjectCookieGuid);
					}
					if (genericHierarchyItem != null)
					{
						// Feed items are detached from their parent's dependencies before the node
						// is removed from the visual root.
						if (genericHierarchyItem.Payload is ProjectsFeed.ProjectGroup.ProjectFeedHierarchyItem projectFeedHierarchyItem)
						{
							projectFeedHierarchyItem?.RemoveFromDependencies(genericHierarchyItem.Parent);
						}
						GenericHierarchyItem.RemoveGenericHierarchyItem(genericHierarchyItem, CurrentTab.VisualRoot);
					}
					// Runs once per returned project, inside the loop.
					EnsureProjectActiveUser();
				}
			}
		}
		private void OpenSyncMonitor(object parameter)
		{
			if (CurrentTab?.SelectedProjects.Any() == true)
			{
				SyncMonitorViewModel.Instance.ShowMonitor(CurrentTab.SelectedProjects.ToList());
			}
		}
		/// <summary>
		/// When the first parameter element is menu metadata, its disabled tooltip says
		/// workshared-only if the model is not workshared, and otherwise gives the generic
		/// not-available text. The single &amp; evaluates both operands.
		/// </summary>
		private bool CanExecuteOpenSyncMonitor(object parameter)
		{
			bool isParentModelWorkshared = IsSelectedItemWorkssharedEnabled;
			if (parameter is List<object> { Count: > 0 } source && source[0] is MenuItemMetaData menuItemMetaData)
			{
				if (!isParentModelWorkshared)
				{
					menuItemMetaData.DisabledToolTip = Resources.ProjectsView_Only_Available_For_Workshared;
				}
				else
				{
					menuItemMetaData.DisabledToolTip = Resources.Common_Not_Available;
				}
			}
			return CanExecuteThreeDotCommandForSelectedProject() & isParentModelWorkshared;
		}
		/// <summary>
		/// Opens a modal for the first selected project only. ShowDialog blocks until the dialog
		/// closes.
		/// </summary>
		private void OpenProjectCentral(object parameter)
		{
			if (CurrentTab?.SelectedProjects?.Any() == true)
			{
				var modalView = new ProjectCentralModalView(AssociatedWindow.GetWindow());
				var context = new ProjectCentralModalViewModel(new Autodesk.Revit.UI.UIApplication(application), CurrentTab.SelectedProjects.FirstOrDefault(), modalView);
				modalView.DataContext = context;
				modalView.ShowDialog();
			}
		}
		private bool CanExecuteOpenProjectCentral(object parameter)
		{
			bool result = false;
			if (CanOpenProjectCentral())
			{
				result = CanProjectAdminExecuteModelAction(parameter);
			}
			return result;
		}
		/// <summary>
		/// True only when exactly one selected hierarchy item counts and no group is selected. An
		/// item counts if it is a Project-type feed item (&amp;&amp; binds tighter than ||) or if
		/// it is a child project. One project plus one child gives a count of 2, so the result is
		/// false. A null item list gives 0.
		/// </summary>
		private bool CanOpenProjectCentral()
		{
			bool result = false;
			if (CurrentTab != null)
			{
				result = (CurrentTab.SelectedHierarchyItems?.Count((ProjectsFeed.ProjectGroup.ProjectFeedHierarchyItem x) => x.ProjectFeedInfo != null && x.ProjectFeedInfo.ProjectFeedTypeEnum == MelreNix.Model.ProjectFeedType.Project || x.IsChildProject)).GetValueOrDefault() == 1 && !CurrentTab.IsGroupSelected;
			}
			return result;
		}
		private bool CanExecuteUnregisterProject(object parameter)
		{
			bool result = false;
			if (CanUnregisterProject())
			{
				result = CanProjectAdminExecuteModelAction(parameter);
			}
			return result;
		}
		private bool CanUnregisterProject()
		{
			return CanExecuteThreeDotUnregisterCommandForSelection();
		}
		/// <summary>
		/// Does nothing unless the model is registered and active and there is current project
		/// info. The in-process flag is cleared in finally, including after the non-admin return
		/// inside the try.
		/// </summary>
		private async Task UnregisterOpenProject()
		{
			if (!IsModelRegisteredAndActive || CurrentOpenProjectInfo == null)
			{
				return;
			}
			var ot = OperationTracker.NewEntry();
			try
			{
				UnregisterOpenedProjectInProcess = true;
				// Starts as true. The email check applies only when IsCurrentUserProjectAdmin is
				// true and admin emails are set. It is a substring Contains on the whole email
				// string.
				bool isCurrentUserProjectAdmin = true;
				if (IsCurrentUserProjectAdmin && !string.IsNullOrWhiteSpace(CurrentOpenProjectInfo.ProjectAdminEmails))
				{
					isCurrentUserProjectAdmin = CurrentOpenProjectInfo.ProjectAdminEmails.Contains(SoapApplication.LicenseInfo.UserEmail);
				}
				List<ProjectInfo> projects = new List<ProjectInfo>();
				if (isCurrentUserProjectAdmin)
				{
					projects.Add(CurrentOpenProjectInfo);
				}
				else
				{
					return;
				}
				// After this await the code may be off the UI thread, so the post-processing goes
				// through the dispatcher.
				await UnregisterProjects(projects).ConfigureAwait(continueOnCapturedContext: false);
				UnregisterPostProcess(projects);
				// Updates the SignalR subscription for the project, under this operation's tracker
				// entry.
				MessageManager.Instance.SubscribeOrUnsubscribeSignalR_ForProject(CurrentOpenProjectInfo, ot);
			}
			finally
			{
				UnregisterOpenedProjectInProcess = false;
			}
		}
		/// <summary>
		/// Invoke is synchronous, so the caller waits for the tree changes and the deselection to
		/// finish.
		/// </summary>
		private void UnregisterPostProcess(List<ProjectInfo> projectsInfo, bool unregisterProjectFromTop = true)
		{
			UIUtils.UIDispatcher.Invoke(delegate
			{
				EnsureProjectUnregisterAndPostProcess(projectsInfo, unregisterProjectFromTop);
				CurrentTab?.UnSelectTreeViewItems();
			});
		}
		/// <summary>
		/// Sets ProjectUnregister. From the top, it removes only the current open project together
		/// with the current open group. Otherwise it removes each given project with its own
		/// GroupInfo. It then reapplies the filter, publishes the change for the active document
		/// and updates that document's registration push button.
		/// </summary>
		private void EnsureProjectUnregisterAndPostProcess(IEnumerable<ProjectInfo> projectsToUnregister, bool unregisterFromTop)
		{
			ProjectUnregister = true;
			if (CurrentTab != null)
			{
				if (unregisterFromTop)
				{
					CurrentTab.RemoveChildProjectFromMasterAndTreeview(CurrentOpenGroupInfo, CurrentOpenProjectInfo);
				}
				else
				{
					foreach (ProjectInfo projectToUnregister in projectsToUnregister)
					{
						CurrentTab.RemoveChildProjectFromMasterAndTreeview(projectToUnregister.GroupInfo, projectToUnregister);
					}
				}
				CurrentTab.ApplyingFilterOnTreeView(CurrentTab.CustomSetting?.CustomTabType == CustomTabType.Project, null);
			}
			SoapApplication.EventAggregator.GetEvent<Events.Project.ProjectRegistrationChangeEvent>().Publish(new Events.Project.ProjectRegistrationChangeEventArgs
			{
				Document = document
			});
			SoapApplication.EnsureCorrectRegistrationSettingPushButton(document);
		}
		/// <summary>
		/// Deactivates the projects through the service and copies the returned state back. A null
		/// result from the service returns early, which also skips the property refresh at the end.
		/// </summary>
		private async Task UnregisterProjects(IEnumerable<ProjectInfo> projectInfoList)
		{
			if (projectInfoList != null && projectInfoList.Any())
			{
				IEnumerable<string> projectsIdToDeactive = projectInfoList.Select((ProjectInfo x) => x.ProjectCookieGuid);
				if (projectsIdToDeactive == null)
				{
					return;
				}
				List<ProjectInfo> updatedProjectInfoList = await MelreNixAppHelper.Instance.DeactivateProjectsByCookieAsync(projectsIdToDeactive.ToList()).ConfigureAwait(continueOnCapturedContext: false);
				if (updatedProjectInfoList == null)
				{
					return;
				}
				// Opened-and-active projects are read once, before the loop.
				IEnumerable<ProjectInfo> openAndActiveProjects = SessionLightCache.Instance.GetOpenedAndActiveProjects();
				bool hasOpenAndActiveProjects = openAndActiveProjects != null && openAndActiveProjects.Any();
				foreach (ProjectInfo updatedProjectInfo in updatedProjectInfoList)
				{
					if (hasOpenAndActiveProjects)
					{
						// Projects open in other documents get their cookie cleared here. The
						// current project is handled below with the active document.
						ProjectInfo openedButNotCurrentProject = openAndActiveProjects.FirstOrDefault((ProjectInfo x) => Equals(x.ProjectCookieGuid, updatedProjectInfo.ProjectCookieGuid));
						if (openedButNotCurrentProject != null && !Equals(CurrentOpenProjectInfo?.ProjectCookieGuid, openedButNotCurrentProject.ProjectCookieGuid))
						{
							MappingHelper.ClearGuaridanCookie_deactive(openedButNotCurrentProject.RevitDocument);
						}
					}
					ProjectInfo localProjectInfo = projectInfoList.FirstOrDefault((ProjectInfo x) => Equals(x.ProjectCookieGuid, updatedProjectInfo.ProjectCookieGuid));
					if (localProjectInfo != null)
					{
						localProjectInfo.IsActive = updatedProjectInfo.IsActive;
						localProjectInfo.DeactivatedByName = updatedProjectInfo.DeactivatedByName;
						localProjectInfo.DeactivatedDate = updatedProjectInfo.DeactivatedDate;
						localProjectInfo.ModifiedByName = updatedProjectInfo.ModifiedByName;
						localProjectInfo.ModifiedDate = updatedProjectInfo.ModifiedDate;
					}
					// For the current project, the session cache entry and CurrentOpenProject are
					// updated, and the active document's cookie is cleared.
					if (CurrentOpenProjectInfo != null && Equals(CurrentOpenProjectInfo.ProjectCookieGuid, localProjectInfo.ProjectCookieGuid))
					{
						SessionLightCache.Instance.AddOrReplace_ProjectInfo(localProjectInfo);
						CurrentOpenProject.AcquireBasicInfo(localProjectInfo);
						if (document != null)
						{
							MappingHelper.ClearGuaridanCookie_deactive(document);
						}
					}
					// The active document's workshared state decides, for every project in the
					// list, whether a workshared session end is sent.
					if (document != null && document.IsWorkshared)
					{
						var ot2 = OperationTracker.NewEntry();
						ClientSyncManager.Instance.AddLog(ot2, "PVM.UnregisterProjects", "ProjectGuid: " + updatedProjectInfo.ProjectCookieGuid);
						await ClientSyncManager.Instance.WorksharedSessionEnded(ot2.Forward(), updatedProjectInfo.ProjectCookieGuid).ConfigureAwait(continueOnCapturedContext: false);
					}
					// Each deactivated project's session is marked closed for the licensed
					// company.
					RevitSessionLocal.Instance.UserSession.MarkProjectSessionClosed(SoapApplication.LicenseInfo.CompanyId, updatedProjectInfo.ProjectCookieGuid);
				}
			}
			// Reached after the loop or when the input is empty.
			RefreshProperty("IsModelRegisteredAndActive");
		}
		/// <summary>
		/// Same traversal as the archive count refresh, but it refreshes unregistered-child counts.
		/// </summary>
		private void RefreshGroupCountBasedOnUnregisterModels()
		{
			if (CurrentTab.IsGroupSelected)
			{
				foreach (ProjectGroupInfo groupInfo in CurrentTab.SelectedGroups)
				{
					groupInfo.RefreshUnregisterChildModelCount();
				}
			}
			else
			{
				IEnumerable<ProjectGroupInfo> childGroups = CurrentTab?.SelectedChildProjects?.Where((ProjectInfo x) => x.HasGroupInfo)?.Select((ProjectInfo x) => x.GroupInfo);
				if (childGroups != null && childGroups.Any())
				{
					foreach (ProjectGroupInfo childGroupInfo in childGroups)
					{
						ProjectFeedInfo feedInfo = CurrentTab.MasterProjectsFeedInfo.FirstOrDefault((ProjectFeedInfo x) => x.GroupGuid == childGroupInfo.GroupGuid);
						if (feedInfo?.ProjectGroup != null)
						{
							feedInfo.ProjectGroup.RefreshUnregisterChildModelCount();
						}
					}
				}
			}
		}
		/// <summary>
		/// Registers the open document only when it is valid, current info exists, IsActive is true
		/// and the mapping lookup id is not positive. A null id becomes 0 and continues; an id of 5
		/// stops here. An empty cookie guid is generated first.
		/// </summary>
		public void RegisterProjectAfterChecks(RegistrationSettings registrationSettings)
		{
			if (document?.IsValidObject ?? false)
			{
				ProjectInfo currentOpenProjectInfo = CurrentOpenProjectInfo;
				if (currentOpenProjectInfo != null && currentOpenProjectInfo.ProjectMappingSetLookupId.GetValueOrDefault() <= 0)
				{
					bool? isActive = currentOpenProjectInfo.IsActive;
					if (isActive.GetValueOrDefault())
					{
						if (string.IsNullOrEmpty(currentOpenProjectInfo.ProjectCookieGuid))
						{
							currentOpenProjectInfo.ProjectCookieGuid = MappingHelper.NewSoapCookieGuid();
						}
						SessionLightCache.Instance.GetAllProjectConfig().FirstOrDefault((ProjectConfig x) => x.IsDefault.GetValueOrDefault());
						// Without settings, only the cookie guid may have been assigned.
						if (registrationSettings != null)
						{
							WorkspaceInfo workspaceInfo = SessionLightCache.Instance.GetWorkspaceInfo();
							CurrentOpenProject = SoapApplication.RegisterAsANewProject(workspaceInfo, document, registrationSettings, CurrentProjectDocInfo, false, "-", false, true);
							// The cookie guid is written into the document and then added as a
							// user session for the company.
							document.SetOrGenerateSoapDocumentCookie(true, CurrentOpenProjectInfo.ProjectCookieGuid);
							RevitSessionLocal.Instance.UserSession.AddProjectSession(SoapApplication.LicenseInfo.CompanyId, CurrentOpenProjectInfo.ProjectCookieGuid);
						}
					}
				}
			}
		}
		/// <summary>
		/// Aligns the project's GroupInfo with the LocalOpenGroups entry that has the same GroupId.
		/// A null or 0 id, or no matching entry, leaves it unchanged.
		/// </summary>
		public void EnsureGroupInfoForCurrentOpenProject(ProjectInfo projectInfo)
		{
			if (projectInfo == null)
			{
				return;
			}
			int? groupId = projectInfo.GroupId;
			if (groupId.HasValue && groupId.Value != 0)
			{
				ProjectGroupInfo projectGroupInfo = LocalOpenGroups.Where((ProjectGroupInfo x) => x.GroupId == projectInfo.GroupId)?.FirstOrDefault();
				if (projectGroupInfo != null)
				{
					// The group info is replaced when it is missing or when its id or name
					// differs. For example, a name that differs only in case is replaced, because
					// string.Equals here is ordinal.
					if (projectInfo.GroupInfo == null)
					{
						projectInfo.GroupInfo = projectGroupInfo;
					}
					else if (projectInfo.GroupInfo.GroupId != projectGroupInfo.GroupId || !string.Equals(projectInfo.GroupInfo.Name, projectGroupInfo.Name))
					{
						projectInfo.GroupInfo = projectGroupInfo;
					}
				}
			}
		}
	}
}
