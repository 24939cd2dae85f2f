/*
 * Handles project groups in the projects view: it builds the list of group feeds, wires the group
 * commands, and runs create, rename, delete, add-to-group and remove-from-group. Each action
 * follows the same path. A CanExecute predicate gates it, a modal dialog runs on the UI
 * dispatcher, and the change goes to ProjectFeedAdapter. Then, back on the UI thread, the current
 * tab's master feed list, its visual tree and SessionLightCache are updated, and group filters are
 * refreshed. InitializeProjectGroupCommands must run first, because it fills masterFeedGroupsInfo
 * and creates every command the view binds to. Several paths wait synchronously on adapter tasks
 * through GetAwaiter().GetResult() instead of awaiting them.
 */
using Soap.MVVM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Soap.CustomControls;
using Soap.MVVM.AyncCommand;
using Soap.CompanySettings.ProjectsFeed.Filter;
using Soap.MessageDialogs;
using Soap.Models;
using Soap.SessionCaching;
using Soap.Utils;
using Soap.VisualHierarchy;
using Soap.CompanySettings.ProjectsFeed.ProjectGroup;
using MelreNix.Model;

namespace Soap.CompanySettings
{
      public partial class ProjectsViewModel : ViewModelBase
      {
            /// <summary>
            /// Command for adding the selected projects to a chosen group. The setter ignores equal
            /// values, so change notification fires only when the command object is really
            /// replaced.
            /// </summary>
            public Soap.MVVM.AyncCommand.AsyncParameterCommand<object> AddNewProjectsToProjectGroupCommand
            {
                  get
                  {
                        return this._addNewProjectsToProjectGroupCommand;
                  }
                  set
                  {
                        if (object.Equals(this._addNewProjectsToProjectGroupCommand, value))
                        {
                              return;
                        }
                        this._addNewProjectsToProjectGroupCommand = value;
                        this.RaisePropertyChanged(nameof(AddNewProjectsToProjectGroupCommand));
                  }
            }

            /// <summary>
            /// Command that opens the assign-label popup for a project. It is a synchronous relay
            /// command, unlike the async group commands around it.
            /// </summary>
            public Soap.MVVM.ActionRelayParameterCommand AssignLabelToProjectCommand
            {
                  get
                  {
                        return this._assignLabelToProjectCommand;
                  }
                  set
                  {
                        if (object.Equals(this._assignLabelToProjectCommand, value))
                        {
                              return;
                        }
                        this._assignLabelToProjectCommand = value;
                        this.RaisePropertyChanged(nameof(AssignLabelToProjectCommand));
                  }
            }

            /// <summary>
            /// Command that takes the selected child projects out of their groups and shows them
            /// again as individual projects.
            /// </summary>
            public Soap.MVVM.AyncCommand.AsyncParameterCommand<object> RemoveProjectsFromProjectGroupCommand
            {
                  get
                  {
                        return this._removeProjectsFromProjectGroupCommand;
                  }
                  set
                  {
                        if (object.Equals(this._removeProjectsFromProjectGroupCommand, value))
                        {
                              return;
                        }
                        this._removeProjectsFromProjectGroupCommand = value;
                        this.RaisePropertyChanged(nameof(RemoveProjectsFromProjectGroupCommand));
                  }
            }

            /// <summary>
            /// Rebuilds masterFeedGroupsInfo synchronously. It makes two pseudo-entries, fetches
            /// the real groups using the archived flag, sorts them by name and puts the
            /// pseudo-entries in front. For example, fetched groups "B", "A", "C" become [All
            /// Groups (3), Ungrouped, A, B, C]. IsGroupInfoLoading is true while this runs.
            /// </summary>
            private void FetchAndPopulateGroups()
            {
                  this.IsGroupInfoLoading = true;
                  // The list is created lazily so that the empty-result branch below has a list to
                  // insert into.
                  if (this.masterFeedGroupsInfo == null)
                  {
                        this.masterFeedGroupsInfo = new
                              System.Collections.Generic.List<Soap.Models.ProjectFeedInfo>();
                  }
                  // Pseudo-entry for all groups. Its GroupGuid "AllGroups" is a fixed key, not a
                  // server group id, and it starts with an empty project list.
                  Soap.Models.ProjectFeedInfo recentFeedGroup = new Soap.Models.ProjectFeedInfo()
                  {
                        Name =
                              Soap.Properties.Resources.ProjectView_Tab_Filter_Group_AllGroups,
                        FeedType = (int)ProjectFeedType.ProjectGroup,
                        ProjectGroup = new Soap.Models.ProjectGroupInfo()
                        {
                              GroupGuid = "AllGroups",
                              Name = Soap.Properties.Resources.ProjectView_Tab_Filter_Group_AllGroups,
                              Projects = new System.Collections.Generic.List<Soap.Models.ProjectInfo>()
                        }
                  };
                  // Second pseudo-entry, for projects that belong to no group, keyed by the fixed
                  // GroupGuid "UngroupedProject".
                  Soap.Models.ProjectFeedInfo recentUnGroupFeedGroup = new Soap.Models.ProjectFeedInfo()
                  {
                        Name =
                              Soap.Properties.Resources.ProjectView_Tab_Filter_Group_UngroupedProject,
                        FeedType = (int)ProjectFeedType.ProjectGroup,
                        ProjectGroup = new Soap.Models.ProjectGroupInfo()
                        {
                              GroupGuid = "UngroupedProject",
                              Name = Soap.Properties.Resources.ProjectView_Tab_Filter_Group_UngroupedProject,
                              Projects = new System.Collections.Generic.List<Soap.Models.ProjectInfo>()
                        }
                  };
                  // Waits synchronously for the adapter's task. Archived groups are requested only
                  // when the current tab filter asks for them, and the flag defaults to false when
                  // there is no filter.
                  var groupsInfo =
                        Soap.CompanySettings.ProjectsFeed.ProjectGroup.ProjectFeedAdapter.GetAllFeedGroup(
                              this.CurrentTabFilter?.ShowArchivedProjects ?? false).ConfigureAwait(false)
                              .GetAwaiter().GetResult();
                  if (groupsInfo != null && groupsInfo.Any())
                  {
                        var groupsCount = groupsInfo.Count;
                        if (groupsCount > 0)
                        {
                              // The label becomes the resource text followed by the real group
                              // count in parentheses. The count leaves out the two pseudo-entries,
                              // so three fetched groups give "(3)".
                              recentFeedGroup.Name =
                                    $"{Soap.Properties.Resources.ProjectView_Tab_Filter_Group_AllGroups} ({groupsCount})";
                        }
                        // Only the fetched groups are sorted. The pseudo-entries are inserted
                        // afterwards at index 0 and 1, so they stay at the top whatever the group
                        // names are.
                        var allGroupsOrdered = groupsInfo.OrderBy(x => x.Name).ToList();
                        allGroupsOrdered.Insert(0, recentFeedGroup);
                        allGroupsOrdered.Insert(1, recentUnGroupFeedGroup);
                        // The whole list reference is replaced, so anything holding the previous
                        // list keeps the old contents.
                        this.masterFeedGroupsInfo = allGroupsOrdered;
                  }
                  else
                  {
                        // With no groups returned, the two pseudo-entries are placed at the head
                        // of the existing list instead of building a new one.
                        this.masterFeedGroupsInfo.Insert(0, recentFeedGroup);
                        this.masterFeedGroupsInfo.Insert(1, recentUnGroupFeedGroup);
                  }
                  this.IsGroupInfoLoading = false;
            }

