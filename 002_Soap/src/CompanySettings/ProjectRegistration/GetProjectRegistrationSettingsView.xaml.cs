/*
 * Code-behind for a dialog opened over a parent window. OK closes it with a true dialog result
 * only when the view model's accept command can run. A hyperlink and four images open web pages
 * through the shared URL helper.
 */
using Soap.Windows;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;

namespace Soap.CompanySettings.ProjectRegistration
{
    /// <summary>
    /// Interaction logic for GetProjectRegistrationSettingsView.xaml
    /// </summary>
    public partial class GetProjectRegistrationSettingsView : SoapWindow
    {
        /// <summary>
        /// Null whenever the DataContext is missing or of another type.
        /// </summary>
        public GetProjectRegistrationSettingsViewModel ViewModel => DataContext as GetProjectRegistrationSettingsViewModel;
        public GetProjectRegistrationSettingsView(Window parentWindow) : base(parentWindow)
        {
            InitializeComponent();
        }
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // If there is no view model or accepting is not allowed, the click does nothing and
            // the dialog stays open.
            if (ViewModel != null && ViewModel.AcceptCommand.CanExecute(null))
            {
                this.DialogResult = true;
                this.Close();
            }
        }

        private void ResourceHyperLink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Opens the link's full absolute address and marks the event handled so it stops
            // routing.
            Utils.SoapCommonUtils.OpenURL(e.Uri.AbsoluteUri);
            e.Handled = true;
        }
        private void openUrl(string url)
        {
            Utils.SoapCommonUtils.OpenURL(url);
        }
        /// <summary>
        /// Each image handler opens one fixed help page.
        /// </summary>
        private void mappingConfigImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            openUrl($@"https://www.zenrelin.com/mapping_configuration");
        }

        private void projectConfigImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            openUrl($@"https://www.zenrelin.com/project_configuration");
        }

        private void workSetImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            openUrl($@"https://www.zenrelin.com/worksets");
        }

        private void adminstratorImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            openUrl($@"https://www.zenrelin.com/administrators");
        }
    }
}
