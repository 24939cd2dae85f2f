/*
 * Code-behind for a dialog that edits a transaction name. Whenever the name textbox gets a new
 * data context it takes focus, and any focus selects all of its text so that typing replaces the
 * old name. The constructor attaches these handlers and Closing detaches them, including the
 * Closing handler itself. OK sets DialogResult to true and closes the dialog.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Soap.Windows;
using Soap.Properties;

namespace Soap.CompanySettings
{
	public partial class AddEditTransactionView : SoapWindow
	{
		public AddEditTransactionView(Window parentWindow) 
			: base(parentWindow, false, true, true, false, false, false, false)
		{
			InitializeComponent();
			Closing += AddEditTransactionView_Closing;

			transactionNameTextbox.DataContextChanged += TransactionNameTextbox_DataContextChanged;
			transactionNameTextbox.GotFocus += TransactionNameTextbox_GotFocus;
			transactionNameTextbox.GotKeyboardFocus += TransactionNameTextbox_GotKeyboardFocus;
		}

		void TransactionNameTextbox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			transactionNameTextbox.SelectAll();
		}

		void TransactionNameTextbox_GotFocus(object sender, RoutedEventArgs e)
		{
			transactionNameTextbox.SelectAll();
		}

		void TransactionNameTextbox_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Focusing the textbox here raises its focus events, so the handlers above select the
			// whole name each time it is rebound.
			transactionNameTextbox.Focus();
		}

		void AddEditTransactionView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			transactionNameTextbox.DataContextChanged -= TransactionNameTextbox_DataContextChanged;
			transactionNameTextbox.GotFocus -= TransactionNameTextbox_GotFocus;
			transactionNameTextbox.GotKeyboardFocus -= TransactionNameTextbox_GotKeyboardFocus;
			Closing -= AddEditTransactionView_Closing;
		}

		void BtnOk_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
			Close();
		}

		void AddVariableButton_Click(object sender, RoutedEventArgs e)
		{
			// Setting SelectedText overwrites the current selection, or inserts the resource text
			// at the caret when nothing is selected.
			transactionNameTextbox.SelectedText = Properties.Resources.AddEditTransactionView_VariableText;
		}
	}
}