            /// <summary>
            /// Fills the group list first, then creates each group command paired with its
            /// CanExecute predicate. AsyncCommand and AsyncParameterCommand wrap Task-returning
            /// handlers; ActionRelayParameterCommand wraps the synchronous delete and label
            /// handlers.
            /// </summary>
            private void InitializeProjectGroupCommands()
            {
                  this.FetchAndPopulateGroups();
                  this.NewGroupCommandAsync = Soap.MVVM.AyncCommand.AsyncCommand.Create(
                        this.NewGroupAsync, this.CanExecuteNewGroup);
                  this.RenameGroupCommandAsync = Soap.MVVM.AyncCommand.AsyncParameterCommand.Create(
                        this.RenameGroupAsync, this.CanExecuteRenameGroup);
                  this.OpenManageProjectGroupCommand = Soap.MVVM.AyncCommand.AsyncCommand.Create(
                        this.OpenManageProjectGroupAsync,
                        this.CanExecuteOpenManageProjectGroup);
                  this.DeleteProjectGroupCommand =
                        new Soap.MVVM.ActionRelayParameterCommand(this.DeleteProjectGroup,
                              this.CanExecuteDeleteGroup);
                  this.AddNewProjectsToProjectGroupCommand = Soap.MVVM.AyncCommand.AsyncParameterCommand.Create(
                        this.AddProjectsToGroupView,
                        this.CanExecuteAddProjectToGroup);
                  this.RemoveProjectsFromProjectGroupCommand = Soap.MVVM.AyncCommand.AsyncParameterCommand.Create(
                        this.RemoveProjectsFromGroup, this.CanExecuteRemoveChildProjectFromGroup);
                  this.AssignLabelToProjectCommand =
                        new Soap.MVVM.ActionRelayParameterCommand(this.OpenPopupForAssignLabelToProject, this.CanExecuteOpenPopupForAssignTagToProject);
            }

            /// <summary>
            /// Enabled only when the local popup check passes and the project-admin check accepts
            /// the parameter. The admin check is skipped when the local check fails.
            /// </summary>
            private bool CanExecuteOpenPopupForAssignTagToProject(object parameter)
            {
                  var canExecute = false;
                  if (this.CanOpenPopupForAssignTagToProject())
                  {
                        canExecute = this.CanProjectAdminExecuteModelAction(parameter);
                  }
                  return canExecute;
            }

            /// <summary>
            /// Returns a constant true, so assign-label enablement depends only on the
            /// project-admin check.
            /// </summary>
            private bool CanOpenPopupForAssignTagToProject()
            {
                  return true;
            }

            /// <summary>
            /// Shows the group picker modally and returns the chosen group, or null when the dialog
            /// is cancelled or nothing is selected. When showAllGroup is false, the GUID of the
            /// currently open group goes to the picker's view model as the group to exclude. It
            /// builds a window, so callers run it on the UI thread, as AddProjectsToGroupView does
            /// through UIDispatcher.
            /// </summary>
            private ProjectFeedInfo ShowAddToGroupView(bool showAllGroup = true)
            {
                  var excludeGroup = showAllGroup ? null : this.CurrentOpenGroupInfo?.GroupGuid;
                  var newPrjSelectionWindow = new ProjectGroupSelection(AssociatedWindow.GetWindow());
                  var prjSelectionViewModel =
                        new ProjectGroupSelectionViewModel(excludeGroup)
                        {
                              AssociatedWindow = newPrjSelectionWindow,
                              IsGroupInfoLoading = true,
                              ShowArchived = this.CurrentTabFilter.ShowArchivedProjects
                        };
                  newPrjSelectionWindow.DataContext = prjSelectionViewModel;
                  // ShowDialog blocks until the picker closes, so the view model's DialogResult
                  // and SelectedGroup are final when they are read below.
                  newPrjSelectionWindow.ShowDialog();
                  // The view model is detached from the closed window; its values are still read
                  // through the local reference.
                  newPrjSelectionWindow.DataContext = null;
                  ProjectFeedInfo selectedGrpInfo = null;
                  if (prjSelectionViewModel.DialogResult && prjSelectionViewModel.SelectedGroup != null)
                  {
                        selectedGrpInfo = prjSelectionViewModel.SelectedGroup;
                  }

                  return selectedGrpInfo;
            }

