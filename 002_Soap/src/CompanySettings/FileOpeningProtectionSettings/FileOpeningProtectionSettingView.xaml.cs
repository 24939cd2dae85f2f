/*
 * Code-behind for a SoapWindow created with isModal false, whose OK button closes it with a true
 * DialogResult; the view model is exposed by casting DataContext.
 */
using PropertyChanged;
using Soap.Windows;
using System.Windows;

namespace Soap.CompanySettings.FileOpeningProtectionSettings
{
    /// <summary>
    /// Interaction logic for FileOpeningProtectionSettingView.xaml
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public partial class FileOpeningProtectionSettingView : SoapWindow
    {
        public FileOpeningProtectionSettingView(Window parentWindow) : base(parentWindow, hideMinMaxButton: false, isModal: false)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null when DataContext is unset or of another type.
        /// </summary>
        public FileOpeningProtectionSettingViewModel ViewModel => DataContext as FileOpeningProtectionSettingViewModel;

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

       
    }
}
