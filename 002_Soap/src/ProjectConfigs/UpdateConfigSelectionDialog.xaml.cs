/*
 * Asks the user how to handle a project config update through three buttons, each storing an
 * UpdateProjectConfigAction and closing the window. ShowUpdateConfigSelectionDialog shows the
 * window modally and returns the stored choice once it closes.
 */
using Soap.MVVM;
using System.Windows;

namespace Soap.ProjectConfigs
{
    /// <summary>
    /// Interaction logic for UpdateConfigSelectionDialog.xaml
    /// </summary>
    public partial class UpdateConfigSelectionDialog : Window
    {
        /// <summary>
        /// Set only by the three button handlers; if the window closes any other way it keeps the
        /// enum's default value.
        /// </summary>
        private UpdateProjectConfigAction UpdateProjectConfigActionResult;

        public UpdateConfigSelectionDialog(Window parentWindow)
        {
            InitializeComponent();

            if (parentWindow is null)
            {
                this.SetRevitAsParent();
            }
            else
            {
                Owner = parentWindow;
            }

            // run this on load event
            Loaded += UpdateConfigSelectionDialog_Loaded;
        }

        private void UpdateConfigSelectionDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The close button is hidden as well, leaving the three buttons as the normal way out.
            this.HideMinimizeMaximizeButton(hideCloseButton: true);

            // unhook event
            Loaded -= UpdateConfigSelectionDialog_Loaded;

            // always put the focus on this dialog window
            this.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
        }

        private void UpdateConfigButton_Click(object sender, RoutedEventArgs e)
        {
            UpdateProjectConfigActionResult = UpdateProjectConfigAction.UpdateConfig;
            Close();
        }

        private void KeepExistingButton_Click(object sender, RoutedEventArgs e)
        {
            UpdateProjectConfigActionResult = UpdateProjectConfigAction.KeepExisting;
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            UpdateProjectConfigActionResult = UpdateProjectConfigAction.None;
            Close();
        }

        public static UpdateProjectConfigAction? ShowUpdateConfigSelectionDialog(Window parentWindow)
        {
            // Create the window instance
            var configUpdatedDialog = new UpdateConfigSelectionDialog(parentWindow)
            {
                Owner = parentWindow,
            };
            configUpdatedDialog.ShowDialog();
            // The field is not nullable, so this nullable return is never null; Cancel yields
            // UpdateProjectConfigAction.None.
            return configUpdatedDialog.UpdateProjectConfigActionResult;
        }
    }
}
