/*
 * Asks the user how to restore company defaults: reconnect or copy. Either button writes the
 * choice to the view model's RestoreActionResult and closes the dialog, while Cancel closes it
 * without setting a result. When no parent window is passed, the dialog is parented through
 * RevitParentWindow instead of Owner.
 */
using System.ComponentModel;
using System.Windows;
using Soap.MVVM;

namespace Soap.CompanySettings
{
    /// <summary>
    /// Interaction logic for RestoreCompanyDefaultsActionDialog.xaml
    /// </summary>
    public partial class RestoreCompanyDefaultsActionDialog : Window, IAssociatedWindow
    {
        public RestoreCompanyDefaultsActionDialog(Window parentWindow = null)
        {
            InitializeComponent();
            if (parentWindow == null)
            {
                RevitParentWindow.SetRevitAsParent(this);
            }
            else
            {
                this.Owner = parentWindow;
            }
            this.Loaded += RestoreCompanyDefaultsActionDialog_Loaded;
            this.Closing += RestoreCompanyDefaultsActionDialog_Closing;
        }

        private void RestoreCompanyDefaultsActionDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Removing a handler that is no longer attached does nothing, so detaching Loaded
            // again here is harmless once it has already run.
            this.Closing -= RestoreCompanyDefaultsActionDialog_Closing;
            this.Loaded -= RestoreCompanyDefaultsActionDialog_Loaded;
        }

        private void RestoreCompanyDefaultsActionDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The false argument is passed through to RevitParentWindow once the window exists.
            RevitParentWindow.HideMinimizeMaximizeButton(this, false);
            this.Loaded -= RestoreCompanyDefaultsActionDialog_Loaded;
            this.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next)); //remove highlighting on buttons
        }

        public RestoreCompanyDefaultsActionDialogViewModel ViewModel => this.DataContext as RestoreCompanyDefaultsActionDialogViewModel;

        private void ReconnectToCompanySettingsButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.ViewModel != null)
            {
                // With no view model bound, the choice is not recorded but the dialog still
                // closes.
                this.ViewModel.RestoreActionResult = RestoreCompanySettingsAction.Reconnect;
            }
            this.Close();
        }

        private void CopyFromCompanySettingsButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.ViewModel != null)
            {
                this.ViewModel.RestoreActionResult = RestoreCompanySettingsAction.Copy;
            }
            this.Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Leaves RestoreActionResult unchanged, so callers see whatever value it held before
            // the dialog opened.
            this.Close();
        }

        /// <summary>
        /// Satisfies IAssociatedWindow by returning the dialog itself.
        /// </summary>
        public Window GetWindow()
        {
            return this;
        }
    }
}
