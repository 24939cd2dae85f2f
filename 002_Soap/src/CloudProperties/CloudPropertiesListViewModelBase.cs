using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using Autodesk.Revit.DB;
using MelreNix.Model;
using Soap.CloudProperties.Models;
using Soap.GuardianPropertyContract;
using Soap.Models;
using Soap.MVVM;
using Soap.NewDocLoader.Explorer;
using Soap.Revit.Applications;
using Soap.Utils;

namespace Soap.CloudProperties
{
    /// <summary>
    /// Shared list logic of the company (cloud) property dialogs: the previewed items, or the
    /// company's properties of one type fetched page by page; sort, search, the hide-in-project and
    /// unit filters; and download, rename and delete through
    /// CloudPropertyOperations, whose CloudChangeset collects the changes made in the dialog.
    /// </summary>
    public abstract class CloudPropertiesListViewModelBase : ViewModelBase
    {
        private readonly List<IPropertyItem> _previewItems;
        private string _searchText;
        private bool _hideInProject;
        private bool _isSortByName = true;
        private bool _isSortByAuthor;
        private bool _isSortByCreatedDate;
        private bool _isIncludeGeneric = true;
        private bool _isIncludeMetric = true;
        private bool _isIncludeImperial = true;
        private IList _selectedItemList;
        private bool _isDirty;

        protected CloudPropertiesListViewModelBase(PropertyType propertyType, PropertyExplorerContext context,
            Document document, List<IPropertyItem> previewItems, IAssociatedWindow associatedWindow,
            CloudDocumentLazyLoad allCloudProperties, bool isDialogForDownloadAndSync = true)
        {
            PropertyType = propertyType;
            Context = context ?? throw new ArgumentNullException(nameof(context));
            RevitDocument = document;
            _previewItems = previewItems?.ToList();
            AssociatedWindow = associatedWindow;
            IsDialogForDownloadAndSync = isDialogForDownloadAndSync;
            IsFamilyDocument = document?.IsFamilyDocument == true;
            Operations = new CloudPropertyOperations(context, SyncDataProvider, null, associatedWindow);

            SortByFilterOptionCommand = new ActionRelayParameterCommand(SortBySelectedFilterOption);
            FilterForHideProjectPropertiesCommand = new ActionRelayCommand(() => { HideInProject = !HideInProject; FilterChanged(); });
            FilterForGenericPatternCommand = new ActionRelayCommand(() => { IsIncludeGeneric = !IsIncludeGeneric; FilterChanged(); });
            FilterForMetricPatternCommand = new ActionRelayCommand(() => { IsIncludeMetric = !IsIncludeMetric; FilterChanged(); });
            FilterForImperialPatternCommand = new ActionRelayCommand(() => { IsIncludeImperial = !IsIncludeImperial; FilterChanged(); });
            DownloadCommand = new ActionRelayCommand(Download, () => SelectedPropertyItems.Any());
            RenameCommand = new ActionRelayCommand(Rename, () => IsAdminUser && SelectedPropertyItems.Count == 1);
            DeleteCommand = new ActionRelayCommand(Delete, () => IsAdminUser && SelectedPropertyItems.Any());
            PrimaryItemReplacedCallback = (oldItem, newItem) =>
            {
                _previewItems?.Remove(oldItem);
                RefreshList();
                return true;
            };

            AsyncDataProvider = new AsyncDataProvider<CloudProperty>(CloudProperties,
                new AsyncDataProviderOptions
                {
                    FirstPageSize = CloudPropertyOperations.FIRST_PAGE_SIZE,
                    RegularPageSize = CloudPropertyOperations.PAGE_SIZE,
                    FetchThreashold = CloudPropertyOperations.FETCH_THRESHOLD
                },
                associatedWindow?.GetWindow()?.Dispatcher ?? Dispatcher.CurrentDispatcher,
                NewCloudPropertiesArrived, requestActive => IsBusy = requestActive, GetPagedData);
            if (!IsPreview)
                AsyncDataProvider.LastUsedIndex(0, false);
        }

