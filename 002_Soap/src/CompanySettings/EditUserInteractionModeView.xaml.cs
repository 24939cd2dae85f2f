/*
 * A dialog window built on SoapWindow. The optional parent window goes to the base class, and the
 * OK button closes the dialog with a true result.
 */
using Soap.Models;
using Soap.Windows;
using System.Windows;
using System.Windows.Controls;



namespace Soap.CompanySettings
{
    /// <summary>
    /// Interaction logic for EditUserInteractionModeView.xaml
    /// </summary>
    public partial class EditUserInteractionModeView : SoapWindow
    {
        public EditUserInteractionModeView(Window parentWindow = null)
            : base(parentWindow)
        {
            InitializeComponent();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult makes ShowDialog return true. WPF only allows this when the
            // window was opened with ShowDialog.
            this.DialogResult = true;
            this.Close();
        }
    }
}
