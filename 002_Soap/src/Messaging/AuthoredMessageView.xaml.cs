/*
 * Code-behind for an accordion item that lists the user's authored messages and drives paged
 * loading from scrolling. On each scroll change it turns the viewport and offset into item
 * positions, using a measured item height when the panel scrolls by pixel. It then reports the
 * bottom visible index to the view model's AsyncDataProviderMessage, and asks for more once that
 * index passes the fetch threshold near the end of the list. List size changes recompute
 * ScrollableContentHeight from the item count. A mouse-up on the list opens the view model's
 * SelectedMessage.
 */
using Soap.ProjectCentral;
using Soap.Utils;
using Soap.Windows;
using System.Windows.Controls;

namespace Soap.Messaging
{
    /// <summary>
    /// Interaction logic for AuthoredMessageView.xaml
    /// </summary>
    public partial class AuthoredMessageView : AccordionItemView
    {
        public AuthoredMessageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns null both when there is no DataContext and when it is not an
        /// AuthoredMessageViewModel, so each handler below checks for null before use.
        /// </summary>
        public AuthoredMessageViewModel ViewModel
        {
            get
            {
                if (DataContext == null)
                {
                    return null;
                }
                return this.DataContext as AuthoredMessageViewModel;
            }
        }

        #region height of ListBoxItem
        private double? item_height = null;
        private int itemHeightQueryCount;
        /// <summary>
        /// Calls UIUtils.GetListboxItemHeight on each of the first ten reads, since early
        /// measurements may differ from later ones. After that it returns the cached value and
        /// measures again only if that value is null.
        /// </summary>
        private double itemHeight
        {
            get
            {
                if (item_height == null || itemHeightQueryCount < 10)
                {
                    itemHeightQueryCount++;
                    item_height = UIUtils.GetListboxItemHeight(authoredMessageListBox, 81);
                }
                return System.Convert.ToDouble(item_height);
            }
        }
        #endregion height of ListBoxItem
        /// <summary>
        /// Sizes the scrollable area at 33 per item with a floor of 60. For example, 5 items give
        /// 165, while 0 items or a missing list box give 60.
        /// </summary>
        private void HandleSizeChanged()
        {
            ScrollableContentHeight = System.Math.Max(60, (this.authoredMessageListBox?.Items.Count ?? 0) * 33);
        }

        #region ListBoxScroll_Changed
        /// <summary>
        /// Runs only when the list is loaded and non-empty, so the offset maths never works on an
        /// empty or unmeasured list.
        /// </summary>
        private void authoredMessageListBox_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            if (this.authoredMessageListBox.IsLoaded &&
                this.authoredMessageListBox.Items != null && this.authoredMessageListBox.Items.Count > 0 && e.Source != null)
            {
                var scrollUnit = (ScrollUnit)this.authoredMessageListBox.GetValue(VirtualizingPanel.ScrollUnitProperty);

                double visibleItems = e.ViewportHeight;
                // The offset is cut to a whole number before any conversion. A fractional pixel
                // offset therefore never moves the computed index.
                double ExtentOffset = (int)e.VerticalOffset;

                // In Pixel mode, converts pixel offsets into item counts. Example: viewport 405 with
                // item height 81 gives 5 visible items; offset 810 gives index 10.
                if (scrollUnit == ScrollUnit.Pixel)
                {
                    visibleItems = e.ViewportHeight / itemHeight;
                    ExtentOffset = (int)e.VerticalOffset / itemHeight;
                }
                // Reports nothing once the provider has no more data, or when the viewport is
                // zero, which would mean no items are visible.
                if (ViewModel?.AsyncDataProviderMessage != null && ViewModel.AsyncDataProviderMessage.HasMoreData && visibleItems > 0)
                {
                    // Example in item units: offset 10 and 5 visible items give bottom index 15.
                    // With 19 loaded items and a threshold of 5, loadMoreIndex is 14, so another
                    // page is requested. With 20 loaded items it is 15, and no page is requested.
                    int currentbottomIndex = (int)ExtentOffset + (int)visibleItems;
                    int loadMoreIndex = (e.Source as ListBox).Items.Count - ViewModel.AsyncDataProviderMessage.Options.FetchThreashold;
                    bool loadMore = currentbottomIndex > loadMoreIndex;
                    // The view model calls this same method with index 0 when it first creates the
                    // provider.
                    ViewModel.AsyncDataProviderMessage.LastUsedIndex(currentbottomIndex, loadMore);
                }
            }
        }
        #endregion ListBoxScroll_Changed

        #region Open Authored Message
        /// <summary>
        /// Opens the message held in SelectedMessage on the view model, not the item under the
        /// pointer. It does nothing when there is no view model.
        /// </summary>
        private void authoredMessageListBox_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (ViewModel == null)
            {
                return;
            }
            ViewModel.OpenAuthoredMessage();
        }
        #endregion Open Authored Message

        #region SizeChanged logic
        private void authoredMessageListBox_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            HandleSizeChanged();
        }
        /// <summary>
        /// Both the size and the unvirtualized-content events recompute the scrollable height the
        /// same way.
        /// </summary>
        private void authoredMessageListBox_UnvirtualizedContentSizeChanged(object sender)
        {
            HandleSizeChanged();
        }
        #endregion SizeChanged logic
    }
}
