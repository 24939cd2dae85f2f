/*
 * Dialog window that takes the given window as owner, or Revit when none is given, restores its
 * saved size and location on construction and again on load, and saves them on closing. The OK
 * button runs the view model's proceed command when it can execute and then closes the window.
 * When the list scrolls, a text block's right margin follows the list's vertical scroll bar
 * visibility.
 */
using Soap.MVVM;
using Soap.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Soap.GuardianProperties
{
	/// <summary>
	/// Interaction logic for SyncDifferenceResolutionView.xaml
	/// </summary>
	public partial class SyncDifferenceResolutionView : System.Windows.Window, IAssociatedWindow
	{
		public SyncDifferenceResolutionView(Window parentWindow)
		{
			InitializeComponent();
			if (parentWindow == null)
				RevitParentWindow.SetRevitAsParent(this);
			else
				Owner = parentWindow;

			Loaded += SyncDifferenceResolutionView_Loaded;
			Closing += SyncDifferenceResolutionView_Closing;
			// Runs here and again in the Loaded handler.
			UIUtils.ApplyWindowSizeAndLocation(this);	
		}

		private void SyncDifferenceResolutionView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			UIUtils.StoreWindowSizeAndLocation(this);
			Closing -= SyncDifferenceResolutionView_Closing;
			Loaded -= SyncDifferenceResolutionView_Loaded;
		}

		private void SyncDifferenceResolutionView_Loaded(object sender, RoutedEventArgs e)
		{
			RevitParentWindow.HideMinimizeMaximizeButton(this);
			Loaded -= SyncDifferenceResolutionView_Loaded;
			
			UIUtils.ApplyWindowSizeAndLocation(this);
		}

		public Window GetWindow()
		{
			return this;
		}

		/// <summary>
		/// Null when DataContext is not a SyncDifferenceResolutionViewModel, so the OK button then
		/// only closes.
		/// </summary>
		public SyncDifferenceResolutionViewModel ViewModel => DataContext as SyncDifferenceResolutionViewModel;

		private void BtnOk_Click(object sender, RoutedEventArgs e)
		{
			if (ViewModel != null)
			{
				if (ViewModel?.ProceedWithActionCommand?.CanExecute(null) == true)
				{
					ViewModel?.ProceedWithActionCommand.Execute(null);
				}
			}
			// Closes even when the command was missing or could not execute.
			this.Close();
		}

		
		private void fillPatternsListbox_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			if (fillPatternsListbox != null)
			{
				var scroller = Soap.Utils.UIUtils.FindVisualChild<ScrollViewer>(fillPatternsListbox);
				if (scroller != null)
				{
					// A visible scroll bar gives the text block a 32-unit right margin; otherwise
					// its margin is zero.
					if (scroller.ComputedVerticalScrollBarVisibility == Visibility.Visible)
					{
						InCloudTextBlock.Margin = new Thickness(0,0,32,0);
					}
					else
					{
						InCloudTextBlock.Margin = new Thickness(0);
					}
				}
			}			
		}
	}
}
