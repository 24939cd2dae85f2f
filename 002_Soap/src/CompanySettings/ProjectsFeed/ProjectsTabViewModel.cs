/*
 * Drives one tab of the projects feed. It lays out the tab's grid columns, sorts and filters from
 * the tab profile or the stored custom tab setting, fetches the feed page by page, and builds the
 * fetched projects and project groups into a tree under VisualRoot. Load runs PopulateColumns,
 * EnsureHeaderSearch and InitializeFilter, then LoadItemsAsync, which resets the master collection
 * and the tree and creates an AsyncDataProvider that calls GetPagedProjectFeedInfo for each
 * request and NewProjectFeedInfoArriverd for each batch. Each batch is checked against
 * RequestOption and the FilterViewModel, merged into MasterProjectsFeedInfo without duplicating
 * projects or groups, and rebuilt into the tree by PrepareHierarchy. The selection properties all
 * read through a TreeViewSelectionHandler that the view hands in, and cancelling works in two
 * steps: a new load only raises a flag, and the next page request cancels the previous token.
 */
using MelreNix.Model;
using Soap.CompanySettings.ProjectsFeed.LocalProfile;
using Soap.CompanySettings.ProjectsFeed.Filter;
using Soap.CompanySettings.ProjectsFeed.ProjectGroup;
using Soap.CustomControls;
using Soap.CustomControls.TreeListView;
using Soap.CustomControls.TreeListView.FilterControl;
using Soap.Labels;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Soap.Utils;
using Soap.VisualHierarchy;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;


namespace Soap.CompanySettings.ProjectsFeed
{
    public class ProjectsTabViewModel : ProjectsTabViewModelBase
    {

        // Nullable full-resolution filtered model count from API (TotalRecordCount).
        // Used ONLY by the ProjectDialog; never displayed on the CS grid.
        private long? _filteredModelsCount = null;
        /// <summary>
        /// Full-resolution filtered model count across all pages. Null until the
        /// first successful paginated fetch completes. Raw numeric — consumers
        /// decide formatting.
        /// </summary>
        public long? FilteredModelsCount
        {
            // Written only by UpdateFilteredCount, on the dispatcher thread, after a paged
            // response that carries a TotalRecordCount; a response without a count leaves the
            // previous value in place.
            get => _filteredModelsCount;
            set
            {
                // Nullable.Equals treats two nulls as equal and otherwise compares the values, so
                // setting 120 when the count is already 120 raises no change notification.
                if (System.Nullable.Equals(_filteredModelsCount, value)) return;
                _filteredModelsCount = value;
                RefreshProperty(nameof(FilteredModelsCount));
            }
        }

        // ProjectDialog display string, formatted eagerly in UpdateFilteredCount.
        private string _filteredModelsContent = null;
        public string FilteredModelsContent
        {
            get => _filteredModelsContent;
            set
            {
                // Ordinal comparison keeps a repeated text from re-raising the notification;
                // UpdateFilteredCount sets this together with FilteredModelsCount, so the two stay
                // in step.
                if (string.Equals(_filteredModelsContent, value, StringComparison.Ordinal)) return;
                _filteredModelsContent = value;
                RefreshProperty(nameof(FilteredModelsContent));
            }
        }

        /// <summary>
        /// Taken from the parent ProjectsViewModel in the constructor; pagination updates,
        /// filtering, sorting and the filtered count are posted through it from
        /// GetPagedProjectFeedInfo and the tree methods.
        /// </summary>
        private readonly Dispatcher UIDispatcher;
        private readonly ProjectsViewModel _projectsViewModel;
        /// <summary>
        /// Created in the constructor with this tab and the dispatcher, so it is never null
        /// afterwards; it supplies the effective page size, the provider options and the
        /// PaginationModel whose PageSkip the fetch reads and writes back.
        /// </summary>
        private readonly PaginationAction _paginationAction;
        /// <summary>
        /// True only while a page request runs right after a previous token was cancelled; while it
        /// is set, DataFetchingStatusUpdatedDelegateProjectsFeedInfo ignores status changes, so the
        /// old request cannot flip IsProjectLoadingRequest. A completed fetch or a merged batch
        /// clears it.
        /// </summary>
        private bool requestCancelled = false;
        /// <summary>
        /// Raised by CancelProjectPreviousRequest and consumed by the next GetPagedProjectFeedInfo,
        /// which cancels the old token and lowers the flag.
        /// </summary>
        private bool cancelPreviousRequest = false;
        /// <summary>
        /// Null until the first page request; each request replaces it with a new source, so only
        /// the latest request's token can be cancelled by the next load.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource = null;

        #region Page specific Properties
        /// <summary>
        /// Looks up the stored tab with the same CustomTabGuid in the workspace setting; a missing
        /// view model, workspace setting, tab list or match passes null to
        /// SetOriginalCustomTabSetting. The constructor calls it before pagination is initialized.
        /// </summary>
        public void LoadOriginalCustomSetting()
        {
            var existingTabsInCustomSetting = _projectsViewModel?.LocalWorkspaceSetting?.CustomTabsSettings;
            var originalCustomSetting = existingTabsInCustomSetting?.FirstOrDefault(x => x.CustomTabGuid == CustomSetting.CustomTabGuid);
            SetOriginalCustomTabSetting(originalCustomSetting);
        }

        /// <summary>
        /// The order matters: the original is reloaded first so that SetCloneCustomTabSetting
        /// copies from the stored state and not from a stale original.
        /// </summary>
        public void AcquireCustomTabSettingFromOriginal()
        {
            LoadOriginalCustomSetting();

            // acquire from original
            SetCloneCustomTabSetting();
        }
        /// <summary>
        /// Starts true and is set true again at the start of Load; Load clears it as soon as
        /// LoadItemsAsync has set up the data provider, which is before any page has arrived.
        /// </summary>
        internal bool _isInitializing = true;

        private bool _isItemsLoading;
        /// <summary>
        /// It returns TRUE if the loading process is ongoing.
        /// </summary>
        public bool IsItemsLoading
        {
            get => _isItemsLoading;
            set
            {
                // Set true at the start of LoadItemsAsync and set false in the finally block of
                // GetPagedProjectFeedInfo, so it drops even when the fetch throws.
                if (_isItemsLoading == value) return;
                _isItemsLoading = value;
                RefreshProperty();
            }
        }

        private bool _isItemsLoaded;
        /// <summary>
        /// It returns TRUE if loading process is finished.
        /// </summary>
        public bool IsItemsLoaded
        {
            get => _isItemsLoaded;
            set
            {
                // Set false when a load starts and true once a page request returns without a
                // cancellation exception; EnsureHeaderSearch reloads only when this is true, which
                // keeps a first Load from starting a second one.
                if (_isItemsLoaded == value) return;
                _isItemsLoaded = value;
                RefreshProperty();
            }
        }

        private ProjectFeedHierarchyItem _rootItem;
        public ProjectFeedHierarchyItem RootItem
        {
            // Replaced on every load by CreateProjectRooItem; it is the payload parent that
            // PrepareHierarchy gives to new first-level items.
            get => _rootItem;
            set
            {
                if (_rootItem == value)
                    return;

                _rootItem = value;
                RefreshProperty();
            }
        }

        /// <summary>
        /// The same instance is handed to each new AsyncDataProvider and is the one
        /// NewProjectFeedInfoArriverd merges into; ResetMasterProjectFeedInfoCollection clears it
        /// in place, so bindings to this instance stay attached across reloads.
        /// </summary>
        private ObservableCollection<ProjectFeedInfo> _projectFeedInfoCollection = new ObservableCollection<ProjectFeedInfo>();

        // added in 3.1.92
        private TreeViewSelectionHandler<GenericHierarchyItem> _selectionHandler;

        // added in 3.1.92
        private TreeViewSelectionHandler<GenericHierarchyItem> SelectionHandler
        {
            // Set by the view through SetTreeViewSelections and set to null by
            // UnSelectTreeViewItems. Every selection property below reads through it, so the
            // setter raises a change for each of them.
            get => _selectionHandler;
            set
            {
                if (_selectionHandler == value)
                    return;

                _selectionHandler = value;
                RefreshProperty(nameof(SelectedGenericHierarchyItems));
                RefreshProperty(nameof(SelectedHierarchyItems));
                RefreshProperty(nameof(SelectedGroups));
                RefreshProperty(nameof(IsGroupSelected));
                RefreshProperty(nameof(SelectedProjects));
                RefreshProperty(nameof(IsProjectSelected));
                RefreshProperty(nameof(SelectedIndividualProjects));
                RefreshProperty(nameof(SelectedChildProjects));
                RefreshProperty(nameof(LastSelectedHierarchyItem));
                RefreshProperty(nameof(SelectionHandler));
            }
        }

        /// <summary>
        /// The setter also notifies HasMasterProjectFeedInfoExists, which is computed from this
        /// collection.
        /// </summary>
        public ObservableCollection<ProjectFeedInfo> MasterProjectsFeedInfo
        {
            get => _projectFeedInfoCollection;
            set
            {
                if (_projectFeedInfoCollection == value)
                    return;

                _projectFeedInfoCollection = value;
                RefreshProperty(nameof(HasMasterProjectFeedInfoExists));
                RefreshProperty();
            }
        }

        private FilterViewModel _filter;
        public FilterViewModel Filter
        {
            // MyEmail reads Filter.ShowOnlyMyProjects without a null check, so this must be set
            // before PrepareRequestOption or ValidateIndividualOrChildProject runs; Load calls
            // InitializeFilter before LoadItemsAsync, and ResetFilter sets it to null so that the
            // next Load creates a fresh one.
            get => _filter;
            set
            {
                if (_filter == value) return;
                _filter = value;
                RefreshProperty();
                RefreshProperty(nameof(MyEmail));
            }
        }

        private bool _showClose = false;
        public bool ShowClose
        {
            get => _showClose;
            set
            {
                if (_showClose == value) return;
                _showClose = value;
                RefreshProperty();
            }
        }

        private bool _isProjectLoadingRequest = false;
        public bool IsProjectLoadingRequest
        {
            // Driven by the data provider's status callback; while requestCancelled is set those
            // updates are dropped.
            get => _isProjectLoadingRequest;
            set
            {
                if (_isProjectLoadingRequest == value) return;
                _isProjectLoadingRequest = value;
                RefreshProperty();
            }
        }

        private List<TaggbleItem> _activeFilters;
        public List<TaggbleItem> ActiveFilters
        {
            // PopulateActiveFilters always assigns a newly built list, so the reference check lets
            // every rebuild through and raises a notification each time.
            get => _activeFilters;
            set
            {
                if (_activeFilters == value) return;
                _activeFilters = value;
                RefreshProperty("IsFilterActive");
                RefreshProperty();

            }
        }

        #endregion

        /// <summary>
        /// Null when the parent view model is null; callers that filter it check for null first.
        /// </summary>
        private List<ProjectInfo> LocalOpenProjects => _projectsViewModel?.LocalOpenProjects;

        /// <summary>
        /// The parent tab container; the constructor takes the dispatcher and window from it, and
        /// validation reads its current open project and its register and unregister flags.
        /// </summary>
        public ProjectsViewModel ProjectsViewModel => _projectsViewModel;
        public ProjectDialogProfile DialogProfile => _projectsViewModel?.DialogProfile;

        /// <summary>
        /// Pass-throughs to the pagination action created in the constructor, so they can be bound
        /// as soon as the tab exists.
        /// </summary>
        public PaginationAction PaginationAction => _paginationAction;
        public PaginationModel PaginationModel => _paginationAction.PaginationModel;
        public ActionRelayParameterCommand PageConfigurationChangedCommand => _paginationAction.PageConfigurationChangedCommand;

        /// <summary>
        /// False for both a null and an empty collection; PrepareHierarchy returns early on false,
        /// so an empty batch builds nothing.
        /// </summary>
        public bool HasMasterProjectFeedInfoExists => MasterProjectsFeedInfo?.Any() == true;

