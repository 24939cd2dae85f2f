/*
 * A dialog window for one group's protection setting. The OK button closes it with a true
 * DialogResult. When the protection-mode combo box changes, the handler reads the combo's
 * DataContext as a GroupProtectionSettingViewModel. If that setting's ProtectionModeEnum is
 * Monitor, it clears ReqComment, so no comment is required in that mode.
 */
using Soap.Models;
using Soap.Windows;
using System.Windows;
using System.Windows.Controls;



namespace Soap.CompanySettings
{
    /// <summary>
    /// Interaction logic for GroupProtectionSettingView.xaml
    /// </summary>
    public partial class GroupProtectionSettingView : SoapWindow
    {
        public GroupProtectionSettingView(Window parentWindow = null)
            : base(parentWindow)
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
            // The type checks make the handler do nothing for any other sender or DataContext.
            if (sender != null && sender is ComboBox)
            {
                var selComboBox = (ComboBox)sender;

                if (selComboBox.DataContext != null && selComboBox.DataContext is GroupProtectionSettingViewModel)
                {
                    var selectedItem = (GroupProtectionSettingViewModel)selComboBox.DataContext;
                    var groupProtectionSetting = selectedItem.GroupProtectionSetting;
                    // The check uses the model's ProtectionModeEnum, not the combo's SelectedItem.
                    // Any other mode leaves ReqComment unchanged.
                    if (groupProtectionSetting != null && groupProtectionSetting.ProtectionModeEnum == Mapping.InterventionModeType.Monitor)
                    {
                        groupProtectionSetting.ReqComment = false;
                    }
                }
            }

        }
    }
}
