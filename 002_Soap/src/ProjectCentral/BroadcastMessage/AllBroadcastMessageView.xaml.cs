/*
 * Code-behind for an accordion item that lists broadcast messages, sizes itself from the item
 * count and links scrolling to the view model's incremental loading and alert. Scroll events store
 * the list's scroll viewer and its viewport and offset, then report the last visible index to
 * AsyncDataProviderMessage. ShowAlert reads the stored viewport and offset to choose between
 * showing the alert and executing AlertOkCommand at once. Alert show and close calls are queued
 * through Dispatcher.BeginInvoke.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using Soap.CustomControls.Alert;
using Soap.Utils;

namespace Soap.ProjectCentral.BroadcastMessage
{
	/// <summary>
	/// Interaction logic for AllBroadcastMessageView.xaml
	/// </summary>
	public partial class AllBroadcastMessageView : AccordionItemView, IAllMessageViewManager, IAlertControl
	{
		int itemHeightQueryCount = 0;
		double? item_height = null;
		double viewPortHeightItems, scrollOffsetItems;
		ScrollViewer allBroadcastMessagesScrollViewer;

		public AllBroadcastMessageView()
		{
			InitializeComponent();
		}

		void HandleSizeChanged()
		{
			// Assumes 33 per item with a floor of 60: 5 items give 165, while 0 items or a null
			// list give 60.
			this.ScrollableContentHeight = Math.Max(60, (this.allMessageListBox?.Items.Count ?? 0) * 33);
		}

		public AllBroadcastMessageViewModel ViewModel => DataContext as AllBroadcastMessageViewModel;

		private double itemHeight
		{
			get
			{
				// Re-measures on each of the first ten reads, then keeps returning the last
				// measured value.
				if ((!item_height.HasValue) || (itemHeightQueryCount < 10))
				{
					itemHeightQueryCount++;
					item_height = UIUtils.GetListboxItemHeight(this.allMessageListBox, 81);
				}
				return item_height.Value;
			}
		}

		void allMessageListBox_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			var sender2 = e.OriginalSource as ScrollViewer;
			// Kept so AllBroadcastMessagesScrollToTop can scroll the list's own viewer.
			if (sender2 != null && sender2 != allBroadcastMessagesScrollViewer)
				allBroadcastMessagesScrollViewer = sender2;

			if (this.allMessageListBox.IsLoaded && !(this.allMessageListBox.Items == null) && (this.allMessageListBox.Items.Count > 0) && (e.Source != null))
			{
				double viewPortItems, offsetIndex;
				// With item scrolling, viewport and offset already count items; near the top
				// (viewport 5, offset 2) the alert is acknowledged.
				if ((ScrollUnit)allMessageListBox.GetValue(VirtualizingStackPanel.ScrollUnitProperty) == ScrollUnit.Item)
				{
					viewPortHeightItems = viewPortItems = e.ViewportHeight;
					scrollOffsetItems = offsetIndex = (int)e.VerticalOffset;

					if (((viewPortHeightItems > 3) && (scrollOffsetItems < 3)) ||
						((viewPortHeightItems <= 3) && (scrollOffsetItems <= 1)))
					{
						ViewModel.AlertOkCommand.Execute(null);
					}
				}
				else
				{
					// Pixel scrolling is converted to items: a 400 viewport with item height 80
					// gives 5.
					viewPortItems = e.ViewportHeight / itemHeight;
					offsetIndex = (int)e.VerticalOffset / itemHeight;
				}
				if (ViewModel?.AsyncDataProviderMessage != null && ViewModel.AsyncDataProviderMessage.HasMoreData)
				{
					if (viewPortItems > 0)
					{
						// Last visible index: offset 10 plus viewport 5 gives 15; with 20 items
						// and threshold 8, 15 > 12, so fetching is flagged.
						var mouseOverScrollIndex = (int)offsetIndex + (int)(viewPortItems);
						var index = (e.Source as ListBox).Items.Count - ViewModel.AsyncDataProviderMessage.Options.FetchThreashold;
						bool mouseScrollOngoing = mouseOverScrollIndex > index;
						ViewModel.AsyncDataProviderMessage.LastUsedIndex(mouseOverScrollIndex, mouseScrollOngoing);
					}
				}
			}
		}

		void allMessageListBox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (ViewModel == null)
				return;

			ViewModel.OpenBroadcastMessage();
		}

		void nonScrollingPortionContainer_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
		{
			this.NonScrollingContentHeight = this.nonScrollingPortionContainer?.ActualHeight ?? 0;
		}

		void allMessageListBox_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
		{
			HandleSizeChanged();
		}

		void allMessageListBox_UnvirtualizedContentSizeChanged(object sender)
		{
			HandleSizeChanged();
		}

		public bool IsAlertVisible
		{
			get { return alertControl?.IsAlertVisible ?? false; }
		}

		public void ShowAlert()
		{
			// Shows the alert only once the list has scrolled away from the top; otherwise it is
			// acknowledged immediately.
			if (((viewPortHeightItems >= 3) && (scrollOffsetItems > 2)) ||
				((viewPortHeightItems <= 2) && (scrollOffsetItems > 1)))
			{
				Dispatcher.BeginInvoke(
					new Action(() => { alertControl.ShowAlert(); }));
			}
			else
				ViewModel.AlertOkCommand.Execute(null);
		}

		public void CloseAlert()
		{
			Dispatcher.BeginInvoke(
				new Action(() => { alertControl.CloseAlert(); }));
		}

		public void AllBroadcastMessagesScrollToTop()
		{
			if (allBroadcastMessagesScrollViewer != null)
				allBroadcastMessagesScrollViewer.ScrollToTop();
		}
	}
}