            /// <summary>
            /// Marked Obsolete, but NewGroupCommandAsync is still created with this handler. First
            /// it runs the name dialog on the UI thread. On OK it creates the group through the
            /// adapter, and then it adds the result to the master list and tree on the UI thread. A
            /// cancelled dialog or a null adapter result ends the method with no local change.
            /// </summary>
            [Obsolete("Command handler's command no longer in use")]
            private async Task NewGroupAsync()
            {
                  var result = false;
                  Soap.CompanySettings.ProjectsFeed.ProjectGroup.NewOrRenameProjectGroupViewModel viewModel = null;
                  // The dialog has to be created and shown on the UI thread. result and viewModel
                  // are captured by the closure so they can be used after the await.
                  await this.UIDispatcher.InvokeAsync(() =>
                  {
                        var newGroupWindow = new Soap.CompanySettings.ProjectsFeed.ProjectGroup.NewOrRenameProjectGroup(AssociatedWindow.GetWindow());
                        // Called with false and no existing feed info, whereas both rename paths
                        // pass true together with the selected group's feed info.
                        viewModel = new Soap.CompanySettings.ProjectsFeed.ProjectGroup.NewOrRenameProjectGroupViewModel(false, null,
                              this.CurrentTabFilter.ShowArchivedProjects, null, true)
                        {
                              AssociatedWindow = newGroupWindow
                        };
                        newGroupWindow.DataContext = viewModel;
                        newGroupWindow.ShowDialog();
                        result = viewModel.DialogResult;
                  });
                  if (result)
                  {
                        // The new group feed carries the entered name and the adapter's current
                        // user name as creator.
                        var newProjectFeedInfo =
                                Soap.Models.ProjectFeedInfo.CreateGroup(viewModel.GroupName,
                                      Soap.CompanySettings.ProjectsFeed.ProjectGroup.ProjectFeedAdapter.UserName);
                        // ConfigureAwait(false) lets the continuation run off the UI context,
                        // which is why the tree update below goes back through UIDispatcher.
                        var resultFeedInfo =
                              await Soap.CompanySettings.ProjectsFeed.ProjectGroup.ProjectFeedAdapter.CreateNewProjectGroupAsync(
                                        newProjectFeedInfo)
                                    .ConfigureAwait(false);
                        if (resultFeedInfo == null) return;
                        await this.UIDispatcher.InvokeAsync(() => { this.AddNewGroupToMasterAndTree(resultFeedInfo); });
                  }
            }

            [Obsolete("Can execute of command is no longer in use")]
            private bool CanExecuteNewGroup()
            {
                  return true;
            }

            /// <summary>
            /// Adds a group feed to the current tab's master list unless a group with the same
            /// GroupGuid is already there. It puts the group into the visual tree only on project
            /// tabs, and only when the name passes both the tab search text and the header search
            /// text. For example, with search text "eng", "Engineering" reaches the tree while
            /// "Sales" is kept only in the master list. With setSelected, the new tree item is
            /// selected and the tree is filtered and sorted again.
            /// </summary>
            private void AddNewGroupToMasterAndTree(ProjectFeedInfo newFeedGroupInfo, bool setSelected = true)
            {
                  // Without a tab or a visual root nothing is updated, not even the master list.
                  if (this.CurrentTab == null || this.CurrentTab.VisualRoot == null)
                  {
                        return;
                  }
                  // Duplicates are checked by GroupGuid among group feeds only. A null master list
                  // counts as "not existing", and the null-conditional Add below then does
                  // nothing.
                  var groupAlreadyExists = this.CurrentTab.MasterProjectsFeedInfo?.Any(x =>
                        x.ProjectFeedTypeEnum == ProjectFeedType.ProjectGroup &&
                        string.Equals(x.GroupGuid, newFeedGroupInfo.GroupGuid)) ?? false;
                  if (!groupAlreadyExists)
                  {
                        this.CurrentTab.MasterProjectsFeedInfo?.Add(newFeedGroupInfo);
                  }
                  var passVisualFilter = true;
                  if (!string.IsNullOrWhiteSpace(this.TabSetting?.SearchText))
                  {
                        // Both sides are lowered, so the match ignores case. Example: "Eng"
                        // matches the group name "engineering".
                        passVisualFilter =
                              newFeedGroupInfo.Name.ToLower().Contains(this.TabSetting.SearchText.ToLower());
                  }

                  // Trimming makes "  eng " match as "eng", and whitespace-only header text counts
                  // as no filter.
                  var headerSearchText = this.HeaderSearchText?.Trim();
                  var headSearchTextOk = true;
                  if (!string.IsNullOrWhiteSpace(headerSearchText))
                  {
                        // Matched against ProjectGroup.Name rather than the feed's Name, unlike
                        // the tab search above.
                        headSearchTextOk =
                              newFeedGroupInfo.ProjectGroup.Name.StringContainsIgnoreCase(headerSearchText);
                  }

                  if (passVisualFilter && headSearchTextOk)
                  {
                        // Only Project tabs show groups in the tree; on other tab types the group
                        // is kept in the master list only.
                        if (this.TabSetting.CustomTabType == CustomTabType.Project)
                        {
                              var newGroupHierarchyItem =
                                    this.CurrentTab.AddProjectFeedHierarchyItem(this.CurrentTab.VisualRoot,
                                          newFeedGroupInfo, this.CurrentTab.DisplayContext);
                              // A null item means no tree node was created, so selection and
                              // re-filtering are skipped as well.
                              if (newGroupHierarchyItem == null)
                              {
                                    return;
                              }

                              // The parent is set to the root payload before appending, so the
                              // group sits at the top level of the tree.
                              newGroupHierarchyItem.Parent = this.CurrentTab.VisualRoot.Payload;
                              this.CurrentTab.VisualRoot.AppendToTree(newGroupHierarchyItem);

                              if (setSelected)
                              {
                                    // The pattern match narrows the item to
                                    // ProjectFeedHierarchyItem. Only an item with a non-blank
                                    // GroupGuid is selected.
                                    if (newGroupHierarchyItem is
                                              Soap.CompanySettings.ProjectsFeed.ProjectGroup.ProjectFeedHierarchyItem
                                              alreadyExistedGroupHierarchyItem &&
                                        alreadyExistedGroupHierarchyItem.ProjectFeedInfo != null &&
                                        !string.IsNullOrWhiteSpace(alreadyExistedGroupHierarchyItem.ProjectFeedInfo
                                              .GroupGuid))
                                    {
                                          this.CurrentTab.SetTreeViewItemSeletion(new List<ProjectFeedHierarchyItem>()
                                                      {alreadyExistedGroupHierarchyItem},
                                                this.CurrentTab.VisualRoot);
                                    }

                                    // Filtering and sorting run after the append, so the new group
                                    // takes its sorted place and is hidden if the current request
                                    // options exclude it. This happens only when setSelected is
                                    // true.
                                    this.CurrentTab.FilterAndSorting(this.CurrentTab.VisualRoot,
                                          this.CurrentTab.RequestOption);
                              }
                        }
                  }
            }

