/*
 * Backs the project-group dialog, which is used either to manage groups or to pick one.
 * LoadDataAsync fills ProjectGroups from ProjectFeedAdapter. A collection view over that list,
 * sorted by name and narrowed by SearchText, drives what is shown. The new, rename and delete
 * commands change the list in memory and record each change in AddedProjectGroups,
 * EditedProjectGroups or DeletedProjectGroups. Nothing in this class writes those lists back; Ok
 * just closes the window. Choosing a group updates the rename and delete tooltips through this
 * view model's own PropertyChanged event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using Soap.MessageDialogs;
using Soap.Models;
using Soap.MVVM;
using Soap.MVVM.AyncCommand;
using Soap.Properties;
using Soap.Utils;
using Button = System.Windows.Controls.Button;

namespace Soap.CompanySettings.ProjectsFeed.ProjectGroup;

public class ManageProjectGroupsViewModel : ViewModelBase
{
    #region Fields

    private List<ProjectFeedInfo> _allProjectGroups;

    #endregion Fields

    #region Constructors

    /// <summary>
    /// isFromSelection sets the title and makes OK require a selected group.
    /// </summary>
    public ManageProjectGroupsViewModel(bool isFromSelection)
    {
        IsFromSelection = isFromSelection;
        Title = IsFromSelection ? Resources.Project_Group_Selection : Resources.Manage_Project_Groups;
        
        NewProjectGroupCommand = AsyncCommand.Create(NewProjectGroup, CanExecuteNewProjectGroup);
        RenameProjectGroupCommand = AsyncCommand.Create(RenameProjectGroup, CanExecuteRenameProjectGroup);
        DeleteProjectGroupCommand = AsyncCommand.Create(DeleteProjectGroup, CanExecuteDeleteProjectGroup);
        OkCommand = AsyncCommand.Create(Ok, CanExecuteOk);

        // Listening to its own PropertyChanged keeps the tooltips in step with
        // SelectedProjectGroup, and DisposeManaged removes this handler.
        PropertyChanged += ManageProjectGroupsViewModel_PropertyChanged;
    }

    #endregion Constructors

    #region Event handling

    #endregion Event handling

    #region Methods

    /// <summary>
    /// Runs only when AssociatedWindow is the ManageProjectGroupsView, because that view's
    /// Dispatcher is needed to get back to the UI thread. AssociatedWindow must therefore be set
    /// before the view's Loaded event fires.
    /// </summary>
    public async Task LoadDataAsync()
    {
        if (AssociatedWindow is not ManageProjectGroupsView view)
        {
            return;
        }

        IsLoading = true;
        // The collection view is built once over ProjectGroups and reused on later loads, so the
        // filter and sort are not added twice.
        if (ProjectGroupsCollectionView is null)
        {
            ProjectGroupsCollectionView = CollectionViewSource.GetDefaultView(ProjectGroups);
            ProjectGroupsCollectionView.Filter = FilterProjectGroups;
            ProjectGroupsCollectionView.SortDescriptions.Add(new(propertyName: nameof(ProjectFeedInfo.Name),
                                                                  direction: ListSortDirection.Ascending));
        }

        // Clearing happens before the fetch, so the list stays empty while IsLoading is true.
        ProjectGroups.Clear();

        // ConfigureAwait(false) lets the continuation run off the UI thread, so the collection and
        // IsLoading are only touched inside Dispatcher.InvokeAsync.
        var allProjectGroups = await ProjectFeedAdapter.GetAllFeedGroup(showArchived: false).ConfigureAwait(false);
        await view.Dispatcher.InvokeAsync(() =>
        {
            // A null or empty result leaves the list empty, but IsLoading is still reset.
            if (allProjectGroups?.Any() == true)
            {
                _allProjectGroups = allProjectGroups;
                ProjectGroups.AddRange(allProjectGroups);
            }
            IsLoading = false;
        });
    }

    /// <summary>
    /// Objects that are not ProjectFeedInfo stay visible, and so does every item while SearchText
    /// is null or whitespace. Otherwise only names that pass StringContainsIgnoreCase are kept, so
    /// "North Site" is shown for the search "Site".
    /// </summary>
    private bool FilterProjectGroups(object obj)
    {
        var isVisible = true;

        if (obj is ProjectFeedInfo project &&
            !string.IsNullOrWhiteSpace(SearchText) && !project.Name.StringContainsIgnoreCase(SearchText))
        {
            isVisible = false;
        }

        return isVisible;
    }

    private async Task NewProjectGroup()
    {
        // The dialog opens modally over this window. It receives the names currently listed, so
        // unsaved additions are included and removed groups are not.
        var newGroupWindow = new NewOrRenameProjectGroup(AssociatedWindow.GetWindow());

        NewOrRenameProjectGroupViewModel viewModel = new(isEdit: false, feedInfo: null, requiredInit: false) { AssociatedWindow = newGroupWindow };

        viewModel.GroupNames = ProjectGroups?.Select(x => x.Name)
                                             .ToList();
        newGroupWindow.DataContext = viewModel;

        newGroupWindow.ShowDialog(); // open new project group dialog
        newGroupWindow.DataContext = null;
        // The result is read from the dialog's view model, not from the return value of
        // ShowDialog, and a cancelled dialog changes nothing.
        if (!viewModel.DialogResult)
        {
            return;
        }

        // Selecting the new group also refreshes the tooltips, and it enables rename and delete if
        // its ProjectGroup has no ACCProjectId.
        var projectGroup = ProjectFeedInfo.CreateGroup(groupName: viewModel.GroupName,
                                                       userName: ProjectFeedAdapter.UserName);
        AddedProjectGroups.Add(projectGroup);
        ProjectGroups.Add(projectGroup);
        SelectedProjectGroup = projectGroup;
    }

    private bool CanExecuteNewProjectGroup()
    {
        return !IsLoading;
    }

    private async Task RenameProjectGroup()
    {
        var newGroupWindow = new NewOrRenameProjectGroup(AssociatedWindow.GetWindow());

        // The selected group is passed to the dialog as the item being edited. The can-execute
        // check allows this only for a selected group without an ACCProjectId.
        NewOrRenameProjectGroupViewModel viewModel = new(isEdit: true, feedInfo: SelectedProjectGroup, requiredInit: false) { AssociatedWindow = newGroupWindow };
        viewModel.GroupNames = ProjectGroups?.Select(x => x.Name)
                                             .ToList();
        newGroupWindow.DataContext = viewModel;

        newGroupWindow.ShowDialog(); // open rename group dialog
        newGroupWindow.DataContext = null;
        if (!viewModel.DialogResult)
        {
            return;
        }

        //// apply changes
        if (SelectedProjectGroup?.ProjectGroup is not null)
        {
            // The name is set on both the feed entry and its ProjectGroup, and the ProjectGroup is
            // stamped with the modifier and the UTC time.
            SelectedProjectGroup.Name = viewModel.GroupName;
            SelectedProjectGroup.ProjectGroup.Name = viewModel.GroupName;
            SelectedProjectGroup.ProjectGroup.ModifiedByName = ProjectFeedAdapter.UserName;
            SelectedProjectGroup.ProjectGroup.ModifiedDate = DateTime.UtcNow;
            // Only groups with a GroupGuid enter EditedProjectGroups. Any earlier entry with the
            // same GroupGuid is replaced, so a group renamed twice appears once.
            if (SelectedProjectGroup.GroupGuid is not null)
            {
                var existingEditProject = EditedProjectGroups.FirstOrDefault(x => x.GroupGuid == SelectedProjectGroup.GroupGuid);
                if (existingEditProject is not null)
                {
                    EditedProjectGroups.Remove(existingEditProject);
                }

                EditedProjectGroups.Add(SelectedProjectGroup);
            }
        }
    }

    private bool CanExecuteRenameProjectGroup()
    {
        return SelectedProjectGroup is not null &&
                SelectedProjectGroup.ProjectGroup?.ACCProjectId is null; // cloud groups cannot be renamed
    }

    private async Task DeleteProjectGroup()
    {
        // Deleting needs a yes answer. A group without a GroupGuid is removed from
        // AddedProjectGroups, matched by name with the first hit taken. A group with a GroupGuid
        // goes into DeletedProjectGroups and loses any pending edit entry.
        if (MessageDialog.ShowYesNoDialog(message: Resources.ProjectsView_ConfirmRemoveGroup))
        {
            if (SelectedProjectGroup.GroupGuid is null)
            {
                var addedProject = AddedProjectGroups.FirstOrDefault(x => x.Name == SelectedProjectGroup.Name);
                if (addedProject is not null)
                {
                    AddedProjectGroups.Remove(addedProject);
                }
            }
            else
            {
                DeletedProjectGroups.Add(SelectedProjectGroup);

                var editedProject = EditedProjectGroups.FirstOrDefault(x => x.GroupGuid == SelectedProjectGroup.GroupGuid);
                if (editedProject is not null)
                {
                    EditedProjectGroups.Remove(editedProject);
                }
            }

            ProjectGroups.Remove(SelectedProjectGroup);
        }
    }

    private bool CanExecuteDeleteProjectGroup()
    {
        return SelectedProjectGroup is not null &&
                SelectedProjectGroup.ProjectGroup?.ACCProjectId is null; // cloud groups cannot be deleted
    }

    private async Task Ok()
    {
        // ConfirmDialog runs before the window closes, and the three change lists stay on this
        // view model afterwards.
        ConfirmDialog();
        AssociatedWindow?.GetWindow()?.Close();
    }

    private bool CanExecuteOk()
    {
        // While loading, or when managing rather than selecting, OK is always enabled; in
        // selection mode it needs a selected group.
        if (IsLoading || !IsFromSelection)
        {
            return true;
        }

        return SelectedProjectGroup is not null;
    }

    private void ManageProjectGroupsViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(SelectedProjectGroup))
        {
            // A non-blank ACCProjectId marks a cloud group, and its tooltips explain why rename
            // and delete are off. Any other selection, including none, gets the plain labels.
            if (!string.IsNullOrWhiteSpace(SelectedProjectGroup?.ProjectGroup?.ACCProjectId))
            {
                DeleteProjectGroupToolTip = Resources.ManageProjectGroupsView_Cloud_Groups_Cannot_Be_Deleted;
                RenameProjectGroupToolTip = Resources.ManageProjectGroupsView_Cloud_Groups_Cannot_Be_Renamed;
            }
            else
            {
                DeleteProjectGroupToolTip = Resources.Common_Delete;
                RenameProjectGroupToolTip = Resources.Common_Rename;
            }
        }
    }

    protected override void DisposeManaged()
    {
        base.DisposeManaged();

        PropertyChanged -= ManageProjectGroupsViewModel_PropertyChanged;
    }

    #endregion Methods

    #region Properties, Indexers

    public AsyncCommand<object> NewProjectGroupCommand { get; set => SetProperty(storage: ref field,
                                                                                 value: value); }

    public AsyncCommand<object> RenameProjectGroupCommand { get; set => SetProperty(storage: ref field,
                                                                                    value: value); }

    public AsyncCommand<object> DeleteProjectGroupCommand { get; set => SetProperty(storage: ref field,
                                                                                    value: value); }

    public AsyncCommand<object> OkCommand { get; set => SetProperty(storage: ref field,
                                                                    value: value); }

    /// <summary>
    /// These lists hold pending changes: groups created here, renamed groups keyed by GroupGuid,
    /// and removed groups that had a GroupGuid.
    /// </summary>
    public List<ProjectFeedInfo> AddedProjectGroups { get; set => SetProperty(storage: ref field,
                                                                              value: value); } = [];
    public List<ProjectFeedInfo> EditedProjectGroups { get; set => SetProperty(storage: ref field,
                                                                               value: value); } = [];
    public List<ProjectFeedInfo> DeletedProjectGroups { get; set => SetProperty(storage: ref field,
                                                                                value: value); } = [];

    /// <summary>
    /// Setters in this region return early on an equal value, so SetProperty is not reached.
    /// </summary>
    public bool IsFromSelection { get => field;
        set
        {
            if (field == value)
            {
                return;
            }

            SetProperty(storage: ref field,
                        value: value);
        }
    }

    public string Title { get => field;
        set
        {
            if (string.Equals(a: field,
                              b: value,
            comparisonType: StringComparison.Ordinal))
            {
                return;
            }

            SetProperty(storage: ref field,
                        value: value);
        }
    }

    public bool IsLoading { get => field;
        set
        {
            if (field == value)
            {
                return;
            }

            SetProperty(storage: ref field,
                        value: value);
        }
    }

    public string SearchText { get => field;
        set
        {
            if (string.Equals(a: field,
                              b: value,
                              comparisonType: StringComparison.Ordinal))
            {
                return;
            }

            SetProperty(storage: ref field,
                        value: value);

            // Refresh runs FilterProjectGroups again for each item. Before the first load the view
            // is null and nothing is refreshed.
            ProjectGroupsCollectionView?.Refresh();
        }
    }

    /// <summary>
    /// This is the source for ProjectGroupsCollectionView. The dialogs' name lists and the delete
    /// step use it directly, so items hidden by the filter are included.
    /// </summary>
    public ObservableCollection<ProjectFeedInfo> ProjectGroups { get; set => SetProperty(storage: ref field,
                                                                                          value: value); } = [];

    public ICollectionView ProjectGroupsCollectionView { get => field;
        set
        {
            if (Equals(objA: field,
                       objB: value))
            {
                return;
            }

            SetProperty(storage: ref field,
                        value: value);
        }
    }

    public ProjectFeedInfo SelectedProjectGroup { get => field;
        set
        {
            if (Equals(objA: field,
                       objB: value))
            {
                return;
            }

            SetProperty(storage: ref field,
                        value: value);
        }
    }

    /// <summary>
    /// Starts with the plain label so a tooltip exists before anything is selected.
    /// </summary>
    public string RenameProjectGroupToolTip { get => field;
        set
        {
            if (string.Equals(a: field,
                              b: value,
            comparisonType: StringComparison.Ordinal))
            {
                return;
            }

            SetProperty(storage: ref field,
                        value: value);
        }
    } = Resources.Common_Rename;

    public string DeleteProjectGroupToolTip { get => field;
        set
        {
            if (string.Equals(a: field,
                              b: value,
                              comparisonType: StringComparison.Ordinal))
            {
                return;
            }

            SetProperty(storage: ref field,
                        value: value);
        }
    } = Resources.Common_Delete;

    #endregion Properties, Indexers
}
