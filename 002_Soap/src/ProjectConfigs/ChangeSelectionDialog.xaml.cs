/*
 * Modal window that asks whether to switch to a newly selected project or mapping configuration or
 * to keep the existing one. ShowChangeSelectionDialog builds the window, shows it modally and
 * returns the choice: ChangeToSelected, KeepExisting, or null when cancelled or closed without a
 * button. The prompt text is chosen from the dialog type given to the constructor. Each button
 * handler stores its choice before closing.
 */
using Soap.MVVM;
using Soap.Properties;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Soap.ProjectConfigs
{
    public partial class ChangeSelectionDialog : Window
    {
        public ChangeSelectionDialog(Window parentWindow, ChangeSelectionDialogType changeSelectionDialogType)
        {
            InitializeComponent();
            // With no parent window, the window is attached to the Revit main window instead.
            if (parentWindow == null)
            {
                RevitParentWindow.SetRevitAsParent(this);
            }
            else
            {
                Owner = parentWindow;
            }

            Loaded += ChangeSelectionDialog_Loaded;
            Closing += ChangeSelectionDialog_Closing;
            DialogType = changeSelectionDialogType;
        }

        private void ChangeSelectionDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The handler detaches itself, so it runs at most once for this window.
            this.Closing -= ChangeSelectionDialog_Closing;
        }

        private void ChangeSelectionDialog_Loaded(object sender, RoutedEventArgs e)
        {
            RevitParentWindow.HideMinimizeMaximizeButton(this, false);
            // Unsubscribing keeps this setup to the first load.
            Loaded -= ChangeSelectionDialog_Loaded;
            // Moves keyboard focus to the next focusable control once the window has loaded.
            MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        public ChangeSelectionAction? ChangeSelectionActionResult { get; set; }

        private ChangeSelectionDialogType DialogType { get; set; }

        public string PromptText
        {
            get
            {
                var promptText = "";
                // Any other dialog type yields an empty prompt.
                if (DialogType == ChangeSelectionDialogType.ForProjectConfig)
                {
                    promptText = Soap.Properties.Resources.Update_Project_Configuration_confirmation;
                }
                else if (DialogType == ChangeSelectionDialogType.ForMappingConfig)
                {
                    promptText = Soap.Properties.Resources.Update_Mapping_Configuration_confirmation;
                }

                return promptText;
            }
        }

        private void ChangeToSelectionButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeSelectionActionResult = ChangeSelectionAction.ChangeToSelected;
            Close();
        }

        private void KeepExistingButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeSelectionActionResult = ChangeSelectionAction.KeepExisting;
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Null tells the caller that no choice was made.
            ChangeSelectionActionResult = null;
            Close();
        }

        public static ChangeSelectionAction? ShowChangeSelectionDialog(Window parentWindow, ChangeSelectionDialogType changeSelectionDialogType)
        {
            var changeSelectionDialog = new ChangeSelectionDialog(parentWindow, changeSelectionDialogType) { Owner = parentWindow};
            // Blocks until a button handler or the window's own close button closes it.
            changeSelectionDialog.ShowDialog();

            return changeSelectionDialog.ChangeSelectionActionResult;
        }
    }
}
