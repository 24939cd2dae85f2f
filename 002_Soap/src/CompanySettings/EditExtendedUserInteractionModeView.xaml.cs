/*
 * A modal dialog with an optional parent window passed to the base, whose OK button closes it with
 * a true DialogResult so ShowDialog returns true.
 */
using Soap.Windows;
using System.Windows;

namespace Soap.CompanySettings
{
    public partial class EditExtendedUserInteractionModeView : SoapWindow
    {
        public EditExtendedUserInteractionModeView(Window? parentWindow = null) : base(parentWindow)
        {
            InitializeComponent();
        }
        
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
