/*
 * Hosts the pin-protection dialog window. It is owned by a passed window, or by Revit through
 * RevitParentWindow when none is given, and exposes itself through GetWindow so a view model can
 * close it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Soap.MVVM;

namespace Soap.ProtectedPins
{
	/// <summary>
	/// Interaction logic for GuardianElementPinProtectionView.xaml
	/// </summary>
	public partial class GuardianElementPinProtectionView : Window, IAssociatedWindow
	{
		public GuardianElementPinProtectionView(Window parentWindow = null)
		{
			InitializeComponent();
			if (parentWindow == null)
				RevitParentWindow.SetRevitAsParent(this);
			else
				this.Owner = parentWindow;
			// Both handlers are detached again on load or closing, so they never fire twice.
			this.Loaded += OnLoaded;
			this.Closing += OnClosing;
		}

		private void OnClosing(object sender, CancelEventArgs e)
		{
			this.Closing -= OnClosing;
			this.Loaded -= OnLoaded;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			RevitParentWindow.HideMinimizeMaximizeButton(this, false);
			this.Loaded -= OnLoaded;
			// Moves keyboard focus to the next focusable control once the window is shown.
			MoveFocus(new System.Windows.Input.TraversalRequest(FocusNavigationDirection.Next));
		}

		public Window GetWindow()
		{
			return this;
		}

		private void BtnCancel_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}
	}
}
