/*
 * Loads project feed groups for a selection dialog, shows every group except the current one,
 * narrows them by search text and closes the window once a group is confirmed. The constructor
 * starts an unawaited fetch, and changing ShowArchived starts another. An accepted fetch stores
 * the full result in the master list. PopulateGroupsInfo and SearchInGroup both build the
 * displayed ProjectGroupCollection from that master list and leave out the group whose guid
 * matches CurrentGroupGuid. OkCommand can run only while a group is selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Soap.Models;
using Soap.MVVM;
using Soap.Utils;

namespace Soap.CompanySettings.ProjectsFeed.ProjectGroup;

public class ProjectGroupSelectionViewModel : ViewModelBase
{
    // Fields
    private ActionRelayCommand _okCommand;
    /// <summary>
    /// Holds the latest archive choice, which each finished fetch compares with its own argument to
    /// decide whether its result is still wanted.
    /// </summary>
    private bool _showArchived;
    /// <summary>
    /// Holds the full result of the last accepted fetch, and both the plain list and the search
    /// results are filtered from it.
    /// </summary>
    private List<ProjectFeedInfo> _masterProjectFeedGroupInfo;
    private string _currentGroupGuid;

    // Constructors
    public ProjectGroupSelectionViewModel(string currentGroupGuid)
    {
        // Runs first so the master list is an empty list, not null, until a fetch finishes.
        Initialize();
        CurrentGroupGuid = currentGroupGuid;
        OkCommand = new ActionRelayCommand(Ok, CanExecute_RenameAndDeleteAndOk);
        // Not awaited, so the constructor returns before any groups arrive, and the list fills in
        // when the fetch completes.
        FetchAndPopulateGroups().ConfigureAwait(false);
    }

    // Private Methods
    private void Initialize()
    {
        MasterProjectFeedGroupInfo ??= [];
    }

    private async Task FetchAndPopulateGroups(bool showArchived = false)
    {
        var feedGroups = await ProjectFeedAdapter.GetAllFeedGroup(showArchived).ConfigureAwait(false);
        // A fetch for an archive choice that has changed since is dropped; the later fetch fills
        // the list.
        if (showArchived != _showArchived)
        {
            return;
        }

        MasterProjectFeedGroupInfo = feedGroups;
        // An empty result leaves ProjectGroupCollection as it was, but the loading flag below is
        // still cleared.
        if (_masterProjectFeedGroupInfo?.Any() == true)
        {
            PopulateGroupsInfo();
        }
        IsGroupInfoLoading = false;
    }

    private void PopulateGroupsInfo()
    {
        IEnumerable<ProjectFeedInfo> projectFeedGroupInfo = _masterProjectFeedGroupInfo;

        if (!string.IsNullOrWhiteSpace(CurrentGroupGuid))
        {
            // Hides the group being worked on: with current guid "A" and master groups A, B, C,
            // only B and C are shown.
            projectFeedGroupInfo = _masterProjectFeedGroupInfo?.Where(x => !string.Equals(x.GroupGuid, CurrentGroupGuid));
        }

        // If only the current group exists, the filter yields nothing and the displayed collection
        // keeps its previous contents.
        if (projectFeedGroupInfo != null && projectFeedGroupInfo.Any())
        {
            ProjectGroupCollection = new ObservableCollection<ProjectFeedInfo>(projectFeedGroupInfo);
        }
    }

    public ActionRelayCommand OkCommand
    {
        get => _okCommand;
        set
        {
            if (Equals(_okCommand, value))
            {
                return;
            }

            _okCommand = value;
            NotifyPropertyChanged(nameof(OkCommand));
        }
    }

    public bool ShowArchived
    {
        get =>_showArchived;
        set
        {
            if (_showArchived == value)
            {
                return;
            }

            _showArchived = value;
            NotifyPropertyChanged(nameof(ShowArchived));
            // The field is set before the fetch starts, so an older fetch is dropped on return.
            // For example, after switching to true and quickly back to false, the true fetch finds
            // true != false and returns early.
            FetchAndPopulateGroups(value).ConfigureAwait(false);
        }
    }

    private List<ProjectFeedInfo> MasterProjectFeedGroupInfo
    {
        get => _masterProjectFeedGroupInfo;
        set
        {
            if (Equals(_masterProjectFeedGroupInfo, value))
            {
                return;
            }

            _masterProjectFeedGroupInfo = value;
            NotifyPropertyChanged(nameof(MasterProjectFeedGroupInfo));
        }
    }
    private string CurrentGroupGuid
    {
        get => _currentGroupGuid;
        set
        {
            if (string.Equals(_currentGroupGuid, value, StringComparison.Ordinal))
            {
                return;
            }

            _currentGroupGuid = value;
            NotifyPropertyChanged(nameof(CurrentGroupGuid));
        }
    }

    private bool _isGroupInfoLaoding;
    public bool IsGroupInfoLoading
    {
        get => _isGroupInfoLaoding;
        set
        {
            if (_isGroupInfoLaoding == value)
            {
                return;
            }
            _isGroupInfoLaoding= value;
            NotifyPropertyChanged(nameof(IsGroupInfoLoading));
            RefreshProperty(nameof(IsGroupInfoLoading));
        }
    }

    private string _searchGroupText;
    public string SearchGroupText
    {
        get => _searchGroupText;
        set
        {
            if (string.Equals(_searchGroupText, value, StringComparison.Ordinal))
            {
                return;
            }
            _searchGroupText = value;
            NotifyPropertyChanged(nameof(SearchGroupText));
            RefreshProperty(nameof(SearchGroupText));
            // Every text change filters again from the master list, not from the list currently
            // shown.
            SearchInGroup();
        }
    }

    private ObservableCollection<ProjectFeedInfo> _projectGroupCollection;
    public ObservableCollection<ProjectFeedInfo> ProjectGroupCollection
    {
        get => _projectGroupCollection;
        set
        {
            if (Equals(_projectGroupCollection, value))
            {
                return;
            }

            _projectGroupCollection = value;
            NotifyPropertyChanged(nameof(ProjectGroupCollection));
            RefreshProperty(nameof(ProjectGroupCollection));
        }
    }

    private ProjectFeedInfo _selectedGroup;
    public ProjectFeedInfo SelectedGroup
    {
        get => _selectedGroup;
        set
        {
            if (Equals(_selectedGroup, value))
            {
                return;
            }

            _selectedGroup = value;
            NotifyPropertyChanged(nameof(SelectedGroup));
            RefreshProperty(nameof(SelectedGroup));
        }
    }

    private void Ok()
    {
        ConfirmDialog();
        // ConfirmDialog runs before the window closes.
        AssociatedWindow.GetWindow().Close();
    }

    private bool CanExecute_RenameAndDeleteAndOk()
    {
        return SelectedGroup != null;
    }

    private void SearchInGroup()
    {
        if (!string.IsNullOrWhiteSpace(SearchGroupText))
        {
            // Uses the same current-group exclusion as PopulateGroupsInfo, then keeps the names
            // that StringContainsIgnoreCase matches against the text.
            var searchResult = _masterProjectFeedGroupInfo?.Where(x => !string.Equals(x.GroupGuid, CurrentGroupGuid))?.Where(x => x.Name.StringContainsIgnoreCase(SearchGroupText));
            
            if (searchResult is not null && searchResult.Any())
            {
                ProjectGroupCollection = new ObservableCollection<ProjectFeedInfo>(searchResult);
                return;
            }

            // When nothing matches, the existing collection is emptied in place. A collection that
            // is still null stays null.
            ProjectGroupCollection?.Clear();

            return;
        }

        // Blank or whitespace-only text restores the full list, still without the current group.
        PopulateGroupsInfo();
    }
}
