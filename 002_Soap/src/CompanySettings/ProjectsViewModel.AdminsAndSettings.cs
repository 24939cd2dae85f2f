/*
 * Moves the currently open project into another project group, edits project administrators and
 * opens project settings dialogs, then keeps the tab's master feed list, its tree view and the
 * session cache in step. For a group move, a group is picked in a dialog and the backend change
 * runs first; then the project is taken out of its old place in the master list and tree, attached
 * to the new group, and the cache entries are replaced. For administrators, ShowProjectAdmins runs
 * the dialog, merges added and deleted admins into the settings, copies those settings to every
 * affected project, saves them in batches and queues notification emails. Its callers then publish
 * ProjectAdminChangedEvent and, under the "only my projects" filter, prune projects the user no
 * longer administers. Settings dialogs end by copying configuration into the master copy and
 * re-filtering the tree.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using FastCloner.Code;
using Soap.CompanySettings.ProjectsFeed.Filter;
using Soap.CompanySettings.ProjectsFeed.ProjectGroup;
using Soap.Events.ProjectCentral;
using Soap.LoadIntersepter.Mappings;
using Soap.Mapping;
using Soap.Models;
using ProjectInfo = Soap.Models.ProjectInfo;
using Soap.MVVM;
using Soap.Revit.Applications;
using Soap.Utils;
using Soap.VisualHierarchy;

using MelreNix.Model;

namespace Soap.CompanySettings {
	public partial class ProjectsViewModel : ViewModelBase {

		/// <summary>
		/// Does nothing when the dialog yields no group or there is no current tab; every later
		/// step assumes both exist.
		/// </summary>
		private void CurrentOpenProjectGroup() {
			ProjectFeedInfo selectedProjectFeedInfoFromGroup = ShowAddToGroupView(false);

			if (selectedProjectFeedInfoFromGroup?.ProjectGroup != null && CurrentTab != null) {
				try {
					ProjectGroupInfo newGroupInfo = selectedProjectFeedInfoFromGroup.ProjectGroup;
					// The open project's guid is read once here and used for every lookup in the
					// master list, the groups and the tree below.
					string currentOpenProjectGuid = CurrentOpenProjectInfo.ProjectCookieGuid;

					// The backend change is waited on synchronously, so the calling thread blocks
					// until it finishes. If it throws, the catch below runs before any local list
					// or tree has been touched.
					MelreNixAppHelper.Instance.ChangeCurrentProjectGroupAsyncAsync(CurrentOpenProjectInfo,newGroupInfo).GetAwaiter().GetResult();

					// Selection is cleared before nodes are removed and re-added; the moved
					// project is reselected further down.
					CurrentTab.UnSelectTreeViewItems();

					//remove current project
					if (CurrentOpenGroupInfo != null && !string.IsNullOrWhiteSpace(CurrentOpenGroupInfo.GroupGuid)) {
						// When the project sits in a group, it is removed as a child of that
						// group's master entry. Otherwise it is removed as a top-level individual
						// entry.
						ProjectFeedInfo currentOpenProjectGroup = CurrentTab.MasterProjectsFeedInfo.Where(x => x.ProjectFeedTypeEnum == ProjectFeedType.ProjectGroup && string.Equals(x.GroupGuid,CurrentOpenGroupInfo.GroupGuid)).FirstOrDefault();
						if (currentOpenProjectGroup?.ProjectGroup != null) {
							CurrentTab.RemoveChildProjectFromMasterAndTreeview(currentOpenProjectGroup.ProjectGroup,CurrentOpenProjectInfo);
						}
					} else {
						CurrentTab.RemoveIndividualProjectFromMasterAndTreeview(currentOpenProjectGuid,CurrentTab.VisualRoot,CurrentTab.MasterProjectsFeedInfo);
					}

					//move to new group
					if (!CurrentTab.EnsureGroup(newGroupInfo)) {
						CurrentTab.MasterProjectsFeedInfo.Add(selectedProjectFeedInfoFromGroup);
					}

					ProjectFeedInfo selectedGroupFromMasterData = CurrentTab.MasterProjectsFeedInfo.Where(x => x.ProjectFeedTypeEnum == ProjectFeedType.ProjectGroup && string.Equals(x.GroupGuid,newGroupInfo.GroupGuid)).FirstOrDefault();

					if (selectedGroupFromMasterData?.ProjectGroup != null) {
						// A null Projects list is replaced with an empty one, so the Add below
						// cannot fail on it.
						if (selectedGroupFromMasterData.ProjectGroup.Projects == null)
							selectedGroupFromMasterData.ProjectGroup.Projects = new List<ProjectInfo>();

						//change project dependency info
						if (!selectedGroupFromMasterData.ProjectGroup.Projects.Where(x => string.Equals(x.ProjectCookieGuid,currentOpenProjectGuid)).Any()) {
							// Runs only when the project is not already listed under the target
							// group. Moving into the same group again therefore leaves the cache
							// and the group's list unchanged and avoids a duplicate entry.
							ChangeCurrentProjectGroupAndUpdateCache(newGroupInfo);
							selectedGroupFromMasterData.ProjectGroup.Projects.Add(CurrentOpenProjectInfo);
						}

						// The group is re-added to the visual root and expanded, and the project's
						// node is looked up again by guid so it can be selected.
						CurrentTab.AddGroupOrProjectToVisualRoot(CurrentTab.VisualRoot,selectedGroupFromMasterData,CurrentTab.DisplayContext,CurrentTab.RootItem);
						CurrentTab.ExpandGroup(ListUtils.NewNN(newGroupInfo.GroupGuid),false);
						GenericHierarchyItem selectedProjectItemFromTreeView = CurrentTab.FindChildProjectInTreeView(currentOpenProjectGuid);
						if (selectedProjectItemFromTreeView != null) {
							List<ProjectFeedHierarchyItem> selectedProjectFeedHierarchyItems = ListUtils.NewNN((selectedProjectItemFromTreeView.Payload as ProjectFeedHierarchyItem));
							CurrentTab.SetTreeViewItemSeletion(selectedProjectFeedHierarchyItems,CurrentTab.VisualRoot);
						}
					}

					// Filtering and sorting are reapplied after the tree edits, so the moved
					// project obeys the tab's current request options.
					CurrentTab.FilterAndSorting(CurrentTab.VisualRoot,CurrentTab.RequestOption);

					// If the default "currently opened project" group still lists the open
					// project, that entry's CurrentlyOpenGroupGuid is set back to the default
					// group's guid.
					ProjectFeedInfo defaultGroup = CurrentTab.MasterProjectsFeedInfo.FirstOrDefault(x => string.Equals(x.GroupGuid,"Default-Currently-OpenedProject-Group"));
					if (defaultGroup?.ProjectGroup?.HasChildProjects == true) {
						ProjectInfo projectInDefaultGroup = defaultGroup.ProjectGroup.Projects.FirstOrDefault(x => string.Equals(x.ProjectCookieGuid,currentOpenProjectGuid));
						if (projectInDefaultGroup != null) {
							projectInDefaultGroup.CurrentlyOpenGroupGuid = "Default-Currently-OpenedProject-Group";
						}
					}

				} catch (Exception ex) {
					// The error is shown in a dialog and swallowed; any steps that ran before the
					// failure stay applied.
					StringUtils.ShowGuardianExceptionDialog(ex, document);

				}
			}
		}

		/// <summary>
		/// Order matters here: the cache entry for the project's current group is deleted while
		/// CurrentOpenGroupInfo is still passed in, before the project's group fields are
		/// overwritten. The project then gets the new GroupId and group info, its admin emails and
		/// a rebuilt feed entry. Only after that are the group and project entries written back to
		/// the cache.
		/// </summary>
		private void ChangeCurrentProjectGroupAndUpdateCache(ProjectGroupInfo newGroupInfo) {

			SessionCaching.SessionLightCache.Instance.Delete_GroupBasedOnOpenProject(CurrentOpenProjectInfo.ProjectCookieGuid,CurrentOpenGroupInfo);

			if (!string.IsNullOrWhiteSpace(CurrentOpenProjectInfo.CurrentlyOpenGroupGuid)) {
				CurrentOpenProjectInfo.CurrentlyOpenGroupGuid = null;
			}

			CurrentOpenProjectInfo.GroupId = newGroupInfo.GroupId;
			CurrentOpenProjectInfo.GroupInfo = ProjectGroupInfo.CreateOnlyGroupInfo(newGroupInfo);

			// Admin emails are ensured before the feed entry is rebuilt, so the new feed entry is
			// built from the updated project.
			EnsureAdminEmails(CurrentOpenProjectInfo);

			CurrentOpenProjectFeedInfo = ProjectFeedInfo.CreateFeedInfoWithGroup(CurrentOpenProjectInfo);

			//need to update the Project Cache with the new 
			SessionCaching.SessionLightCache.Instance.AddOrUpdate_ProjectGroupInfo(newGroupInfo);
			// The project entry is replaced after the group entry, so both cache entries describe
			// the new group.
			SessionCaching.SessionLightCache.Instance.AddOrReplace_ProjectInfo(CurrentOpenProjectInfo);

		}

		private bool CanExecuteCurrentOpenProjectGroup() {
			// Enabled only for an active project that has a last saved date. A null open project
			// gives false through the null-conditional checks.
			bool canExecuteCurrentOpenProjectGroup = CurrentOpenProjectInfo?.IsActive == true && CurrentOpenProjectInfo?.ProjectLastSavedDate != null;
			return canExecuteCurrentOpenProjectGroup;
		}

		/// <summary>
		/// Passing null as the selection list makes ShowProjectAdmins treat the open project as the
		/// only target. On OK, the master copy found by guid (or the open project itself if none is
		/// found) takes the open project's basic info before the event is published.
		/// </summary>
		private void OpenCurrentProjectAdmin() {
			if (ShowProjectAdmins(CurrentOpenProjectInfo,null)) {
				ProjectInfo currentOpenProject = GetSingleProjectOrTemplateFromMasterUsingProjectGuid(CurrentOpenProjectInfo.ProjectCookieGuid) ?? CurrentOpenProjectInfo;

				currentOpenProject.AcquireBasicInfo(CurrentOpenProjectInfo);
				EnsureAdminEmails(currentOpenProject);
				RefreshPropertiesOnAdminUpdate();

				// Subscribers to ProjectAdminChangedEvent receive a one-item list holding the
				// updated project.
				UpdateProjectAdminInCentral(ListUtils.New(currentOpenProject));

				CurrentTab.RefreshExtendedTreeCollectionViewAndSetSelection();

				// have to remove from ui list if CurrentFilter is OnlyProjectsShownFilter
				if (IsCurrentUserProjectAdmin && CurrentTabFilter.ShowOnlyMyProjects) {
					RemoveProjectFromTreeviewForProjectAdmin(currentOpenProject);
				}

			}
		}

		/// <summary>
		/// The flags choose how the node is found: an individual lookup under the given root, or a
		/// child lookup inside groups. The individual lookup wins if both are true, and nothing is
		/// removed if both are false. The payload is detached from its parent's dependencies before
		/// the node itself is removed; removeParents is passed on so an emptied group node can go
		/// as well.
		/// </summary>
		private void RemoveIndividualOrChildProject(
			string individualOrChildProjectGuid,
			GenericHierarchyRoot hierarchyVisualRoot,
			bool removeIndividualProject = true,
			bool removeChildProject = false,
			bool removeParents = false) {
			GenericHierarchyItem selectedProjectItemFromTreeView = null;

			if (removeIndividualProject) {
				selectedProjectItemFromTreeView = CurrentTab.FindIndividualProjectInTreeView(individualOrChildProjectGuid,hierarchyVisualRoot);
			} else if (removeChildProject) {
				selectedProjectItemFromTreeView = CurrentTab.FindChildProjectInTreeView(individualOrChildProjectGuid);
			}

			if (selectedProjectItemFromTreeView != null) {
				if (selectedProjectItemFromTreeView.Payload != null) {
					ProjectFeedHierarchyItem selectedProjectFeedHierarchyItem = selectedProjectItemFromTreeView.Payload as ProjectFeedHierarchyItem;
					if (selectedProjectFeedHierarchyItem != null && selectedProjectFeedHierarchyItem != null) {
						selectedProjectFeedHierarchyItem.RemoveFromDependencies(selectedProjectItemFromTreeView.Parent);
					}
				}
				GenericHierarchyItem.RemoveGenericHierarchyItem(selectedProjectItemFromTreeView,hierarchyVisualRoot,removeParents);
			}
		}

		/// <summary>
		/// Returns null when nothing is selected. Otherwise it returns a deferred query that keeps
		/// only items whose IsArchieved is explicitly false.
		/// </summary>
		private IEnumerable<ProjectInfo> GetUnarchivedProjectsAndTemplates() {
			IEnumerable<ProjectInfo> selectedProjectsInfo = GetSelectedProjectsInfo_ProjectAndTemplate();
			if (selectedProjectsInfo == null)
				return null;

			// A project with IsArchieved null is excluded along with archived ones. For example,
			// the values true, false and null leave one project.
			IEnumerable<ProjectInfo> unarchivedProjectsAndTemplates = selectedProjectsInfo.Where(q => q.IsArchieved != null && !(bool) q.IsArchieved);
			return unarchivedProjectsAndTemplates;
		}

		private void UpdateProjectAdminInCentral(List<ProjectInfo> projects) {
			ProjectAdminChangedEventArgs payload = new ProjectAdminChangedEventArgs { ProjectInfos = projects };
			// Each call publishes one event carrying the whole list it was given.
			SoapApplication.EventAggregator.GetEvent<ProjectAdminChangedEvent>().Publish(payload);
		}

		private void
			RemoveProjectFromTreeviewForProjectAdmin(ProjectInfo selectedProjectFromMaster) {
			// Returns early without a current tab, because every step below reads CurrentTab.
			if (CurrentTab == null)
				return;

			var selectedProjectSettingAbs = selectedProjectFromMaster?.ProjectSettingsAbstract;
			// Pruning happens only when an Administrators list exists, the licensed user's email
			// is not in it (exact == match), the user is a project admin and the "only my
			// projects" filter is on. Templates are never removed, because of the IsProject check.
			if (selectedProjectSettingAbs?.Administrators != null &&
				!selectedProjectSettingAbs.Administrators.Any(x => x.Email == SoapApplication.LicenseInfo.UserEmail) &&
				IsCurrentUserProjectAdmin && CurrentTabFilter.ShowOnlyMyProjects) { // only for "Only Shown my Projects filter" and project type - No Option for Templates
				if (selectedProjectFromMaster.IsProject) {
					if (selectedProjectFromMaster.HasGroupInfo) {
						// For a grouped project, removeParents becomes true only when removing it
						// empties the group. For example, a group holding one project loses both
						// the child node and its group node.
						bool removeParents = false;

						ProjectFeedInfo selectedGroupFromMasterData = CurrentTab.MasterProjectsFeedInfo.FirstOrDefault(x => x.ProjectFeedTypeEnum == ProjectFeedType.ProjectGroup && x.GroupGuid == selectedProjectFromMaster?.GroupInfo?.GroupGuid);
						if (selectedGroupFromMasterData?.ProjectGroup?.HasChildProjects == true) {
							ProjectInfo projectinGroup = selectedGroupFromMasterData.ProjectGroup.Projects.FirstOrDefault(x => x.ProjectCookieGuid == selectedProjectFromMaster.ProjectCookieGuid);
							if (projectinGroup != null) {
								selectedGroupFromMasterData.ProjectGroup.Projects.Remove(projectinGroup);
							}

							if (!selectedGroupFromMasterData.ProjectGroup.HasChildProjects) {
								removeParents = true;
							}
						}

						//remove child project
						RemoveIndividualOrChildProject(selectedProjectFromMaster.ProjectCookieGuid,CurrentTab.VisualRoot,false,true,removeParents);

					} else {
						// An ungrouped project's entry is removed from the master list first, then
						// its individual tree node.
						ProjectFeedInfo currentProjectFeedFromMaster = CurrentTab.MasterProjectsFeedInfo.Where(x => x.ProjectFeedTypeEnum ==
						ProjectFeedType.Project && x.Project.ProjectCookieGuid == selectedProjectFromMaster.ProjectCookieGuid).FirstOrDefault();

						if (currentProjectFeedFromMaster != null) {
							CurrentTab.MasterProjectsFeedInfo.Remove(currentProjectFeedFromMaster);
						}
						//remove individual project
						RemoveIndividualOrChildProject(selectedProjectFromMaster.ProjectCookieGuid,CurrentTab.VisualRoot);
					}
				}
			}
		}

		/// <summary>
		/// The clicked item decides which project the dialog shows, but the result applies to every
		/// unarchived selected project or template. With none selected, no dialog is shown.
		/// </summary>
		private void OpenSelectedProjectAdmins(object projectInfoObj) {

			ProjectInfo selectedProject = GetProjectOrTemplateFromHierarchyItem(projectInfoObj);
			if (selectedProject != null) {
				List<ProjectInfo> unarchivedProjectsAndTemplates = GetUnarchivedProjectsAndTemplates()?.ToList();

				if (unarchivedProjectsAndTemplates != null && unarchivedProjectsAndTemplates.Any()) {
					if (ShowProjectAdmins(selectedProject,unarchivedProjectsAndTemplates)) {
						// have to remove from ui list if CurrentFilter is OnlyProjectsShownFilter
						if (IsCurrentUserProjectAdmin && CurrentTabFilter.ShowOnlyMyProjects) {
							// Under the filter, the change event is published only for the
							// selected project that is currently open, and each selected project
							// is checked for pruning from the tree.
							foreach (ProjectInfo selectedProjectFromMaster in unarchivedProjectsAndTemplates) {
								if (string.Equals(CurrentOpenProjectInfo?.ProjectCookieGuid,selectedProjectFromMaster.ProjectCookieGuid)) {
									UpdateProjectAdminInCentral(ListUtils.New(selectedProjectFromMaster));
								}
								RemoveProjectFromTreeviewForProjectAdmin(selectedProjectFromMaster);
							}
						}
					}
					// These two properties are refreshed whether the dialog was accepted or not.
					RefreshProperty(nameof(IsLoggedInUserAdminInAnySelectedProjects));
					RefreshProperty(nameof(IsLoggedInUserNotAdminInAnySelectedProjects));
				}
			}
		}

		/// <summary>
		/// Applies the same admin-based pruning to the open project found in the given list,
		/// looking up its group through CurrentOpenGroupInfo, and then refreshes the tree
		/// collection view.
		/// </summary>
		[Obsolete]
		private void UpdateCurrentProjectWithShownOnlyMyProjectFilter(ProjectInfo currentOpenProject,IEnumerable<ProjectInfo> selectedProjectsInfo) {
			if (currentOpenProject == null && !CurrentTabFilter.ShowOnlyMyProjects) {
				return;
			}

			if (currentOpenProject.ProjectSettingsAbstract == null) {
				return;
			}

			if (selectedProjectsInfo == null) {
				return;
			}

			ProjectInfo currentProject = selectedProjectsInfo
				.FirstOrDefault(x => x.ProjectCookieGuid == currentOpenProject.ProjectCookieGuid);

			if (currentProject == null) {
				return;
			}

			currentProject.AcquireBasicInfo(currentOpenProject);

			var setting = currentProject.ProjectSettingsAbstract;
			if (setting.Administrators != null &&
				!setting.Administrators.Any(x => x.Email == SoapApplication.LicenseInfo.UserEmail)) {
				if (currentProject.IsProject) {
					if (currentProject.HasGroupInfo) {
						bool removeParents = false;

						ProjectFeedInfo selectedGroupFromMasterData = CurrentTab.MasterProjectsFeedInfo.FirstOrDefault(x => x.ProjectFeedTypeEnum == ProjectFeedType.ProjectGroup && x.GroupGuid == CurrentOpenGroupInfo.GroupGuid);

						if (selectedGroupFromMasterData != null && selectedGroupFromMasterData.ProjectGroup != null &&
							selectedGroupFromMasterData.ProjectGroup.HasChildProjects) {
							ProjectInfo projectFromGroup = selectedGroupFromMasterData.ProjectGroup.Projects
								.Where(x => x.ProjectCookieGuid == currentProject.ProjectCookieGuid).FirstOrDefault();

							if (projectFromGroup != null) {
								selectedGroupFromMasterData.ProjectGroup.Projects.Remove(projectFromGroup);
							}

							// Unlike the other pruning path, an emptied group is removed only when
							// the "only my projects" filter is on.
							if (CurrentTabFilter.ShowOnlyMyProjects && !selectedGroupFromMasterData.ProjectGroup.HasChildProjects) {
								removeParents = true;
							}
						}

						//remove child project
						RemoveIndividualOrChildProject(currentProject.ProjectCookieGuid,CurrentTab.VisualRoot,false,true,removeParents);
					} else {
						ProjectFeedInfo currentProjectFeedFromMaster = CurrentTab.MasterProjectsFeedInfo.Where(x => x.ProjectFeedTypeEnum ==
						ProjectFeedType.Project && x.Project.ProjectCookieGuid == currentProject.ProjectCookieGuid).FirstOrDefault();

						if (currentProjectFeedFromMaster != null) {
							CurrentTab.MasterProjectsFeedInfo.Remove(currentProjectFeedFromMaster);
						}

						//remove individual project
						RemoveIndividualOrChildProject(currentProject.ProjectCookieGuid,CurrentTab.VisualRoot);
					}
				}

				CurrentTab.RefreshExtendedTreeCollectionViewAndSetSelection();
			}

		}

		/// <summary>
		/// Returns false for a null project, and also when the dialog is cancelled or closed.
		/// Settings are loaded first if missing, so the dialog model has something to edit. Merging
		/// and saving run only when the dialog returns true and the settings are dirty or several
		/// projects were selected.
		/// </summary>
		private bool
			ShowProjectAdmins(ProjectInfo lastSelectedProjectInfo,List<ProjectInfo> selectedProjectInfos) {
			if (lastSelectedProjectInfo == null) {
				return false;
			}

			if (lastSelectedProjectInfo.ProjectSettings == null) {
				ProjectSettings.Perform_GetProjectSettings(lastSelectedProjectInfo);
			}

			// A null list gives null > 1, which is false; a count of 1 is also false; a count of 2
			// or more is true.
			bool multipleSelected = selectedProjectInfos?.Count > 1;
			ProjectAdministratorsView projectAdministratorsView = new ProjectAdministratorsView(AssociatedWindow?.GetWindow());
			ProjectAdministratorsViewModel
				projectAdministratorsViewModel =
					new ProjectAdministratorsViewModel(document,lastSelectedProjectInfo,AllBackendlessAdminsOfCompany,multipleSelected);
			projectAdministratorsView.DataContext = projectAdministratorsViewModel;
			projectAdministratorsViewModel.AssociatedWindow = projectAdministratorsView;

			bool? result = projectAdministratorsView.ShowDialog();
			if (result.GetValueOrDefault(false)) {
				if (projectAdministratorsViewModel.IsProjectSettingsDirty || projectAdministratorsViewModel.MultipleSelected) {

					if (projectAdministratorsViewModel.ProjectAdminsInfo != null) {
						foreach (AdminInfo adminInfo in projectAdministratorsViewModel.ProjectAdminsInfo) {

							// The list of admins to email is created once, the first time it is
							// found null, and then collects both additions and removals.
							if (projectAdministratorsViewModel.ProjectSettings != null && projectAdministratorsViewModel.ProjectSettings.ProjectAdminInfoListForAddedOrRemovedSendEmail == null) {
								projectAdministratorsViewModel.ProjectSettings.ProjectAdminInfoListForAddedOrRemovedSendEmail = new List<AdminInfo>();
							}

							// An admin not marked deleted and not yet listed (ordinal email match)
							// is added with its DateAdded, recorded for email and added to the
							// filters. An admin marked deleted but never listed is ignored.
							if (!adminInfo.IsDeleted &&
								!(projectAdministratorsViewModel.ProjectSettings?.Administrators?.Any(x => string.Equals(x.Email,adminInfo.Email)) ??
								false)) {
								if (projectAdministratorsViewModel.ProjectSettings != null && projectAdministratorsViewModel.ProjectSettings.Administrators == null) {
									projectAdministratorsViewModel.ProjectSettings.Administrators = new List<ProjectAdministrator>();
								}

								projectAdministratorsViewModel.ProjectSettings.Administrators.Add(ProjectAdministrator.Create(adminInfo.Email,adminInfo.DateAdded));
								projectAdministratorsViewModel.ProjectSettings.ProjectAdminInfoListForAddedOrRemovedSendEmail.Add(adminInfo);

								CurrentTabFilter.RefreshAdministratorFilters(FilterOperationType.New,adminInfo);
							}

							// A deleted admin who is still listed is removed by email match,
							// recorded for email, and removed from the administrator filters.
							if (adminInfo.IsDeleted &&
								(projectAdministratorsViewModel.ProjectSettings?.Administrators?.Any(x => string.Equals(x.Email,adminInfo.Email)) ??
								false)) {
								ProjectAdministrator projectAdministrator = projectAdministratorsViewModel.ProjectSettings
									.Administrators.FirstOrDefault(x => string.Equals(x.Email,adminInfo.Email));

								projectAdministratorsViewModel.ProjectSettings.Administrators.Remove(projectAdministrator);

								projectAdministratorsViewModel.ProjectSettings?.ProjectAdminInfoListForAddedOrRemovedSendEmail.Add(adminInfo);

								CurrentTabFilter.RefreshAdministratorFilters(FilterOperationType.Delete,adminInfo);
							}
						}


					}

					if (projectAdministratorsViewModel.ProjectSettings != null) {
						// With a selection list, each project receives the dialog's settings.
						// Otherwise the single project gets them and is wrapped in a new list, so
						// the batch save and the email step below run for it too.
						if (selectedProjectInfos != null) {
							foreach (ProjectInfo projectinfoitem in selectedProjectInfos) {
								this.SetUpdatedProjectSettingsFromSelectedProjectInfo(projectinfoitem,projectAdministratorsViewModel);
							}

						} else {
							this.SetUpdatedProjectSettingsFromSelectedProjectInfo(lastSelectedProjectInfo,projectAdministratorsViewModel);
							selectedProjectInfos = new List<ProjectInfo>();
							selectedProjectInfos.Add(lastSelectedProjectInfo);
						}


						RefreshPropertiesOnAdminUpdate();

						if (selectedProjectInfos != null) {
							// The list is never null past the branch above; every target project
							// is saved through one batched update.
							UpdateProjectSettingsInBatches(selectedProjectInfos);

							// The RTF reference "create new" flag is checked and reset on both
							// settings locations of each project after saving.
							foreach (ProjectInfo projectinfoitem in selectedProjectInfos) {
								if (projectinfoitem?.ProjectSettings?.ProjectSettingsDetail?.UserInteractionSettings != null) {
									projectinfoitem.ProjectSettings?.ProjectSettingsDetail?.UserInteractionSettings.CheckAndResetRTFRefCreateNewFlag();
								}

								if (projectinfoitem?.ProjectSettings?.UserInteractionSettings != null) {
									projectinfoitem.ProjectSettings?.UserInteractionSettings.CheckAndResetRTFRefCreateNewFlag();
								}
							}

							//Enqueue Email sending
							CachedMappingInfoProvider cachedMappingInfoProvider = new CachedMappingInfoProvider();
							// Emails are sent for the projects just saved, built from each
							// project's added-or-removed admin list.
							cachedMappingInfoProvider.perform_SendEmailToAddedOrRemovedProjectAdmins(selectedProjectInfos);
						}


					}

					// The tree filter is reapplied whenever the merge branch ran, even if the
					// dialog's ProjectSettings was null. The flag tells it whether this is a
					// Project custom tab.
					CurrentTab.ApplyingFilterOnTreeView(CurrentTab.CustomSetting?.CustomTabType == CustomTabType.Project);
				}
			}
			// A null dialog result counts as not accepted.
			return result ?? false;
		}

		/// <summary>
		/// Raises change notifications for every bound property that depends on the open project's
		/// admin list or on the user's permissions.
		/// </summary>
		private void RefreshPropertiesOnAdminUpdate() {
			RefreshProperty(nameof(CurrentOpenProjectInfo));
			RefreshProperty(nameof(CurrentOpenProjectAdminNames));
			RefreshPermissionRelatedPropertiesForSelectedItems();
			RefreshProperty(nameof(IsCurrentUserProjectAdmin));
			RefreshProperty(nameof(IsModelRegisteredAndActive));
			RefreshProperty(nameof(HasPrivilege_AllowAddAsProjectAdmin));
			RefreshProperty(nameof(IsLoggedInUserAdminInCurrentProjects));
		}

		private void OpenCurrentProjectSettings() {

			// The AskToRememberOnRenameFamily value is captured before the dialog so a change can
			// be detected afterwards; a missing settings chain counts as false.
			bool oldIsRememberOnRenameFamilyValue = CurrentOpenProjectInfo?.ProjectSettings?.ProjectSettingsDetail?.UserInteractionSettings?.AskToRememberOnRenameFamily ?? false;

			bool result = ShowProjectSettings(CurrentOpenProjectInfo,null);

			bool newIsRememberOnRenameFamilyValue = CurrentOpenProjectInfo?.ProjectSettings?.ProjectSettingsDetail?.UserInteractionSettings?.AskToRememberOnRenameFamily ?? false;

			// A changed value rebuilds the family and type id dictionary for a valid document with
			// a non-empty project guid. This happens even if the dialog was not accepted.
			if (oldIsRememberOnRenameFamilyValue != newIsRememberOnRenameFamilyValue) {
				if (document?.IsValidObject == true && !string.IsNullOrEmpty(CurrentOpenProjectGuid)) {
					RevitSessionLocal.Instance.PopulateFamilyAndTypeIdDictionary(document,CurrentOpenProjectGuid,true);
				}
			}

			if (result) {
				UpdateCurrentExistingProjectConfiguration(CurrentOpenProjectInfo);
				CurrentTab?.FilterAndSetSelectionOnTreeviewItems();
			}
		}

		/// <summary>
		/// Copies configuration and modified-by fields from the updated project onto the
		/// master-list copy with the same guid. Nothing is copied when no master copy is found.
		/// </summary>
		private void UpdateCurrentExistingProjectConfiguration(ProjectInfo updatedProjectInfo) {
			ProjectInfo currentOpenProject = GetSingleProjectOrTemplateFromMasterUsingProjectGuid(updatedProjectInfo.ProjectCookieGuid);
			if (currentOpenProject != null && updatedProjectInfo != null &&
				string.Equals(currentOpenProject.ProjectCookieGuid,updatedProjectInfo.ProjectCookieGuid)) {

				currentOpenProject.ProjectConfig = updatedProjectInfo.ProjectConfig;
				currentOpenProject.ProjectConfigGuid = updatedProjectInfo.ProjectConfigGuid;
				currentOpenProject.ProjectConfigName = updatedProjectInfo.ProjectConfigName;
				currentOpenProject.ModifiedByName = updatedProjectInfo.ModifiedByName;
				currentOpenProject.ModifiedDate = updatedProjectInfo.ModifiedDate;

				RefreshProperty(nameof(CurrentOpenProjectConfigName));
			}
		}

		/// <summary>
		/// Returns early when the clicked item yields no project. A project admin's target list is
		/// narrowed to projects whose ProjectAdminEmails contain the licensed user's email. The
		/// dialog still opens if that narrowing leaves an empty list.
		/// </summary>
		private void OpenProjectSettings(object projectInfoObj) {
			ProjectInfo selectedProject = GetProjectOrTemplateFromHierarchyItem(projectInfoObj);
			if (selectedProject == null) {
				return;
			}

			IEnumerable<ProjectInfo> unarchivedProjectsAndTemplates = GetUnarchivedProjectsAndTemplates();
			if (unarchivedProjectsAndTemplates != null && unarchivedProjectsAndTemplates.Any()) {
				if (IsCurrentUserProjectAdmin) {
					unarchivedProjectsAndTemplates = unarchivedProjectsAndTemplates.Where(x => x.ProjectAdminEmails.Contains(SoapApplication.LicenseInfo.UserEmail));
				}
				if (ShowProjectSettings(selectedProject,unarchivedProjectsAndTemplates.ToList())) {
					CurrentTab?.FilterAndSetSelectionOnTreeviewItems();
				}
			}
		}
	}
}
