/*
 * Code-behind for a SoapWindow that lists file-type rule sets. A double-click in the list runs the
 * view model's edit command, and OK closes the window with a true DialogResult. The view model is
 * cast from DataContext each time it is used.
 */
using PropertyChanged;
using Soap.Properties;
using Soap.Windows;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Soap.CompanySettings.FileOpeningProtectionSettings
{
    /// <summary>
    /// Interaction logic for FileTypeRuleSetView.xaml
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public partial class FileTypeRuleSetView : SoapWindow
    {
        public FileTypeRuleSetView(Window parentWindow) : base(parentWindow, hideMinMaxButton: false, isModal: false)
        {
            InitializeComponent();
        }
        private FileTypeRuleSetViewModel ViewModel => DataContext as FileTypeRuleSetViewModel;

        private void ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The null check covers a DataContext of another type. CanExecute is asked first, so
            // the command runs only when it allows it, with null as the parameter both times.
            if ((ViewModel != null) && ViewModel.EditRuleSetCommand.CanExecute(null))
            {
                ViewModel.EditRuleSetCommand.Execute(null);
            }
        }

        private void ListBox_KeyUp(object sender, KeyEventArgs e)
        {
        }

        private void protectionIntervensionModeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }


}