        public PropertyType PropertyType { get; }
        public PropertyExplorerContext Context { get; }
        public Document RevitDocument { get; }
        public CloudPropertyOperations Operations { get; }
        public ISyncDataProvider SyncDataProvider => Context.GuardianPropertyManager?.SyncDataProvider;
        public Func<IPropertyItem, IPropertyItem, bool> PrimaryItemReplacedCallback { get; }
        public List<CloudPropertyChangesetV2> CloudChangeset => Operations.CloudChangeset;
        public ObservableCollection<CloudProperty> CloudProperties { get; } = new ObservableCollection<CloudProperty>();
        public AsyncDataProvider<CloudProperty> AsyncDataProvider { get; private set; }
        public bool IsPreview => _previewItems != null;
        public bool IsDialogForDownloadAndSync { get; }
        public bool IsFamilyDocument { get; }
        public double WindowWidth { get; set; } = 600;
        protected string WorkspaceGuid => Context.GuardianContext?.WorkspaceInfo?.WorkspaceGuid ?? "-";
        public bool IsAdminUser => SoapApplication.LicenseInfo?.IsAdminLogged == true || SoapApplication.LicenseInfo?.IsProjectAdminLogged == true;

        /// <summary>
        /// The previewed items, or the company properties loaded so far.
        /// </summary>
        public IEnumerable<IPropertyItem> AllItems =>
            _previewItems ?? Context.DocumentEntityManager?.GetPropertyItemsByPropertyType(PropertyType, false) ?? Enumerable.Empty<IPropertyItem>();

        /// <summary>
        /// Rebuilt on every read: hide-in-project, unit filters, search, then sort.
        /// </summary>
        public List<IPropertyItem> PropertyItemList
        {
            get
            {
                var items = AllItems.Where(x => x.PropertyType == PropertyType);
                if (HideInProject)
                    items = items.Where(x => !x.IsMatchPresent);
                items = items.Where(IsUnitIncluded);
                var list = Operations.SearchPropertyFilter(items, SearchText).ToList();
                if (IsSortByName)
                    return list.OrderBy(x => x.GuardianPropertyRepresentation?.PropertyBasicInfo?.PropertyName).ToList();
                if (IsSortByAuthor)
                    return list.OrderBy(x => x.GuardianPropertyRepresentation?.PropertyBasicInfo?.ModifedBy).ToList();
                if (IsSortByCreatedDate)
                    return list.OrderByDescending(x => x.GuardianPropertyRepresentation?.PropertyBasicInfo?.ModifiedDateUtc).ToList();
                return list;
            }
        }

        public string SearchText
        {
            get => _searchText;
            set { _searchText = value; OnPropertyChanged(nameof(SearchText)); RefreshList(); }
        }

        public bool HideInProject
        {
            get => _hideInProject;
            set { _hideInProject = value; OnPropertyChanged(nameof(HideInProject)); }
        }

        public bool IsSortByName { get => _isSortByName; set { _isSortByName = value; OnPropertyChanged(nameof(IsSortByName)); } }
        public bool IsSortByAuthor { get => _isSortByAuthor; set { _isSortByAuthor = value; OnPropertyChanged(nameof(IsSortByAuthor)); } }
        public bool IsSortByCreatedDate { get => _isSortByCreatedDate; set { _isSortByCreatedDate = value; OnPropertyChanged(nameof(IsSortByCreatedDate)); } }
        public bool IsIncludeGeneric { get => _isIncludeGeneric; set { _isIncludeGeneric = value; OnPropertyChanged(nameof(IsIncludeGeneric)); } }
        public bool IsIncludeMetric { get => _isIncludeMetric; set { _isIncludeMetric = value; OnPropertyChanged(nameof(IsIncludeMetric)); } }
        public bool IsIncludeImperial { get => _isIncludeImperial; set { _isIncludeImperial = value; OnPropertyChanged(nameof(IsIncludeImperial)); } }

        public IList SelectedItemList
        {
            get => _selectedItemList;
            set
            {
                _selectedItemList = value;
                OnPropertyChanged(nameof(SelectedItemList));
                // Boxes showing the selected item's values (the line styles' weight and pattern)
                // take the new item's values here, before the list's SelectionChanged; IsEditing
                // keeps that from editing the selection.
                IsEditing = true;
                OnPropertyChanged(nameof(SelectedItem));
                IsEditing = false;
            }
        }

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
        public bool IsEditing { get; set; }
        public bool IsSelectionChanging { get; set; }
        protected List<IPropertyItem> EditedItems { get; } = new List<IPropertyItem>();

        public ActionRelayParameterCommand SortByFilterOptionCommand { get; }
        public ActionRelayCommand FilterForHideProjectPropertiesCommand { get; }
        public ActionRelayCommand FilterForGenericPatternCommand { get; }
        public ActionRelayCommand FilterForMetricPatternCommand { get; }
        public ActionRelayCommand FilterForImperialPatternCommand { get; }
        public ActionRelayCommand DownloadCommand { get; }
        public ActionRelayCommand RenameCommand { get; }
        public ActionRelayCommand DeleteCommand { get; }

