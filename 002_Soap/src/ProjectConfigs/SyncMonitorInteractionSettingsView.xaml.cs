/*
 * Code-behind for the sync monitor interaction settings window. OK closes it with a true dialog
 * result. When the protection-mode combo box changes, the handler reaches the sync settings
 * through the combo's data context and clears the comment requirement once the mode is Monitor.
 */
using Soap.Mapping;
using System.Windows;
using System.Windows.Controls;

namespace Soap.ProjectConfigs
{
    /// <summary>
    /// Interaction logic for SyncMonitorInteractionSettingsView.xaml
    /// </summary>
    public partial class SyncMonitorInteractionSettingsView : Windows.SoapWindow
    {
        public SyncMonitorInteractionSettingsView(Window parentWindow) : base(parentWindow)
        {
            InitializeComponent();
        }
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void protectionModeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender == null || !(sender is ComboBox))
                return;

            var comboBox = sender as ComboBox;
            var dataContext = comboBox.DataContext;

            // A data context of any other type, or a null SyncManagementSetting below, leaves the
            // settings untouched.
            if (dataContext == null || !(dataContext is SyncTrafficInteractionSettingsViewModel))
                return;

            var syncTrafficInteractionSettingsViewModel = dataContext as SyncTrafficInteractionSettingsViewModel;

            var syncSettings = syncTrafficInteractionSettingsViewModel.SyncManagementSetting;

            if (syncSettings == null)
                return;

            // Only Monitor changes anything; switching to another mode leaves ReqComment as it was
            // and does not turn it back on.
            if (syncSettings.ProtectionModeEnum == InterventionModeType.Monitor)
            {
                syncSettings.ReqComment = false;
            }
        }
    }
}