            /// <summary>
            /// Renames the first selected hierarchy item; CanExecuteRenameGroup allows this only
            /// with exactly one selected, unlinked group. On OK it writes the new name, modifier
            /// and UTC time into the feed info, then sends it to the adapter. After that it updates
            /// the open-group cache, re-filters and re-sorts the tree on the UI thread, and
            /// refreshes group filters on the active tabs.
            /// </summary>
            private async Task RenameGroupAsync(object parameter)
            {
                  var result = false;
                  Soap.CompanySettings.ProjectsFeed.ProjectGroup.NewOrRenameProjectGroupViewModel viewModel = null;
                  // The target is taken before the dialog opens, so a selection change while the
                  // dialog is showing does not change which group is renamed.
                  var selectedProjectFeedInfo = CurrentTab.SelectedHierarchyItems.FirstOrDefault();
                  await this.UIDispatcher.InvokeAsync(() =>
                  {
                        var renameWindow =
                              new Soap.CompanySettings.ProjectsFeed.ProjectGroup.NewOrRenameProjectGroup(AssociatedWindow.GetWindow());
                        // true plus the selected feed info opens the shared dialog in its rename
                        // form, in contrast to NewGroupAsync.
                        viewModel = new Soap.CompanySettings.ProjectsFeed.ProjectGroup.NewOrRenameProjectGroupViewModel(true,
                              selectedProjectFeedInfo.ProjectFeedInfo, this.CurrentTabFilter.ShowArchivedProjects, null, true)
                        {
                              AssociatedWindow = renameWindow
                        };
                        renameWindow.DataContext = viewModel;
                        renameWindow.ShowDialog();
                        result = viewModel.DialogResult;
                  });
                  if (result)
                  {
                        var feedInfo = selectedProjectFeedInfo.ProjectFeedInfo;
                        // A selected item that is not a group, or that has no ProjectGroup, is
                        // left unchanged even though the dialog was confirmed.
                        if (feedInfo?.ProjectGroup == null)
                        {
                              return;
                        }

                        // The feed's display Name and the inner ProjectGroup.Name are both set,
                        // because search and the header compare different ones of the two.
                        feedInfo.Name = viewModel.GroupName;
                        feedInfo.ProjectGroup.Name = viewModel.GroupName;
                        feedInfo.ProjectGroup.ModifiedByName = Soap.CompanySettings.ProjectsFeed.ProjectGroup.ProjectFeedAdapter.UserName;
                        feedInfo.ProjectGroup.ModifiedDate = DateTime.UtcNow;
                        var resultFeedInfo =
                              await Soap.CompanySettings.ProjectsFeed.ProjectGroup.ProjectFeedAdapter.RenameProjectGroupAsync(
                                    selectedProjectFeedInfo.ProjectFeedInfo)
                                    .ConfigureAwait(false);
                        if (resultFeedInfo == null) return;
                        // Cache, filter and sort updates run on the UI thread and finish before
                        // the active-tab group filters are refreshed with the adapter's returned
                        // feed info.
                        await this.UIDispatcher.InvokeAsync(() =>
                        {
                              this.UpdateGroupInLocalBasicData(resultFeedInfo.ProjectGroup);
                              this.CurrentTab?.FilterAndSetSelectionOnTreeviewItems();
                              this.CurrentTab.ApplyingSortDirectionOnTreeView(this.CurrentTab.VisualRoot,
                                    this.CurrentTab.RequestOption);
                        });
                        // After Filter and all refresh has done
                        this.RefreshGroupFilterForActiveTabs(FilterOperationType.Modify,
                              resultFeedInfo);
                  }
            }