        /// <summary>
        /// Works with checkboxes on GenericHierarchyItems
        /// </summary>
        public RangeObservableCollection<GenericHierarchyItem> SelectedGenericHierarchyItems => SelectionHandler?.SelectedList;
        /// <summary>
        /// Returns null rather than an empty sequence when nothing is selected, so callers use ?.
        /// on it. The query is deferred, so it reflects the handler's list at the moment it is
        /// enumerated; a payload of another type passes the null check and becomes a null element
        /// through as.
        /// </summary>
        public IEnumerable<ProjectFeedHierarchyItem> SelectedHierarchyItems
        {
            get
            {
                if (SelectedGenericHierarchyItems?.Any() == true)
                {
                    return SelectedGenericHierarchyItems
                        .Where(x => x.Payload != null)
                        .Select(x => x.Payload as ProjectFeedHierarchyItem);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Added in 3.1.87
        /// </summary>
        public IEnumerable<ProjectGroupInfo> SelectedGroups => GetSelectedGroups();

        /// <summary>
        /// Whether any group is selected; added in 3.1.87
        /// </summary>
        public bool IsGroupSelected => SelectedGroups?.AnyNN() == true;

        /// <summary>
        /// Every project feed item in the tree, groups and their child projects included.
        /// </summary>
        public List<ProjectFeedHierarchyItem> SourceProjects
        {
            // Walks VisualRoot and all of its descendants through Dependencies and collects every
            // payload of the feed item type, so groups and their child projects appear in one flat
            // list; with no VisualRoot the result is an empty list, not null.
            get
            {
                var items = new List<ProjectFeedHierarchyItem>();
                if (VisualRoot != null)
                {
                    TraversalUtils.Traverse_PerformActionSelfAndChildren<GenericHierarchyItem>(VisualRoot, x => x?.Dependencies, x =>
                    {
                        if (x?.Payload is ProjectFeedHierarchyItem item)
                            items.Add(item);
                    });
                }
                return items;
            }
        }

        /// <summary>
        /// Groups are left out; this is null when nothing is selected or when the selection holds
        /// only groups.
        /// </summary>
        public IEnumerable<ProjectInfo> SelectedProjects => GetSelectedIndividualOrChildProjects();

        /// <summary>
        /// Added in 3.1.87
        /// </summary>
        public IEnumerable<ProjectInfo> SelectedIndividualProjects => GetSelectedIndividualProjects();

        /// <summary>
        /// Added in 3.1.87
        /// </summary>
        public IEnumerable<ProjectInfo> SelectedChildProjects => GetSelectedChildProjects();
        /// <summary>
        /// Null when there is no handler, no last selection, no payload, or a payload that is not a
        /// feed hierarchy item.
        /// </summary>
        public ProjectFeedHierarchyItem LastSelectedHierarchyItem
        {
            get
            {
                if (SelectionHandler != null
                    && SelectionHandler.LastSelection != null
                    && SelectionHandler.LastSelection.Payload != null)
                {
                    return SelectionHandler.LastSelection.Payload as ProjectFeedHierarchyItem;
                }
                return null;
            }
        }

        /// <summary>
        /// Whether any project or child project is selected
        /// added in 3.1.87 release
        /// </summary>
        public bool IsProjectSelected => SelectedProjects?.AnyNN() == true;

        /// <summary>
        /// Handed to GenericHierarchyRoot.Create and to every AddProjectFeedHierarchyItem call, so
        /// all tree items built by this tab share these display settings.
        /// </summary>
        private GenericHierarchyDisplayContext _displayContext
            = new GenericHierarchyDisplayContext
            {
                AllowEmptyParents = true
            };

        public GenericHierarchyDisplayContext DisplayContext
        {
            get => _displayContext;
            set
            {
                if (_displayContext == value) return;
                _displayContext = value;
                RefreshProperty();
            }
        }

        private object _contextMenuOwnerItem = null;
        /// <summary>
        /// Set from the view when a context menu opens; the setter also notifies
        /// ContextMenuOwnerItemDataContext, which is derived from it.
        /// </summary>
        public object ContextMenuOwnerItem
        {
            get => _contextMenuOwnerItem;
            set
            {
                if (_contextMenuOwnerItem == value)
                    return;

                _contextMenuOwnerItem = value;
                RefreshProperty(nameof(ContextMenuOwnerItemDataContext));
                RefreshProperty();
            }
        }

        /// <summary>
        /// Returns the feed payload only when the owner is a TreeListViewItem whose DataContext is
        /// a GenericHierarchyItem carrying a ProjectFeedHierarchyItem; any other owner, including
        /// null, gives null.
        /// </summary>
        public ProjectFeedHierarchyItem ContextMenuOwnerItemDataContext
        {
            get
            {
                if (ContextMenuOwnerItem is TreeListViewItem owner
                    && owner.DataContext is GenericHierarchyItem
                    && (owner.DataContext as GenericHierarchyItem).Payload is ProjectFeedHierarchyItem)
                {
                    return (owner.DataContext as GenericHierarchyItem).Payload as ProjectFeedHierarchyItem;
                }
                return null;
            }
        }

        /// <summary>
        /// "-" stands for no restriction by user: ValidateIndividualOrChildProject skips the
        /// administrator check when it sees "-" or a blank value, and PrepareRequestOption sends
        /// the same value as UserEmail.
        /// </summary>
        private string MyEmail
        {
            get
            {
                if (Filter.ShowOnlyMyProjects)
                {
                    return SoapApplication.LicenseInfo.UserEmail;
                }
                else
                {
                    return "-";
                }
            }
        }
        [Obsolete("Not in use.", error: true)]
        private bool IsFilterActive
        {
            get
            {
                bool filterCount = ActiveFilters?.Any() == true;
                bool multiValFilterCount = RequestOption?.Filter?.Filters != null && RequestOption.Filter.Filters.Any();
                bool rangeValFilterCount = RequestOption?.Filter?.RangeFilters != null && RequestOption.Filter.RangeFilters.Any();
                bool tagFilterCount = RequestOption?.Filter?.TagFilter != null;

                return filterCount || multiValFilterCount || rangeValFilterCount || tagFilterCount;
            }
        }

        /// <summary>
        /// A tab for a newly made tab setting, with a first-time profile built from it.
        /// </summary>
        public static ProjectsTabViewModel CreateProjectsTabViewModel(CustomTabSettings tabSetting, ProjectsViewModel projectsViewModel, ProfileManager profileManager)
        {
            // A null ProfileManager passes a null tab profile to the constructor, and members that
            // read TabProfile then fall back to the custom tab setting.
            return new ProjectsTabViewModel(projectsViewModel, tabSetting, profileManager?.GetTabProfile(tabSetting));
        }

        /// <summary>
        /// The steps run in a fixed order: the dispatcher and window come from the parent, the
        /// content view is created and bound to this tab, the pagination action is built with the
        /// dispatcher, the stored tab setting is loaded before pagination is initialized, and the
        /// commands and gear menu are created last. No data is fetched here; that starts with Load.
        /// </summary>
        public ProjectsTabViewModel(
            ProjectsViewModel projectsViewModel,
            CustomTabSettings clonedTabSetting,
            TabProfile tabProfile
        )
            : base(
                  customTabSetting: clonedTabSetting,
                  tabProfile: tabProfile
                  )
        {
            // original view model
            _projectsViewModel = projectsViewModel;
            // The parent is dereferenced without a null check here, so a null ProjectsViewModel
            // throws during construction even though later members use ?. on it.
            UIDispatcher = projectsViewModel.UIDispatcher;
            // The tab's content view and the dialog window, which the columns and paging look up.
            AssociatedWindow = projectsViewModel.AssociatedWindow;
            // This view is the one that UnSelectTreeViewItems and SetTreeViewItemSeletion search
            // for tree controls, so the tab's tree must live inside it.
            AssociatedView = new ProjectsTabContentView { DataContext = this };
            // Needs this tab and the dispatcher, so it is created after UIDispatcher is assigned
            // and before InitializePagination is called on it below.
            _paginationAction = new PaginationAction(this, UIDispatcher);

            /// before CustomSetting property gets initialized.
            LoadOriginalCustomSetting();
            // Pagination is set up before the commands.
            _paginationAction.InitializePagination();

            // The menu parameter's caption is matched against column headers in
            // ColumnSelectionChanged.
            ProjectsColumnSelectionCommand = new ActionRelayParameterCommand(ColumnSelectionChanged);
            // Expand all and collapse all can run only while the root has visible children; the
            // selected-item variants depend on the current selection, which is null when no
            // handler is set.
            ExpandAllProjectFeedsCommand = new ActionRelayCommand(
                ExpandAllProjectFeeds,
                () => VisualRoot?.HasVisibleDependencies == true);
            ExpandSelectedProjectFeedsCommand = new ActionRelayCommand(
                ExpandSelectedProjectFeeds,
                () => GenericHierarchyItem.CanExpandItems(SelectedGenericHierarchyItems));
            CollapseAllProjectFeedsCommand = new ActionRelayCommand(
                CollapseAllProjectFeeds,
                () => VisualRoot?.HasVisibleDependencies == true);
            CollapseSelectedProjectFeedsCommand = new ActionRelayCommand(
                CollapseSelectedProjectFeeds,
                () => GenericHierarchyItem.CanCollapseItems(SelectedGenericHierarchyItems));
            // Built here so that ApplySortsAndFilters and CheckProjectsFeedVisibleColumns can find
            // the menu items by id and caption when columns are populated later.
            PopulateGearContextMenuOptions();
            // Lets the filter refresh its label options whenever the labels change anywhere in the
            // application.
            LabelManagerHelper.Instance.LabelsChanged += ProjectsTabViewModel_LabelsChanged;
            // These flags are set as soon as the tab is constructed; fetching the feed still waits
            // for Load.
            _currentTabLoaded = true;
            _currentTabLoading = false;
        }

        /// <summary>
        /// Setting the filter to null makes the next Load build a new FilterViewModel; the setter
        /// raises a notification only when a filter was present.
        /// </summary>
        public void ResetFilter()
        {
            // only reset on reload to mark as not-Dirty
            if (Filter != null)
                Filter = null;
        }

        /// <summary>
        /// Columns come first because ApplySortsAndFilters fills the grid's sort and filter
        /// descriptions from the settings. On a first Load the filter does not exist yet at that
        /// point, so the gear checkmarks and filter chips set there show neither archived nor
        /// my-projects.
        /// </summary>
        public void Load()
        {
            _isInitializing = true;
            // this will populate desired columns based on
            //  either dialog profile or the custom setting
            PopulateColumns();
            // loadData is false because LoadItemsAsync runs a few lines below; the call only
            // writes the header text into RequestOption.
            EnsureHeaderSearch(loadData: false);

            // Must come before LoadItemsAsync: PrepareRequestOption and the validation of every
            // arriving project read Filter through MyEmail and the archive check.
            InitializeFilter();

            // this will LOAD the CURRENT custom tab setting on the ProjectsTabContentView
            LoadItemsAsync(cancelPreviousRequest: true);

            // Cleared right after the provider has been set up; pages keep arriving after this
            // through the provider callbacks.
            _isInitializing = false;
        }

        public void InitializeFilter()
        {
            if (Filter == null)
                Filter = new FilterViewModel(_projectsViewModel, this);
        }

        /// <summary>
        /// Returns once the data provider has been created; pages are then requested through the
        /// provider's callbacks. The loading flags are set first so the view shows the loading
        /// state before any request goes out.
        /// </summary>
        public void LoadItemsAsync(bool cancelPreviousRequest = true, bool resetPagination = true)
        {
            IsItemsLoading = true;
            IsItemsLoaded = false;

            // cancel pending
            if (cancelPreviousRequest)
                CancelProjectPreviousRequest();

            // reset too, but not when loaded first time
            _paginationAction.ResetPaginationIfNeeded(resetPagination);
            // The page size is recalculated before PrepareAsyncDataProviderForProjects reads the
            // provider options, so the new provider uses the current size.
            _paginationAction.CalculateAndUpdatePageSizeBeforeDataLoad();

            // Clears the master collection and the tree, so a reload starts from an empty tab
            // instead of merging into the old data.
            PrepareAsyncDataProviderForProjects();
        }

        /// <summary>
        /// Ensures the Header Search text is included in the request options.
        /// Set loadData = true to reload data after setting the property.
        /// Introduced 3.1.98.5
        /// </summary>
        /// <param name="loadData"></param>
        public void EnsureHeaderSearch(bool loadData = false)
        {
            // The text is trimmed before it is stored, and whitespace-only text counts as none: "
            // abc " becomes "abc", while "   " sets HeaderSearchText to null.
            var hst = _projectsViewModel?.HeaderSearchText;
            if (!string.IsNullOrWhiteSpace(hst?.Trim()))
            {
                RequestOption.HeaderSearchText = hst.Trim();
            }
            else
            {
                RequestOption.HeaderSearchText = null;
            }

            // A reload needs both loadData and an earlier finished load, so header text typed
            // while the first load runs is stored but does not start a second load.
            if (IsItemsLoaded && loadData == true)
            {
                LoadItemsAsync(
                    cancelPreviousRequest: true,
                    resetPagination: true);
            }
        }

        /// <summary>
        /// Only raises a flag, and only once a token exists; the actual Cancel call happens at the
        /// start of the next page request, and before the first request this does nothing.
        /// </summary>
        private void CancelProjectPreviousRequest()
        {
            if (cancellationTokenSource != null)
            {
                cancelPreviousRequest = true;
            }
        }

        /// <summary>
        /// Copies the tab setting into RequestOption before every load; with no CustomSetting the
        /// request keeps whatever it held before.
        /// </summary>
        public void PrepareRequestOption()
        {
            if (CustomSetting == null)
                return;

            // ShowTemplates is true exactly when ProjectType equals 1, and
            // ValidateAndGetNewProjectFeedInfo rejects every group while it is true.
            RequestOption.ShowTemplates = CustomSetting.ProjectType == 1;
            RequestOption.SearchText = CustomSetting.SearchText;

            // Empty or missing sorts on the tab setting are replaced with defaults, but the
            // request's sorts come from TabProfile.SortProfiles below, so a tab profile without
            // sort profiles leaves RequestOption.Sorts with none from this step.
            if (CustomSetting.Sorts == null || CustomSetting.Sorts.Count == 0)
            {
                CustomSetting.Sorts = OrderDirection.GetDefaultOrderDirections();
            }

            RequestOption.Sorts = OrderDirection.GetOrderDirections(TabProfile?.SortProfiles);

            // A tab setting without a filter clears the request's filter; otherwise an existing
            // request filter object is reused and only its three parts are overwritten.
            if (CustomSetting.Filter == null)
            {
                RequestOption.Filter = null;
            }
            else
            {
                if (RequestOption.Filter == null)
                    RequestOption.Filter = new ProjectFilter();
                RequestOption.Filter.Filters = CustomSetting.Filter.Filters;
                RequestOption.Filter.RangeFilters = CustomSetting.Filter.RangeFilters;
                RequestOption.Filter.TagFilter = CustomSetting.Filter.TagFilter;
            }
            // Depends on Filter being set; see MyEmail.
            RequestOption.UserEmail = MyEmail;
        }

        /// <summary>
        /// Clears in place when the collection exists, so anything bound to MasterProjectsFeedInfo
        /// keeps the same instance; only a null collection is replaced.
        /// </summary>
        public void ResetMasterProjectFeedInfoCollection()
        {
            if (MasterProjectsFeedInfo == null)
                MasterProjectsFeedInfo = new ObservableCollection<ProjectFeedInfo>();
            else
                MasterProjectsFeedInfo.Clear();
        }

        /// <summary>
        /// The order matters: the master collection is cleared before the new root replaces the
        /// tree, the selection is cleared because it points at items of the old tree, and the
        /// request options are prepared before the provider is created, since its first request
        /// reads them.
        /// </summary>
        private void PrepareAsyncDataProviderForProjects()
        {
            // reset this collection first, if the feeds are already there.
            ResetMasterProjectFeedInfoCollection();

            CreateProjectRooItem();

            // force to clear Selection
            UnSelectTreeViewItems();

            PrepareRequestOption();

            // Read after CalculateAndUpdatePageSizeBeforeDataLoad in LoadItemsAsync, so it carries
            // the updated page size.
            AsyncDataProviderOptions dataProviderOptions = _paginationAction.GetDataProviderOptions();

            // Each load gets a new provider bound to the same master collection and dispatcher,
            // with three callbacks: merge an arrived batch, report whether a request is active,
            // and fetch one page.
            AsyncDataProvider = new AsyncDataProvider<ProjectFeedInfo>(
                MasterProjectsFeedInfo, dataProviderOptions, UIDispatcher,
                NewProjectFeedInfoArriverd,
                DataFetchingStatusUpdatedDelegateProjectsFeedInfo,
                GetPagedProjectFeedInfo);

            AsyncDataProvider.LastUsedIndex(0, true);
        }

        /// <summary>
        /// Merges one fetched batch into MasterProjectsFeedInfo and rebuilds the tree. Every item
        /// is first validated; valid projects are matched by ProjectGuidIndividual and valid groups
        /// by GroupGuid, so a project that arrives on two pages is stored once and its second copy
        /// only refreshes the stored one. A null or empty batch returns at once and leaves
        /// requestCancelled and the tree as they were.
        /// </summary>
        private void NewProjectFeedInfoArriverd(IEnumerable<ProjectFeedInfo> newFeedsInfo)
        {
            if (newFeedsInfo?.Any() != true)
                return;

            // Collects the GUID of every valid group in this batch so that ExpandGroup can open
            // them once the tree has been rebuilt.
            List<string> expandGroupGuids = new List<string>();

            foreach (var newFeedInfo in newFeedsInfo)
            {
                // Tabs of type Project validate as projects; every other tab type validates
                // against templates.
                var validNewProjectFeed = ValidateAndGetNewProjectFeedInfo(
                    forProject: CustomSetting.CustomTabType == CustomTabType.Project,
                    newFeedInfo,
                    RequestOption);

                if (validNewProjectFeed != null)
                {
                    // at this point the project has through validation and should be added to master collection
                    switch (validNewProjectFeed.ProjectFeedTypeEnum)
                    {
                        case ProjectFeedType.Project:

                            // has the project already exists?
                            var doExists = MasterProjectsFeedInfo.Where(x => x.ProjectFeedTypeEnum == ProjectFeedType.Project
                              && string.Equals(x.ProjectGuidIndividual, validNewProjectFeed.ProjectGuidIndividual))
                              .FirstOrDefault();

                            // Example: page 1 brings project A, which is added; page 2 brings A
                            // again, so doExists is found and AcquireBasicInfo updates the stored
                            // A while the master count stays 1.
                            if (doExists == null)
                            {
                                // by default allow to add
                                bool toAdd = true;

                                // manage only for opened projects
                                if (_projectsViewModel.CurrentOpenProjectInfo != null
                                    && !_projectsViewModel.CurrentOpenProjectInfo.HasGroupInfo
                                    && string.Equals(validNewProjectFeed.ProjectGuidIndividual, _projectsViewModel.CurrentOpenProjectInfo.ProjectCookieGuid))
                                {
                                    // For the project that is open right now, outside any group, a
                                    // pending unregister is consumed here and the project is kept
                                    // out of the master collection. With only ProjectRegister set,
                                    // the project is added as usual and the flag stays as it is.
                                    if (_projectsViewModel.ProjectUnregister || _projectsViewModel.ProjectRegister)
                                    {
                                        // add only if a unregister action is there
                                        if (_projectsViewModel.ProjectUnregister)
                                        {
                                            _projectsViewModel.ProjectUnregister = false;

                                            // we need to prevent
                                            // tree view will reflect as close-link has been updated
                                            toAdd = false;
                                        }
                                    }
                                }
                                if (toAdd)
                                    MasterProjectsFeedInfo.Add(validNewProjectFeed);
                            }
                            else
                            {
                                // add project info to the existing parent
                                if (doExists.Project != null
                                    && validNewProjectFeed.Project != null)
                                {
                                    // The stored instance stays in the master collection and in
                                    // the tree; only its basic info is updated from the new copy.
                                    doExists.Project.AcquireBasicInfo(validNewProjectFeed.Project);
                                }
                            }

                            break;

                        case ProjectFeedType.ProjectGroup:

                            // A group without a GroupGuid is still merged but is never passed to
                            // ExpandGroup.
                            if (!string.IsNullOrWhiteSpace(validNewProjectFeed.GroupGuid))
                            {
                                expandGroupGuids.Add(validNewProjectFeed.GroupGuid);
                            }

                            // Runs before the duplicate check, so both a new group and an incoming
                            // copy of a known group carry the group ids of locally open child
                            // projects.
                            EnsureGroupForChildProject(validNewProjectFeed);

                            // has the project group already exists?
                            var groupExists = MasterProjectsFeedInfo.Where(x => x.ProjectFeedTypeEnum == ProjectFeedType.ProjectGroup
                              && string.Equals(x.GroupGuid, validNewProjectFeed.GroupGuid))
                              .FirstOrDefault();

                            if (groupExists == null)
                            {
                                // Archive counts are computed against the tab setting before a new
                                // group is stored.
                                validNewProjectFeed.ProjectGroup.RefreshArchiveChildModelCount(CustomSetting);
                                MasterProjectsFeedInfo.Add(validNewProjectFeed);
                            }
                            else
                            {
                                // For a known group, a pending register or unregister of the
                                // currently open grouped project is applied to the incoming copy's
                                // child list before the stored group acquires that copy's basic
                                // info.
                                if (groupExists.ProjectGroup != null
                                  && validNewProjectFeed.ProjectGroup != null)
                                {
                                    if (_projectsViewModel.CurrentOpenProjectInfo != null && _projectsViewModel.CurrentOpenProjectInfo.HasGroupInfo)
                                    {
                                        if (_projectsViewModel.ProjectUnregister || _projectsViewModel.ProjectRegister)
                                        {
                                            // is this project opened?
                                            var isItThisOpenedProject = validNewProjectFeed.ProjectGroup.Projects?
                                                .Where(x => string.Equals(x.ProjectCookieGuid, _projectsViewModel.CurrentOpenProjectInfo.ProjectCookieGuid))
                                                .FirstOrDefault();

                                            // If the open project is in the incoming list, a
                                            // pending unregister removes it from that list; if it
                                            // is not, a pending register adds the current open
                                            // project to it. Each flag is cleared once it has been
                                            // applied.
                                            if (isItThisOpenedProject != null)
                                            {
                                                // unregister
                                                if (_projectsViewModel.ProjectUnregister)
                                                {
                                                    _projectsViewModel.ProjectUnregister = false;
                                                    validNewProjectFeed.ProjectGroup.Projects.Remove(isItThisOpenedProject);
                                                }
                                            }
                                            else
                                            {
                                                // register
                                                if (_projectsViewModel.ProjectRegister)
                                                {
                                                    _projectsViewModel.ProjectRegister = false;
                                                    validNewProjectFeed.ProjectGroup.Projects.Add(_projectsViewModel.CurrentOpenProjectInfo);
                                                }
                                            }
                                        }
                                    }

                                    // Recomputed on the incoming copy after the register or
                                    // unregister change, so the counts handed over by
                                    // AcquireBasicInfo match the adjusted child list.
                                    validNewProjectFeed.ProjectGroup.RefreshArchiveChildModelCount(CustomSetting);
                                    groupExists.ProjectGroup.AcquireBasicInfo(validNewProjectFeed.ProjectGroup);
                                }
                            }

                            // Runs on the incoming copy for both new and known groups.
                            validNewProjectFeed.ProjectGroup.RefreshModelCount();

                            break;
                    }
                }
            }

            // A batch has been merged, so status updates from the provider count again.
            requestCancelled = false;

            // paginated response, build hierarchy in UI asynchronously
            // MasterProjectsFeedInfo
            PrepareHierarchy();
            // this automatically adds to visual root

            ExpandGroup(expandGroupGuids, false);
        }

        /// <summary>
        /// Forwards the provider's active or idle state to IsProjectLoadingRequest unless the
        /// current request replaced a cancelled one.
        /// </summary>
        private void DataFetchingStatusUpdatedDelegateProjectsFeedInfo(bool requestActive)
        {
            if (!requestCancelled)
                IsProjectLoadingRequest = requestActive;
        }

        /// <summary>
        /// Fetches one page for the provider. The page size comes from the pagination action and
        /// the skip from PaginationModel.PageSkip; the method blocks until the feed request
        /// finishes and returns the paged result, or null when the request was cancelled.
        /// </summary>
        private PagedSearchResultProjectFeedInfo GetPagedProjectFeedInfo(
          string continuationToken,
          string customaPagingContinuationCode,
          int skipCount,
          int pageSize)
        {
            // Example: a header search reload starts while a page is loading;
            // CancelProjectPreviousRequest raises the flag, and this request cancels the old token
            // and sets requestCancelled, so status callbacks are ignored until this request
            // completes.
            if (cancellationTokenSource != null && cancelPreviousRequest == true)
            {
                cancellationTokenSource.Cancel();
                cancelPreviousRequest = false;
                requestCancelled = cancellationTokenSource.IsCancellationRequested;
            }
            // Each request gets its own source, so a later load can cancel exactly this request.
            cancellationTokenSource = new CancellationTokenSource();

            // Page size and skip are written into the shared RequestOption right before the call,
            // so the request uses the values the pagination action holds at this moment.
            if (RequestOption != null)
            {
                RequestOption.PageSize = _paginationAction.GetEffectivePageSize();
                RequestOption.SkipCount = PaginationModel.PageSkip;
            }

            try
            {

                // GetAwaiter().GetResult() blocks the calling thread until the request completes
                // and rethrows a failure as its original exception, not wrapped in an
                // AggregateException.
                var pagedResult = MelreNixAppHelper.Instance
                .GetProjectsFeedPagedAsync(RequestOption, cancellationTokenSource.Token)
                .ConfigureAwait(false)
                    .GetAwaiter()
                    .GetResult();

                // this result gets processed in the data provider's getdata async-method.
                // but check isn't it unwanted
                if (pagedResult != null)
                {
                    // update skip count
                    PaginationModel.PageSkip = pagedResult.Skip;

                    // The pagination info is only queued on the dispatcher, so the request returns
                    // without waiting for the pager to update; the filtered count below is applied
                    // with a blocking Invoke instead.
                    UIDispatcher.InvokeAsync(() =>
                    {
                        _paginationAction.UpdatePaginationInfo(pagedResult);

                    });

                    // 3.1.97.0 Cell 2: capture full-resolution count for ProjectDialog
                    UpdateFilteredCount(pagedResult.TotalRecordCount);
                }

                // update flags
                IsItemsLoaded = true;
                // Also reached when the service returned null, so IsItemsLoaded turns true
                // whenever the call completed without a cancellation exception.
                requestCancelled = false;

                // The provider takes this result and passes its items to
                // NewProjectFeedInfoArriverd.
                return pagedResult;
            }
            catch (OperationCanceledException ex)
            {
                // Only cancellation is caught and logged, and the method then returns null; any
                // other exception propagates to the provider, while the finally block still clears
                // IsItemsLoading.
                DiagnosticLogging.Instance.LogException(ex);
            }
            finally
            {
                //update flags
                IsItemsLoading = false;
            }

            // in case of any error occured
            return null;
        }

        /// <summary>
        /// Returns the same feed instance when it passes validation, otherwise null; accepted items
        /// are changed in place, since projects may get a config or file size filled in and groups
        /// get their child lists filtered.
        /// </summary>
        private ProjectFeedInfo ValidateAndGetNewProjectFeedInfo(
            bool forProject,
            ProjectFeedInfo newFeedInfo,
            RequestOptionProjectFeedPagedWithCustomTab requestOption)
        {
            if (newFeedInfo == null)
                return null;

            ProjectFeedInfo validFeedInfo = null;
            // Feed types other than Project and ProjectGroup hit no case and come back as null.
            switch (newFeedInfo.ProjectFeedTypeEnum)
            {
                case ProjectFeedType.Project:
                    // Individual projects go through the same test as child projects, including
                    // the request's header search and filter expressions.
                    if (ValidateIndividualOrChildProject(forProject, newFeedInfo.Project, requestOption))
                    {
                        // Administrator emails are ensured before anything else reads the project,
                        // so the my-projects check during later re-validation has them.
                        _projectsViewModel.EnsureAdminEmails(newFeedInfo.Project);

                        // 3.1.23
                        if (_projectsViewModel.CurrentOpenProjectInfo != null)
                        {
                            // Only the project that is open right now gets missing values filled
                            // in: its config comes from the matching entry in LocalOpenProjects,
                            // and its latest file size from the current open project info.
                            if (string.Equals(_projectsViewModel.CurrentOpenProjectInfo.ProjectCookieGuid, newFeedInfo.ProjectGuidIndividual))
                            {
                                // update local
                                if (newFeedInfo.Project.ProjectConfig == null)
                                {
                                    var ex = LocalOpenProjects.FirstOrDefault(x => x.ProjectCookieGuid == newFeedInfo.ProjectGuidIndividual);
                                    if (ex != null && ex.ProjectConfig != null)
                                    {
                                        newFeedInfo.Project.ProjectConfig = ex.ProjectConfig;
                                    }
                                }

                                // An existing file size on the feed item is kept; only a missing
                                // one is filled in.
                                if (_projectsViewModel.CurrentOpenProjectInfo.LatestFileSize.HasValue == true)
                                {
                                    if (newFeedInfo.Project.LatestFileSize.HasValue == false)
                                    {
                                        newFeedInfo.Project.LatestFileSize = _projectsViewModel.CurrentOpenProjectInfo.LatestFileSize;
                                    }
                                }
                            }
                        }

                        validFeedInfo = newFeedInfo;
                    }
                    break;

                case ProjectFeedType.ProjectGroup:
                    // A group item without group info is rejected.
                    if (newFeedInfo.ProjectGroup != null)
                    {
                        var group = newFeedInfo.ProjectGroup;

                        // pre-validate the group
                        bool isValidGroup = requestOption.ShowTemplates != true;

                        // Every group is rejected while ShowTemplates is set, whatever its
                        // children are.
                        if (isValidGroup)
                        {
                            // check individual projects of the group.
                            if (group.HasChildProjects)
                            {
                                // Invalid children are dropped by replacing the group's list with
                                // this filtered list. Example: a group arriving with 3 projects of
                                // which 1 fails validation is stored with 2.
                                List<ProjectInfo> validProjects = new List<ProjectInfo>();
                                foreach (var project in group.Projects)
                                {
                                    if (ValidateIndividualOrChildProject(forProject, project, requestOption))
                                    {
                                        _projectsViewModel.EnsureAdminEmails(project);

                                        // 3.1.23
                                        if (_projectsViewModel.CurrentOpenProjectInfo != null)
                                        {
                                            if (string.Equals(_projectsViewModel.CurrentOpenProjectInfo.ProjectCookieGuid, project.ProjectCookieGuid))
                                            {
                                                // update local
                                                if (project.ProjectConfig == null)
                                                {
                                                    project.ProjectConfig = _projectsViewModel.CurrentOpenProjectInfo.ProjectConfig;
                                                }

                                                if (_projectsViewModel.CurrentOpenProjectInfo.LatestFileSize.HasValue == true)
                                                {
                                                    if (project.LatestFileSize.HasValue == false)
                                                    {
                                                        project.LatestFileSize = _projectsViewModel.CurrentOpenProjectInfo.LatestFileSize;
                                                    }
                                                }
                                            }
                                        }

                                        // must assign group info after we have referenced a
                                        // project info by its particular cookie guid
                                        // otherwise the control may create additional project entry
                                        project.GroupId = group.GroupId;
                                        // Group id and group-only info are assigned after the
                                        // open-project fill-in above, which matches projects by
                                        // cookie GUID; the existing comment gives the reason for
                                        // this order.
                                        project.GroupInfo = ProjectGroupInfo.CreateOnlyGroupInfo(group);
                                        validProjects.Add(project);
                                    }
                                }
                                // From here on the incoming group holds only the children that
                                // passed.
                                group.Projects = validProjects;
                            }

                            // Reads the tab's own RequestOption rather than the parameter; when
                            // called from NewProjectFeedInfoArriverd both are the same object.
                            if (!string.IsNullOrWhiteSpace(RequestOption.HeaderSearchText))
                            {
                                bool matchByHeader = group.SearchInPropertiesByTerms(RequestOption.HeaderSearchText);
                                if (matchByHeader)
                                {
                                    validFeedInfo = newFeedInfo;
                                }
                            }

                            // The search checks only ever accept the group, never reject it, so a
                            // match on the header search alone is enough.
                            if (!string.IsNullOrWhiteSpace(CustomSetting.SearchText))
                            {
                                bool match = group.SearchInPropertiesByTerms(CustomSetting.SearchText);
                                if (match)
                                {
                                    validFeedInfo = newFeedInfo;
                                }
                            }

                            // A group that still has valid children is accepted outright. A group
                            // with none left is accepted only if the header search, the tab's
                            // search text or the group-level filter expression accepted it.
                            if (!group.HasChildProjects)
                            {
                                // only group has to be validated through a OR filter
                                bool isFilterValGroup = ProjectFeedAdapter.EvaluateFilterExpression(null, group, requestOption);
                                if (isFilterValGroup)
                                {
                                    validFeedInfo = newFeedInfo;
                                }
                            }
                            else
                            {
                                validFeedInfo = newFeedInfo;
                            }

                        }
                    }
                    break;

            }

            // Null means the item is left out of the master collection.
            return validFeedInfo;
        }

        /// <summary>
        /// A project passes only if every check below holds: basic state, archive state, owner, the
        /// tab's search text, and, when a request option is given, the header search and the
        /// filter, range filter and labels filter expressions. Project and Filter must not be null,
        /// because both are dereferenced without checks.
        /// </summary>
        public bool ValidateIndividualOrChildProject(
            bool forProject,
            ProjectInfo project,
            RequestOptionProjectFeedPagedWithCustomTab requestOption = null
        )
        {
            bool validResult = true;

            // project type
            bool validateByProjectType = true;

            // Template tabs require IsTemplate; on project tabs this check does not look at the
            // project type.
            if (!forProject)
                // template tab
                validateByProjectType = project.IsTemplate;


            // active, not deleted and not family | family template projects
            bool validByBasic = !string.IsNullOrWhiteSpace(project.ProjectPath)
                 && project.IsActive == true
                 && project.IsDeleted != true
                 && project.IsFamilyProject != true
                 && project.ProjectLastSavedDate != null
                 && validateByProjectType;

            // 3.1.94 Archive Collection Control
            bool validByArchive = true;
            // The archive filter is exclusive: with ShowArchivedProjects on, only archived
            // projects pass, and with it off, only non-archived ones do.
            if (!Filter.ShowArchivedProjects)
            {
                validByArchive = project.IsArchieved != true;
            }
            else
            {
                validByArchive = project.IsArchieved == true;
            }

            // validate by my email
            bool validByMyEmail = true;
            // The administrator check runs only with show-only-mine on; it uses a case-sensitive
            // substring match, so an administrator email that contains the user's email counts.
            if (!string.IsNullOrWhiteSpace(MyEmail)
                && !string.Equals(MyEmail, "-")
                && Filter.ShowOnlyMyProjects == true)
            {
                // A project with no settings abstract or no administrators fails this check,
                // because the null chain ends in a comparison with true.
                validByMyEmail = project.ProjectSettingsAbstract
                    ?.Administrators
                    ?.Where(x => x.Email.Contains(MyEmail))
                    .Any() == true;


            }

            // validate by search entry
            bool validBySearch = true;
            // The tab's stored search text applies to every call, including calls without a
            // request option.
            if (!string.IsNullOrWhiteSpace(CustomSetting.SearchText))
            {
                validBySearch = project.SearchInPropertiesByTerms(CustomSetting.SearchText);

            }

            bool validHeaderSearch = true;
            bool validFilterVal = true;
            bool validRangeFilterVal = true;
            bool validLabelsFilterVal = true;
            // Without a request option the header search and the three filter expressions are
            // skipped and count as passed.
            if (requestOption != null)
            {
                // validate by data table searching
                if (!string.IsNullOrWhiteSpace(requestOption.HeaderSearchText))
                {
                    validHeaderSearch = project.SearchInPropertiesByTerms(requestOption.HeaderSearchText);
                }

                // validate filter
                validFilterVal = ProjectFeedAdapter.EvaluateFilterExpression(project, null, requestOption);

                validRangeFilterVal = ProjectFeedAdapter.EvaluateRangeFilterExpression(project, requestOption);
                validLabelsFilterVal = ProjectFeedAdapter.EvaluateLabelsFilterExpression(project, requestOption);
            }

            // All flags are ANDed; one failing check rejects the project.
            validResult = validByBasic
                && validByArchive
                && validByMyEmail
                && validBySearch
                && validFilterVal
                && validRangeFilterVal
                && validHeaderSearch
                && validLabelsFilterVal
                ;

            return validResult;
        }

        public void ShowArchivedProjectsFilter()
        {
        }

        public void ShowOnlyMyProjectsFilter()
        {
        }

        /// <summary>
        /// The menu item's caption is matched against column header text, with a null header
        /// treated as an empty string. Only visibility changes; nothing is reloaded and no profile
        /// is written here.
        /// </summary>
        private void ColumnSelectionChanged(object param)
        {
            if (param is MenuItemMetaData menu)
            {
                // The first column whose header matches wins, so two columns with the same header
                // would be toggled through the first one only.
                var column = _allColumns.FirstOrDefault(x => (x.Header?.ToString() ?? "") == menu.Caption);
                if (column != null)
                {
                    if (menu.IsChecked)
                    {
                        column.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        column.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// Act only on the checkbox selection held by the current handler.
        /// </summary>
        private void CollapseSelectedProjectFeeds()
        {
            GenericHierarchyItem.CollapseItems(SelectedGenericHierarchyItems);
        }

        private void ExpandSelectedProjectFeeds()
        {
            GenericHierarchyItem.ExpandItems(SelectedGenericHierarchyItems);
        }

        /// <summary>
        /// Expands every level under VisualRoot without reordering items; ExpandGroup also calls
        /// this while the expand-all gesture is active.
        /// </summary>
        public void ExpandAllProjectFeeds()
        {
            GenericHierarchyItem.OrganizeItems(
                hierachyitem: VisualRoot,
                alphabetize: false,
                expand: true // expand or collapse all
            );
        }

        /// <summary>
        /// Collapses every level under VisualRoot without reordering items; used for the
        /// collapse-all gesture as well.
        /// </summary>
        public void CollapseAllProjectFeeds()
        {
            GenericHierarchyItem.OrganizeItems(
                hierachyitem: VisualRoot,
                alphabetize: false,
                expand: false // expand or collapse all
            );
        }

        // two overloads
        public void PopulateColumns()
        {
            // Columns are built only while the collection is empty, so a second Load does not add
            // the columns or sort descriptions again.
            if (Columns == null)
                Columns = new GridViewColumnCollection();

            if (!Columns.Any())
            {
                // Columns are filled only when the associated window is a ProjectsView1 and the
                // tree control can be found; otherwise Columns stays empty and the next Load tries
                // again.
                if (AssociatedWindow is ProjectsView1 projView && GetExtendedTreeView() is ExtendedTreeListView extendedTreeListView)
                {
                    PopulateColumns(extendedTreeListView, projView.Resources);
                    ApplySortsAndFilters(extendedTreeListView, CustomSetting);
                }
            }
        }

        /// <summary>
        /// Applies Sorts and Filters from a Dialog profile or the custom tab settings.
        /// </summary>
        /// <param name="extendedTreeListView"></param>
        /// <param name="customTabSettings"></param>
        public void ApplySortsAndFilters(ExtendedTreeListView extendedTreeListView, CustomTabSettings customTabSettings)
        {
            // Sorts are chosen in order of precedence: the tab profile's sort profiles, then the
            // tab setting's sorts, then RegisteredDate descending when neither produced a sort
            // description. Nothing is applied when there is no tab setting or no column yet.
            if (customTabSettings == null || Columns == null || Columns.Count == 0)
                return;

            // 3.1.97 prefer Dialog sort profiles; fallback to custom tab settings when none configured.
            if (TabProfile?.SortProfiles?.Any() == true)
            {
                // A profile entry whose member path matches no column is skipped; descriptions are
                // appended to whatever the tree control already holds.
                foreach (var sortProfile in TabProfile.SortProfiles)
                {
                    // match direct by cleansed memberpath so that the sub-property info (CoSie) can be detached or removed prior to search
                    var column = _allColumns.FirstOrDefault(x => x.SortOrFilterMemberPath == sortProfile.MemberPath);

                    if (column != null)
                    {
                        // The profile's boolean is turned into the column's direction, which then
                        // gives the ListSortDirection for the tree control's description.
                        column.SortDirection = sortProfile.IsAscending ? CustomSortDirection.Ascending : CustomSortDirection.Descending;

                        // A direction that maps to no ListSortDirection leaves the column marked
                        // but adds no description.
                        var direction = column.SortDirection.GetListSortDirection();
                        if (direction != null)
                            extendedTreeListView.SortDescriptions.Add(new SortDescription(column.SortOrFilterMemberPath, direction.Value));
                    }
                }
            }
            else if (customTabSettings.Sorts?.Any() == true)
            {
                // Used only when the tab profile has no sort profiles.
                foreach (var sort in customTabSettings.Sorts)
                {
                    // match direct by cleansed memberpath so that the sub-property info (CoSie) can be detached or removed prior to search
                    var column = _allColumns.FirstOrDefault(x => x.SortOrFilterMemberPath == sort.MemberPath);

                    // A stored sort without a matching column is skipped.
                    if (column == null)
                        continue;
                    column.SortDirection = sort.IsAscending == true ? CustomSortDirection.Ascending : CustomSortDirection.Descending;

                    var direction = column.SortDirection.GetListSortDirection();
                    if (direction != null)
                        extendedTreeListView.SortDescriptions.Add(new SortDescription(column.SortOrFilterMemberPath, direction.Value));
                }
            }

            // this is first time loading
            if (extendedTreeListView.SortDescriptions.Count == 0)
            {
                // Also reached when stored sorts exist but none of them matches a column. Example:
                // Sorts holds one entry for a removed column, no description is added, and
                // RegisteredDate descending is then appended to Sorts after that entry.
                var column = _allColumns.FirstOrDefault(x => x.SortOrFilterMemberPath == "RegisteredDate");

                if (column != null)
                {
                    column.SortDirection = CustomSortDirection.Descending;

                    var direction = column.SortDirection.GetListSortDirection();
                    if (direction != null)
                        extendedTreeListView.SortDescriptions.Add(new SortDescription(column.SortOrFilterMemberPath, direction.Value));

                    // The default is written back into the tab setting, so it is part of the
                    // setting from then on.
                    if (customTabSettings.Sorts == null)
                        customTabSettings.Sorts = new List<OrderDirection>();

                    customTabSettings.Sorts.Add(
                        new OrderDirection(
                            column.SortOrFilterMemberPath,
                            column.SortDirection == CustomSortDirection.Ascending
                        ));
                }
            }

            // Stored filters become filter descriptions on the tree control; filters whose member
            // path matches no column are not shown.
            if (customTabSettings.Filter != null)
            {
                // any filters (string based >> caption based)
                if (customTabSettings.Filter.Filters?.Any() == true)
                {
                    // Each column gets one description for every stored value filter with its
                    // member path; a missing IsValueFilter counts as false.
                    foreach (var column in _allColumns)
                    {
                        // match direct by cleansed memberpath so that the sub-property info (CoSie) can be detached or removed prior to search
                        var columnFilters = customTabSettings.Filter.Filters.Where(x => x.Memberpath == column.SortOrFilterMemberPath);

                        if (columnFilters != null && columnFilters.Any())
                        {
                            foreach (var columnFilter in columnFilters)
                            {
                                // The stored display text and value are used as they are.
                                var filter = new FilterDescription(column.SortOrFilterMemberPath, columnFilter.DisplayText, columnFilter.Value, true);
                                filter.IsValueFilter = columnFilter.IsValueFilter ?? false;

                                extendedTreeListView.FilterDescriptions.Add(filter);
                            }
                        }
                    }
                }

                // any Range Filters (master. ~ property-based)
                if (customTabSettings.Filter.RangeFilters?.Any() == true)
                {
                    // Range filters are rebuilt from their from and to values, and their display
                    // text comes from the filter control for that member path.
                    foreach (var column in _allColumns)
                    {
                        // match direct by cleansed memberpath so that the sub-property info (CoSie) can be detached or removed prior to search
                        var columnFilters = customTabSettings.Filter.RangeFilters.Where(x => x.MemberPath == column.SortOrFilterMemberPath);

                        if (columnFilters != null && columnFilters.Any())
                        {
                            foreach (var columnFilter in columnFilters)
                            {
                                // The rebuilt range filter is passed as the description's value.
                                var combinedRngFilter = new RangeFilter(column.SortOrFilterMemberPath, columnFilter.FromRange, columnFilter.ToRange, null);

                                var filter = new FilterDescription(
                                    column.SortOrFilterMemberPath,
                                    ProjectFeedFilterControl.GetRangeFilterDisplayText(column.SortOrFilterMemberPath, combinedRngFilter),
                                    combinedRngFilter, true);

                                filter.IsValueFilter = columnFilter.IsValueFilter ?? false;

                                extendedTreeListView.FilterDescriptions.Add(filter);
                            }
                        }
                    }
                }

                if (customTabSettings.Filter.TagFilter != null)
                {
                    var column = _allColumns.FirstOrDefault(x => x.SortOrFilterMemberPath == "Tags");
                }
            }

            // Reached only when the early return above did not fire; the gear checkmarks and the
            // filter chips follow the current Filter, and with no Filter both checkmarks are
            // cleared.
            CheckShowArchivedProjectsMenuItem();
            CheckShowOnlyMyProjectsMenuItem();
            PopulateActiveFilters();
        }

        /// <summary>
        /// The menu item is found by its id; GearContextMenuOptions is filled in the constructor
        /// before this can run.
        /// </summary>
        private void CheckShowOnlyMyProjectsMenuItem()
        {
            var existingShowMyPrjsMenu = GearContextMenuOptions.FirstOrDefault(x => x.MenuItemId == ShowOnlyMyProjectsMenuId);
            if (existingShowMyPrjsMenu != null)
            {
                existingShowMyPrjsMenu.IsChecked = Filter?.ShowOnlyMyProjects ?? false;
            }
        }

        /// <summary>
        /// Same lookup by id as above, for the archived-projects item.
        /// </summary>
        private void CheckShowArchivedProjectsMenuItem()
        {
            var existingMenu = GearContextMenuOptions.FirstOrDefault(x => x.MenuItemId == ShowArchivedProjectsMenuId);
            if (existingMenu != null)
            {
                existingMenu.IsChecked = Filter?.ShowArchivedProjects ?? false;
            }
        }


        // two overloads
        private void PopulateColumns(ExtendedTreeListView extendedTreeListView, ResourceDictionary resourceDictionary)
        {
            // Columns are chosen in order of precedence: the tab profile's column profiles, then
            // the tab setting's column configs turned into profiles, then every column through
            // PopulateAllColumns.
            PrepareColumns(resourceDictionary);

            List<ColumnProfile> conditionalColumns = null;
            // With no tab profile, or a profile without excluded columns, this is empty, and
            // EnsureAllColumnsVisible then does nothing.
            var excludedColumns = TabProfile?.ExcludedColumns ?? new List<ColumnProfile>();

            if (TabProfile?.ColumnProfiles?.Any() == true)
            {
                conditionalColumns = TabProfile.ColumnProfiles;
                ManageColumnProfile(conditionalColumns, TabProfile.ExcludedColumns);
            }
            else if (CustomSetting.ColumnConfigs?.Any() == true)
            {
                // Each config becomes a profile with the matching column's current ActualWidth and
                // Order, or width 0 and no order when no column matches.
                conditionalColumns = new List<ColumnProfile>();
                foreach (var columnConfig in CustomSetting.ColumnConfigs)
                {
                    var relColumn = _relevantColumns.FirstOrDefault(x => x.SortOrFilterMemberPath == columnConfig.ColumnName);
                    conditionalColumns.Add(ColumnProfile.Create(columnConfig.ColumnName, relColumn?.ActualWidth ?? 0, relColumn?.Order));
                }
            }

            if (conditionalColumns != null && conditionalColumns.Any())
            {
                // Automatic widths are suspended while columns are added and their saved widths
                // applied, and turned back on at the end of this branch.
                extendedTreeListView.IgnoreAutoWidthCalculationOnLoad = true;

                // Profiles are applied in ColumnOrder, so columns enter Columns in the saved
                // order.
                foreach (var columnProfile in conditionalColumns.OrderBy(x => x.ColumnOrder))
                {
                    var relColumn = _relevantColumns.FirstOrDefault(x => string.Equals(x.SortOrFilterMemberPath, columnProfile.MemberPath));

                    if (relColumn != null)
                    {
                        // Width 0 keeps the column's own width; a positive width is applied and
                        // the column is marked as resized by the user.
                        if (columnProfile.Width > 0)
                        {
                            relColumn.Width = columnProfile.Width;
                            relColumn.UserResized = true;
                        }

                        // A collapsed or hidden column is made visible, but it is added to Columns
                        // only when the tree control has no columns collection; a column that is
                        // already visible is always added.
                        if (relColumn.Visibility == Visibility.Collapsed
                            || relColumn.Visibility == Visibility.Hidden)
                        {
                            relColumn.Visibility = Visibility.Visible;
                            if (extendedTreeListView.Columns == null)
                            {
                                Columns.Add(relColumn);
                            }
                        }
                        else
                        {
                            // always insert
                            Columns.Add(relColumn);
                        }
                    }
                }

                // EnsureAllColumnsVisible runs before the hide check, so a column it appends to
                // the profile list is not collapsed right afterwards; any other column missing
                // from the profiles is collapsed.
                foreach (var feedColumn in _relevantColumns)
                {
                    EnsureAllColumnsVisible(feedColumn, excludedColumns, conditionalColumns);

                    // make non active columns hidden
                    if (conditionalColumns
                        .FirstOrDefault(x =>
                            !string.IsNullOrWhiteSpace(x.MemberPath)
                            && string.Equals(x.MemberPath, feedColumn.SortOrFilterMemberPath)) == null)
                    {
                        feedColumn.Visibility = Visibility.Collapsed;
                    }
                }

                // The widths of the chosen columns are handed to the tree control as saved widths.
                Dictionary<CustomGridViewColumn, double> dict = new Dictionary<CustomGridViewColumn, double>();

                // The loop casts every entry, so every column in Columns must be a
                // CustomGridViewColumn.
                foreach (CustomGridViewColumn cell in Columns)
                {
                    dict[cell] = cell.Width;
                }

                if (dict != null && dict.Any())
                {
                    extendedTreeListView.SetSavedColumnWidths(dict);
                }

                extendedTreeListView.IgnoreAutoWidthCalculationOnLoad = false;
            }
            else
            {
                // With no profiles and no column configs, every column is shown.
                PopulateAllColumns();
            }

            // ThreeDotsButton is appended last when present and not yet in Columns, so it ends up
            // after the profile columns.
            var threeDotsButtonCol = _allColumns.FirstOrDefault(x => x.SortOrFilterMemberPath == "ThreeDotsButton");
            if (threeDotsButtonCol != null)
            {
                // add here its again because it was out of _relevantColumns list
                if (Columns.FirstOrDefault(x => x is CustomGridViewColumn cgx && cgx.SortOrFilterMemberPath == "ThreeDotsButton") == null)
                {
                    Columns.Add(threeDotsButtonCol);
                }
            }

            // The gear menu checkmarks are synced to the visibility of the columns just populated.
            CheckProjectsFeedVisibleColumns();
        }

        /// <summary>
        /// Adds a column that is neither excluded nor profiled, which is a column the saved layout
        /// does not know: it is shown, appended to Columns, and appended to the profiles after the
        /// highest order. Nothing happens unless both lists have entries.
        /// </summary>
        private void EnsureAllColumnsVisible(CustomGridViewColumn feedColumn, List<ColumnProfile> excludedColumns, List<ColumnProfile> columnProfiles)
        {
            bool doExcludedColumnsExists = excludedColumns.Any();
            bool doColumnsProfileExists = columnProfiles.Any();

            if (!doExcludedColumnsExists || !doColumnsProfileExists)
                return;

            bool doExistsInExcludedColumns = excludedColumns.Any(x => x.MemberPath == feedColumn.SortOrFilterMemberPath);
            bool doExistsInColumnProfiles = columnProfiles.Any(x => x.MemberPath == feedColumn.SortOrFilterMemberPath);

            if (!doExistsInExcludedColumns && !doExistsInColumnProfiles)
            {
                if (feedColumn.Visibility == Visibility.Collapsed
                    || feedColumn.Visibility == Visibility.Hidden)
                {
                    feedColumn.Visibility = Visibility.Visible;
                }
                // add this to the resulting style
                Columns.Add(feedColumn);
                // Example: profiles with orders 0 to 4 give the new column order 5; if every order
                // is null, Max returns null and the new order is null too.
                int? maxOrder = columnProfiles.Max(x => x.ColumnOrder);
                columnProfiles.Add(ColumnProfile.Create(feedColumn.SortOrFilterMemberPath, 0, maxOrder + 1));
            }
        }

        /// <summary>
        /// Columns are matched to menu items by header caption; a hidden or collapsed column
        /// unchecks its item.
        /// </summary>
        public void CheckProjectsFeedVisibleColumns()
        {
            // populate context menu
            if (Columns != null && GearContextMenuOptions != null)
            {
                foreach (CustomGridViewColumn column in Columns)
                {
                    // A null header matches a menu item with an empty caption.
                    var existMenu = GearContextMenuOptions.FirstOrDefault(x => x.Caption == (column.Header?.ToString() ?? ""));
                    if (existMenu != null)
                    {
                        if (column.Visibility == Visibility.Visible)
                        {
                            existMenu.IsChecked = true;
                        }
                        else
                        {
                            existMenu.IsChecked = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves every visible relevant column with its rendered width and order, so the layout can
        /// be restored by PopulateColumns; columns outside RelevantColumns, such as
        /// ThreeDotsButton, are not included.
        /// </summary>
        public List<ColumnProfile> GetVisibleColumns()
        {
            List<ColumnProfile> resultCols = new List<ColumnProfile>();
            var cols = RelevantColumns.Where(x => x.Visibility == Visibility.Visible).ToList();

            if (cols != null && cols.Any())
            {
                foreach (var col in cols)
                {
                    var colProfile = ColumnProfile.Create(
                        col.SortOrFilterMemberPath,
                        col.ActualWidth,
                        col.Order);
                    resultCols.Add(colProfile);
                }
            }
            return resultCols;
        }

        /// <summary>
        /// Excluded columns are saved with their minimum width instead of their rendered width.
        /// </summary>
        public List<ColumnProfile> GetExcludedColumns()
        {
            List<ColumnProfile> resultCols = new List<ColumnProfile>();
            var cols = RelevantColumns.Where(x => x.Visibility == Visibility.Collapsed || x.Visibility == Visibility.Hidden).ToList();

            if (cols != null && cols.Any())
            {
                foreach (var col in cols)
                {
                    var colProfile = ColumnProfile.Create(
                        col.SortOrFilterMemberPath,
                        col.MinWidth,
                        col.Order);
                    resultCols.Add(colProfile);
                }
            }
            return resultCols;
        }

        /// <summary>
        /// Null, not empty, when the selection holds no group, so IsGroupSelected reads false.
        /// </summary>
        private IEnumerable<ProjectGroupInfo> GetSelectedGroups()
        {
            IEnumerable<ProjectGroupInfo> groups = null;

            var groupColl = SelectedHierarchyItems?.Where(x => x.IsGroup);

            if (groupColl != null && groupColl.Any())
            {
                groups = groupColl.Select(x => x.ProjectFeedInfo.ProjectGroup);
            }

            return groups;
        }

        /// <summary>
        /// Individual projects come from the payload's feed info, because they are first-level feed
        /// items.
        /// </summary>
        private IEnumerable<ProjectInfo> GetSelectedIndividualProjects()
        {
            return SelectedHierarchyItems?
                    .Where(x => x.IsIndividualProject)
                    .Select(x => x.ProjectFeedInfo.Project);
        }

        /// <summary>
        /// Child projects come from the payload's ProjectInfo, because tree children are built from
        /// a ProjectInfo rather than from a feed item.
        /// </summary>
        private IEnumerable<ProjectInfo> GetSelectedChildProjects()
        {
            return SelectedHierarchyItems?
                .Where(x => x.IsChildProject)
                .Select(x => x.ProjectInfo);
        }

        /// <summary>
        /// Only includes Individual and Child Projects, Excludes Groups
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ProjectInfo> GetSelectedIndividualOrChildProjects()
        {
            // Returns null when nothing is selected or when the selection holds neither kind of
            // project.
            IEnumerable<ProjectInfo> projects = null;

            if (SelectedHierarchyItems == null)
                return null;

            if (SelectedHierarchyItems != null
                && SelectedHierarchyItems.Count() > 0)
            {
                var individualProjs = SelectedHierarchyItems
                    .Where(x => x.IsIndividualProject)
                    .Select(x => x.ProjectFeedInfo.Project);

                var childProjs = SelectedHierarchyItems
                    .Where(x => x.IsChildProject)
                    .Select(x => x.ProjectInfo);

                // Example: 2 individual projects and 1 child project selected give a union of 3;
                // Union drops repeats by default equality.
                if (individualProjs != null && individualProjs.Any()
                    && childProjs != null && childProjs.Any())
                {
                    projects = individualProjs.Union(childProjs);
                }
                else if (individualProjs != null && individualProjs.Any()
                    && childProjs != null && !childProjs.Any())
                {
                    projects = individualProjs;
                }
                else if (childProjs != null && childProjs.Any()
                    && individualProjs != null && !individualProjs.Any())
                {
                    projects = childProjs;
                }
            }
            return projects;
        }

        /// <summary>
        /// Looks first for an individual project by ProjectGuidIndividual, then for a child project
        /// by ProjectCookieGuid inside groups that have children; the first match wins, and null
        /// means no match.
        /// </summary>
        public ProjectInfo GetSingleProjectOrChildProjectInfo(string projectGuid)
        {
            ProjectInfo projectInfo = null;

            // project
            var projectFeedInfo = MasterProjectsFeedInfo
                .Where(x => x.ProjectFeedTypeEnum == ProjectFeedType.Project && x.Project != null
                    && string.Equals(x.ProjectGuidIndividual, projectGuid)).FirstOrDefault();

            // Child projects are searched only when no individual project matched.
            if (projectFeedInfo == null)
            {
                // child project
                var childProjects = MasterProjectsFeedInfo
                    .Where(x => x.ProjectFeedTypeEnum == ProjectFeedType.ProjectGroup && x.ProjectGroup != null
                     && x.ProjectGroup.HasChildProjects)
                    .SelectMany(x => x.ProjectGroup.Projects);

                if (childProjects != null && childProjects.Any())
                {
                    projectInfo = childProjects.Where(x => string.Equals(x.ProjectCookieGuid, projectGuid)).FirstOrDefault();
                }
            }
            else
            {
                projectInfo = projectFeedInfo.Project;
            }

            return projectInfo;
        }

        /// <summary>
        /// Same two-stage search as above, but returns every match as a deferred query that reads
        /// the master collection when enumerated.
        /// </summary>
        public IEnumerable<ProjectInfo> GetMultipleProjectOrChildProjectInfo(string projectGuid)
        {
            IEnumerable<ProjectInfo> projInfoColl = null;

            // project
            projInfoColl = MasterProjectsFeedInfo
                .Where(x => x.ProjectFeedTypeEnum == ProjectFeedType.Project && x.Project != null
                    && string.Equals(x.ProjectGuidIndividual, projectGuid))
                .Select(x => x.Project);

            // When no individual project matches, the child search replaces the result, and it is
            // empty rather than null when nothing matches.
            if (!projInfoColl.Any())
            {
                // child project
                var childProjects = MasterProjectsFeedInfo
                    .Where(x => x.ProjectFeedTypeEnum == ProjectFeedType.ProjectGroup && x.ProjectGroup != null
                     && x.ProjectGroup.HasChildProjects)
                    .SelectMany(x => x.ProjectGroup.Projects);

                if (childProjects != null)
                {
                    projInfoColl = childProjects.Where(x => string.Equals(x.ProjectCookieGuid, projectGuid));
                }
            }

            return projInfoColl;
        }

        /// <summary>
        /// Rebuilds the filter chips from the archived flag, the show-only-mine flag and the tab's
        /// search text; a null Filter adds neither of the first two.
        /// </summary>
        public void PopulateActiveFilters()
        {
            List<TaggbleItem> filters = new List<TaggbleItem>();

            // Uses IsNullOrEmpty, so a search text made only of spaces still gets a chip.
            bool hasSearchTerm = !string.IsNullOrEmpty(CustomSetting.SearchText);

            if (Filter?.ShowArchivedProjects == true)
            {
                var item = new TaggbleItem()
                {
                    Caption = Resources.ProjectsView_Filter_ShowArchivedProjects,
                    IsDeletable = true,
                    DeleteAction = () =>
                    {
                        ShowArchivedProjectsFilter();
                        UnSelectTreeViewItems();
                    }
                };
                filters.Add(item);
            }
            if (Filter?.ShowOnlyMyProjects == true)
            {
                var item = new TaggbleItem()
                {
                    Caption = Resources.ProjectsView_Filter_ShowOnlyMyProjects,
                    IsDeletable = true,
                    DeleteAction = () =>
                    {
                        ShowOnlyMyProjectsFilter();
                        UnSelectTreeViewItems();
                    }
                };
                filters.Add(item);
            }
            if (hasSearchTerm)
            {
                var item = new TaggbleItem()
                {
                    Caption = string.Format(Resources.ContentLoader_Filter_SearchTerm, CustomSetting.SearchText),
                    IsDeletable = true,
                    DeleteAction = () =>
                    {
                        // Removing the search chip clears the tab's search text and the selection;
                        // the action itself does not call LoadItemsAsync.
                        CustomSetting.SearchText = string.Empty;
                        UnSelectTreeViewItems();
                    }
                };
                filters.Add(item);
            }

            // A new list is assigned each time, which lets the setter raise its notifications.
            ActiveFilters = filters;
        }

        /// <summary>
        /// Stores the tree control's current sort descriptions as the tab profile's sort profiles
        /// and reloads with the previous request cancelled and paging reset. TabProfile must not be
        /// null, because it is dereferenced here.
        /// </summary>
        public void UpdateFilters(SortDescriptionCollection sortDescriptions, FilterDescriptionCollection filterDescriptions)
        {
            if (CustomSetting == null)
                return;

            // The existing list is cleared before it is replaced, so any other holder of that list
            // sees it empty as well.
            var existingTabProfileSort = TabProfile.SortProfiles;

            if (existingTabProfileSort != null)
            {
                TabProfile.SortProfiles.Clear();
                TabProfile.SortProfiles = new List<SortProfile>();
            }

            List<SortProfile> sortProfiles = null;

            // With no sort descriptions the profile keeps the new empty list, and
            // PrepareRequestOption then gives the request no sorts from the profile.
            if (sortDescriptions != null && sortDescriptions.Any())
            {
                sortProfiles = new List<SortProfile>();

                foreach (SortDescription sortDescription in sortDescriptions)
                {
                    var sortProfile = new SortProfile()
                    {
                        MemberPath = sortDescription.PropertyName,
                        IsAscending = sortDescription.Direction == ListSortDirection.Ascending
                    };

                    sortProfiles.Add(sortProfile);
                }

                TabProfile.SortProfiles = sortProfiles;
            }
            // The profiles are written before the reload because PrepareRequestOption reads them
            // when building RequestOption.Sorts.
            LoadItemsAsync(true, true);
        }

        /// <summary>
        /// Each load replaces the root item and VisualRoot, so every tree item from the previous
        /// load is dropped and rebuilt from the master collection.
        /// </summary>
        private void CreateProjectRooItem()
        {
            RootItem = new ProjectFeedHierarchyItem((ProjectFeedInfo)null, "Root");
            VisualRoot = GenericHierarchyRoot.Create(RootItem, DisplayContext);
        }

        /// <summary>
        /// Runs after every merged batch over the whole master collection; items already in the
        /// tree are found again by AddProjectFeedHierarchyItem and are not added twice.
        /// </summary>
        private void PrepareHierarchy()
        {
            if (!HasMasterProjectFeedInfoExists)
                return;

            // when total number of the root nodes is equal to unique project's number,
            //  there will be no continuous loading
            // consider it as the condition
            int uniqueProjectNumber = 0;  // or drive it by total count of all projects coming from the web
            // The reference count is the number of locally open entries that are projects, and 0
            // when there are none.
            if (LocalOpenProjects?.Any() == true)
            {
                uniqueProjectNumber = LocalOpenProjects.Where(x => x.IsProject).Count(); // or drive it by total count of all projects coming from the web
            }

            List<ProjectFeedHierarchyItem> prevSelection = null;
            // The selection is captured for restoring only when the root's child count equals that
            // number and something is selected. Example: 2 open local projects and 2 root children
            // capture the selection, which is re-applied after this batch is appended.
            if (VisualRoot?.Children?.Count() == uniqueProjectNumber
                && SelectedGenericHierarchyItems?.Any() == true)
            {
                prevSelection = GetCurrentSelection(SelectedGenericHierarchyItems);
            }

            // Every stored feed is offered to the tree, not only the new batch.
            foreach (var feedInfo in MasterProjectsFeedInfo)
            {
                var genericHierarchyItem = AddProjectFeedHierarchyItem(VisualRoot, feedInfo, DisplayContext);

                // Only a feed with no matching item already in the tree returns an item to append;
                // for an existing group the call still appends any new children under it.
                if (genericHierarchyItem != null)
                {
                    genericHierarchyItem.Parent = RootItem;
                    // make visible, may not needed while this may have already added to visual root
                    VisualRoot.AppendToTree(genericHierarchyItem);
                }
            }

            // reflect selection
            if (prevSelection != null && prevSelection.Any())
            {
                // The restored items are found again in the rebuilt tree by GUID, because the tree
                // items are new objects.
                EnsureTreeViewSelection(prevSelection, VisualRoot);
                prevSelection = null;
            }

            // sort only after all items have been added to hierarchy 
            ApplyingSortDirectionOnTreeView(VisualRoot, RequestOption);
        }

        /// <summary>
        /// Tabs of type Template filter as templates and every other tab type as projects; both
        /// steps are queued on the dispatcher, the filter first.
        /// </summary>
        public void FilterAndSorting(GenericHierarchyRoot hierarchyRoot,
            RequestOptionProjectFeedPagedWithCustomTab requestOption)
        {
            // is this tree view meant for template?
            bool forProject = true;
            if (CustomSetting.CustomTabType == CustomTabType.Template)
                forProject = false;

            // Both calls use InvokeAsync at the default priority, so the dispatcher runs the
            // queued filter before the queued sort.
            ApplyingFilterOnTreeView(forProject, hierarchyRoot, requestOption);
            ApplyingSortDirectionOnTreeView(hierarchyRoot, requestOption);
        }

        /// <summary>
        /// Runs later on the dispatcher, which keeps the caller from waiting on the collection-view
        /// refresh. A missing root or request option is resolved inside the queued delegate, so
        /// VisualRoot and RequestOption are read when the delegate runs, not when this is called.
        /// </summary>
        public void ApplyingFilterOnTreeView(
            bool forProject,
            GenericHierarchyRoot hierarchyRoot = null,
            RequestOptionProjectFeedPagedWithCustomTab requestOption = null)
        {
            // it is a heavy lifter
            // HierarchyChildrenCollectionView 's refreshment takes too long
            UIDispatcher.InvokeAsync(() =>
            {
                // if hierarchial root is not supplied, work on VisualRoot
                if (hierarchyRoot == null)
                    hierarchyRoot = VisualRoot;

                // if request option is not supplied, work on custom settings
                if (requestOption == null)
                    requestOption = RequestOption;

                // Builds one predicate from the request options and applies it to the whole
                // hierarchy.
                var combinedFilter = ProjectFeedAdapter.GetFilterFunc(forProject, requestOption);
                hierarchyRoot.FilterHierarchy(combinedFilter);
            });
        }

        /// <summary>
        /// Nothing is queued when the root has no collection view or the request has no sorts.
        /// Otherwise the root's view gets sort descriptions with common binding paths, and each
        /// first-level item with dependencies gets its children's field names; deeper levels are
        /// not touched.
        /// </summary>
        public void ApplyingSortDirectionOnTreeView(GenericHierarchyRoot hierarchyRoot, RequestOptionProjectFeedPagedWithCustomTab requestOption)
        {
            if (hierarchyRoot?.ChildrenCollectionView == null || requestOption?.Sorts == null)
                return;

            // An empty sort list also returns before anything is queued.
            if (!requestOption.Sorts.Any())
                return;

            UIDispatcher.InvokeAsync(() =>
            {
                var treeViewSortDescriptions = hierarchyRoot.ChildrenCollectionView.SortDescriptions;

                AddSortDescription(treeViewSortDescriptions, requestOption.Sorts);


                // set also for tree view - other Dependencies but only 
                var existingVisibles = hierarchyRoot.Dependencies.Where(x => x.HasDependencies)
                    .Select(x => x.ChildrenCollectionView);

                // Child views use commonBindingPath and isIndividualProject set to false, so
                // GetFieldName maps each member path to the child-project field name.
                if (existingVisibles != null && existingVisibles.Any())
                {
                    foreach (var item in existingVisibles)
                    {
                        AddSortDescription(item.SortDescriptions, requestOption.Sorts, false, false);
                    }
                }
            });
        }

        /// <summary>
        /// Adds one sort description per requested sort whose member path maps to a field name. If
        /// the collection holds a description on CaptionSortValue, the whole collection is cleared
        /// first; otherwise existing descriptions stay ahead of the new ones.
        /// </summary>
        private void AddSortDescription(
            SortDescriptionCollection treeViewSortDescriptions,
            IList<OrderDirection> customSortDirections,
            bool commonBindingPath = true,
            bool isIndividualProject = true)
        {
            if (treeViewSortDescriptions == null)
                return;

            // Example: [CaptionSortValue ascending] with requested RegisteredDate descending ends
            // as only the mapped RegisteredDate field, descending.
            if (treeViewSortDescriptions.Where(x => string.Equals(x.PropertyName, "CaptionSortValue")).Any())
            {
                treeViewSortDescriptions.Clear();
            }

            foreach (var orderDirection in customSortDirections)
            {
                // 3.1.87
                string fieldName = ProjectFeedAdapter.GetFieldName(
                    orderDirection.MemberPath,
                    commonBindingPath,
                    isIndividualProject);

                // A member path that maps to no field name is skipped.
                if (!string.IsNullOrWhiteSpace(fieldName))
                {
                    // A field that is already sorted keeps its current direction: if it is
                    // ascending and the request says descending, it stays ascending.
                    if (!treeViewSortDescriptions.Where(x => string.Equals(x.PropertyName, fieldName)).Any())
                    {
                        var direction = orderDirection.IsAscending == true ? ListSortDirection.Ascending : ListSortDirection.Descending;
                        treeViewSortDescriptions.Add(new SortDescription(fieldName, direction));
                    }
                }
            }
        }

        /// <summary>
        /// Searches VisualRoot and all of its descendants for a group feed item with this
        /// GroupGuid; callers treat null as not found.
        /// </summary>
        public GenericHierarchyItem FindGroupInTreeView(string groupGuid)
        {
            return TraversalUtils.Traverse_SearchSelfAndChild<GenericHierarchyItem>(
                self: VisualRoot,
                findClause: x =>
                {
                    bool isFeedGroup = false;
                    if (x != null
                        && x.Payload is ProjectFeedHierarchyItem payload)
                    {
                        // since v3.1.87
                        if (payload.ProjectFeedInfo != null)
                        {
                            var feedInfo = payload.ProjectFeedInfo;
                            if (feedInfo.ProjectFeedTypeEnum == ProjectFeedType.ProjectGroup
                                && feedInfo.ProjectGroup != null
                                && string.Equals(feedInfo.GroupGuid, groupGuid))
                            {
                                isFeedGroup = true;
                            }
                        }
                        // end: 3.1.87
                    }
                    return isFeedGroup;
                },
                nextEnumerable: x => x?.Dependencies
            );
        }

        /// <summary>
        /// Searches the given root instead of VisualRoot, so callers can look in a hierarchy other
        /// than the visible one.
        /// </summary>
        public GenericHierarchyItem FindIndividualProjectInTreeView(string projectGuid, GenericHierarchyRoot hierarchyRoot)
        {
            return TraversalUtils.Traverse_SearchSelfAndChild<GenericHierarchyItem>(
               self: hierarchyRoot,
               findClause: x =>
               {
                   bool isFeedProject = false;
                   if (x != null
                       && x.Payload is ProjectFeedHierarchyItem payload)
                   {
                        // since v3.1.87
                        if (payload.ProjectFeedInfo != null)
                       {
                           var feedInfo = payload.ProjectFeedInfo;
                           if (feedInfo.ProjectFeedTypeEnum == ProjectFeedType.Project
                               && string.Equals(feedInfo.ProjectGuidIndividual, projectGuid))
                           {
                               isFeedProject = true;
                           }
                       }
                   // end: 3.1.87

                   }
                   return isFeedProject;
               },
               nextEnumerable: x => x?.Dependencies
           );
        }

        /// <summary>
        /// Matches on the payload's ProjectInfo cookie GUID and skips entries that have a project
        /// in the open group, so only a regular child entry is found.
        /// </summary>
        public GenericHierarchyItem FindChildProjectInTreeView(string childProjectGuid)
        {
            return TraversalUtils.Traverse_SearchSelfAndChild<GenericHierarchyItem>(
               self: VisualRoot,
               findClause: x =>
               {
                   bool isFeedChildProject = false;
                   if (x != null
                       && x.Payload is ProjectFeedHierarchyItem payload)
                   {
                       if (payload != null
                           // since v3.1.87 for sort control
                           && payload.ProjectInfo != null
                           && !payload.ProjectInfo.HasProjectInOpenGroup
                           && string.Equals(payload.ProjectInfo.ProjectCookieGuid, childProjectGuid))
                       {
                           isFeedChildProject = true;
                       }
                   }
                   return isFeedChildProject;
               },
               nextEnumerable: x => x?.Dependencies
           );
        }

        /// <summary>
        /// Copies the selection into a new list, so it survives UnSelectTreeViewItems and rebuilds
        /// of the tree; null when nothing with a payload is selected.
        /// </summary>
        private List<ProjectFeedHierarchyItem> GetCurrentSelection(
            RangeObservableCollection<GenericHierarchyItem> selectedHierarchyItems = null)
        {
            List<ProjectFeedHierarchyItem> prevSelection = null;
            // Without an argument the current handler's selection is used.
            if (selectedHierarchyItems == null && SelectedGenericHierarchyItems != null)
                selectedHierarchyItems = SelectedGenericHierarchyItems;

            // reset selected items
            if (selectedHierarchyItems != null && selectedHierarchyItems.Any())
            {
                // Non-null payloads are cast with as, so a payload of another type enters the
                // snapshot as null.
                var castedHierarchicalItems = selectedHierarchyItems
                  .Where(x => x.Payload != null)
                  .Select(x => x.Payload as ProjectFeedHierarchyItem);

                if (castedHierarchicalItems != null && castedHierarchicalItems.Any())
                {
                    prevSelection = new List<ProjectFeedHierarchyItem>();
                    prevSelection.AddRange(castedHierarchicalItems);
                }
            }
            return prevSelection;
        }

        /// <summary>
        /// Ensures all treeview items are selected
        /// </summary>
        /// <param name="selectedHierarchyItems"></param>
        private void EnsureTreeViewSelection(List<ProjectFeedHierarchyItem> selectedHierarchyItems, GenericHierarchyRoot hierarchyRoot)
        {
            // Each remembered item is looked up again by GUID in the current tree, and the
            // matching tree payloads are selected as one set.
            List<ProjectFeedHierarchyItem> casted = new List<ProjectFeedHierarchyItem>();
            GenericHierarchyItem castedItem = null;

            // reset selected items
            foreach (var item in selectedHierarchyItems)
            {
                // Feed items are told apart by what they carry: a project feed is searched in the
                // given root, and a group feed in VisualRoot; an item without feed info but with a
                // ProjectInfo is searched as a child project.
                if (item.ProjectFeedInfo != null)
                {
                    if (item.ProjectFeedInfo.Project != null)
                    {
                        // individual project
                        castedItem = FindIndividualProjectInTreeView(item.ProjectFeedInfo.ProjectGuidIndividual, hierarchyRoot);
                    }
                    else if (item.ProjectFeedInfo.ProjectGroup != null)
                    {
                        // group
                        castedItem = FindGroupInTreeView(item.ProjectFeedInfo.GroupGuid);
                    }
                }
                else if (item.ProjectInfo != null)
                {
                    // child project
                    castedItem = FindChildProjectInTreeView(item.ProjectInfo.ProjectCookieGuid);
                }


                if (castedItem != null)
                {
                    if (castedItem.Payload != null)
                    {
                        casted.Add(castedItem.Payload as ProjectFeedHierarchyItem);
                    }
                }
            }

            // Nothing is selected when none of the remembered items exists in the current tree.
            if (casted.Any())
            {
                SetTreeViewItemSeletion(casted, hierarchyRoot);
            }
        }

        /// <summary>
        /// Adds a feed to the given root under the given parent item; with a null root nothing
        /// happens, and for a feed already in the tree only its new children are appended.
        /// </summary>
        public void AddGroupOrProjectToVisualRoot(GenericHierarchyRoot hierarchyRoot, ProjectFeedInfo projectFeedInfo,
            GenericHierarchyDisplayContext displayContext, ProjectFeedHierarchyItem feedRootHierarchyItem)
        {
            if (hierarchyRoot != null)
            {
                var projectFeedHierarcItem = AddProjectFeedHierarchyItem(hierarchyRoot, projectFeedInfo, displayContext);

                if (projectFeedHierarcItem != null)
                {
                    projectFeedHierarcItem.Parent = feedRootHierarchyItem;
                    hierarchyRoot.AppendToTree(projectFeedHierarcItem);
                }
            }
        }

        /// <summary>
        /// Returns a new item only when the tree holds no item for this feed yet; for an existing
        /// item it returns null. In both cases a group's projects are added under the new or
        /// existing item and appended to the tree. Example: group G with child C1 is already shown
        /// and G arrives again with C2, so the call returns null and C2 is appended under the
        /// existing G.
        /// </summary>
        public IGenericHierarchyConcreteData AddProjectFeedHierarchyItem(
            GenericHierarchyRoot hierarchyRoot, ProjectFeedInfo projectFeedInfo,
            GenericHierarchyDisplayContext displayContext)
        {
            ProjectFeedHierarchyItem hierarchicalParentItem = null;
            ProjectFeedHierarchyItem relevantHierarchicalParentItem = null;
            if (projectFeedInfo != null)
            {
                // The search covers the whole tree under the root, not only its first level.
                var existHirrItem = GetExistingFirstLevelHierarchyItem(hierarchyRoot, projectFeedInfo);
                if (existHirrItem == null)
                {
                    hierarchicalParentItem = relevantHierarchicalParentItem = new ProjectFeedHierarchyItem(projectFeedInfo, projectFeedInfo.Name);
                }
                else
                {
                    relevantHierarchicalParentItem = existHirrItem.Payload as ProjectFeedHierarchyItem;
                }

                // Only groups with a child list add children; a project feed adds nothing below
                // itself.
                if (projectFeedInfo.FeedType == (int)ProjectFeedType.ProjectGroup
                  && projectFeedInfo.ProjectGroup != null
                  && projectFeedInfo.ProjectGroup.Projects != null)
                {
                    foreach (var project in projectFeedInfo.ProjectGroup.Projects)
                    {
                        // A null result from AddToDependencies skips appending that child to the
                        // tree.
                        var hierarchicalChildItem = relevantHierarchicalParentItem.AddToDependencies(new ProjectFeedHierarchyItem(project, project.ProjectName));
                        if (hierarchicalChildItem != null)
                        {
                            hierarchyRoot?.AppendToTree(hierarchicalChildItem);
                        }
                    }
                }
            }
            // Null for an existing feed, so callers append and parent only newly created items.
            return hierarchicalParentItem;
        }

        /// <summary>
        /// Groups match on GroupGuid and projects on ProjectCookieGuid, searching the root and all
        /// of its descendants.
        /// </summary>
        private GenericHierarchyItem GetExistingFirstLevelHierarchyItem(GenericHierarchyRoot hierarchyRoot, ProjectFeedInfo projectFeedInfo)
        {
            return TraversalUtils.Traverse_SearchSelfAndChild<GenericHierarchyItem>(
                self: hierarchyRoot,
                findClause: x =>
                {
                    bool match = false;
                    if (x != null && x.Payload is ProjectFeedHierarchyItem payload && payload.ProjectFeedInfo != null)
                    {
                        var feedInfo = payload.ProjectFeedInfo;
                        // The feed types are compared through the integer FeedType field.
                        if (feedInfo.FeedType == (int)ProjectFeedType.ProjectGroup)
                        {
                            if (feedInfo.ProjectGroup != null
                                && feedInfo.ProjectGroup.GroupGuid == projectFeedInfo?.ProjectGroup?.GroupGuid)
                            {
                                match = true;
                            }
                        }
                        else if (feedInfo.FeedType == (int)ProjectFeedType.Project
                        && feedInfo.Project != null)
                        {
                            if (feedInfo.Project.ProjectCookieGuid == projectFeedInfo?.Project?.ProjectCookieGuid)
                            {
                                match = true;
                            }
                        }
                    }
                    return match;
                },
                nextEnumerable: x => x?.Dependencies
            );
        }

        private void AddCurrentOpenProjectsToMaster()
        {
            if (LocalOpenProjects == null)
                return;

            var openProjList = LocalOpenProjects
                .Where(p => p.IsActive == true
                  && p.IsDeleted == false
                  && p.ProjectLastSavedDate != null
                  && p.IsArchieved == false
                  && !p.IsProjectType_FamilyProject
                  && !p.IsProjectType_FamilyTemplate
                  && !p.IsProjectType_ProjectTemplate);

            if (openProjList != null && openProjList.Any())
            {
                if (_projectsViewModel.document == null)
                {
                    // Do not store Project to SOAP Cache
                    //   whose Project Type is Template 

                    // below is shortcut to session caching project, in a while that project will be available in the required portion
                    foreach (var proj in openProjList.ToList())
                    {
                        SessionLightCache.Instance.HandleProjectClosed(proj.ProjectCookieGuid);
                    }
                }
                else
                {
                    foreach (var feedInfo in MasterProjectsFeedInfo)
                    {
                        AddGroupOrProjectToVisualRoot(VisualRoot, feedInfo, DisplayContext, RootItem);
                        ExpandGroup(new List<string> { feedInfo.GroupGuid });
                    }
                }
            }

        }

        /// <summary>
        /// In current group a newly opened project should be appended dynamically
        /// </summary>
        /// <param name="openedProjects"></param>
        [Obsolete]
        public void PrepareCurrentOpenGroupForOpenedProjects(List<ProjectInfo> openedProjects, bool setCurrentProject = false)
        {
            if (openedProjects == null)
                return;

            List<ProjectInfo> validatedOpenedProjects = new List<ProjectInfo>();
            foreach (var item in openedProjects)
            {
                switch (CustomSetting.CustomTabType)
                {
                    case CustomTabType.Project:
                        if (!item.IsProject)
                            continue;
                        break;

                    case CustomTabType.Template:
                        if (!item.IsTemplate)
                            continue;
                        break;
                }

                // trigger below method 
                _projectsViewModel.EnsureAdminEmails(item);
                if (item != null && item.ProjectSettingsAbstract == null)
                {
                    item.ProjectSettingsAbstract = ProjectFeedInfo.GetProjectSettingAbstract(item);
                }

                if (ValidateIndividualOrChildProject(forProject: true, project: item, requestOption: RequestOption))
                {
                    // or child
                    _projectsViewModel.EnsureGroupInfoForCurrentOpenProject(item);

                    item.CurrentlyOpenGroupGuid = "Default-Currently-OpenedProject-Group";
                    item.IsOpened = true;
                    validatedOpenedProjects.Add(item);
                }
            }

            if (validatedOpenedProjects.Any())
            {
                //need to make sure currently open groups exists in master
                var doExists = MasterProjectsFeedInfo.Where(x => string.Equals(x.Name, "Currently Open"))
                    .FirstOrDefault();

                if (doExists == null)
                {
                    // it means user has opened this project first time, 
                    //  then this group should be added
                    var feedInfo = ProjectFeedInfo.CreateFeedInfoForCurrentOpenGroup(validatedOpenedProjects);

                    MasterProjectsFeedInfo.Add(feedInfo);

                    if (setCurrentProject)
                    {
                        _projectsViewModel.CurrentOpenProjectFeedInfo = feedInfo;
                    }
                }
            }
        }

        private void AcquireCurrentOpenProjectsFromMater()
        {
            if (_projectsViewModel?.CurrentOpenedProjects?.Any() == true)
            {
                foreach (var openProjectItem in _projectsViewModel.CurrentOpenedProjects)
                {
                    // this below validation is important, as project resides with two different group some times,
                    //  this basically virtualize
                    if (GetSingleProjectOrChildProjectInfo(openProjectItem.ProjectCookieGuid) != null)
                    {
                        openProjectItem.AcquireBasicInfo(openProjectItem);
                        // till the pagination hits the destination
                        if (string.IsNullOrWhiteSpace(openProjectItem.CurrentlyOpenGroupGuid))
                        {
                            openProjectItem.CurrentlyOpenGroupGuid = "Default-Currently-OpenedProject-Group";
                        }
                    }
                }
            }
        }

        [Obsolete]
        public void AddAndSetCurrentOpenProject(ProjectInfo openProjectInfo, bool setCurrentOpenProject = false)
        {
        }

        /// <summary>
        /// Checks whether a group exists with a unique name
        /// </summary>
        /// <param name="groupInfo"></param>
        /// <returns></returns>
        public bool EnsureGroup(ProjectGroupInfo groupInfo)
        {
            // Matches any stored feed by name, projects included, with an ordinal comparison;
            // false when the master collection is null, and groupInfo must not be null.
            return MasterProjectsFeedInfo?.Where(x => string.Equals(x.Name, groupInfo.Name)).Any() == true;
        }

        /// <summary>
        /// Copies the group id and group info of locally open projects onto the matching children
        /// of an incoming group, matched by cookie GUID. Groups without children, or no local list,
        /// leave the group untouched.
        /// </summary>
        private void EnsureGroupForChildProject(ProjectFeedInfo validNewProjectFeed)
        {
            // it task is to ensure group info is being typed on respective projs in this feed info
            // so that it becomes a bonafide child project

            if (validNewProjectFeed == null)
                return;

            if (validNewProjectFeed.ProjectGroup == null
                || validNewProjectFeed.ProjectGroup.HasChildProjects == false)
            {
                return;
            }

            if (LocalOpenProjects == null)
                return;

            // Only local projects with a non-zero group id are used.
            var openProjects = LocalOpenProjects.Where(x => x.GroupId != null && x.GroupId != 0);

            if (openProjects != null && openProjects.Any())
            {
                var childProjects = validNewProjectFeed.ProjectGroup.Projects;

                foreach (var openProjectItem in openProjects)
                {
                    // The first child with the same cookie GUID takes the open project's group id
                    // and group info.
                    var match = childProjects.Where(x => string.Equals(x.ProjectCookieGuid, openProjectItem.ProjectCookieGuid)).FirstOrDefault();

                    if (match != null)
                    {
                        // just update group id
                        match.GroupId = openProjectItem.GroupId;
                        match.GroupInfo = openProjectItem.GroupInfo;
                    }
                }
            }

        }

        #region Selection Methods


        /// <summary>
        /// Used by child and individual projects
        /// </summary>
        /// <param name="treeViewSelection"></param>
        public void SetTreeViewSelections(TreeViewSelectionHandler<GenericHierarchyItem> treeViewSelection)
        {
            // The setter already notifies every selection property; the two calls below raise
            // those changes again for bindings that listen only to them.
            SelectionHandler = treeViewSelection;

            RefreshProperty(nameof(SelectedGenericHierarchyItems));
            RefreshProperty(nameof(SelectedHierarchyItems));
        }

        /// <summary>
        /// Selection is set through the ProjectsTreeListView found in this tab's content view;
        /// without that view or control nothing happens.
        /// </summary>
        public void SetTreeViewItemSeletion(
            IEnumerable<ProjectFeedHierarchyItem> hierarchyItems,
            GenericHierarchyRoot hierarchyRoot)
        {
            if (AssociatedView is ProjectsTabContentView view)
            {
                // The search walks the logical tree from the content view, so the control must be
                // a logical child of it.
                var tree = UIUtils.FindLogicalChild<ProjectsTreeListView>(view, null);
                if (tree != null)
                {
                    tree.SetTreeViewItemSelection(hierarchyRoot, hierarchyItems);
                }
            }
        }

        /// <summary>
        /// The selection is captured before filtering because the filter can take items out of
        /// view, and it is restored afterwards by finding the items again by GUID.
        /// </summary>
        public void FilterAndSetSelectionOnTreeviewItems()
        {
            // we need to manually filter this portion
            var currentSelection = GetCurrentSelection();


            // Only tabs of type Project filter as projects here.
            ApplyingFilterOnTreeView(CustomSetting.CustomTabType == CustomTabType.Project);


            // seting tree view item selections
            if (currentSelection != null && currentSelection.Any())
            {
                EnsureTreeViewSelection(currentSelection, VisualRoot);
                currentSelection = null;
            }
        }

        /// <summary>
        /// Refreshes the root's collection view unless a deferral is active, then selects again by
        /// GUID what was selected before the refresh.
        /// </summary>
        public void RefreshExtendedTreeCollectionViewAndSetSelection()
        {
            GenericHierarchyRoot hierarchyRoot = null;

            // VisualRoot must exist, because it is dereferenced here without a check.
            var colView = VisualRoot.ChildrenCollectionView;
            hierarchyRoot = VisualRoot;

            // cache prev selection
            var currentSelection = GetCurrentSelection();

            // refresh now
            SoapCommonUtils.RefreshIfNotDeferred(colView);

            // seting tree view item selections
            if (currentSelection != null && currentSelection.Any())
            {
                EnsureTreeViewSelection(currentSelection, hierarchyRoot);
                currentSelection = null;
            }
        }

        /// <summary>
        /// Clears the selection in the tree control first and then drops the handler, so the
        /// selection properties fall back to null.
        /// </summary>
        public void UnSelectTreeViewItems()
        {
            if (AssociatedView is ProjectsTabContentView tabContentView)
            {
                var treeListView = UIUtils.FindLogicalChild<ExtendedTreeListView>(tabContentView, null);
                if (treeListView != null)
                {
                    treeListView.UnselectTreeViewItems();
                }
            }

            // Setting the handler to null already raises the selection notifications; the three
            // calls below repeat some of them.
            if (SelectionHandler != null)
            {
                SelectionHandler = null;
                RefreshProperty(nameof(SelectionHandler));
                RefreshProperty(nameof(SelectedGenericHierarchyItems));
                RefreshProperty(nameof(LastSelectedHierarchyItem));

            }
        }

        #endregion

        /// <summary>
        /// Also makes the parent view model notify CurrentOpenProjectInfo, so bindings on the open
        /// project update together with the selection.
        /// </summary>
        public void RefreshSelection()
        {
            _projectsViewModel.RefreshProperty(nameof(_projectsViewModel.CurrentOpenProjectInfo));
            RefreshProperty(nameof(SelectionHandler));
            RefreshProperty(nameof(SelectedGenericHierarchyItems));
            RefreshProperty(nameof(SelectedHierarchyItems));
            RefreshProperty(nameof(SelectedProjects));
            RefreshProperty(nameof(LastSelectedHierarchyItem));
        }

        /// <summary>
        /// With a group, the child is removed from that group's stored list and then from the tree;
        /// without a group, the call is handled as an individual project or template. In the group
        /// path projectInfo must not be null.
        /// </summary>
        public void RemoveChildProjectFromMasterAndTreeview(ProjectGroupInfo groupInfo, ProjectInfo projectInfo)
        {
            if (groupInfo != null)
            {
                // get the group
                var projectFeedInfo = MasterProjectsFeedInfo.Where(x => string.Equals(x.GroupGuid, groupInfo.GroupGuid)).FirstOrDefault();
                // Nothing happens when the group is not stored, has no children, or does not hold
                // this project.
                if (projectFeedInfo != null
                  && projectFeedInfo.ProjectGroup != null
                  && projectFeedInfo.ProjectGroup.HasChildProjects)
                {
                    // get proj
                    var childProjectInfo = projectFeedInfo.ProjectGroup.Projects.FirstOrDefault(x => string.Equals(x.ProjectCookieGuid, projectInfo.ProjectCookieGuid));
                    if (childProjectInfo != null)
                    {
                        projectFeedInfo.ProjectGroup.Projects.Remove(childProjectInfo);

                        var tviGroup = FindGroupInTreeView(projectFeedInfo.GroupGuid);
                        if (tviGroup != null && tviGroup.Payload != null)
                        {
                            var tviChild = FindChildProjectInTreeView(projectInfo.ProjectCookieGuid);
                            if (tviChild != null && tviChild.Payload != null
                                && tviChild.Payload is ProjectFeedHierarchyItem feedHierarchyItem && feedHierarchyItem != null)
                            {
                                // The payload is detached from the tree child's parent before the
                                // tree child is removed from the group item.
                                feedHierarchyItem.RemoveFromDependencies(tviChild.Parent);
                                GenericHierarchyItem.RemoveGenericHierarchyItem(tviChild, tviGroup);
                            }
                        }
                    }
                }
            }
            else
            {
                RemoveIndividualProjectOrTemplate(projectInfo);
            }
        }

        /// <summary>
        /// A null project is ignored; otherwise the project is removed from VisualRoot and from the
        /// master collection.
        /// </summary>
        private void RemoveIndividualProjectOrTemplate(ProjectInfo selectedProjectInfo)
        {
            if (selectedProjectInfo == null)
                return;

            RemoveIndividualProjectFromMasterAndTreeview(
                projectGuid: selectedProjectInfo.ProjectCookieGuid,
                hierarchyRoot: VisualRoot,
                masterCollection: MasterProjectsFeedInfo);
        }

        /// <summary>
        /// The tree item is removed first, and the master entry only when the tree item was found,
        /// so a project missing from the tree stays in the master collection.
        /// </summary>
        public void RemoveIndividualProjectFromMasterAndTreeview(string projectGuid,
            GenericHierarchyRoot hierarchyRoot,
            ObservableCollection<ProjectFeedInfo> masterCollection)
        {
            if (string.IsNullOrWhiteSpace(projectGuid) || hierarchyRoot == null)
                return;

            // Searches the given root, which may differ from VisualRoot.
            var tviProject = FindIndividualProjectInTreeView(projectGuid, hierarchyRoot);
            if (tviProject != null)
            {
                GenericHierarchyItem.RemoveGenericHierarchyItem(tviProject, hierarchyRoot);

                // The master entry is matched by the tree payload's ProjectGuidIndividual rather
                // than the projectGuid argument.
                if (masterCollection?.Any() == true
                  && tviProject.Payload is ProjectFeedHierarchyItem feedHierarchyItem
                  && feedHierarchyItem != null
                  && feedHierarchyItem.ProjectFeedInfo != null)
                {
                    var hasInMaster = masterCollection.Where(x => x.ProjectFeedTypeEnum == ProjectFeedType.Project
                       && string.Equals(x.ProjectGuidIndividual, feedHierarchyItem.ProjectFeedInfo.ProjectGuidIndividual)).FirstOrDefault();
                    if (hasInMaster != null)
                    {
                        masterCollection.Remove(hasInMaster);
                    }
                }
            }
        }

        private bool checkIsGroupValid(ProjectGroupInfo group)
        {
            return false;
        }

        /// <summary>
        /// An active expand-all or collapse-all gesture takes precedence and applies to the whole
        /// tree, and the GUID list is then ignored. Otherwise the listed groups are expanded only
        /// when forced, when the tab has active filters or when a header search is set; this method
        /// never collapses a single group.
        /// </summary>
        public void ExpandGroup(List<string> newGroupGuids, bool forceExpand = false)
        {
            // 3.1.96 expand-all gesture is active
            if (ExpandAllGroups.HasValue || CollapseAllGroups.HasValue)
            {
                // If both gesture values are set, expand wins when it is true; if both are set but
                // false, nothing changes.
                if (ExpandAllGroups.GetValueOrDefault(false))
                {
                    ExpandAllProjectFeeds();

                }
                else if (CollapseAllGroups.GetValueOrDefault(false))
                {
                    CollapseAllProjectFeeds();
                }
            }
            else
            {
                // only expand on forced or conditional manner
                bool hasHeaderSearch = !string.IsNullOrWhiteSpace(_projectsViewModel?.HeaderSearchText);
                // Example: no filters and no header search with forceExpand false leave new groups
                // collapsed; typing a header search makes the next batch open them.
                if (!forceExpand
                    && !CustomSetting.HasActiveFilters
                    && !hasHeaderSearch)
                {
                    return;
                }

                // Only groups that are found and collapsed are expanded.
                foreach (var grpGuid in newGroupGuids)
                {
                    var tvi = FindGroupInTreeView(grpGuid);
                    if (tvi != null && tvi.IsExpanded == false)
                    {
                        tvi.IsExpanded = true;
                    }
                }
            }
        }

        /// <summary>
        /// Delegates to the parent view model, which holds the permission-related state for the
        /// selected items.
        /// </summary>
        public void RefreshPermissionRelatedPropertiesForSelectedItems()
        {
            // when client requests permissions or any change
            if (_projectsViewModel != null)
            {
                _projectsViewModel.RefreshPermissionRelatedPropertiesForSelectedItems();
            }

        }

        /// <summary>
        /// The filter's label options are refreshed only when a filter exists; otherwise the next
        /// InitializeFilter builds them.
        /// </summary>
        private void ProjectsTabViewModel_LabelsChanged(object sender, EventArgs e)
        {
            if (Filter != null)
            {
                Filter.RefreshLabelsFilterOptions();
            }
        }

        #region Methods for SignalR call back

        /// <summary>
        /// Adds one project pushed from outside a page load, first to the master collection and
        /// then to the tree. It runs only when the project passes validation against the given
        /// request option, and finally queues filtering and sorting again.
        /// </summary>
        public void SignalR_AddIndividualAndChildProjectToMasterAndTreeView(
            ProjectInfo openProject,
            RequestOptionProjectFeedPagedWithCustomTab requestOption)
        {
            if (openProject == null || requestOption == null)
                return;

            // Project tabs validate as projects; every other tab type, and a null tab setting,
            // validate against templates.
            if (ValidateIndividualOrChildProject(
                forProject: CustomSetting?.CustomTabType == CustomTabType.Project,
                project: openProject,
                requestOption: requestOption))
            {
                // validate the other validations
                _projectsViewModel.EnsureAdminEmails(openProject);

                // A grouped project goes under its group: an unknown group is created from the
                // project, and a known group gets the project added unless one with the same
                // cookie GUID is already there.
                if (openProject.HasGroupInfo)
                {
                    // search in master for the group

                    var masterGroup = MasterProjectsFeedInfo
                        .Where(x => x.ProjectFeedTypeEnum == ProjectFeedType.ProjectGroup
                         && string.Equals(x.GroupGuid, openProject.GroupInfo.GroupGuid))
                        .FirstOrDefault();

                    // The group is created from the project alone, so it starts with this project
                    // as its content.
                    if (masterGroup == null)
                    {
                        masterGroup = ProjectFeedInfo.CreateFeedInfoWithGroup(openProject);
                        // group
                        MasterProjectsFeedInfo.Add(masterGroup);
                    }
                    else
                    {
                        if (masterGroup?.ProjectGroup?.Projects == null)
                        {
                            masterGroup.ProjectGroup.Projects = new List<ProjectInfo>();
                        }

                        // The cookie GUID check keeps the same project from being listed twice in
                        // the group.
                        if (!masterGroup.ProjectGroup.Projects.Any(x => x.ProjectCookieGuid== openProject.ProjectCookieGuid))
                        {
                            // child project
                            masterGroup.ProjectGroup.Projects.Add(openProject);
                        }
                    }

                    // Once the group is stored, the tree is updated: a group already shown gets
                    // the new child appended under its item, and the new child is selected; a
                    // group not yet shown is added under the root.
                    if (masterGroup != null)
                    {
                        // look for group in tree, as it already has been added to master
                        // that matters also for closing any opened group
                        var tviGroup = FindGroupInTreeView(masterGroup.GroupGuid);

                        // Because the group is already in the tree, AddGroupOrProjectToVisualRoot
                        // returns no new group item and only appends the missing child under it.
                        if (tviGroup?.Payload != null)
                        {
                            // it is found in TVI, 
                            // neccesitating to use it
                            AddGroupOrProjectToVisualRoot(
                                  VisualRoot,
                                  masterGroup,
                                  DisplayContext,
                                  tviGroup.Payload as ProjectFeedHierarchyItem);

                            // now we need to put it in selection
                            //  well it is only for open project request

                            // ensure child project
                            var tviChild = FindChildProjectInTreeView(openProject.ProjectCookieGuid);
                            // The child is selected only when it can be found in the tree after
                            // the append.
                            if (tviChild?.Payload != null)
                            {
                                if (tviChild.Payload is ProjectFeedHierarchyItem feedHierarchyItem
                                    && feedHierarchyItem != null)
                                {
                                    SetTreeViewItemSeletion(
                                        ListUtils.NewNN(feedHierarchyItem),
                                        VisualRoot);
                                }
                            }
                        }
                        else
                        {
                            // add feed info directly to visual root as from client feature tree-view logic,
                            //  child projects do not carry the relative grouping info
                            AddGroupOrProjectToVisualRoot(VisualRoot, masterGroup, DisplayContext, RootItem);
                        }

                        // Expansion is not forced, so the group opens only under the expand-all
                        // gesture, active filters or a header search.
                        ExpandGroup(new List<string> { masterGroup.GroupGuid });
                    }
                }
                else
                {
                    // for individual project
                    // not in the master
                    var doProjectExists = MasterProjectsFeedInfo
                        .Where(x => x.ProjectFeedTypeEnum == ProjectFeedType.Project
                         && string.Equals(x.ProjectGuidIndividual, openProject.ProjectCookieGuid)).FirstOrDefault();

                    // A project not yet stored is added to both the master collection and the
                    // tree; a stored one only takes the incoming IsOpened value.
                    if (doProjectExists == null)
                    {
                        // init feed info
                        var feedInfo = ProjectFeedInfo.CreateProject(openProject);
                        MasterProjectsFeedInfo.Add(feedInfo);
                        AddGroupOrProjectToVisualRoot(VisualRoot, feedInfo, DisplayContext, RootItem);

                    }
                    else
                    {
                        // ensure project not opened

                        doProjectExists.Project.IsOpened = openProject.IsOpened;
                    }

                    // lets only handle hi-rarchy item payload, it is registered on the treeview
                    var tviIndividual = FindIndividualProjectInTreeView(openProject.ProjectCookieGuid, VisualRoot);
                    // The individual project is selected when it is found in the tree, whether it
                    // was just added or already there.
                    if (tviIndividual?.Payload != null)
                    {
                        if (tviIndividual.Payload is ProjectFeedHierarchyItem feedHierarchyItem
                            && feedHierarchyItem != null)
                        {
                            SetTreeViewItemSeletion(
                                ListUtils.NewNN(feedHierarchyItem),
                                VisualRoot);
                        }
                    }
                }

                // re-aplly filtering, alghough this can be repetitive in some case, but we may not skip it
                FilterAndSorting(VisualRoot, RequestOption);
            }
        }

        /// <summary>
        /// Removes a project pushed from outside: without a group it goes through the individual
        /// path; with a group the child is removed from the stored group, and when that empties the
        /// group, the whole group is removed from the tree and from the master collection.
        /// </summary>
        public void SignalR_RemoveIndividualAndChildProjectFromMasterAndTreeview(ProjectGroupInfo groupInfo, ProjectInfo projectInfo)
        {
            if (groupInfo == null)
            {
                RemoveIndividualProjectOrTemplate(projectInfo);
            }
            else
            {
                // get the group
                var projectFeedInfo = MasterProjectsFeedInfo.Where(x => string.Equals(x.GroupGuid, groupInfo.GroupGuid)).FirstOrDefault();
                // Returns when the group is not stored or has no children; projectInfo must not be
                // null, since it is dereferenced below.
                if (projectFeedInfo?.ProjectGroup?.HasChildProjects != true)
                    return;

                // get proj
                var childProjectInfo = projectFeedInfo.ProjectGroup.Projects.FirstOrDefault(x => string.Equals(x.ProjectCookieGuid, projectInfo.ProjectCookieGuid));
                if (childProjectInfo == null)
                    return;

                // The stored list loses the child before the tree is touched, so the count below
                // reflects the removal.
                projectFeedInfo.ProjectGroup.Projects.Remove(childProjectInfo);

                var tviGroup = FindGroupInTreeView(projectFeedInfo.GroupGuid);
                if (tviGroup != null && tviGroup.Payload != null)
                {

                    // Example: a group that had 3 children keeps 2 and only the child item leaves
                    // the tree; a group that had 1 has 0, so the group item leaves the tree and
                    // its feed leaves the master collection. The master entry is removed only when
                    // the group was found in the tree.
                    if (projectFeedInfo.ProjectGroup.Projects.Count >= 1)
                    {
                        var tviChildProject = FindChildProjectInTreeView(projectInfo.ProjectCookieGuid);
                        if (tviChildProject != null && tviChildProject.Payload != null)
                        {
                            if (tviChildProject.Payload is ProjectFeedHierarchyItem feedHierarchyItem
                                && feedHierarchyItem != null)
                            {
                                // remove child project
                                feedHierarchyItem.RemoveFromDependencies(tviChildProject.Parent);

                                GenericHierarchyItem.RemoveGenericHierarchyItem(
                                    tviChildProject, tviGroup);
                            }
                        }
                    }
                    else
                    {
                        // remove element container itself

                        GenericHierarchyItem.RemoveGenericHierarchyItem(
                                tviGroup, VisualRoot);

                        // remove tree view items

                        MasterProjectsFeedInfo.Remove(projectFeedInfo);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Called from GetPagedProjectFeedInfo; Invoke blocks the request thread until the
        /// dispatcher has stored the count and its text, and a null count leaves both values as
        /// they were.
        /// </summary>
        private void UpdateFilteredCount(long? filteredModels)
        {
            // The properties are bound in the dialog, so they are set on the dispatcher thread.
            UIDispatcher.Invoke(() =>
            {
                // 3.1.97.0 Cell 2: store raw full-resolution count (no precision loss)
                if (filteredModels.HasValue)
                {
                    // Example: a count of 1234 gives "1234 " followed by the resource text; long
                    // formatting here adds no group separators.
                    FilteredModelsCount = filteredModels;

                    // Eagerly compute formatted string so the ProjectDialog's
                    // FilteredModelsContent TextBlock doesn't depend on the getter
                    // being triggered to populate it.
                    FilteredModelsContent = filteredModels.ToString() + " " + Properties.Resources.ProjectDialog_FilteredModelsContent;
                }
            });
        }
    }
}