        /// <summary>
        /// One page of the company's properties of this dialog's type, with the current sort,
        /// unit filters and search.
        /// </summary>
        protected abstract IPagedDataResponse<CloudProperty> GetPagedData(string continuationToken,
            string customPagingContinuationCode, int skipCount, int pageSize);

        /// <summary>
        /// Restarts paging with the current sort, filters and search (not in preview mode, whose
        /// items are fixed).
        /// </summary>
        public void LoadPagedData()
        {
            if (IsPreview)
            {
                RefreshList();
                return;
            }
            CloudProperties.Clear();
            AsyncDataProvider = new AsyncDataProvider<CloudProperty>(CloudProperties, AsyncDataProvider.Options,
                AsyncDataProvider.UIDispatcher, NewCloudPropertiesArrived, AsyncDataProvider.DataFetchingStatusUpdated, GetPagedData);
            OnPropertyChanged(nameof(AsyncDataProvider));
            AsyncDataProvider.LastUsedIndex(0, false);
            RefreshList();
        }

        /// <summary>
        /// Offers a unit filter only for the units the previewed items use.
        /// </summary>
        public void AddFilterForPreview()
        {
            var units = AllItems.Select(x => x.GuardianPropertyRepresentation?.GuardianDisplayUnitSystem).ToList();
            Operations.HasGenericPatterns = units.Any(x => x == 0);
            Operations.HasMetricPatterns = units.Any(x => x == 1);
            Operations.HasImperialPatterns = units.Any(x => x == 2);
            (AssociatedWindow as ICloudFilterExplorerView)?.AddUnitFilters(Operations.HasGenericPatterns,
                Operations.HasMetricPatterns, Operations.HasImperialPatterns);
            RefreshList();
        }

        public void SetIsDirty()
        {
            _isDirty = true;
            foreach (var item in SelectedPropertyItems.Where(x => !EditedItems.Contains(x)))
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
        /// Clears the edit flags when the window closes.
        /// </summary>
        public void ResetIsDirtyForAllEditedProperties() => ResetIsDirty();

        public void HandleDisciplineChanged() => RefreshProperty(nameof(SelectedItem));

        public void HandleCategorySelectionChange(object sender)
        {
            if (!IsSelectionChanging && sender != null)
                SetIsDirty();
        }

        private bool IsUnitIncluded(IPropertyItem item)
        {
            switch (item.GuardianPropertyRepresentation?.GuardianDisplayUnitSystem)
            {
                case 0: return IsIncludeGeneric;
                case 1: return IsIncludeMetric;
                case 2: return IsIncludeImperial;
                default: return true;
            }
        }

        private void NewCloudPropertiesArrived(IEnumerable<CloudProperty> newRecords)
        {
            if (newRecords == null) return;
            Operations.EnsureNewCloudPropertiesInDocLoader(newRecords.ToList(), CloudProperties, AllItems.ToList());
            RefreshList();
        }

        private void SortBySelectedFilterOption(object value)
        {
            if (value == null) return;
            switch ((SortPropertiesBy)Convert.ToInt32(value))
            {
                case SortPropertiesBy.Name:
                    IsSortByAuthor = IsSortByCreatedDate = false;
                    IsSortByName = true;
                    break;
                case SortPropertiesBy.Author:
                    IsSortByName = IsSortByCreatedDate = false;
                    IsSortByAuthor = true;
                    break;
                case SortPropertiesBy.Date:
                    IsSortByName = IsSortByAuthor = false;
                    IsSortByCreatedDate = true;
                    break;
            }
            FilterChanged();
        }

        private void FilterChanged()
        {
            if (IsPreview)
                RefreshList();
            else
                LoadPagedData();
        }

        private void Download()
        {
            Operations.DownloadRevitPropertyFromCloud(SelectedPropertyItems, IsAdminUser, PrimaryItemReplacedCallback);
            RefreshList();
        }

        private void Rename()
        {
            if (Operations.RenameCloudPropertyItem(SelectedPropertyItems, AllItems.ToList()))
                RefreshList();
        }

        private void Delete()
        {
            if (Operations.DeleteCloudPropertyItem(SelectedPropertyItems, AllItems.ToList()))
            {
                foreach (var item in SelectedPropertyItems)
                    _previewItems?.Remove(item);
                RefreshList();
            }
        }
    }
}