            /// <summary>
            /// Synchronous form of RenameGroupAsync, marked Obsolete. It shows the dialog and waits
            /// on the adapter on the calling thread, and it does nothing when there is no current
            /// tab. Unlike the async path, it does not refresh group filters on other tabs.
            /// </summary>
            [Obsolete("No longer in use.")]
            private void RenameProjectGroup()
            {
                  if (this.CurrentTab != null)
                  {
                        var selectedProjectFeedInfo = CurrentTab.SelectedHierarchyItems.FirstOrDefault();
                        var renameWindow =
                              new Soap.CompanySettings.ProjectsFeed.ProjectGroup.NewOrRenameProjectGroup(AssociatedWindow.GetWindow());
                        var renameGroupViewModel = new Soap.CompanySettings.ProjectsFeed.ProjectGroup.NewOrRenameProjectGroupViewModel(true,
                                      selectedProjectFeedInfo.ProjectFeedInfo, this.CurrentTabFilter.ShowArchivedProjects, null, true) 
                              { AssociatedWindow = renameWindow };
                        renameWindow.DataContext = renameGroupViewModel;
                        renameWindow.ShowDialog();
                        if (!renameGroupViewModel.DialogResult)
                        {
                              return;
                        }

                        var feedInfo = selectedProjectFeedInfo.ProjectFeedInfo;
                        if (feedInfo == null || feedInfo.ProjectGroup == null)
                        {
                              return;
                        }

                        feedInfo.Name = renameGroupViewModel.GroupName;
                        feedInfo.ProjectGroup.Name = renameGroupViewModel.GroupName;
                        feedInfo.ProjectGroup.ModifiedByName = Soap.CompanySettings.ProjectsFeed.ProjectGroup.ProjectFeedAdapter.UserName;
                        feedInfo.ProjectGroup.ModifiedDate = DateTime.UtcNow;
                        var resultProjectFeedInfo =
                              Soap.CompanySettings.ProjectsFeed.ProjectGroup.ProjectFeedAdapter.RenameProjectGroupAsync(
                                    selectedProjectFeedInfo.ProjectFeedInfo).ConfigureAwait(false).GetAwaiter().GetResult();
                        if (resultProjectFeedInfo != null)
                        {
                              this.UpdateGroupInLocalBasicData(resultProjectFeedInfo.ProjectGroup);
                              this.CurrentTab?.FilterAndSetSelectionOnTreeviewItems();
                              this.CurrentTab.ApplyingSortDirectionOnTreeView(this.CurrentTab.VisualRoot,
                                    this.CurrentTab.RequestOption);
                        }
                  }
            }
            /// <summary>
            /// Acts only when the renamed group is the open group and its name has changed.
            /// Example: with "Design" open, renaming it to "Design Team" updates the session cache
            /// and raises change for CurrentOpenProjectGroupName; renaming any other group does
            /// nothing here.
            /// </summary>
            private void UpdateGroupInLocalBasicData(ProjectGroupInfo updatedGroupInfo)
            {
                  if (this.CurrentOpenGroupInfo != null &&
                      string.Equals(this.CurrentOpenGroupInfo.GroupGuid, updatedGroupInfo.GroupGuid) &&
                      !string.Equals(this.CurrentOpenProjectGroupName, updatedGroupInfo.Name))
                  {
                        SessionLightCache.Instance.AddOrUpdate_ProjectGroupInfo(updatedGroupInfo);
                        this.RefreshProperty(nameof(this.CurrentOpenProjectGroupName));
                  }
            }

            /// <summary>
            /// Rename needs a Project tab, no selected project, exactly one selected group, and a
            /// null ACCProjectId on that group. tabIsReadOnly starts true and becomes false only
            /// when exactly one group is selected and it has an ACCProjectId. When disabled, that
            /// case gets the rename/delete tooltip; every other case, such as a wrong tab, a
            /// selected project, or zero or two groups, gets Common_Not_Available.
            /// </summary>
            private bool CanExecuteRenameGroup(object parameter)
            {
                  var canExec =
                        false;
                  var tabIsReadOnly = true;
                  if (this.CurrentTab?.CustomSetting?.CustomTabType == CustomTabType.Project &&
                      !this.CurrentTab.IsProjectSelected)
                  {
                        if (this.CurrentTab.SelectedGroups?.Count() == 1)
                        {
                              // With one element, Any is true only when that group's ACCProjectId
                              // is null.
                              canExec = this.CurrentTab?.SelectedGroups?.Any(x => x?.ACCProjectId == null) ?? false;
                              tabIsReadOnly = canExec;
                        }
                  }

                  if (!canExec)
                  {
                        // The tooltip is set only when the command parameter is a list whose first
                        // element is MenuItemMetaData; other parameters leave no tooltip.
                        if (parameter is List<object> extraParams &&
                            extraParams.Count > 0 &&
                            extraParams[0] is MenuItemMetaData menuItemMetaData)
                        {
                              if (!tabIsReadOnly)
                              {
                                    menuItemMetaData.DisabledToolTip =
                                          Soap.Properties.Resources
                                                .ProjectsView_Rename_Delete_Project_Group_DisabledTooltip;
                              }
                              else
                              {
                                    menuItemMetaData.DisabledToolTip =
                                          Soap.Properties.Resources.Common_Not_Available;
                              }
                        }
                  }
                  return canExec;
            }

            /// <summary>
            /// Delegates to EditProjectGroupsAsync with false and does not resume on the UI
            /// context.
            /// </summary>
            private async Task OpenManageProjectGroupAsync()
            {
                  await EditProjectGroupsAsync(false).ConfigureAwait(false);
            }

            /// <summary>
            /// Constant true: managing groups is never disabled by this predicate.
            /// </summary>
            private bool CanExecuteOpenManageProjectGroup()
            {
                  return true;
            }

