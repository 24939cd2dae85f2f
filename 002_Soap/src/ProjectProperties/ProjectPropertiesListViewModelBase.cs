using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using MelreNix.Model;
using Soap.CloudProperties;
using Soap.CustomControls;
using Soap.GuardianPropertyContract;
using Soap.Models;
using Soap.MVVM;
using Soap.NewDocLoader.Entity;
using Soap.NewDocLoader.Explorer;
using Soap.Properties;
using Soap.Utils;

namespace Soap.ProjectProperties
{
    /// <summary>
    /// Shared list logic of the project property dialogs (fill patterns, view filters, shared
    /// parameters, system family types): the in-scope or preview items of one property type,
    /// search, sort, the hide-in-cloud and out-of-sync filters, and rename, delete, history,
    /// upload and sync through GuardianPropertyOperations, as ProjectLinePatternViewModel and
    /// ProjectLineStylesViewModel do for their types.
    /// </summary>
    public abstract class ProjectPropertiesListViewModelBase : ViewModelBase
    {
        protected readonly PropertyType PropertyType;
        protected readonly Document RevitDocument;
        protected readonly GuardianPropertyOperations PropertyOperations;
        protected readonly SyncedCloudPropertyState SyncedCloudPropertyState;
        private IList<IPropertyItem> _previewItems;
        private string _searchText;
        private bool _hideInCloud;
        private bool _showOnlyOutOfSyncProperties;
        private bool _isSortByName = true;
        private bool _isSortByDate;
        private bool _isSortByAuthor;
        private IList _selectedItemList;
        private bool _isDirty;

        protected ProjectPropertiesListViewModelBase(PropertyType propertyType, PropertyExplorerContext context,
            IAssociatedWindow associatedWindow, List<IPropertyItem> previewItems, bool performInitOperations,
            bool isForUploadAndSync = true)
        {
            PropertyType = propertyType;
            Context = context ?? throw new ArgumentNullException(nameof(context));
            RevitDocument = GPM.MainDocumentWrapper.GetRevitDocument();
            SyncDataProvider = GPM.SyncDataProvider;
            AssociatedWindow = associatedWindow;
            _previewItems = previewItems?.ToList();
            ProjectCookie = (GPM as GuardianProjectPropertyManager)?.ProjectGuid;
            IsDialogForUploadAndSync = isForUploadAndSync;
            PropertyOperations = new GuardianPropertyOperations(RevitDocument, Context, AssociatedWindow);
            // Only the full-project entry point cleans stale cloud cookies and fetches history.
            if (performInitOperations)
            {
                SyncedCloudPropertyState = CloudPropertyHelper.CleanupInvalidCloudPropertyCookies(RevitDocument,
                    Context.GuardianContext.WorkspaceInfo.WorkspaceGuid, new List<PropertyType> { propertyType },
                    null, null, null, null);
                PropertyOperations.FetchHistoryInBatchesAsync(AllItemsInScope?.ToList(), ProjectCookie);
            }

            SortByFilterOptionCommand = new ActionRelayParameterCommand(SortBySelectedFilterOption);
            HideCloudPropertiesCommand = new ActionRelayCommand(HideCloudProperties, CanExecuteFilterCommands);
            ApplyShowOnlyOutOfSyncPropertiesFilterCommand = new ActionRelayCommand(ApplyShowOnlyOutOfSyncPropertiesFilter, CanExecuteFilterCommands);
            RenameCommand = new ActionRelayCommand(RenameSelected, () => SelectedPropertyItems.Count == 1 && SelectedPropertyItems[0].CanBeRenamed());
            DeleteCommand = new ActionRelayCommand(DeleteSelected, () => SelectedPropertyItems.Count > 0);
            ProceedWithPrimaryActionCommand = new ActionRelayCommand(ProceedWithPrimaryAction, CanExecuteProceedWithPrimaryAction);
            SyncActionCommand = new ActionRelayParameterCommand(SyncAction);
            PrimaryItemReplacedCallback = (oldItem, newItem) => RemoveReplacedPrimaryItem(oldItem, newItem);

            _ = GuardianPropertyOperations.PopulateSyncInfoForAllElementsAsync(SyncDataProvider, AllItemsInScope, SyncedCloudPropertyState);
            _ = AsyncUtils.ProcessInBatches(AllItemsInScope, x => (x as RevitEntity)?.getPreviewImageAsync(), 8);
            if (GPM != null)
                GPM.PropertyItemsRemovedEvent += GuardianPropertyManager_PropertyItemsRemovedEvent;
        }

