/*
 * Holds the dialog's bindable state: search text, filter and sort flags, selection, preview list,
 * sync provider and mode-derived captions. The search, filter and sort setters skip equal values,
 * then notify both themselves and LinePatternList, whose getter recomputes the list through
 * GetLinePatterns on every read, so a changed input makes bound views fetch a fresh list. The
 * selection comes from the view as a raw IList in SelectedItemList and is turned into a
 * deduplicated typed list each time SelectedLinePatternsList is read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using Autodesk.Revit.DB;
using MelreNix.Model;
using Soap.CustomControls;
using Soap.GuardianProperties;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter;
using Soap.LoadIntersepter.Rename;
using Soap.Models;
using Soap.MVVM;
using Soap.NewDocLoader.Explorer;
using Soap.Properties;
using Soap.Utils;

namespace Soap.ProjectProperties;

public partial class ProjectLinePatternViewModel {
    ActionRelayCommand _applyShowOnlyOutOfSyncPropertiesFilterCommand;

    public ActionRelayCommand ApplyShowOnlyOutOfSyncPropertiesFilterCommand {
        get => _applyShowOnlyOutOfSyncPropertiesFilterCommand;
        set {
            if (Equals(_applyShowOnlyOutOfSyncPropertiesFilterCommand, value)) return;
            _applyShowOnlyOutOfSyncPropertiesFilterCommand = value;
            OnPropertyChanged(nameof(ApplyShowOnlyOutOfSyncPropertiesFilterCommand));
        }
    }

    List<IPropertyItem> _linePatternList;

    /// <summary>
    /// Each read rebuilds the list through GetLinePatterns, so bindings see the current filters,
    /// search and sort.
    /// </summary>
    [DependsOn(nameof(SearchText))]
    public List<IPropertyItem> LinePatternList {
        get => GetLinePatterns();
        set {
            if (Equals(_linePatternList, value)) return;
            _linePatternList = value;
            OnPropertyChanged(nameof(LinePatternList));
            RefreshProperty("LinePatternList");
        }
    }

    string _searchText;

    /// <summary>
    /// The comparison is ordinal, so a change of letter case counts as a new value; the setter ends
    /// by rebuilding the filter tags, which adds or removes the search tag.
    /// </summary>
    public string SearchText {
        get => _searchText;
        set {
            if (string.Equals(_searchText, value, StringComparison.Ordinal)) return;
            _searchText = value;
            OnPropertyChanged(nameof(LinePatternList));
            OnPropertyChanged(nameof(SearchText));
            RefreshProperty(nameof(SearchText));
            FilterLinePatternContents();
        }
    }

    string _projectCookie;

    /// <summary>
    /// Set from the project guid in the constructor and used as the key for history lookups and
    /// buffered changesets.
    /// </summary>
    public string ProjectCookie {
        get => _projectCookie;
        set {
            if (string.Equals(_projectCookie, value, StringComparison.Ordinal)) return;
            _projectCookie = value;
            OnPropertyChanged(nameof(ProjectCookie));
        }
    }

    SyncedCloudPropertyState _syncedCloudPropertyState;

    /// <summary>
    /// Cleanup result set only in all-patterns mode; it stays null in preview mode.
    /// </summary>
    private SyncedCloudPropertyState SyncedCloudPropertyState {
        get => _syncedCloudPropertyState;
        set {
            if (Equals(_syncedCloudPropertyState, value)) return;
            _syncedCloudPropertyState = value;
            OnPropertyChanged(nameof(SyncedCloudPropertyState));
        }
    }

    ISyncDataProvider _syncDataProvider;

    public ISyncDataProvider SyncDataProvider {
        get => _syncDataProvider;
        set {
            if (Equals(_syncDataProvider, value)) return;
            _syncDataProvider = value;
            OnPropertyChanged(nameof(SyncDataProvider));
        }
    }

    List<IPropertyItem> _previewLinePatternsItems;

    /// <summary>
    /// Non-null only in preview mode. The setter notifies AllLinePatternsInScope because that
    /// property prefers this list over the manager's in-scope patterns.
    /// </summary>
    public List<IPropertyItem> PreviewLinePatternsItems {
        get => _previewLinePatternsItems;
        set {
            if (Equals(_previewLinePatternsItems, value)) return;
            _previewLinePatternsItems = value;
            OnPropertyChanged(nameof(AllLinePatternsInScope));
            OnPropertyChanged(nameof(LinePatternList));
            OnPropertyChanged(nameof(PreviewLinePatternsItems));
        }
    }

    Func<IPropertyItem, IPropertyItem, bool> _primaryItemReplacedCallback;

    /// <summary>
    /// The constructor points this at RemoveReplacedPrimaryItem, and sync operations invoke it when
    /// an item is replaced.
    /// </summary>
    public Func<IPropertyItem, IPropertyItem, bool> PrimaryItemReplacedCallback {
        get => _primaryItemReplacedCallback;
        set {
            if (Equals(_primaryItemReplacedCallback, value)) return;
            _primaryItemReplacedCallback = value;
            OnPropertyChanged(nameof(PrimaryItemReplacedCallback));
        }
    }

    /// <summary>
    /// Computed on each read from the preview list, or else the manager's in-scope patterns; it is
    /// null when neither exists.
    /// </summary>
    public IEnumerable<IPropertyItem> AllLinePatternsInScope => PreviewLinePatternsItems ?? GPM?.DEM?.LinePatterns_InScope;

    public bool _hideLinePatternsInCloud;

    /// <summary>
    /// Flipped by FilterForHideCloudProperties; when on, GetLinePatterns drops items with
    /// IsMatchPresent.
    /// </summary>
    public bool HideLinePatternsInCloud {
        get => _hideLinePatternsInCloud;
        set {
            if (_hideLinePatternsInCloud == value) return;
            _hideLinePatternsInCloud = value;
            OnPropertyChanged(nameof(LinePatternList));
            OnPropertyChanged(nameof(HideLinePatternsInCloud));
            RefreshProperty(nameof(HideLinePatternsInCloud));
        }
    }

    bool _showOnlyOutOfSyncProperties;

    /// <summary>
    /// Flipped by ApplyShowOnlyOutOfSyncPropertiesFilter; when on, only linked items that are not
    /// in sync remain.
    /// </summary>
    public bool ShowOnlyOutOfSyncProperties {
        get => _showOnlyOutOfSyncProperties;
        set {
            if (_showOnlyOutOfSyncProperties == value) return;
            _showOnlyOutOfSyncProperties = value;
            OnPropertyChanged(nameof(LinePatternList));
            OnPropertyChanged(nameof(ShowOnlyOutOfSyncProperties));
            RefreshProperty(nameof(ShowOnlyOutOfSyncProperties));
        }
    }

    /// <summary>
    /// Name sort is on by default, so a newly opened dialog lists items by name.
    /// </summary>
    public bool _isSortByName = true;

    public bool IsSortByName {
        get => _isSortByName;
        set {
            if (_isSortByName == value) return;
            _isSortByName = value;
            OnPropertyChanged(nameof(LinePatternList));
            OnPropertyChanged(nameof(IsSortByName));
            RefreshProperty(nameof(IsSortByName));
        }
    }

    public bool _isSortByDate;

    public bool IsSortByDate {
        get => _isSortByDate;
        set {
            if (_isSortByDate == value) return;
            _isSortByDate = value;
            OnPropertyChanged(nameof(LinePatternList));
            OnPropertyChanged(nameof(IsSortByDate));
            RefreshProperty(nameof(IsSortByDate));
        }
    }

    public bool _isSortByAuthor;

    public bool IsSortByAuthor {
        get => _isSortByAuthor;
        set {
            if (_isSortByAuthor == value) return;
            _isSortByAuthor = value;
            OnPropertyChanged(nameof(LinePatternList));
            OnPropertyChanged(nameof(IsSortByAuthor));
            RefreshProperty(nameof(IsSortByAuthor));
        }
    }

    IList _selectedItemList;

    /// <summary>
    /// Bound to the view's multi-selection as a non-generic IList, and it notifies
    /// SelectedLinePatternsList, which is derived from it. Only assigning a different list runs
    /// this setter; changes inside the same list instance do not.
    /// </summary>
    public IList SelectedItemList {
        get => _selectedItemList;
        set {
            if (Equals(_selectedItemList, value)) return;
            _selectedItemList = value;
            OnPropertyChanged(nameof(SelectedLinePatternsList));
            OnPropertyChanged(nameof(SelectedItemList));
            RefreshProperty(nameof(SelectedItemList));
            RefreshProperty(nameof(SelectedLinePatternsList));
        }
    }

    List<IPropertyItem> _selectedLinePatternsList;

    /// <summary>
    /// Builds a new list on every read, skipping entries that are not IPropertyItem and adding a
    /// repeated reference once. Example: a selection of A, A, a string and B gives A, B. Never
    /// returns null; an unset selection gives an empty list.
    /// </summary>
    public List<IPropertyItem> SelectedLinePatternsList {
        get {
            _selectedLinePatternsList = new List<IPropertyItem>();
            if (SelectedItemList != null)
                foreach (var item in SelectedItemList) {
                    var castedPropertyItem = item as IPropertyItem;
                    if (castedPropertyItem != null &&
                        !_selectedLinePatternsList.Any(x => x == castedPropertyItem))
                        _selectedLinePatternsList.Add(castedPropertyItem);
                }

            return _selectedLinePatternsList;
        }
    }

    IPropertyItem _selectedLinePattern;

    /// <summary>
    /// Result of selection mode, set to the first selected item just before the window closes with
    /// DialogResult true.
    /// </summary>
    public IPropertyItem SelectedLinePattern {
        get => _selectedLinePattern;
        private set {
            if (Equals(_selectedLinePattern, value)) return;
            _selectedLinePattern = value;
            OnPropertyChanged(nameof(SelectedLinePattern));
        }
    }

    /// <summary>
    /// Owner for the history and sync dialogs, fetched from AssociatedWindow on each read.
    /// </summary>
    private Window OwnerWindow => AssociatedWindow.GetWindow();

    List<TaggbleItem> _activeFilterInfo;

    /// <summary>
    /// Rebuilt by FilterLinePatternContents; the setter also notifies HasActiveFilters, which is
    /// derived from it.
    /// </summary>
    public List<TaggbleItem> ActiveFilterInfo {
        get => _activeFilterInfo;
        set {
            if (Equals(_activeFilterInfo, value)) return;
            _activeFilterInfo = value;
            OnPropertyChanged(nameof(HasActiveFilters));
            OnPropertyChanged(nameof(ActiveFilterInfo));
            RefreshProperty(nameof(ActiveFilterInfo));
        }
    }

    public bool HasActiveFilters => ActiveFilterInfo?.Any() ?? false;

    /// <summary>
    /// The primary button shows the upload-and-sync caption in upload mode and the OK caption
    /// otherwise.
    /// </summary>
    public string OkCaption => IsDialogForUploadAndSync ? Resources.Common_UploadAndSync : Resources.Common_Ok;

    bool _isDialogForUploadAndSync;

    /// <summary>
    /// Fixed once in the constructor. Preview mode does not pass it, so it keeps the default of
    /// true there.
    /// </summary>
    public bool IsDialogForUploadAndSync {
        get => _isDialogForUploadAndSync;
        private set {
            if (_isDialogForUploadAndSync == value) return;
            _isDialogForUploadAndSync = value;
            OnPropertyChanged(nameof(OkCaption));
            OnPropertyChanged(nameof(IsDialogForUploadAndSync));
        }
    }
}