            /// <summary>
            /// Asks for confirmation first; the dialog appears before the current-tab check because
            /// of the order of the &amp;&amp; operands. The selected group feeds are deleted
            /// through DeleteGroup. Freed child projects are then added back to the tree and
            /// selected, or the selection is cleared when none were added. Finally filters are
            /// refreshed for each deleted group.
            /// </summary>
            private void DeleteProjectGroup(object parameter)
            {
                  if (MessageDialogs.MessageDialog.ShowYesNoDialog(
                              Soap.Properties.Resources.ProjectsView_ConfirmRemoveGroup,
                              MessageDialogStyle.Question) && this.CurrentTab != null)
                  {
                        var selectedGroupToDelete = this.CurrentTab.SelectedHierarchyItems.Where(x =>
                                x.ProjectFeedInfo != null &&
                                x.ProjectFeedInfo.ProjectFeedTypeEnum == ProjectFeedType.ProjectGroup &&
                                x.ProjectFeedInfo.ProjectGroup != null)
                              .Select(x => x.ProjectFeedInfo);
                        if (selectedGroupToDelete != null && selectedGroupToDelete.Any())
                        {
                              // The groups are copied now, because selectedGroupToDelete is a
                              // deferred query over the current selection. The later filter
                              // refresh then sees the groups as they were selected before the tree
                              // changed.
                              var copiedGroupToDelete = new List<ProjectFeedInfo>();
                              copiedGroupToDelete.AddRange(selectedGroupToDelete);
                              var addFeedForIndividualPrjs = false;
                              // Returns new individual-project feeds for the child projects of the
                              // deleted groups, an empty list when the groups had none, and null
                              // when preconditions fail or the server delete reports false.
                              var individualProjectsFeeds = DeleteGroup(selectedGroupToDelete.ToList());
                              if (individualProjectsFeeds != null && individualProjectsFeeds.Any())
                                    addFeedForIndividualPrjs = this.AddIndividualProjectsToTreeview(individualProjectsFeeds);
                              // When no project was added and selected, the selection is cleared
                              // so the removed groups do not stay selected.
                              if (!addFeedForIndividualPrjs)
                              {
                                    this.CurrentTab.UnSelectTreeViewItems();
                              }

                              this.RefreshGroupFilterOnDelete(copiedGroupToDelete);
                        }
                  }
            }

            /// <summary>
            /// Removes groups from the server, unless canCallApi is false, and then from the local
            /// master list, the tree and the session cache. For each group, its child projects are
            /// turned into individual feeds, added to the master list unless already contained, and
            /// collected for the return value. Example: deleting G with projects P1 and P2 removes
            /// G and returns feeds for P1 and P2.
            /// </summary>
            private List<ProjectFeedInfo> DeleteGroup(List<ProjectFeedInfo> groupsToDelete,
                  bool canCallApi = true)
            {
                  if (this.CurrentTab != null && groupsToDelete != null && groupsToDelete.Any() &&
                      this.CurrentTab.HasMasterProjectFeedInfoExists)
                  {
                        if (canCallApi)
                        {
                              // Waits synchronously on the server delete. A false result returns
                              // null before any local change, so the master list, tree and cache
                              // still hold the groups.
                              var deleteResult = Soap.CompanySettings.ProjectsFeed.ProjectGroup.ProjectFeedAdapter
                                    .DeleteProjectGroups(groupsToDelete).ConfigureAwait(false).GetAwaiter()
                                    .GetResult();
                              if (!deleteResult)
                              {
                                    return null;
                              }
                        }

                        var feedsToBeAdded = new List<ProjectFeedInfo>();
                        foreach (var feedGroupItem in groupsToDelete)
                        {
                              // Removing this project group from the master list
                              var projectFeed = this.CurrentTab.MasterProjectsFeedInfo.FirstOrDefault(x =>
                                    x.ProjectFeedTypeEnum == ProjectFeedType.ProjectGroup &&
                                    x.ProjectGroup != null &&
                                    string.Equals(x.GroupGuid, feedGroupItem.GroupGuid));
                              // Checking if prj group has child projects
                              if (projectFeed != null && projectFeed.ProjectGroup != null)
                              {
                                    // Each child project's open-group cache entry is dropped
                                    // before the project gets its own feed.
                                    if (projectFeed.ProjectGroup.HasChildProjects)
                                    {
                                          foreach (var prj in projectFeed.ProjectGroup.Projects)
                                          {
                                                this.UpdateBasicCacheOnRemoveFromGroup(prj, projectFeed.ProjectGroup);
                                                var indProjectFeedInfo = ProjectFeedInfo.CreateProject(prj);
                                                // Contains relies on ProjectFeedInfo equality to
                                                // avoid adding the same project feed twice. Only
                                                // feeds actually added are returned for tree
                                                // insertion.
                                                if (indProjectFeedInfo != null && this.CurrentTab.MasterProjectsFeedInfo != null &&
                                                    !this.CurrentTab.MasterProjectsFeedInfo.Contains(indProjectFeedInfo))
                                                {
                                                      this.CurrentTab.MasterProjectsFeedInfo.Add(indProjectFeedInfo);
                                                      feedsToBeAdded.Add(indProjectFeedInfo);
                                                }
                                          }
                                    }

                                    // The group is removed from the master list after its children
                                    // have been moved out, so the loop above can still read its
                                    // Projects.
                                    this.CurrentTab.MasterProjectsFeedInfo.Remove(projectFeed);
                              }

                              // Need to remove the group from treeiView as well
                              var treeGroupItem = this.CurrentTab.FindGroupInTreeView(feedGroupItem.GroupGuid);
                              if (treeGroupItem != null)
                              {
                                    Soap.VisualHierarchy.GenericHierarchyItem.RemoveGenericHierarchyItem(
                                          treeGroupItem, this.CurrentTab.VisualRoot, false);
                              }

                              // Removing from cache data
                              SessionLightCache.Instance.Delete_GroupInfoWithAllProject(feedGroupItem.ProjectGroup);
                        }

                        return feedsToBeAdded;
                  }

                  return null;
            }