        public PropertyExplorerContext Context { get; }
        public GuardianPropertyManager GPM => Context.GuardianPropertyManager;
        public ISyncDataProvider SyncDataProvider { get; }
        public string ProjectCookie { get; }
        public Func<IPropertyItem, IPropertyItem, bool> PrimaryItemReplacedCallback { get; }
        public bool IsDialogForUploadAndSync { get; }
        public string OkCaption => IsDialogForUploadAndSync ? Resources.Common_UploadAndSync : Resources.Common_Ok;

        /// <summary>
        /// Preview mode shows only the given items; otherwise the manager's in-scope items of the
        /// dialog's property type.
        /// </summary>
        public IEnumerable<IPropertyItem> AllItemsInScope =>
            _previewItems ?? GPM?.DEM?.GetPropertyItemsByPropertyType(PropertyType);

        /// <summary>
        /// Rebuilt on every read: filters, search, then sort.
        /// </summary>
        public List<IPropertyItem> PropertyItemList
        {
            get
            {
                var items = AllItemsInScope ?? Enumerable.Empty<IPropertyItem>();
                if (ShowOnlyOutOfSyncProperties)
                    items = items.Where(x => !x.IsInSync && x.IsLinked);
                if (HideInCloud)
                    items = items.Where(x => !x.IsMatchPresent);
                var list = GuardianPropertyOperations.SearchPropertyItems(items.Where(x => x.UPI.PropertyType == PropertyType), SearchText).ToList();
                if (IsSortByName)
                    return list.OrderBy(x => x?.Name).ToList();
                if (IsSortByAuthor)
                    return list.OrderBy(x => x?.ElementChangesets?.OrderByDescending(c => c?.ChangeDateLocalTime).FirstOrDefault()?.Username).ToList();
                if (IsSortByDate)
                    return list.OrderByDescending(x => x?.ElementChangesets?.OrderByDescending(c => c?.ChangeDateLocalTime).FirstOrDefault()?.ChangeDateLocalTime).ToList();
                return list;
            }
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                if (string.Equals(_searchText, value, StringComparison.Ordinal)) return;
                _searchText = value;
                OnPropertyChanged(nameof(SearchText));
                RefreshList();
            }
        }

        public bool HideInCloud
        {
            get => _hideInCloud;
            set { _hideInCloud = value; OnPropertyChanged(nameof(HideInCloud)); RefreshList(); }
        }

        public bool ShowOnlyOutOfSyncProperties
        {
            get => _showOnlyOutOfSyncProperties;
            set { _showOnlyOutOfSyncProperties = value; OnPropertyChanged(nameof(ShowOnlyOutOfSyncProperties)); RefreshList(); }
        }

        public bool IsSortByName
        {
            get => _isSortByName;
            set { _isSortByName = value; OnPropertyChanged(nameof(IsSortByName)); }
        }

        public bool IsSortByDate
        {
            get => _isSortByDate;
            set { _isSortByDate = value; OnPropertyChanged(nameof(IsSortByDate)); }
        }

        public bool IsSortByAuthor
        {
            get => _isSortByAuthor;
            set { _isSortByAuthor = value; OnPropertyChanged(nameof(IsSortByAuthor)); }
        }

        /// <summary>
        /// Bound from the view's multi-selection.
        /// </summary>
        public IList SelectedItemList
        {
            get => _selectedItemList;
            set
            {
                _selectedItemList = value;
                OnPropertyChanged(nameof(SelectedItemList));
                OnPropertyChanged(nameof(SelectedPropertyItems));
                OnPropertyChanged(nameof(SelectedItem));
            }
        }

        /// <summary>
        /// The IPropertyItem entries of the selection, without repeats, in selection order.
        /// </summary>
        public List<IPropertyItem> SelectedPropertyItems =>
            SelectedItemList?.OfType<IPropertyItem>().Distinct().ToList() ?? new List<IPropertyItem>();

        public IPropertyItem SelectedItem => SelectedPropertyItems.FirstOrDefault();

        /// <summary>
        /// The name the view binds the list under; raised along with PropertyItemList.
        /// </summary>
        protected virtual string ListAliasName => null;

        protected void RefreshList()
        {
            RefreshProperty(nameof(PropertyItemList));
            if (ListAliasName != null)
                RefreshProperty(ListAliasName);
        }

        public bool IsDirty => _isDirty;
        public bool IsSelectionChanging { get; set; }

        public ActionRelayParameterCommand SortByFilterOptionCommand { get; }
        public ActionRelayCommand HideCloudPropertiesCommand { get; }
        public ActionRelayCommand ApplyShowOnlyOutOfSyncPropertiesFilterCommand { get; }
        public ActionRelayCommand RenameCommand { get; }
        public ActionRelayCommand DeleteCommand { get; }
        public ActionRelayCommand ProceedWithPrimaryActionCommand { get; }
        public ActionRelayParameterCommand SyncActionCommand { get; }

