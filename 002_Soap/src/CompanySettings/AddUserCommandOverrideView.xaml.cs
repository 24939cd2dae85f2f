/*
 * Code-behind for a dialog that adds a user command override. It exposes its DataContext as a
 * typed view model, which is null for any other kind of context.
 */
using System.Windows;
using Soap.Windows;

namespace Soap.CompanySettings
{
	public partial class AddUserCommandOverrideView : SoapWindow
	{
        public AddUserCommandOverrideView(Window parentWindow = null) : base(parentWindow, false, true, true, false, false, false, false)
		{
			InitializeComponent();
		}

        internal AddUserCommandOverrideViewModel ViewModel
        {
            get { return DataContext as AddUserCommandOverrideViewModel; }
        }

		void BtnOk_Click(object sender, RoutedEventArgs e)
		{
		}
	}
}