            /// <summary>
            /// Refreshes group filters with a Delete operation once for each deleted group, then
            /// reloads the current tab's items so the tree reflects the final state.
            /// </summary>
            private void RefreshGroupFilterOnDelete(List<ProjectFeedInfo> deletedProjectGroups)
            {
                  foreach (var projectGroup in deletedProjectGroups)
                  {
                        this.RefreshGroupFilterForActiveTabs(FilterOperationType.Delete,
                              projectGroup);
                  }

                  // As the project groups delete operation has been done lets refresh the tab data if needed
                  this.CurrentTab.LoadItemsAsync(true, true);
            }

            /// <summary>
            /// For each feed it creates a tree node under the root, appends it, then finds the node
            /// again by ProjectGuidIndividual and collects its payload for selection. It returns
            /// true when setSelectionForProject is set and the input list is non-empty, even if no
            /// node was found. It returns false for a null or empty list, a missing tab, or
            /// setSelectionForProject false.
            /// </summary>
            private bool AddIndividualProjectsToTreeview(List<ProjectFeedInfo> individualProjectsToBeAdd,
                  bool setSelectionForProject = true)
            {
                  var projectAdded = false;
                  if (this.CurrentTab != null && individualProjectsToBeAdd != null &&
                      individualProjectsToBeAdd.Any())
                  {
                        var listOfFeedHierarchyItems = new List<ProjectFeedHierarchyItem>();
                        foreach (var projectFeedInfo in individualProjectsToBeAdd)
                        {
                              var newProFeedHierarchyItem =
                                    this.CurrentTab.AddProjectFeedHierarchyItem(this.CurrentTab.VisualRoot,
                                          projectFeedInfo, this.CurrentTab.DisplayContext);
                              if (newProFeedHierarchyItem != null)
                              {
                                    newProFeedHierarchyItem.Parent = this.CurrentTab.VisualRoot.Payload;
                                    this.CurrentTab.VisualRoot.AppendToTree(newProFeedHierarchyItem);

                                    // Selection uses the payload of the node found in the tree by
                                    // project GUID, not the object returned by
                                    // AddProjectFeedHierarchyItem.
                                    var prjTreeViewItem = this.CurrentTab.FindIndividualProjectInTreeView(
                                          projectFeedInfo.ProjectGuidIndividual,
                                          this.CurrentTab.VisualRoot);
                                    if (prjTreeViewItem != null && prjTreeViewItem.Payload != null)
                                    {
                                          if (prjTreeViewItem.Payload is ProjectFeedHierarchyItem
                                                    matchedFeedHierarchyItem &&
                                              matchedFeedHierarchyItem != null)
                                          {
                                                listOfFeedHierarchyItems.Add(matchedFeedHierarchyItem);
                                          }
                                    }
                              }
                        }

                        if (setSelectionForProject)
                        {
                              projectAdded = true;
                              this.CurrentTab.SetTreeViewItemSeletion(listOfFeedHierarchyItems,
                                    this.CurrentTab.VisualRoot);
                        }
                  }

                  return projectAdded;
            }

            /// <summary>
            /// Unlike rename, delete allows several selected groups, but every one must have a null
            /// ACCProjectId. Example: selecting two groups where one is linked disables the command
            /// and shows the rename/delete tooltip, because a group is selected; with no group
            /// selected the tooltip is Common_Not_Available.
            /// </summary>
            private bool CanExecuteDeleteGroup(object parameter)
            {
                  var canExec = false;
                  // Deleting needs a project tab with no project selected and only unlinked
                  // groups selected.
                  if (this.CurrentTab?.CustomSetting?.CustomTabType == CustomTabType.Project &&
                      !this.CurrentTab.IsProjectSelected && this.CurrentTab.IsGroupSelected)
                  {
                        canExec = this.CurrentTab.SelectedGroups.All(x => x?.ACCProjectId == null);
                  }
                  if (!canExec && parameter is List<object> extraParams && extraParams.Count > 0 &&
                      extraParams[0] is MenuItemMetaData menuItemMetaData)
                  {
                        menuItemMetaData.DisabledToolTip = this.CurrentTab?.IsGroupSelected == true
                              ? Soap.Properties.Resources.ProjectsView_Rename_Delete_Project_Group_DisabledTooltip
                              : Soap.Properties.Resources.Common_Not_Available;
                  }
                  return canExec;
            }

            /// <summary>
            /// Mixed selections of groups and projects disable the command, and so does any
            /// selected project that HasProjectInOpenGroup.
            /// </summary>
            private bool CanAddProjectToGroup()
            {
                  // Projects of the open group stay where they are, as for Remove from Group.
                  return this.CurrentTab != null && this.CurrentTab.IsProjectSelected &&
                         !this.CurrentTab.IsGroupSelected &&
                         !this.CurrentTab.SelectedProjects.Any(x => x.HasProjectInOpenGroup);
            }

            /// <summary>
            /// &amp;&amp; short-circuits, so the project-admin check runs only when the selection
            /// itself allows adding.
            /// </summary>
            private bool CanExecuteAddProjectToGroup(object parameter)
            {
                  return this.CanAddProjectToGroup() && this.CanProjectAdminExecuteModelAction(parameter);
            }

