/*
 * A modal dialog asks which settings dialog to open next, the configuration settings or the
 * project settings, and reports the choice as a nullable enum.
 * ShowSettingConfigurationOpenModeActionDialog shows it modally and reads
 * OpenDialogForSettingsActionResult once it has closed. Cancel, or closing the window any other
 * way, leaves the result null. The constructor parents the dialog to the given window, or to Revit
 * when none is passed.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Soap.MVVM;

namespace Soap.ProjectConfigs
{
    /// <summary>
    /// Interaction logic for SettingConfigurationOpenModeActionDialog.xaml
    /// </summary>
    public partial class SettingConfigurationOpenModeActionDialog : Window
    {
        public OpenDialogForConfigSettingsAction? OpenDialogForSettingsActionResult { get; set; }

        public SettingConfigurationOpenModeActionDialog(Window parentWindow = null)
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
            // The Loaded handler removes itself, so its setup runs once; Closing removes both
            // handlers.
            this.Loaded += SettingConfigurationOpenModeActionDialog_Loaded;
            this.Closing += SettingConfigurationOpenModeActionDialog_Closing;
        }

        private void SettingConfigurationOpenModeActionDialog_Loaded(object sender, RoutedEventArgs e)
        {
            RevitParentWindow.HideMinimizeMaximizeButton(this);
            this.Loaded -= SettingConfigurationOpenModeActionDialog_Loaded;
            // Moves keyboard focus from the window to the first focusable control in tab order.
            MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        private void SettingConfigurationOpenModeActionDialog_Closing(object sender, CancelEventArgs e)
        {
            Closing -= SettingConfigurationOpenModeActionDialog_Closing;
            this.Loaded -= SettingConfigurationOpenModeActionDialog_Loaded;
        }

        public static OpenDialogForConfigSettingsAction? ShowSettingConfigurationOpenModeActionDialog(Window ownerWindow)
        {
            var dialog = new SettingConfigurationOpenModeActionDialog(ownerWindow)
            {
                Owner = ownerWindow
            };

            dialog.ShowDialog();
            // This is read after ShowDialog returns, so it holds whichever button closed the
            // window, or null.
            return dialog.OpenDialogForSettingsActionResult;

        }

        private void OpenProjectConfigSettingDialogButton_Click(object sender, RoutedEventArgs e)
        {
            // The choice is recorded before Close, so it is already set when ShowDialog returns.
            OpenDialogForSettingsActionResult = OpenDialogForConfigSettingsAction.OpenSettingConfig;
            this.Close();
        }
        private void OpenProjectSettingsDialogButton_Click(object sender, RoutedEventArgs e)
        {
            OpenDialogForSettingsActionResult = OpenDialogForConfigSettingsAction.OpenProjectSetting;
            this.Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
