/*
 * Keeps the projects tab's paging state (page number, skip, take and total) in one PaginationModel
 * that the tab view model and its PaginationControl share. The view passes in its height, and that
 * height becomes a rows-per-page count from measured or fallback row and header heights; the count
 * is stored as the dynamic page size that GetEffectivePageSize hands out. Page changes from the
 * control arrive through PageConfigurationChangedCommand, and server results arrive through
 * UpdatePaginationInfo. Either path, and a large enough size change, can call LoadItemsAsync(true)
 * on the tab view model. RefreshProperty then tells the view model that the pagination values have
 * changed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using Newtonsoft.Json.Linq;
using Soap.CustomControls;
using Soap.CustomControls.TreeListView;
using Soap.Models;
using Soap.MVVM;
using Soap.Utils;

using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace Soap.CompanySettings.ProjectsFeed
{
    public class PaginationAction : NotifyPropertyBase
    {
        /// <summary>
        /// These first four values only reach the async data provider through
        /// GetDataProviderOptions; the grid's paging uses the dynamic size instead.
        /// </summary>
        private const int FIRST_PAGE_SIZE = 40;
        private const int PAGE_SIZE = 20;
        private const int FETCH_THRESHOLD = 5;
        /// <summary>
        /// Bounds that the rows-per-page count from CalculateAndUpdatePageSize is clamped to.
        /// </summary>
        private const int MIN_PAGE_SIZE = 5;
        private const int MAX_PAGE_SIZE = 200;

        /// <summary>
        /// Used when the real row or header height can't be read from the tree view.
        /// </summary>
        private const double FALLBACK_ROW_HEIGHT = 26.0;
        private const double FALLBACK_HEADER_HEIGHT = 24.0;
        private const double FALLBACK_PAGINATION_HEIGHT = 35.0;
        /// <summary>
        /// Serves twice: it is subtracted from the available height, and it is the smallest height
        /// change (more than 5) that UpdateDynamicPageSize counts as a real change.
        /// </summary>
        private const double MARGIN_BUFFER = 5.0;




        /// <summary>
        /// The first value found, whether measured or fallback, is cached, and nothing in this
        /// class clears these, so later layouts reuse it.
        /// </summary>
        private double? _cachedRowHeight = null;
        private double? _cachedHeaderHeight = null;
        private double? _cachedPaginationHeight = null;

        private PaginationModel _paginationModel;
        private readonly ProjectsTabViewModel _tabViewModel;
        private readonly Dispatcher _uiDispatcher;
        /// <summary>
        /// Height from the last UpdateDynamicPageSize call; it starts at 0, so the first call with
        /// any height above 5 counts as a height change.
        /// </summary>
        private double _lastAvailableHeight = 0;




        /// <summary>
        /// Page size last computed from the view height; it starts at PAGE_SIZE and is returned by
        /// GetEffectivePageSize while dynamic sizing is on.
        /// </summary>
        private int _dynamicPageSize = PAGE_SIZE;
        private bool _useDynamicPageSize = true;


        public PaginationAction(ProjectsTabViewModel tabViewModel, Dispatcher uiDispatcher)
        {
            _tabViewModel = tabViewModel;
            _uiDispatcher = uiDispatcher;
        }

        /// <summary>
        /// Each read builds a new command, which is why the PaginationModel setter also raises a
        /// change for this property.
        /// </summary>
        public ActionRelayParameterCommand PageConfigurationChangedCommand
        {
            get
            {
                return new ActionRelayParameterCommand(OnPageConfigurationChanged);
            }
        }

        public PaginationModel PaginationModel
        {
            get
            {
                // Created lazily with one page of PAGE_SIZE, so reads before InitializePagination
                // never see null.
                if (_paginationModel == null)
                {
                    _paginationModel = new PaginationModel
                    {
                        PageNumber = 1,
                        PageTake = PAGE_SIZE,
                        PageSkip = 0,
                        PageTotal = 1
                    };
                }
                return _paginationModel;
            }

            set
            {
                // Reference or Equals comparison: a new model raises change notifications on this
                // object and on the tab view model, but setting the same instance does nothing.
                if (!Equals(_paginationModel, value))
                {
                    _paginationModel = value;
                    OnPropertyChanged(nameof(PageConfigurationChangedCommand));
                    OnPropertyChanged(nameof(PaginationModel));
                    _tabViewModel.RefreshProperty(nameof(PaginationModel));
                }
            }
        }

        public AsyncDataProviderOptions GetDataProviderOptions()
        {
            return new AsyncDataProviderOptions
            {
                FirstPageSize = FIRST_PAGE_SIZE,
                RegularPageSize = PAGE_SIZE,
                FetchThreashold = FETCH_THRESHOLD,
                UseSkipTop = true
            };
        }

        /// <summary>
        /// Keeps the current page number and recomputes the skip from the effective size, e.g. page
        /// 3 with a take of 25 gives skip 50. With isInitializing set, the view model is not
        /// notified.
        /// </summary>
        public void InitializePagination(bool isInitializing = false)
        {
            if (_paginationModel == null)
            {
                _paginationModel = new PaginationModel
                {
                    PageNumber = 1,
                    PageTake = GetEffectivePageSize(),
                    PageSkip = 0,
                    PageTotal = 0
                };
            }
            else
            {
                _paginationModel.PageTake = GetEffectivePageSize();
                _paginationModel.PageSkip = (_paginationModel.PageNumber - 1) * _paginationModel.PageTake;
            }

            if (!isInitializing)
            {
                _tabViewModel.RefreshProperty(nameof(PaginationModel));
            }
        }

        private void OnPageConfigurationChanged(object parameter)
        {
            // Page clicks are ignored while a load is running, so a second request can't overlap
            // the current one.
            if (_tabViewModel.IsItemsLoading)
            {
                return;
            }

            if (parameter is PaginationControl paginationControl &&
                paginationControl.PaginationModel != null)
            {

                var newModel = paginationControl.PaginationModel;

                // Clamps a requested page past the known total back to the last page before the
                // values are copied.
                if (newModel.PageNumber > PaginationModel.PageTotal)
                {
                    newModel.PageNumber = PaginationModel.PageTotal;
                }


                PaginationModel.PageNumber = newModel.PageNumber;
                PaginationModel.PageSkip = newModel.PageSkip;
                PaginationModel.PageTake = newModel.PageTake;
                PaginationModel.PageTotal = newModel.PageTotal;


                _tabViewModel.RefreshProperty(nameof(PaginationModel));

                // The current rows are cleared and the request's size and skip are synced before
                // the reload, so the fetch uses the new page window.
                _tabViewModel.ResetMasterProjectFeedInfoCollection();

                if (_tabViewModel.RequestOption != null)
                {
                    _tabViewModel.RequestOption.PageSize = PaginationModel.PageTake;
                    _tabViewModel.RequestOption.SkipCount = PaginationModel.PageSkip;
                }

                _tabViewModel.LoadItemsAsync(true);
            }
        }

        /// <summary>
        /// Works out the page total from a fetched result and may jump back a page and reload when
        /// the requested page came back empty.
        /// </summary>
        public void UpdatePaginationInfo(PagedSearchResultProjectFeedInfo pagedResult)
        {
            if (pagedResult == null)
            {
                return;
            }

            // Values are captured before the synchronous Invoke, which blocks the caller until the
            // UI thread has applied them to the shared model.
            var apiTotal = pagedResult.TotalRecordCount;
            var currentPageDataCount = pagedResult.DataList?.Count ?? 0;
            var pageSize = GetEffectivePageSize();

            _uiDispatcher.Invoke(() =>
            {
                int totalPages = 0;

                if (apiTotal.HasValue && apiTotal.Value >= 0)
                {
                    // With a known total, pages are ceil(total / size), e.g. 45 records at 20 per
                    // page give 3; a total of 0 still yields one page.
                    totalPages = apiTotal.Value == 0 ? 1 : (int)Math.Ceiling((double)apiTotal.Value / pageSize);

                    if (currentPageDataCount == 0 && PaginationModel.PageNumber > 1)
                    {
                        var currentPage = PaginationModel.PageNumber;
                        var currentSkip = PaginationModel.PageSkip;
                        // An empty page past page 1 means the real data ended earlier: skip 60 at
                        // size 20 gives 3 pages, so page 4 moves to page 3 with skip 40 and
                        // reloads. The early return leaves the total to the next call.
                        totalPages = currentSkip == 0 ? 1 : (int)Math.Ceiling((double)currentSkip / pageSize);

                        if (totalPages < PaginationModel.PageNumber)
                        {
                            PaginationModel.PageNumber = Math.Max(1, totalPages);
                            PaginationModel.PageSkip = (PaginationModel.PageNumber - 1) * pageSize;
                            _tabViewModel.LoadItemsAsync(true);
                            return;
                        }
                    }

                    PaginationModel.PageTotal = totalPages;
                }
                else
                {
                    // Without a total, the size of the current page is the only clue: an empty
                    // page steps back one page and reloads.
                    if (currentPageDataCount == 0 && PaginationModel.PageNumber > 1)
                    {
                        totalPages = Math.Max(1, PaginationModel.PageNumber - 1);
                        PaginationModel.PageTotal = totalPages;
                        PaginationModel.PageNumber = totalPages;
                        PaginationModel.PageSkip = (totalPages - 1) * pageSize;
                        _tabViewModel.LoadItemsAsync(true);
                        return;
                    }
                    else if (currentPageDataCount < pageSize)
                    {
                        totalPages = PaginationModel.PageNumber;
                        PaginationModel.PageTotal = totalPages;
                    }
                    else if (currentPageDataCount >= pageSize)
                    {
                        totalPages = PaginationModel.PageNumber + 1;
                        PaginationModel.PageTotal = totalPages;
                    }
                }

                PaginationModel.PageTake = pageSize;
                // Final clamp so the page number can't exceed the total that was just computed.
                if (PaginationModel.PageNumber > totalPages)
                {
                    PaginationModel.PageNumber = totalPages;
                    PaginationModel.PageSkip = (PaginationModel.PageNumber - 1) * pageSize;
                }

                _tabViewModel.RefreshProperty(nameof(PaginationModel));
                RefreshPaginationControl();

            });
        }


        /// <summary>
        /// Updates the enabled state of the control's buttons from the model, and does nothing if
        /// the view or control isn't found.
        /// </summary>
        public void RefreshPaginationControl()
        {
            if (_tabViewModel.AssociatedView is ProjectsTabContentView view)
            {
                PaginationControl paginationControl =
                    UIUtils.FindLogicalChild<PaginationControl>(view);

                paginationControl?.EnableDisableButtonsBasedOnCurrentPage(PaginationModel);
            }
        }

        /// <summary>
        /// Applies a new rows-per-page count from a height measurement. It stores the count every
        /// time, but only repaginates on a change of 2 or more rows or a height change above
        /// MARGIN_BUFFER.
        /// </summary>
        public void UpdateDynamicPageSize(int newPageSize, double availableHeight)
        {
            if (!_useDynamicPageSize || newPageSize <= 0)
                return;

            int currentUIPageSize = _dynamicPageSize;

            bool heightChanged = Math.Abs(_lastAvailableHeight - availableHeight) > MARGIN_BUFFER;

            int validatedPageSize = Math.Max(1, newPageSize);

            _dynamicPageSize = validatedPageSize;
            _lastAvailableHeight = availableHeight;


            int sizeDifference = Math.Abs(currentUIPageSize - validatedPageSize);
            bool shouldUpdateSize = sizeDifference >= 2 || heightChanged;

            if (shouldUpdateSize)
            {
                // Scales the page total to the new size before PageTake changes, because the
                // estimate uses the old take.
                RecalculatePaginationWithNewPageSize(validatedPageSize);

                PaginationModel.PageTake = validatedPageSize;



                // Keeps the first visible row on screen: page 3 at 20 rows starts at row 40, so at
                // 30 rows it lands on 40/30+1 = page 2 with skip 30, capped by the recalculated
                // total.
                if (_tabViewModel.IsItemsLoaded && _tabViewModel.HasMasterProjectFeedInfoExists)
                {
                    var currentFirstRowIndex = (PaginationModel.PageNumber - 1) * currentUIPageSize;
                    var newPageForFirstRow = Math.Max(1, (currentFirstRowIndex / validatedPageSize) + 1);

                    PaginationModel.PageNumber = Math.Min(newPageForFirstRow, PaginationModel.PageTotal);
                    PaginationModel.PageSkip = (PaginationModel.PageNumber - 1) * validatedPageSize;

                    _tabViewModel.RefreshProperty(nameof(PaginationModel));
                    _tabViewModel.LoadItemsAsync(true);
                }
            }
        }

        /// <summary>
        /// Estimates the record count as total × take, an upper bound: 5 pages of 20 give 100, so a
        /// size of 30 gives ceil(3.33) = 4 pages. Page 5 then drops to page 4 with skip 90. A total
        /// of 0 leaves everything unchanged.
        /// </summary>
        private void RecalculatePaginationWithNewPageSize(int newPageSize)
        {
            if (PaginationModel.PageTotal > 0)
            {
                var totalRecords = PaginationModel.PageTotal * PaginationModel.PageTake;
                var newPageTotal = (int)Math.Ceiling((double)totalRecords / newPageSize);

                var currentPageNumber = PaginationModel.PageNumber;
                PaginationModel.PageTotal = newPageTotal;

                if (currentPageNumber > newPageTotal)
                {
                    PaginationModel.PageNumber = newPageTotal;
                }

                PaginationModel.PageSkip = (PaginationModel.PageNumber - 1) * newPageSize;
            }
        }

        /// <summary>
        /// Never below 1, so callers can divide by the result.
        /// </summary>
        public int GetEffectivePageSize()
        {
            int effectiveSize = _useDynamicPageSize ? _dynamicPageSize : PAGE_SIZE;
            return Math.Max(1, effectiveSize);
        }

        public void SetDynamicPageSizingEnabled(bool enabled)
        {
            _useDynamicPageSize = enabled;

            // Turning dynamic sizing off restores the fixed size and the tree's automatic vertical
            // scrollbar; turning it on only sets the flag and waits for the next measurement.
            if (!enabled)
            {
                _dynamicPageSize = PAGE_SIZE;
                PaginationModel.PageTake = PAGE_SIZE;
                ReEnableVerticalScrollbar();

            }
        }

        private void ReEnableVerticalScrollbar()
        {
            // Queued on the UI thread. It walks the logical tree from the view to the
            // ProjectsTreeListView and then to its ExtendedTreeListView, and any exception is
            // dropped.
            _uiDispatcher.InvokeAsync(() =>
            {
                try
                {
                    if (_tabViewModel.AssociatedView is ProjectsTabContentView view)
                    {
                        var treeListView = UIUtils.FindLogicalChild<ProjectsTreeListView>(view);
                        if (treeListView != null)
                        {
                            var extendedTreeView = UIUtils.FindLogicalChild<ExtendedTreeListView>(treeListView);
                            if (extendedTreeView != null)
                            {
                                extendedTreeView.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Auto);
                                return;
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                }
            });
        }



        public void ResetPaginationIfNeeded(bool resetPagination)
        {
            // Only acts when asked to and when not already on page 1, which avoids a needless
            // refresh.
            if (resetPagination && PaginationModel.PageNumber > 1)
            {
                PaginationModel.PageNumber = 1;
                PaginationModel.PageSkip = 0;
                _tabViewModel.RefreshProperty(nameof(PaginationModel));
            }
        }


        /// <summary>
        /// Takes the size from the view's laid-out ActualHeight/ActualWidth when they are known and
        /// differ from the DialogProfile, and writes them back to the profile. Before layout it
        /// falls back to the profile's stored size.
        /// </summary>
        public void CalculateAndUpdatePageSizeBeforeDataLoad()
        {
            try
            {
                if (_tabViewModel.AssociatedView is ProjectsTabContentView view && view != null)
                {
                    double availableHeight = _tabViewModel.DialogProfile.TabViewHeight;
                    double availableWidth = _tabViewModel.DialogProfile.TabViewWidth;

                    if (view.ActualHeight > 0 && view.ActualHeight != availableHeight)
                    {
                        availableHeight = view.ActualHeight;
                        _tabViewModel.DialogProfile.TabViewHeight = view.ActualHeight;
                    }

                    if (view.ActualWidth > 0 && view.ActualWidth != availableWidth)
                    {
                        availableWidth = view.ActualWidth;
                        _tabViewModel.DialogProfile.TabViewWidth = view.ActualWidth;
                    }
                    CalculateAndUpdatePageSize(availableHeight, availableWidth);
                }
            }
            catch (Exception ex)
            {
                // Any failure while sizing falls back to the fixed page size.
                _dynamicPageSize = PAGE_SIZE;
                PaginationModel.PageTake = PAGE_SIZE;
            }
        }


        /// <summary>
        /// Turns a view height into rows per page. For example, 600 gives 595 available; after a 24
        /// header and a 5 buffer that leaves 566, and 566/26 is about 21.8, so 21 rows, clamped
        /// between 5 and 200.
        /// </summary>
        public void CalculateAndUpdatePageSize(double actualHeight, double actualWidth)
        {
            try
            {
                double availableTreeViewHeight = GetAvailableTreeViewHeight(actualHeight);
                Size previousTreeViewSize = new Size(actualWidth, actualWidth);

                if (availableTreeViewHeight > 0)
                {

                    double dynamicRowHeight = GetDynamicRowHeight();
                    double dynamicHeaderHeight = GetDynamicHeaderHeight();

                    double calculatedRows = (availableTreeViewHeight - dynamicHeaderHeight - MARGIN_BUFFER) / dynamicRowHeight;
                    double calculatedRowsFloor = Math.Floor(calculatedRows);
                    int calculatedPageSize = Math.Max(MIN_PAGE_SIZE, Math.Min(MAX_PAGE_SIZE, (int)calculatedRowsFloor));

                    // Chooses between UpdateDynamicPageSize, which may move pages and reload, and
                    // UpdatePageSizeWithoutDataLoad, which only adjusts the take.
                    if (previousTreeViewSize.Height > actualHeight + 10)
                    {
                        UpdateDynamicPageSize(calculatedPageSize, availableTreeViewHeight);
                        actualHeight = previousTreeViewSize.Height;
                    }
                    else
                    {
                        UpdatePageSizeWithoutDataLoad(calculatedPageSize, availableTreeViewHeight);
                    }

                }
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Uses, in order, the realised first row's height, then a "RowHeight" setter in the
        /// implicit TreeListViewItem style, then 26. The first value found is cached.
        /// </summary>
        private double GetDynamicRowHeight()
        {
            if (_cachedRowHeight.HasValue)
            {
                return _cachedRowHeight.Value;
            }

            try
            {
                var treeView = _tabViewModel.GetExtendedTreeView();
                if (treeView != null)
                {

                    if (treeView.Items.Count > 0)
                    {
                        var container = treeView.ItemContainerGenerator.ContainerFromIndex(0) as TreeListViewItem;
                        if (container != null && container.ActualHeight > 0)
                        {
                            _cachedRowHeight = container.ActualHeight;
                            return _cachedRowHeight.Value;
                        }
                    }

                    // FindResource throws when no style is defined; the catch below then leads to
                    // the fallback.
                    var rowStyle = treeView.FindResource(typeof(TreeListViewItem)) as Style;
                    if (rowStyle != null)
                    {
                        foreach (var setter in rowStyle.Setters)
                        {
                            if (setter is Setter propertySetter &&
                                propertySetter.Property.Name == "RowHeight" &&
                                propertySetter.Value is double height)
                            {
                                _cachedRowHeight = height;
                                return _cachedRowHeight.Value;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ;
            }

            _cachedRowHeight = FALLBACK_ROW_HEIGHT;
            return _cachedRowHeight.Value;
        }

        /// <summary>
        /// Uses, in order, the header row presenter's height, then a column header's height, then a
        /// "Height" setter in the GridViewColumnHeaderStyle resource, then 24. Headers are found in
        /// the visual tree, so they are only measured once they have been rendered.
        /// </summary>
        private double GetDynamicHeaderHeight()
        {
            if (_cachedHeaderHeight.HasValue)
            {
                return _cachedHeaderHeight.Value;
            }

            try
            {
                var treeView = _tabViewModel.GetExtendedTreeView();
                if (treeView != null)
                {
                    var headerRowPresenter = UIUtils.FindVisualChild<GridViewHeaderRowPresenter>(treeView);
                    if (headerRowPresenter != null && headerRowPresenter.ActualHeight > 0)
                    {
                        _cachedHeaderHeight = headerRowPresenter.ActualHeight;
                        return _cachedHeaderHeight.Value;
                    }

                    var columnHeader = UIUtils.FindVisualChild<GridViewColumnHeader>(treeView);
                    if (columnHeader != null && columnHeader.ActualHeight > 0)
                    {
                        _cachedHeaderHeight = columnHeader.ActualHeight;
                        return _cachedHeaderHeight.Value;
                    }

                    var headerStyle = treeView.FindResource("GridViewColumnHeaderStyle") as Style;
                    if (headerStyle != null)
                    {
                        foreach (var setter in headerStyle.Setters)
                        {
                            if (setter is Setter propertySetter &&
                                propertySetter.Property.Name == "Height" &&
                                propertySetter.Value is double height)
                            {
                                _cachedHeaderHeight = height;
                                return _cachedHeaderHeight.Value;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ;
            }

            _cachedHeaderHeight = FALLBACK_HEADER_HEIGHT;
            return _cachedHeaderHeight.Value;
        }


        /// <summary>
        /// Always records the new size, but only changes PageTake and raises a change on this
        /// object when it differs by 2 or more rows. No data is loaded here.
        /// </summary>
        private void UpdatePageSizeWithoutDataLoad(int calculatedPageSize, double availableHeight)
        {
            if (_useDynamicPageSize && calculatedPageSize > 0)
            {
                var previousSize = _dynamicPageSize;
                _dynamicPageSize = calculatedPageSize;

                if (Math.Abs(previousSize - calculatedPageSize) >= 2)
                {
                    PaginationModel.PageTake = calculatedPageSize;
                    RefreshProperty(nameof(PaginationModel));
                }
            }
        }

        /// <summary>
        /// Only MARGIN_BUFFER is taken off the height, and the result is clamped to zero, so a tiny
        /// height makes CalculateAndUpdatePageSize skip its work.
        /// </summary>
        private double GetAvailableTreeViewHeight(double actualHeight)
        {
            try
            {
                double totalHeight = actualHeight;
                double usedHeight = 0;

                usedHeight += MARGIN_BUFFER;


                return Math.Max(0, totalHeight - usedHeight);
            }
            catch { return 400.0; }
        }
    }
}