            /// <summary>
            /// Takes a snapshot of the selected projects, shows the picker on the UI thread with
            /// all groups offered, and sends the move to the adapter. Only on success does it, on
            /// the UI thread, drop each project's old group cache entry, point the project at the
            /// new group and reload the tab. A cancelled picker or a false adapter result leaves
            /// everything unchanged.
            /// </summary>
            private async Task AddProjectsToGroupView(object parameter)
            {
                  // ToList fixes the set of projects, so a selection change during the dialog or
                  // the server call does not change what is moved.
                  var selectedProjects = this.CurrentTab?.SelectedProjects?.ToList();
                  if (selectedProjects == null || !selectedProjects.Any())
                  {
                        return;
                  }
                  ProjectFeedInfo selectedGroup = null;
                  await this.UIDispatcher.InvokeAsync(() => { selectedGroup = this.ShowAddToGroupView(); });
                  if (selectedGroup?.ProjectGroup == null)
                  {
                        return;
                  }
                  var added = await Soap.CompanySettings.ProjectsFeed.ProjectGroup.ProjectFeedAdapter
                        .AddProjectsToGroup(selectedGroup.GroupGuid, selectedProjects).ConfigureAwait(false);
                  if (!added)
                  {
                        return;
                  }
                  await this.UIDispatcher.InvokeAsync(() =>
                  {
                        foreach (var prj in selectedProjects)
                        {
                              if (prj.GroupInfo != null)
                              {
                                    // Only projects already in a group have their old group entry
                                    // removed, so moving between groups does not leave a stale
                                    // cache link.
                                    this.UpdateBasicCacheOnRemoveFromGroup(prj, prj.GroupInfo);
                              }
                              prj.GroupInfo = selectedGroup.ProjectGroup;
                              prj.GroupId = selectedGroup.ProjectGroup.GroupId;
                        }
                        // The tab is reloaded instead of moving tree nodes by hand, so groups and
                        // individual projects are rebuilt from the updated data.
                        this.CurrentTab.LoadItemsAsync(true, true);
                  });
            }

            /// <summary>
            /// Needs at least one selected child project, no selected group, and no selected child
            /// that HasProjectInOpenGroup. After that comes the project-admin check on the
            /// parameter.
            /// </summary>
            private bool CanExecuteRemoveChildProjectFromGroup(object parameter)
            {
                  var canExec = this.CurrentTab?.SelectedChildProjects?.Any() == true &&
                                !this.CurrentTab.IsGroupSelected &&
                                !this.CurrentTab.SelectedChildProjects.Any(x => x.HasProjectInOpenGroup);
                  return canExec && this.CanProjectAdminExecuteModelAction(parameter);
            }

            /// <summary>
            /// Sends all selected child projects that have a group to the adapter in one call, then
            /// turns each one into an individual project on the UI thread. Example: P1 and P2 in G1
            /// plus P3 in G2 send groupGuids [G1, G2] and projectGuids [P1, P2, P3].
            /// </summary>
            private async Task RemoveProjectsFromGroup(object parameter)
            {
                  // Children without GroupInfo are filtered out because their group GUID is needed
                  // below; an empty result ends the method before any server call.
                  var childProjects = this.CurrentTab?.SelectedChildProjects?.Where(x => x.GroupInfo != null).ToList();
                  if (childProjects == null || !childProjects.Any())
                  {
                        return;
                  }
                  var groupGuids = childProjects.Select(x => x.GroupInfo.GroupGuid).Distinct().ToList();
                  var projectGuids = childProjects.Select(x => x.ProjectCookieGuid).ToList();
                  await Soap.CompanySettings.ProjectsFeed.ProjectGroup.ProjectFeedAdapter
                        .RemoveProjectsFromGroupAsync(groupGuids, projectGuids).ConfigureAwait(false);
                  await this.UIDispatcher.InvokeAsync(() =>
                  {
                        // Each project leaves its group and comes back as a single project.
                        var feedsToBeAdded = new List<ProjectFeedInfo>();
                        foreach (var prj in childProjects)
                        {
                              // The group is read before GroupInfo is cleared, because both the
                              // cache update and the tree removal need the old group.
                              var groupInfo = prj.GroupInfo;
                              this.UpdateBasicCacheOnRemoveFromGroup(prj, groupInfo);
                              this.CurrentTab.RemoveChildProjectFromMasterAndTreeview(groupInfo, prj);
                              prj.GroupInfo = null;
                              prj.GroupId = null;
                              // The individual feed is built after the group fields are cleared,
                              // and it is added to the master list before the tree insertion
                              // below.
                              var indProjectFeedInfo = ProjectFeedInfo.CreateProject(prj);
                              if (indProjectFeedInfo != null)
                              {
                                    this.CurrentTab.MasterProjectsFeedInfo?.Add(indProjectFeedInfo);
                                    feedsToBeAdded.Add(indProjectFeedInfo);
                              }
                        }
                        // The new feeds are added under the root and selected as one batch after
                        // all projects have left their groups.
                        this.AddIndividualProjectsToTreeview(feedsToBeAdded);
                  });
            }

            /// <summary>
            /// Removes the session-cache link between this project, keyed by ProjectCookieGuid, and
            /// the given group. The delete, add-to-group and remove-from-group paths all use it.
            /// </summary>
            private void UpdateBasicCacheOnRemoveFromGroup(ProjectInfo projectInfo, ProjectGroupInfo groupInfo)
            {
                  SessionLightCache.Instance.Delete_GroupBasedOnOpenProject(projectInfo.ProjectCookieGuid, groupInfo);
            }
      }
}
