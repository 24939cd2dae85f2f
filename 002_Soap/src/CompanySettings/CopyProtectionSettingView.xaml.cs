/*
 * Dialog for editing a copy protection setting that is held by the view model in DataContext. OK
 * closes with a true result. Choosing protection mode 2 in the combo box clears the setting's
 * ReqComment flag.
 */
using Soap.Windows;
using System.Windows;
using System.Windows.Controls;

namespace Soap.CompanySettings
{
    /// <summary>
    /// Interaction logic for CopyProtectionSettingView.xaml
    /// </summary>
    public partial class CopyProtectionSettingView : SoapWindow
    {
        public CopyProtectionSettingView(Window parentWindow = null) : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void protectionModeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // The update is skipped if the sender is not a ComboBox, its data context is not this
            // view model, or the setting is null.
            if (sender != null && sender is ComboBox)
            {
                var dataContext = ((ComboBox)sender).DataContext;

                if (dataContext != null && dataContext is CopyProtectionSettingViewModel)
                {
                    var setting = ((CopyProtectionSettingViewModel)dataContext).CopyProtectionSetting;

                    if (setting != null)
                    {
                        // Other modes leave ReqComment untouched, so switching away from mode 2
                        // does not turn the flag back on.
                        if (setting.ProtectionMode == 2)
                        {
                            setting.ReqComment = false;
                        }

                    }
                }
            }

        }
    }
}
