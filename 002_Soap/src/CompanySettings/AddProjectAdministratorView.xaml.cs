/*
 * Code-behind for a dialog that adds a project administrator. The parent window may be omitted,
 * and OK closes the dialog with DialogResult set to true.
 */
using System.Windows;
using Soap.Windows;

namespace Soap.CompanySettings
{
	public partial class AddProjectAdministratorView : SoapWindow
	{
        public AddProjectAdministratorView(Window parentWindow = null) : base(parentWindow, false, true, true, false, false, false, false)
		{
			InitializeComponent();
		}

		void BtnOk_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
			Close();
		}
	}
}