        /// <summary>
        /// Adds the current selection to the edited set; edits accumulate until a reset.
        /// </summary>
        public void SetIsDirty()
        {
            _isDirty = true;
            foreach (var item in SelectedPropertyItems)
                if (!EditedItems.Contains(item))
                    EditedItems.Add(item);
            OnPropertyChanged(nameof(IsDirty));
        }

        public void ResetIsDirty()
        {
            _isDirty = false;
            EditedItems.Clear();
            OnPropertyChanged(nameof(IsDirty));
        }

        /// <summary>
        /// Clears the edit flags when the window closes, so pending dirty state does not carry
        /// into the next opening.
        /// </summary>
        public void ResetIsDirtyForAllEditedProperties() => ResetIsDirty();

        protected List<IPropertyItem> EditedItems { get; } = new List<IPropertyItem>();

        private void RenameSelected()
        {
            if (PropertyOperations.RenameRevitPropertyItem(SelectedItem, SelectedPropertyItems))
                RefreshList();
        }

        private void DeleteSelected()
        {
            if (PropertyOperations.DeleteRevitPropertyItems(SelectedPropertyItems))
                RefreshList();
        }

        private void ProceedWithPrimaryAction()
        {
            if (IsDialogForUploadAndSync)
            {
                PropertyOperations.UploadRevitPropertyItemsToCloud(SelectedPropertyItems.Where(x => x.IsSyncablePopulated).ToList(),
                    SyncDataProvider, PrimaryItemReplacedCallback);
                if (HideInCloud || ShowOnlyOutOfSyncProperties)
                    RefreshList();
            }
            else
            {
                // Picker mode: the selection is confirmed and the window closes.
                DialogResult = true;
                var window = AssociatedWindow?.GetWindow();
                if (window != null)
                {
                    window.DialogResult = true;
                    window.Close();
                }
            }
        }

        private bool CanExecuteProceedWithPrimaryAction() =>
            IsDialogForUploadAndSync ? SelectedPropertyItems.Any(x => x.IsSyncablePopulated) : SelectedItem != null;

        private void SyncAction(object param)
        {
            PropertyOperations.RevitPropertyItemSyncAction(param, SyncDataProvider, PrimaryItemReplacedCallback);
            RefreshList();
        }

        private void SortBySelectedFilterOption(object value)
        {
            if (value == null) return;
            switch ((SortPropertiesBy)Convert.ToInt32(value))
            {
                case SortPropertiesBy.Name:
                    IsSortByAuthor = IsSortByDate = false;
                    IsSortByName = true;
                    break;
                case SortPropertiesBy.Author:
                    IsSortByName = IsSortByDate = false;
                    IsSortByAuthor = true;
                    break;
                case SortPropertiesBy.Date:
                    IsSortByName = IsSortByAuthor = false;
                    IsSortByDate = true;
                    break;
            }
            RefreshList();
        }

        private void HideCloudProperties() => HideInCloud = !HideInCloud;

        private void ApplyShowOnlyOutOfSyncPropertiesFilter() => ShowOnlyOutOfSyncProperties = !ShowOnlyOutOfSyncProperties;

        /// <summary>
        /// Filters stay disabled until every in-scope item has its sync data.
        /// </summary>
        private bool CanExecuteFilterCommands() => !(AllItemsInScope?.Any(x => !x.IsSyncablePopulated) ?? true);

        /// <summary>
        /// Sync may call this from a worker thread, so the list work runs on the window's dispatcher.
        /// </summary>
        public bool RemoveReplacedPrimaryItem(IPropertyItem oldItem, IPropertyItem newItem)
        {
            AssociatedWindow?.GetWindow()?.Dispatcher.Invoke(() =>
            {
                if (_previewItems?.Contains(oldItem) == true)
                {
                    _previewItems.Remove(oldItem);
                    GPM?.DEM?.RemoveFromBag(oldItem);
                }
                RefreshList();
            });
            return true;
        }

        private void GuardianPropertyManager_PropertyItemsRemovedEvent(List<IPropertyItem> propertyItems)
        {
            if (_previewItems == null) return;
            foreach (var removed in propertyItems)
                _previewItems.Remove(removed);
        }

        protected override void DisposeManaged()
        {
            if (GPM != null)
                GPM.PropertyItemsRemovedEvent -= GuardianPropertyManager_PropertyItemsRemovedEvent;
        }
    }
}
