/*
 * Dialog window that focuses the new-name text box on open, selects any non-blank name in it when
 * it gains focus so typing replaces it, and closes on OK.
 */
using Soap.Windows;
using System.Windows;
using System.Windows.Input;

namespace Soap.ProjectConfigs
{
    public partial class AddEditDuplicateProjectConfigView : SoapWindow
    {
        public AddEditDuplicateProjectConfigView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
            NewProjectConfigNameTextBox.Focus();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // OK only closes the window; this handler reads no input itself.
            Close();
        }

        private void NewProjectConfigNameTextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Blank or whitespace-only text is left unselected.
            if (!string.IsNullOrWhiteSpace(NewProjectConfigNameTextBox.Text.Trim()))
            {
                NewProjectConfigNameTextBox.SelectAll();
            }
        }
    }
}
