/*
 * Code-behind for a password dialog that mirrors the password box into the view model, and mirrors
 * a plain-text box into the password box when the password is shown unmasked.
 */
using Soap.Windows;
using System.Windows;
using System.Windows.Controls;

namespace Soap.CompanySettings
{
	public partial class EditPasswordView : SoapWindow
	{
		public EditPasswordView(Window parentWindow) : base(parentWindow, false)
		{
			InitializeComponent();
		}

		private void BtnOk_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
			Close();
		}

		public EditPasswordViewModel ViewModel => DataContext as EditPasswordViewModel;

		private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
		{

			if (ViewModel != null)
			{
				// The view model is written only when its value is empty or differs from the box,
				// which avoids writing the same password again.
				if (string.IsNullOrEmpty(ViewModel.UserOverwrittenPassword) || !ViewModel.UserOverwrittenPassword.Equals(userPasswordTextBox.Password))
				{
					ViewModel.UserOverwrittenPassword = userPasswordTextBox.Password;
				}
			}
		}

		private void unmaskPasswordTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			// WPF raises PasswordChanged when Password is set, so this text change also reaches
			// the view model through PasswordBox_PasswordChanged. The equality check stops a write
			// when the two boxes already match.
			if (!userPasswordTextBox.Password.Equals(unmaskPasswordTextBox.Text))
			{
				userPasswordTextBox.Password = unmaskPasswordTextBox.Text;
			}
		}
	}
}
