/*
 * Code-behind for the tree list view of projects and project groups, bound to a
 * ProjectsTabViewModel through its DataContext. It turns view events into view-model calls.
 * Selection changes pass the control's selection handler to the view model. Sort and filter
 * changes go to UpdateFilters. Scroll changes near the end of the list ask the view model's async
 * data provider for more rows. SetTreeViewItemSelection selects items from code: it clears the
 * current selection and then raises a Ctrl-pressed selection event for each found item, so the
 * items add up rather than replace each other.
 */
using Soap.CustomControls.TreeListView;
using Soap.Models;
using Soap.MVVM;
using Soap.Utils;
using Soap.VisualHierarchy;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.InteropServices.ComTypes;
using System.Windows;
using System.Windows.Controls;

namespace Soap.CompanySettings.ProjectsFeed
{
    /// <summary>
    /// Interaction logic for ProjectsTreeListView.xaml
    /// </summary>
    public partial class ProjectsTreeListView : UserControl
    {
        public ProjectsTreeListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null whenever the DataContext is not a ProjectsTabViewModel, which is why each handler
        /// checks it first.
        /// </summary>
        public ProjectsTabViewModel ViewModel => this.DataContext as ProjectsTabViewModel;
        
        public void UnselectTreeViewItems() 
        {
            // Unselecting only runs when the selection handler reports a current selection.
            if (ViewModel != null && extendedTreeListView != null && 
                extendedTreeListView.SelectionHandler != null && extendedTreeListView.SelectionHandler.HasSelection)
            {
                extendedTreeListView.UnselectTreeViewItems(); 
            } 
        }

