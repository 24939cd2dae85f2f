/*
 * Code-behind for the activity feed list inside an accordion item. The scroll handler converts the
 * scroll position into item counts, then uses them to run the alert-acknowledge command near the
 * top and to tell the view model's async data provider how far down the user has read. ShowAlert
 * reads the same stored counts; before any scroll they are 0, so it runs the acknowledge command
 * instead of showing the alert. Size handlers report the fixed and scrolling content heights to
 * the base view, and clicking an item asks the view model to expand that entry.
 */
using Soap.CustomControls;
using Soap.CustomControls.Alert;
using Soap.Models;
using Soap.MVVM;
using Soap.Revit.Applications;
using Soap.ProjectCentral.Dialogs;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Soap.ProjectCentral.ActivityFeed
{
    public partial class ActivityFeedView : AccordionItemView, IAlertControl
    {
        /// <summary>
        /// Null until first measured by itemHeight.
        /// </summary>
        double? item_height;
        int itemHeightQueryCount = 0;
        double viewportHeightItems = 0;
        double scrollOffsetItems = 0;
        /// <summary>
        /// Taken from the first ScrollChanged event. Until then it is null and
        /// ActivityFeedScrollToTop does nothing.
        /// </summary>
        ScrollViewer activityFeedScrollViewer;

        /// <summary>
        /// Re-measures the row height on each of the first ten reads, since the rows may not be
        /// laid out yet. After that it returns the cached value.
        /// </summary>
        double itemHeight
        {
            get
            {
                if (!item_height.HasValue || itemHeightQueryCount < 10)
                {
                    ++itemHeightQueryCount;
                    item_height = Utils.UIUtils.GetListboxItemHeight(activityFeedListBox, 27 * 3);
                }
                return item_height.Value;
            }
        }
        private ActivityFeedViewModel ViewModel => (ActivityFeedViewModel)DataContext;

        public ActivityFeedView()
        {
            InitializeComponent();
        }

        public void ShowAlert()
        {
            // For example, a viewport of 5 items scrolled past item 2 shows the alert, while a
            // viewport of 2 items at offset 1 does not. In pixel mode a viewport between 2 and 3
            // items matches neither branch, so the command always runs.
            if ((viewportHeightItems >= 3 && scrollOffsetItems > 2) || (viewportHeightItems <= 2 && scrollOffsetItems > 1))
            {
                // Queued on the dispatcher rather than shown inline.
                Dispatcher.BeginInvoke(new Action(() => { alertControl.ShowAlert(); }));
            }
            else
            {
                ViewModel.AlertOkCommand.Execute(null);
            }
        }

        public void CloseAlert()
        {
            Dispatcher.BeginInvoke(new Action(() => { alertControl.CloseAlert(); }));
        }

        public void ActivityFeedScrollToTop()
        {
            if (activityFeedScrollViewer != null)
            {
                activityFeedScrollViewer.ScrollToTop();
            }
        }

        private void EnhancedListBox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.OriginalSource is ScrollViewer scrollViewer && scrollViewer != activityFeedScrollViewer)
            {
                activityFeedScrollViewer = scrollViewer;
            }

            // The scroll viewer is cached even before the list has loaded, but item counts are
            // only computed once it has.
            if (!activityFeedListBox.IsLoaded)
            {
                return;
            }
            if (activityFeedListBox.Items?.Count > 0)
            {
                double itemsInViewport;
                double firstItemIndex;

                // In Item mode the viewport and offset values are used directly as item counts;
                // in Pixel mode pixels are converted with the measured row height.
                if ((ScrollUnit)activityFeedListBox.GetValue(VirtualizingPanel.ScrollUnitProperty) == ScrollUnit.Pixel)
                {
                    // For example, a 330-pixel viewport with 33-pixel rows gives 10 items. The
                    // offset is truncated to a whole item index.
                    itemsInViewport = viewportHeightItems = e.ViewportHeight / itemHeight;
                    firstItemIndex = scrollOffsetItems = (int)(e.VerticalOffset / itemHeight);
                }
                else
                {
                    itemsInViewport = viewportHeightItems = e.ViewportHeight;
                    firstItemIndex = scrollOffsetItems = (int)e.VerticalOffset;
                }
                // At or near the top, the alert-acknowledge command runs on every scroll event.
                if ((viewportHeightItems > 3 && scrollOffsetItems < 3) || (viewportHeightItems <= 3 && scrollOffsetItems <= 1))
                {
                    ViewModel.AlertOkCommand.Execute(null);
                }

                var asyncDataProvider = ViewModel?.AsyncDataProvider;
                if (asyncDataProvider != null && asyncDataProvider.HasMoreData && itemsInViewport > 0)
                {
                    int visibleLastItemIndex = (int)firstItemIndex + (int)itemsInViewport;
                    var listBox = e.Source as ListBox;
                    // For example, first index 40 plus 8 visible items gives index 48. With 50
                    // items and a threshold of 5, 48 > 45, so the provider is told the end is
                    // near.
                    bool nearToLast = visibleLastItemIndex > listBox.Items.Count - asyncDataProvider.Options.FetchThreashold;
                    asyncDataProvider.LastUsedIndex(visibleLastItemIndex, nearToLast);
                }
            }
        }

        private void nonScrollingPortionContainer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Reports 0 when the container is not available.
            NonScrollingContentHeight = nonScrollingPortionContainer?.ActualHeight ?? 0;
        }

        public override void scrollingContent_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            HandleSizeChanged();
        }

        private void HandleSizeChanged()
        {
            // For example, 2 items give max(93, 66) = 93, while 10 items give 330. The height is
            // estimated from the item count, not measured.
            ScrollableContentHeight = Math.Max(31 * 3, (activityFeedListBox?.Items.Count ?? 0) * 33);
        }

        private void activityFeedListBox_UnvirtualizedContentSizeChanged(object sender)
        {
            HandleSizeChanged();
        }

        private void ActivityFeedItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e.Source is FrameworkElement frameworkElement && frameworkElement.DataContext is Models.ActivityFeed activityFeed)
            {
                // The expand command is started without being awaited, so the handler returns at
                // once.
                ViewModel.ExpandActivityFeedCommand.ExecuteAsync(activityFeed);
            }
            // The click is marked handled even when it did not land on an activity feed entry, so
            // it stops routing here.
            e.Handled = true;
        }
    }
}
