/*
 * Backs a WPF view that lists a Revit project's line styles, lets the user filter, sort and
 * bulk-edit their pattern, weight and colour, and then writes those edits back to the document or
 * uploads and syncs them with cloud properties. The constructor wires the shared context, loads
 * the weight and pattern choices, starts background sync-info, history and preview-image loading,
 * and registers the commands. LineStyleProperties is recomputed on each read by GetLineStyles from
 * AllLineStylesInScope through the out-of-sync, cloud-hide, search and sort settings. Colour edits
 * call SetIsDirty, which records the selected styles in editedLineStyleList. UpdateLineStyles
 * consumes that list inside one Revit transaction and then clears it through ResetIsDirty.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using Soap.CloudProperties;
using Soap.CustomControls;
using static Soap.CustomControls.EditableComboBox;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.GuardianLists;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;
using Soap.NewDocLoader.Entity;
using Soap.NewDocLoader.Explorer;
using Soap.Properties;
using Soap.Utils;
using MelreNix.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;
using Color = Autodesk.Revit.DB.Color;

namespace Soap.ProjectProperties
{
    public class ProjectLineStylesViewModel : ViewModelBase
    {
        #region [Variables]
        /// <summary>
        /// Styles collected by SetIsDirty since the last save, each held once by reference;
        /// UpdateLineStyles writes exactly these and ResetIsDirty empties the list.
        /// </summary>
        private List<IPropertyItem> editedLineStyleList = new List<IPropertyItem>();
        private readonly GuardianPropertyManager GuardianPropertyManager;
        private readonly Document RevitDocument;
        private readonly ISyncDataProvider SyncDataProvider;
        private readonly string ProjectCookie;
        private readonly GuardianPropertyOperations PropertyOperations;
        /// <summary>
        /// Stays null unless the constructor runs its init operations; it is passed as-is to the
        /// sync-info population.
        /// </summary>
        private readonly SyncedCloudPropertyState SyncedCloudPropertyState;
        /// <summary>
        /// Gates UpdateLineStylesCommand together with a non-empty selection; set by SetIsDirty and
        /// cleared by ResetIsDirty, upload and sync.
        /// </summary>
        private bool IsDirty = false;

        private PropertyExplorerContext _context;
        private IList<IPropertyItem> _previewLineStyleItems;

        private IEnumerable<IDisplayObject> _weightList;
        private IEnumerable<IDisplayObject> _linePatterns;
        private bool _isEditing;
        #endregion

        #region [Properties]
        public PropertyExplorerContext Context
        {
            get => _context;

            private set
            {
                if (Equals(_context, value)) return;
                _context = value;
                OnPropertyChanged();
            }
        }
        public IList<IPropertyItem> PreviewLineStyleItems
        {
            get => _previewLineStyleItems;
            // Also notifies AllLineStylesInScope and LineStyleProperties, since both are derived
            // from this list whenever it is non-empty.
            private set
            {
                if (Equals(_previewLineStyleItems, value)) return;
                _previewLineStyleItems = value;
                OnPropertyChanged(nameof(AllLineStylesInScope));
                OnPropertyChanged(nameof(LineStyleProperties));
                OnPropertyChanged();
            }
        }
        public IEnumerable<IDisplayObject> WeightList
        {
            get => _weightList;
            private set
            {
                if (Equals(_weightList, value)) return;
                _weightList = value;
                OnPropertyChanged();
            }
        }

        public IEnumerable<IDisplayObject> LinePatterns
        {
            get => _linePatterns;
            private set
            {
                if (Equals(_linePatterns, value)) return;
                _linePatterns = value;
                OnPropertyChanged();
            }
        }

        public bool IsEditing
        {
            get => _isEditing;
            set
            {
                if (_isEditing == value) return;
                _isEditing = value;
                OnPropertyChanged();
            }
        }

        private string _searchText;
        /// <summary>
        /// Setting a new value, compared ordinally, re-announces the filtered list and then
        /// rebuilds the filter chips so a search chip appears or disappears with the text.
        /// </summary>
        public string SearchText
        {
            get => _searchText;
            set
            {
                if (string.Equals(_searchText, value, StringComparison.Ordinal))
                    return;

                _searchText = value;
                OnPropertyChanged(nameof(LineStyleProperties));
                OnPropertyChanged();
                RefreshProperty(nameof(SearchText));

                FilterLineStyleContent();
            }
        }

        private bool _hideLineStylesInCloud;
        /// <summary>
        /// This setter only re-announces the list; the chip for this filter is rebuilt by
        /// HideCloudProperties, which toggles it and then calls FilterLineStyleContent.
        /// </summary>
        public bool HideLineStylesInCloud
        {
            get => _hideLineStylesInCloud;
            set
            {
                if (_hideLineStylesInCloud == value)
                    return;

                _hideLineStylesInCloud = value;
                OnPropertyChanged(nameof(LineStyleProperties));
                OnPropertyChanged();
                RefreshProperty(nameof(HideLineStylesInCloud));
            }
        }

        private bool _showOnlyOutOfSyncProperties;
        public bool ShowOnlyOutOfSyncProperties
        {
            get => _showOnlyOutOfSyncProperties;
            set
            {
                if (_showOnlyOutOfSyncProperties == value)
                    return;

                _showOnlyOutOfSyncProperties = value;
                OnPropertyChanged(nameof(LineStyleProperties));
                OnPropertyChanged();
                RefreshProperty(nameof(ShowOnlyOutOfSyncProperties));
            }
        }
        IList<IPropertyItem> _lineStyleProperties;
        /// <summary>
        /// The getter ignores the backing field and rebuilds the list from the current scope,
        /// filters, search text and sort flags on each read.
        /// </summary>
        [DependsOn(nameof(SearchText))]
        public IList<IPropertyItem> LineStyleProperties
        {
            get => GetLineStyles();
            set
            {
                if (Equals(_lineStyleProperties, value))
                    return;
                _lineStyleProperties = value;
                OnPropertyChanged();
                RefreshLineStyles();
            }
        }
        private void RefreshLineStyles() => RefreshProperty(nameof(LineStyleProperties));
        /// <summary>
        /// Preview mode wins: a non-empty preview list is shown as-is, otherwise the manager's
        /// in-scope line styles are used; an empty preview list falls back to the manager as well.
        /// </summary>
        public IEnumerable<IPropertyItem> AllLineStylesInScope => PreviewLineStyleItems?.Any() == true
                                                            ? PreviewLineStyleItems
                                                            : GuardianPropertyManager?.DEM?.LineStyle_InScope;
        public IEnumerable<IPropertyItem> AllLinePattensInScope => GuardianPropertyManager?.DEM?.LinePatterns_InScope;
        private IList _selectedItemList;
        /// <summary>
        /// Holds the grid's raw selection; its change also re-announces the de-duplicated list and
        /// the single-item view derived from it.
        /// </summary>
        public IList SelectedItemList
        {
            get => _selectedItemList;
            set
            {
                if (Equals(_selectedItemList, value))
                    return;
                _selectedItemList = value;
                OnPropertyChanged(nameof(SelectedLineStyleList));
                OnPropertyChanged(nameof(SelectedItem));
                OnPropertyChanged(nameof(SelectedItemList));
                RefreshProperty(nameof(SelectedItemList));
                RefreshProperty(nameof(SelectedLineStyleList));
            }
        }
        private IList _selectedEditLineStyles;
        public IList SelectedEditLineStyles
        {
            get => _selectedEditLineStyles;
            set
            {
                if (Equals(_selectedEditLineStyles, value))
                    return;
                _selectedEditLineStyles = value;
                OnPropertyChanged();
                RefreshProperty(nameof(SelectedEditLineStyles));
            }
        }
        /// <summary>
        /// Keeps only IPropertyItem entries and drops repeats by reference, e.g. a selection of [A,
        /// A, a string] gives [A]; a null selection gives an empty list, never null.
        /// </summary>
        public List<IPropertyItem> SelectedLineStyleList
        {
            get
            {
                var _list = new List<IPropertyItem>();
                if (SelectedItemList is not null)
                {
                    foreach (object obj in SelectedItemList)
                    {
                        if (obj is IPropertyItem lineStyle && !_list.Any(x => (object)x == (object)lineStyle))
                            _list.Add(lineStyle);
                    }
                }

                return _list;
            }
        }
        /// <summary>
        /// The first raw selected entry, or null when the selection is empty or that entry is not
        /// an IPropertyItem.
        /// </summary>
        private IPropertyItem SelectedItem => (SelectedItemList)?.Count > 0 ? SelectedItemList[0] as IPropertyItem : null;

        private Func<IPropertyItem, IPropertyItem, bool> _primaryItemReplacedCallback;
        public Func<IPropertyItem, IPropertyItem, bool> PrimaryItemReplacedCallback
        {
            get => _primaryItemReplacedCallback;
            set
            {
                if (Equals(_primaryItemReplacedCallback, value))
                    return;
                _primaryItemReplacedCallback = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The three sort flags are public fields as well as properties; SetSortByOptions keeps
        /// exactly one of them true, and GetLineStyles checks Name, then Author, then Date if
        /// several are set.
        /// </summary>
        public bool _isSortByName = true;
        public bool IsSortByName
        {
            get => _isSortByName;
            set
            {
                if (_isSortByName == value)
                    return;

                _isSortByName = value;
                OnPropertyChanged(nameof(LineStyleProperties));
                OnPropertyChanged();
                RefreshProperty(nameof(IsSortByName));
            }
        }

        public bool _isSortByDate;
        public bool IsSortByDate
        {
            get => _isSortByDate;
            set
            {
                if (_isSortByDate == value)
                    return;

                _isSortByDate = value;
                OnPropertyChanged(nameof(LineStyleProperties));
                OnPropertyChanged();
                RefreshProperty(nameof(IsSortByDate));
            }
        }

        public bool _isSortByAuthor;
        public bool IsSortByAuthor
        {
            get => _isSortByAuthor;
            set
            {
                if (_isSortByAuthor == value)
                    return;

                _isSortByAuthor = value;
                OnPropertyChanged(nameof(LineStyleProperties));
                OnPropertyChanged();
                RefreshProperty(nameof(IsSortByAuthor));
            }
        }

        private List<TaggbleItem> _activeFilterInfo;
        public List<TaggbleItem> ActiveFilterInfo
        {
            get => _activeFilterInfo;
            set
            {
                if (Equals(_activeFilterInfo, value))
                    return;
                _activeFilterInfo = value;
                OnPropertyChanged(nameof(HasActiveFilters));
                OnPropertyChanged();
                RefreshProperty(nameof(ActiveFilterInfo));
            }
        }

        /// <summary>
        /// False both when no chip list has been assigned yet and when the list is empty.
        /// </summary>
        public bool HasActiveFilters => ActiveFilterInfo?.Any() ?? false;

        #region Commands
        private ActionRelayCommand _renameLineStyleCommand;
        public ActionRelayCommand RenameLineStyleCommand
        {
            get => _renameLineStyleCommand;
            set
            {
                if (Equals(_renameLineStyleCommand, value)) return;
                _renameLineStyleCommand = value;
                OnPropertyChanged();
            }
        }

        private ActionRelayCommand _updateLineStylesCommand;
        public ActionRelayCommand UpdateLineStylesCommand
        {
            get => _updateLineStylesCommand;
            set
            {
                if (Equals(_updateLineStylesCommand, value)) return;
                _updateLineStylesCommand = value;
                OnPropertyChanged();
            }
        }

        private ActionRelayCommand _deleteLineStyleCommand;
        public ActionRelayCommand DeleteLineStyleCommand
        {
            get => _deleteLineStyleCommand;
            set
            {
                if (Equals(_deleteLineStyleCommand, value)) return;
                _deleteLineStyleCommand = value;
                OnPropertyChanged();
            }
        }

        private ActionRelayCommand _addNewLineStyleCommand;
        public ActionRelayCommand AddNewLineStyleCommand
        {
            get => _addNewLineStyleCommand;
            set
            {
                if (Equals(_addNewLineStyleCommand, value)) return;
                _addNewLineStyleCommand = value;
                OnPropertyChanged();
            }
        }
        private ActionRelayCommand _editLineStyleCommand;
        public ActionRelayCommand EditLineStyleCommand
        {
            get => _editLineStyleCommand;
            set
            {
                if (Equals(_editLineStyleCommand, value)) return;
                _editLineStyleCommand = value;
                OnPropertyChanged();
            }
        }

        private ActionRelayCommand _duplicateLineStyleCommand;
        public ActionRelayCommand DuplicateLineStyleCommand
        {
            get => _duplicateLineStyleCommand;
            set
            {
                if (Equals(_duplicateLineStyleCommand, value)) return;
                _duplicateLineStyleCommand = value;
                OnPropertyChanged();
            }
        }

        private ActionRelayCommand _showLineStyleHistoryCommand;
        public ActionRelayCommand ShowLineStyleHistoryCommand
        {
            get => _showLineStyleHistoryCommand;
            set
            {
                if (Equals(_showLineStyleHistoryCommand, value)) return;
                _showLineStyleHistoryCommand = value;
                OnPropertyChanged();
            }
        }

        private ActionRelayParameterCommand _setSortByOptionsCommand;
        public ActionRelayParameterCommand SetSortByOptionsCommand
        {
            get => _setSortByOptionsCommand;
            set
            {
                if (Equals(_setSortByOptionsCommand, value)) return;
                _setSortByOptionsCommand = value;
                OnPropertyChanged();
            }
        }

        ActionRelayCommand _uploadOrSyncLineStylesCommand;
        public ActionRelayCommand UploadOrSyncLineStylesCommand
        {
            get => _uploadOrSyncLineStylesCommand; set
            {
                if (Equals(_uploadOrSyncLineStylesCommand, value)) return;

                _uploadOrSyncLineStylesCommand = value;
                OnPropertyChanged();
            }
        }

        ActionRelayCommand _hideCloudPropertiesCommand;
        public ActionRelayCommand HideCloudPropertiesCommand
        {
            get => _hideCloudPropertiesCommand; set
            {
                if (Equals(_hideCloudPropertiesCommand, value)) return;

                _hideCloudPropertiesCommand = value;
                OnPropertyChanged();
            }
        }

        private ActionRelayCommand _applyShowOnlyOutOfSyncPropertiesFilterCommand;
        public ActionRelayCommand ApplyShowOnlyOutOfSyncPropertiesFilterCommand
        {
            get => _applyShowOnlyOutOfSyncPropertiesFilterCommand; set
            {
                if (Equals(_applyShowOnlyOutOfSyncPropertiesFilterCommand, value)) return;

                _applyShowOnlyOutOfSyncPropertiesFilterCommand = value;
                OnPropertyChanged();
            }
        }

        private ActionRelayParameterCommand _syncLineStyleCommand;
        public ActionRelayParameterCommand SyncLineStyleCommand
        {
            get => _syncLineStyleCommand;
            set
            {
                if (Equals(_syncLineStyleCommand, value)) return;
                _syncLineStyleCommand = value;
                OnPropertyChanged();
            }
        }

        private ActionRelayParameterCommand _openColorPickerCommand;
        public ActionRelayParameterCommand OpenColorPickerCommand
        {
            get => _openColorPickerCommand;
            set
            {
                if (Equals(_openColorPickerCommand, value)) return;
                _openColorPickerCommand = value;
                OnPropertyChanged();
            }
        }
        #endregion
        #endregion

        #region [Methods]
        /// <summary>
        /// Context must be assigned first because every later line reads the manager from it; the
        /// manager must also be a GuardianProjectPropertyManager, or reading ProjectGuid fails on
        /// the null cast.
        /// </summary>
        public ProjectLineStylesViewModel(PropertyExplorerContext context, IAssociatedWindow associatedWindow, List<IPropertyItem> previewPropertyItemList, bool performInitOperations)
        {
            Context = context ?? throw new ArgumentNullException(nameof(context));
            GuardianPropertyManager = context.GuardianPropertyManager;
            RevitDocument = GuardianPropertyManager.MainDocumentWrapper.GetRevitDocument();
            AssociatedWindow = associatedWindow;
            SyncDataProvider = GuardianPropertyManager.SyncDataProvider;
            PreviewLineStyleItems = previewPropertyItemList;
            ProjectCookie = (GuardianPropertyManager as GuardianProjectPropertyManager).ProjectGuid;

            // Offers the strings "1" through "16" as the selectable line weights.
            WeightList = DisplayObjectUtils.GetGuardianListFromStringList(Enumerable.Range(1, 16).Select(x => x.ToString()).ToList());
            LoadLinePatterns();

            PropertyOperations = new GuardianPropertyOperations(RevitDocument, Context, AssociatedWindow);
            // Only the full project path runs the cloud-cookie cleanup and history fetch; the
            // preview path passes false, so SyncedCloudPropertyState stays null there.
            if (performInitOperations)
            {
                SyncedCloudPropertyState = CloudPropertyHelper.CleanupInvalidCloudPropertyCookies(RevitDocument,
                                                                                                   Context.GuardianContext.WorkspaceInfo.WorkspaceGuid,
                                                                                                   new List<PropertyType>() { PropertyType.LineStyle },
                                                                                                   null,
                                                                                                   null,
                                                                                                   null,
                                                                                                   null);
                // Not awaited, so history for the in-scope styles arrives in the background while
                // the constructor carries on.
                PropertyOperations.FetchHistoryInBatchesAsync(AllLineStylesInScope?.ToList(), ProjectCookie);
            }

            RegistorCommands();

            // Handed to upload and sync operations so a replaced primary item can be swapped out
            // of the preview list and the manager's bag.
            PrimaryItemReplacedCallback = (oldItem, newItem) => RemoveReplacedPrimaryItem(oldItem, newItem);

            // Fire-and-forget; the discard keeps the constructor synchronous while sync info is
            // filled in for patterns and then styles.
            _ = PopulateSyncInfoForAllLineStylesAsync();

            // fetch preview images
            _ = AsyncUtils.ProcessInBatches(AllLineStylesInScope, p => (p as RevitEntity)?.getPreviewImageAsync(), 8);

            if (Context.GuardianPropertyManager is not null)
            {
                // Unsubscribed again in DisposeManaged so the manager does not keep this view
                // model alive.
                Context.GuardianPropertyManager.PropertyItemsRemovedEvent += GuardianPropertyManager_PropertyItemsRemoved;
            }
        }

        /// <summary>
        /// Puts the localized Solid entry first, followed by every document line pattern name
        /// sorted ascending, and replaces LinePatterns with a fresh list.
        /// </summary>
        private void LoadLinePatterns()
        {
            var _linePatternList = new List<string> { Resources.Solid };
            _linePatternList.AddRange(Context.DocumentEntityManager.LinePatterns_All
                                                                    .Select(x => x.Name)
                                                                    .OrderBy(x => x));
            LinePatterns = DisplayObjectUtils.GetGuardianListFromStringList(_linePatternList);
        }
        /// <summary>
        /// Builds a context covering both line styles and line patterns, since uploads also need
        /// the patterns the selected styles use, and runs the init operations.
        /// </summary>
        public static ProjectLineStylesViewModel Create(Document document, IAssociatedWindow associatedWindow)
        {
            var context = PropertyExplorerContextFactory.Create_ForMultiplePropertyType(document, new List<PropertyType>() { PropertyType.LineStyle, PropertyType.LinePattern }, true);
            return new ProjectLineStylesViewModel(context, associatedWindow, null, true);
        }
        /// <summary>
        /// Preview variant: reuses an existing context and the given items and skips the cookie
        /// cleanup and history fetch.
        /// </summary>
        public static ProjectLineStylesViewModel Create(PropertyExplorerContext context, List<IPropertyItem> previewLineStyles, IAssociatedWindow associatedWindow)
        {
            return new ProjectLineStylesViewModel(context, associatedWindow, previewLineStyles, false);
        }

        /// <summary>
        /// Each command is paired with its CanExecute rule from the Execute Conditions region; the
        /// sort, sync and colour-picker commands take a parameter and have no such rule.
        /// </summary>
        private void RegistorCommands()
        {
            RenameLineStyleCommand = new ActionRelayCommand(RenameLineStyle, CanExecuteRenameCommand);
            UpdateLineStylesCommand = new ActionRelayCommand(UpdateLineStyles, CanExecuteUpdateCommand);
            DeleteLineStyleCommand = new ActionRelayCommand(DeleteLineStyle, CanExecuteDeleteCommand);

            AddNewLineStyleCommand = new ActionRelayCommand(AddNewLineStyle);
            EditLineStyleCommand = new ActionRelayCommand(EditLineStyle, CanExecuteSingleItemCommand);
            DuplicateLineStyleCommand = new ActionRelayCommand(DuplicateLineStyle, CanExecuteSingleItemCommand);
            ShowLineStyleHistoryCommand = new ActionRelayCommand(ShowLineStyleHistory, CanExecuteHistoryCommand);
            SetSortByOptionsCommand = new ActionRelayParameterCommand(SetSortByOptions);
            UploadOrSyncLineStylesCommand = new ActionRelayCommand(UploadOrSyncLineStyles, CanExecuteProcessCommand);
            HideCloudPropertiesCommand = new ActionRelayCommand(HideCloudProperties, CanExecuteFilterCommands);
            ApplyShowOnlyOutOfSyncPropertiesFilterCommand = new ActionRelayCommand(ApplyShowOnlyOutOfSyncPropertiesFilter, CanExecuteFilterCommands);

            SyncLineStyleCommand = new ActionRelayParameterCommand(SyncLineStyle);
            OpenColorPickerCommand = new ActionRelayParameterCommand(OpenColorPicker);
        }

        private void EditLineStyle() => ShowToDoMessage();
        private void AddNewLineStyle() => ShowToDoMessage();
        private void DuplicateLineStyle() => ShowToDoMessage();

        private void RenameLineStyle()
        {
            // The view is refreshed only when the rename reports success.
            if (PropertyOperations.RenameRevitPropertyItem(SelectedItem, SelectedLineStyleList))
            {
                RefreshProperty(nameof(LineStyleProperties));
            }
        }

        /// <summary>
        /// Writes the styles recorded by SetIsDirty, not the current selection, so edits made to
        /// styles that are no longer selected still get saved.
        /// </summary>
        private void UpdateLineStyles()
        {
            var selectedLineStyles = editedLineStyleList;
            if (selectedLineStyles is null || selectedLineStyles.Count == 0) return;

            // Only the style content is written; the name and GUID of each style stay as they are
            // in the document.
            var saveOptions = new PropertySaveOptions()
            {
                SaveName = false,
                SaveContent = true,
                SaveGuid = false
            };

            // A transaction group wraps the single transaction; the using declaration disposes the
            // group when the method ends.
            using var tranGroup = new TransactionGroup(RevitDocument);
            var lineStyleTranName = Soap.Properties.Resources.Guardian_Transaction_LineStyles;
            tranGroup.Start(lineStyleTranName);

            using (var tran = new Transaction(RevitDocument))
            {
                tran.Start(lineStyleTranName);

                foreach (IPropertyItem lineStyle in selectedLineStyles)
                {
                    // Each style is written through its Revit category, and its property
                    // representation is then re-initialised from that category so it matches what
                    // was stored.
                    Category category = lineStyle.GetRevitCategory(GuardianPropertyManager.MainDocumentWrapper);
                    LineStylesAdapter.Update(RevitDocument, category, lineStyle.GuardianPropertyRepresentation, saveOptions);

                    lineStyle.GuardianPropertyRepresentation.InitializePropertyType(lineStyle.DocumentEntityManager, category);
                }

                tran.Commit();
            }

            tranGroup.Commit();
            // Cached previews are reset after commit so they are regenerated from the updated
            // styles.
            selectedLineStyles.ForEach(x =>
            {
                (x as IPreviewable).ResetPreviewImages();
            });

            // Invoke runs synchronously, so sync items are reset and repopulated before
            // ResetIsDirty clears editedLineStyleList, the very list selectedLineStyles refers to.
            Dispatcher.CurrentDispatcher.Invoke(() =>
            {
                if (selectedLineStyles?.Any() == true)
                {
                    selectedLineStyles.ForEach(x => ((ISyncable)x).ResetSyncItems(true, true));
                    SyncDataProvider.PopulateSyncItems(selectedLineStyles, true);
                }
            });

            RefreshProperty(nameof(LineStyleProperties));
            // Must stay last: clearing the edited list any earlier would empty selectedLineStyles
            // before it is used.
            ResetIsDirty();
        }

        private void DeleteLineStyle()
        {
            // The list is refreshed right after, whatever the delete operation reports.
            PropertyOperations.DeleteRevitPropertyItems(SelectedLineStyleList);
            RefreshProperty(nameof(LineStyleProperties));
        }
        private void ShowLineStyleHistory() => PropertyOperations.ShowRevitPropertyHistory(SelectedItem, ProjectCookie);
        /// <summary>
        /// Uploads or syncs the selected styles together with the line patterns they use, then
        /// compares each style with a snapshot taken before the call.
        /// </summary>
        private void UploadOrSyncLineStyles()
        {
            var bulkProcessList = new List<IPropertyItem>();

            // build dictionary for comparison
            var selectedLineStyleDetails = new Dictionary<string, LineStylePropertyDetails>();
            foreach (IPropertyItem lineStyleItem in SelectedLineStyleList)
            {
                selectedLineStyleDetails.Add(lineStyleItem.GuardianPropertyRepresentation.PropertyBasicInfo.PropertyName,
                                            SoapCommonUtils.DeepClone(lineStyleItem.GuardianPropertyRepresentation.LineStyleDetails));
            }

            bulkProcessList.AddRange(SelectedLineStyleList);

            // Collects the projection line-pattern id of each selected style as a string, so the
            // in-scope pattern items whose element id matches ride along in the same upload.
            var linePatterns = SelectedLineStyleList.Select(x => x.GetRevitCategory(GuardianPropertyManager.MainDocumentWrapper).GetLinePatternId(GraphicsStyleType.Projection).GetIdValue().ToString());
            bulkProcessList.AddRange(AllLinePattensInScope.Where(x => linePatterns.Contains(x.GetElementOrCategoryId().GetIdValue().ToString())));

            PropertyOperations.UploadRevitPropertyItemsToCloud(bulkProcessList, SyncDataProvider, PrimaryItemReplacedCallback);

            // check if any selected item is affected by the action
            foreach (IPropertyItem lineStyleItem in SelectedLineStyleList)
            {
                if (selectedLineStyleDetails.TryGetValue(lineStyleItem.GuardianPropertyRepresentation.PropertyBasicInfo.PropertyName, out LineStylePropertyDetails selectedItemDetails)
                    && IsLineStyleUpdated(lineStyleItem.GuardianPropertyRepresentation.LineStyleDetails, selectedItemDetails))
                {
                    IsDirty = false;
                    break;
                }
            }

            // Sync state feeds both filters, so the list is recomputed only when one of them is
            // active.
            if (HideLineStylesInCloud == true || ShowOnlyOutOfSyncProperties == true)
            {
                RefreshLineStyles();
            }
        }

        /// <summary>
        /// Also serves as the cloud chip's delete action, so removing that chip toggles the filter
        /// off and rebuilds the chips.
        /// </summary>
        private void HideCloudProperties()
        {
            HideLineStylesInCloud = !HideLineStylesInCloud;
            FilterLineStyleContent();
        }

        private void ApplyShowOnlyOutOfSyncPropertiesFilter()
        {
            ShowOnlyOutOfSyncProperties = !ShowOnlyOutOfSyncProperties;
            FilterLineStyleContent();
        }

        /// <summary>
        /// The parameter is the row's IPropertyItem; its details are cloned before the sync action
        /// so a change made by the sync can be detected afterwards.
        /// </summary>
        private void SyncLineStyle(object parameter)
        {
            var previousSelectedItemDetails = SoapCommonUtils.DeepClone((parameter as IPropertyItem).GuardianPropertyRepresentation.LineStyleDetails);
            PropertyOperations.RevitPropertyItemSyncAction(parameter, SyncDataProvider, PrimaryItemReplacedCallback);

            var selectedItemDetails = (parameter as IPropertyItem).GuardianPropertyRepresentation.LineStyleDetails;
            if (IsLineStyleUpdated(previousSelectedItemDetails, selectedItemDetails))
                IsDirty = false;

            // Reloaded because the sync may have changed the document's patterns, and the pattern
            // choices are read from the document.
            LoadLinePatterns();
        }
        /// <summary>
        /// True when any one of pattern name, weight or colour differs, e.g. weight 3 against 5
        /// with the same pattern and colour gives true.
        /// </summary>
        private bool IsLineStyleUpdated(LineStylePropertyDetails selectedLineStyle, LineStylePropertyDetails updatedLineStyle)
        {
            return selectedLineStyle.LinePatternName != updatedLineStyle.LinePatternName
                || selectedLineStyle.LineWeight != updatedLineStyle.LineWeight
                || selectedLineStyle.LineColor != updatedLineStyle.LineColor;
        }

        /// <summary>
        /// The parameter is converted to Int16 and cast to SortPropertiesBy; null or a value
        /// matching none of the three cases leaves the flags unchanged.
        /// </summary>
        private void SetSortByOptions(object value)
        {
            if (value is not null)
            {
                SortPropertiesBy sortByValue = (SortPropertiesBy)Convert.ToInt16(value);
                switch (sortByValue)
                {
                    // Each branch sets its own flag first and the other two to false; each setter
                    // raises its own list notification.
                    case SortPropertiesBy.Name:
                        IsSortByName = true;
                        IsSortByAuthor = IsSortByDate = false;
                        break;
                    case SortPropertiesBy.Author:
                        IsSortByAuthor = true;
                        IsSortByName = IsSortByDate = false;
                        break;
                    case SortPropertiesBy.Date:
                        IsSortByDate = true;
                        IsSortByName = IsSortByAuthor = false;
                        break;
                }
            }
        }

        private void ShowToDoMessage()
        {
            MessageBox.Show("To be done!", "To Do", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        #region Execute Conditions
        /// <summary>
        /// The delete command is blocked while any selected style belongs to a built-in category.
        /// </summary>
        bool IsBuiltInCategory() => SelectedLineStyleList.Any(x => x.IsBuiltInCategotyItem);
        private bool CanExecuteRenameCommand() => CanExecuteSingleItemCommand() && SelectedLineStyleList.Any(x => x.CanBeRenamed());
        private bool CanExecuteSingleItemCommand() => SelectedLineStyleList?.Count == 1;
        private bool CanExecuteDeleteCommand() => SelectedLineStyleList?.Count > 0 && !IsBuiltInCategory();
        /// <summary>
        /// Update needs both a selection and at least one recorded edit.
        /// </summary>
        private bool CanExecuteUpdateCommand() => SelectedLineStyleList?.Count > 0 && IsDirty;
        /// <summary>
        /// History is available only for a single selected style that has one or more changesets.
        /// </summary>
        private bool CanExecuteHistoryCommand()
        {
            bool _toRet = false;
            var selectedItem = SelectedLineStyleList?.FirstOrDefault();
            if (SelectedLineStyleList?.Count == 1 && selectedItem != null)
            {
                if (selectedItem.ElementChangesets?.Count > 0)
                {
                    _toRet = true;
                }
            }
            return _toRet;
        }
        /// <summary>
        /// Upload or sync is enabled once any selected style has its sync data populated.
        /// </summary>
        private bool CanExecuteProcessCommand() => SelectedLineStyleList?.Any(x => x.IsSyncablePopulated) == true;
        /// <summary>
        /// Filters stay disabled until every in-scope style has sync data; an empty scope enables
        /// them, while a null scope leaves them disabled.
        /// </summary>
        private bool CanExecuteFilterCommands() => AllLineStylesInScope?.Any(x => x.IsSyncablePopulated == false) == false;
        #endregion

        /// <summary>
        /// Always returns true; all the work runs synchronously on the associated window's
        /// dispatcher, and without a window nothing is changed.
        /// </summary>
        public bool RemoveReplacedPrimaryItem(IPropertyItem oldItem, IPropertyItem newItem)
        {
            AssociatedWindow?.GetWindow().Dispatcher.Invoke(() =>
            {
                // The replaced item leaves both the preview list and the manager's bag; the
                // in-scope collection is re-announced only when a replacement exists.
                if (PreviewLineStyleItems?.Contains(oldItem) == true)
                {
                    PreviewLineStyleItems.Remove(oldItem);
                    GuardianPropertyManager?.DEM?.RemoveFromBag(oldItem);
                }
                if (newItem != null)
                    RefreshProperty(nameof(AllLineStylesInScope));
                RefreshLineStyles();
            });
            return true;
        }

        /// <summary>
        /// Applied in order: out-of-sync filter, cloud-hide filter, type check, search, then sort.
        /// For example, with out-of-sync on, a linked style not in sync stays, while a pattern item
        /// is dropped at the type check.
        /// </summary>
        private List<IPropertyItem> GetLineStyles()
        {
            IEnumerable<IPropertyItem> _list = AllLineStylesInScope;
            if (ShowOnlyOutOfSyncProperties)
            {
                // Out-of-sync keeps only linked styles whose sync state is false.
                _list = _list.Where(x => x.IsInSync == false && x.IsLinked == true);
            }
            if (HideLineStylesInCloud)
            {
                // Hiding cloud styles keeps only items with no cloud match present.
                _list = _list.Where(x => x.IsMatchPresent == false);
            }

            // Scope collections may hold other property types, so only LineStyle items pass.
            _list = _list.Select(x => x)
                         .Where(y => y.UPI.PropertyType == PropertyType.LineStyle)
                         .ToList();

            _list = SearchLineStyles(_list, SearchText).ToList();

            if (IsSortByName)
            {
                _list = _list.OrderBy(x => x?.Name).ToList();
            }
            else if (IsSortByAuthor)
            {
                // Sorts by the user of each style's most recent changeset; styles without
                // changesets get a null key and come first.
                _list = _list.OrderBy(x => x?.ElementChangesets?.OrderByDescending(c => c?.ChangeDateLocalTime)?.FirstOrDefault()?.Username).ToList();
            }
            else if (IsSortByDate)
            {
                // Newest change first; styles without changesets get a null key and end up last in
                // this descending order.
                _list = _list.OrderByDescending(x => x?.ElementChangesets?.OrderByDescending(c => c?.ChangeDateLocalTime)?.FirstOrDefault()?.ChangeDateLocalTime).ToList();
            }
            return _list.ToList();
        }
        /// <summary>
        /// Rebuilds the removable filter chips from the current search text and toggles, then
        /// re-announces the list; with no filter active the chip list is set to empty.
        /// </summary>
        private void FilterLineStyleContent()
        {
            var isSearchActive = !string.IsNullOrWhiteSpace(SearchText);
            var activeFilters = new List<TaggbleItem>();
            if (isSearchActive || HideLineStylesInCloud || ShowOnlyOutOfSyncProperties)
            {
                if (isSearchActive)
                {
                    // The chip caption uses the substring that the helper takes from the search
                    // text, while its tooltip keeps the full text.
                    var searchText = RevitUtils.GetSearchContentSubstring(SearchText);
                    activeFilters.Add(new TaggbleItem()
                    {
                        Caption = string.Format(Resources.ContentLoader_Filter_SearchTerm, searchText),
                        ToolTipCaption = SearchText,
                        IsDeletable = true,
                        DeleteAction = () => SearchText = string.Empty
                    });
                }

                if (HideLineStylesInCloud)
                {
                    activeFilters.Add(new TaggbleItem()
                    {
                        Caption = Resources.ProjectFillPatternView_FilterMenu_HidePropertiesInCloud_Option,
                        IsDeletable = true,
                        DeleteAction = HideCloudProperties
                    });
                }
                if (ShowOnlyOutOfSyncProperties)
                {
                    activeFilters.Add(new TaggbleItem()
                    {
                        Caption = Resources.FilterMenu_ShowOnly_OutOfSync_Properties,
                        IsDeletable = true,
                        DeleteAction = ApplyShowOnlyOutOfSyncPropertiesFilter
                    });
                }
            }
            ActiveFilterInfo = activeFilters;
            RefreshLineStyles();
        }

        /// <summary>
        /// Matching runs on the lowercased phrase; a null or whitespace phrase returns the input
        /// unchanged, and otherwise each item decides through SearchInIPropertyItems.
        /// </summary>
        private IEnumerable<IPropertyItem> SearchLineStyles(IEnumerable<IPropertyItem> propertyItems, string searchPhrase)
        {
            var lowercaseSearchPhrase = searchPhrase?.ToLower();
            if (string.IsNullOrWhiteSpace(lowercaseSearchPhrase)) return propertyItems;
            if (propertyItems == null) return null;

            var _list = new ObservableCollection<IPropertyItem>();
            foreach (var item in propertyItems)
            {
                if (item.SearchInIPropertyItems(lowercaseSearchPhrase))
                {
                    _list.Add(item);
                }
            }
            return _list;
        }
        /// <summary>
        /// Patterns are processed before styles, and the second call starts only once the first has
        /// completed.
        /// </summary>
        private async Task PopulateSyncInfoForAllLineStylesAsync()
        {
            await GuardianPropertyOperations.PopulateSyncInfoForAllElementsAsync(SyncDataProvider, AllLinePattensInScope, SyncedCloudPropertyState);
            await GuardianPropertyOperations.PopulateSyncInfoForAllElementsAsync(SyncDataProvider, AllLineStylesInScope, SyncedCloudPropertyState);
        }

        /// <summary>
        /// Only preview mode needs this: removed items leave the preview list, and without a
        /// non-empty preview list the event is ignored.
        /// </summary>
        private void GuardianPropertyManager_PropertyItemsRemoved(List<IPropertyItem> propertyItems)
        {
            if (PreviewLineStyleItems?.Any() == true)
            {
                foreach (var item in propertyItems)
                {
                    if (PreviewLineStyleItems.Contains(item))
                    {
                        PreviewLineStyleItems.Remove(item);
                    }
                }
            }
        }
        /// <summary>
        /// The argument is the stroke colour as an int; null becomes 0, and -1 means no colour, so
        /// the dialog opens with InvalidColorValue as its original.
        /// </summary>
        private void OpenColorPicker(object color)
        {
            Color revitColor = Color.InvalidColorValue;
            var strokeColor = color is null ? 0 : (int)color;

            if (strokeColor != -1)
            {
                revitColor = ColorUtils.AsRevitColor(strokeColor);
            }

            var colorPicker = new ColorSelectionDialog() { OriginalColor = revitColor };
            if (colorPicker.Show() == ItemSelectionDialogResult.Confirmed)
            {
                var newColorValue = colorPicker.SelectedColor.ToColorValue();
                // Applies the picked colour to every style being edited (the grid's selected rows,
                // else all its rows). Only styles whose colour actually changes mark the view model dirty.
                foreach (IPropertyItem lineStyle in SelectedEditLineStyles?.Count > 0 ? SelectedEditLineStyles : SelectedLineStyleList)
                {
                    if (lineStyle.GuardianPropertyRepresentation.LineStyleDetails.LineColor != newColorValue)
                    {
                        lineStyle.GuardianPropertyRepresentation.LineStyleDetails.LineColor = newColorValue;
                        SetIsDirty();
                    }
                }
            }
        }

        /// <summary>
        /// Applies only to multi-row edits (two or more rows); the value is parsed from its string
        /// form, e.g. "5" becomes weight 5, and IsEditing brackets the loop.
        /// </summary>
        public void EditLineWeight(object lineWeight)
        {
            if (SelectedEditLineStyles is not null && SelectedEditLineStyles.Count > 1)
            {
                IsEditing = true;
                foreach (IPropertyItem lineStyle in SelectedEditLineStyles)
                {
                    lineStyle.GuardianPropertyRepresentation.LineStyleDetails.LineWeight = int.Parse(lineWeight.ToString());
                }
                RefreshProperty(nameof(SelectedItemList));
                IsEditing = false;
            }
        }

        /// <summary>
        /// Same multi-row rule as EditLineWeight; the argument must be a string pattern name, as
        /// chosen from LinePatterns.
        /// </summary>
        public void EditLinePattern(object linePatternName)
        {
            if (SelectedEditLineStyles is not null && SelectedEditLineStyles.Count > 1)
            {
                IsEditing = true;
                foreach (IPropertyItem lineStyle in SelectedEditLineStyles)
                {
                    lineStyle.GuardianPropertyRepresentation.LineStyleDetails.LinePatternName = (string)linePatternName;
                }
                RefreshProperty(nameof(SelectedItemList));
                IsEditing = false;
            }
        }
        public void HandleLineStyleSelectionChanged()
        {
            RefreshProperty(nameof(SelectedLineStyleList));
        }
        /// <summary>
        /// Adds the current grid selection, each item once by reference, to the edited list, so
        /// selections made across several edits accumulate until the next save.
        /// </summary>
        public void SetIsDirty()
        {
            IsDirty = true;
            if (SelectedItemList is not null)
            {
                foreach (object obj in SelectedItemList)
                {
                    if (obj is IPropertyItem lineStyle && !editedLineStyleList.Any(x => (object)x == (object)lineStyle))
                        editedLineStyleList.Add(lineStyle);
                }
            }
        }

        /// <summary>
        /// Runs after a successful save, so the next save starts from an empty edited list.
        /// </summary>
        public void ResetIsDirty()
        {
            IsDirty = false;
            editedLineStyleList.Clear();
        }

        /// <summary>
        /// Mirrors the subscription made in the constructor.
        /// </summary>
        protected override void DisposeManaged()
        {
            if (Context.GuardianPropertyManager is not null)
            {
                Context.GuardianPropertyManager.PropertyItemsRemovedEvent -= GuardianPropertyManager_PropertyItemsRemoved;
            }
        }
        #endregion
    }
}