        public void SetTreeViewItemSelection(GenericHierarchyRoot visualRoot, IEnumerable<ProjectGroup.ProjectFeedHierarchyItem> hierarchyItems)
        {
            try
            {
                if (extendedTreeListView != null && visualRoot != null && hierarchyItems != null && hierarchyItems.Any())
                {
                    // Clearing first and then selecting with Ctrl pressed leaves exactly the found
                    // items selected, not the old selection plus the new items.
                    UnselectTreeViewItems();

                    //# Raise SelectionOccured event on each child item not each Project
                    foreach (var hItem in hierarchyItems)
                    {
                        //# Use FindInTreeView utility to search through each child in TreeView which is expanded
                        //# DataItem which is return from FindInStreeView will be either Project or Project Group
                        GenericHierarchyItem treeViewSelectItem = null;

                        // Items with feed info resolve to a group by GroupGuid or to an individual
                        // project under visualRoot; items without feed info resolve to a child
                        // project by cookie guid; items not found are skipped.
                        if (hItem.ProjectFeedInfo != null)
                        {
                            if (hItem.ProjectFeedInfo.ProjectGroup != null)
                            {
                                treeViewSelectItem = ViewModel.FindGroupInTreeView(hItem.ProjectFeedInfo.GroupGuid);

                            }
                            else if (hItem.ProjectFeedInfo.Project != null)
                            {
                                treeViewSelectItem = ViewModel.FindIndividualProjectInTreeView(hItem.ProjectFeedInfo.ProjectGuidIndividual, visualRoot);
                            }
                        }
                        else
                        {
                            treeViewSelectItem = ViewModel.FindChildProjectInTreeView(hItem.ProjectInfo.ProjectCookieGuid);
                        }

                        if (treeViewSelectItem != null)
                        {
                            var selectionArgs = new Soap.CustomControls.SelectionOccuredEventArgs()
                            {
                                DataItem = treeViewSelectItem,
                                IsControlPressed = true,
                            };
                            extendedTreeListView.RaiseSelectionOccuredEvent(selectionArgs);
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        private void CheckAndRequestNewDataIfRequire(System.Windows.Controls.ScrollChangedEventArgs e, bool forProjects)
        {
            ScrollViewer sv = e.OriginalSource as ScrollViewer;
            if (sv == null) return;

            // Scroll events bubble up from nested scroll viewers, so only the tree's own viewer
            // named "tv_scrollviewer" is handled.
            if(sv.Name != "tv_scrollviewer") return;

            ExtendedTreeListView SenderGrid = e.Source as ExtendedTreeListView;


            if (SenderGrid != null && ViewModel != null)
            {
                // If AsyncDataProvider has no more data, then the CheckAndRequestForMoreDataIfRequire function will return false
                //    as no more data can be requested.
                AsyncDataProvider<ProjectFeedInfo> AsyncDataProvider = ViewModel.AsyncDataProvider; 

                // In item scrolling, offset and viewport height count rows, so their sum is the
                // last visible row; e.g. offset 40 + viewport 15 = 55, and with 60 items and
                // threshold 10, 55 > 50 requests more data.
                if ((ScrollUnit)SenderGrid.GetValue(VirtualizingPanel.ScrollUnitProperty) == ScrollUnit.Item)
                {
                    double itemHeight = 0;
                    double currentTopLevelRow = 0;

                    itemHeight = e.ViewportHeight;
                    // The cast drops a partial row, so the offset is a whole row index.
                    currentTopLevelRow = (int) e.VerticalOffset;

                    if (AsyncDataProvider != null && AsyncDataProvider.HasMoreData && itemHeight > 0)
                    {
                        var lastUsedIndex = ((int) currentTopLevelRow) + (int) itemHeight;
                        var bFetchMoreData = lastUsedIndex
                                             > SenderGrid.Items.Count - AsyncDataProvider.Options.FetchThreashold;
                        AsyncDataProvider.LastUsedIndex(lastUsedIndex, bFetchMoreData);
                    }
                }
                else if (SenderGrid.Items.Count > 0)
                {
                    // In pixel scrolling, nothing happens unless the offset, viewport or extent
                    // changed; more data is requested within 21 pixels of the bottom, e.g. extent
                    // 1000 and viewport 400 give a maximum offset of 600, so offsets above 579
                    // fetch more.
                    if (e.VerticalChange != 0 || e.ViewportHeightChange != 0 || e.ExtentHeightChange != 0)
                    {
                            if (e.VerticalOffset > (e.ExtentHeight - e.ViewportHeight) - 21 && AsyncDataProvider != null &&
                                AsyncDataProvider.HasMoreData)
                            {
                                // Pixel offsets cannot be mapped to a row, so index 0 is passed
                                // and the fetch flag is forced to true.
                                AsyncDataProvider.LastUsedIndex(0, true);
                            }
                    }
                }
            }
        }

        private void ExtendedTreeListView_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ExtendedTreeListView gridView = sender as ExtendedTreeListView;
            if (gridView != null && ViewModel != null)
            {
                // Scrolls before the control has loaded, or while it has no items, are ignored.
                if(gridView.IsLoaded == false) return;

                if (gridView.Items != null && gridView.Items.Count <= 0)
                {
                    return;
                }

                if (!ViewModel.IsItemsLoading)
                {
                    // The value read is discarded; reading the property only happens while items
                    // are not loading.
                    _ = ViewModel.IsItemsLoaded;
                }
            }
        }
        
        private void extendedTreeListView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (ViewModel != null)
            {
                ExtendedTreeListView gridView = sender as ExtendedTreeListView;
                // Only non-empty selections reach the view model; the selections are stored before
                // the selection and permission-related properties are refreshed from them.
                if (gridView != null && gridView.SelectionHandler.SelectedListCount > 0)
                {
                    ViewModel.SetTreeViewSelections(gridView.SelectionHandler); 
                    ViewModel.RefreshSelection();
                    ViewModel.RefreshPermissionRelatedPropertiesForSelectedItems();
                }
            }
        }
        
        private void ExtendedTreeListView_SortOrFilterChanged(object sender, SortOrFilterChangedEventArgs e)
        {
            if (ViewModel != null)
            {
                try
                {
                    // Any exception from applying the sort and filter is shown in a dialog rather
                    // than escaping the event handler.
                    ViewModel.UpdateFilters(e.SortDescriptions, e.FilterDescriptions);
                }
                catch (Exception exception)
                {
                    StringUtils.ShowGuardianExceptionDialog(exception);
                }
            }
        }
        
    }
}
