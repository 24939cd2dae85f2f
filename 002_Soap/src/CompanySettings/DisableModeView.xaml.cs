/*
 * A modal dialog whose OK button closes it with a true DialogResult, so the caller's ShowDialog
 * reports acceptance.
 */
using Soap.Windows;
using System.Windows;

namespace Soap.CompanySettings
{
    public partial class DisableModeView : SoapWindow
    {
        public DisableModeView(Window parentWindow) : base(parentWindow)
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
