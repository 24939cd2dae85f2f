/*
 * A dialog whose OK button closes it with a true result, and whose hyperlinks open their full
 * address through the process helper rather than being navigated inside the window.
 */
using System;
using System.Windows;
using System.Windows.Navigation;
using Soap.Utils;
using Soap.Windows;

namespace Soap.About
{
    /// <summary>
    /// Interaction logic for ContactSupportView.xaml
    /// </summary>
    public partial class ContactSupportView : SoapWindow
    {
        public ContactSupportView(Window parentWindow) : base(parentWindow, false, true)
        {
            InitializeComponent();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // A caller that opened this window with ShowDialog receives true.
            DialogResult = true;
            Close();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            ProcessUtils.Start(e.Uri.AbsoluteUri);
            // Marks the navigation as handled so WPF does not process the link further.
            e.Handled = true;
        }
    }
}
