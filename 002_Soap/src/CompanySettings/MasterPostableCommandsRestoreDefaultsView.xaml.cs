/*
 * Code-behind for a dialog that works with the restore-defaults view model held in its
 * DataContext. Checkbox changes are passed to the view model, OK closes the dialog with a true
 * result, and closing detaches the view model from its command items.
 */
using System.Windows;
using System.Windows.Controls;
using Soap.Windows;

namespace Soap.CompanySettings
{
    public partial class MasterPostableCommandsRestoreDefaultsView : SoapWindow
    { 
        public MasterPostableCommandsRestoreDefaultsView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
            Closing += MasterPostableCommandsRestoreDefaultsView_Closing;
        }

        private void MasterPostableCommandsRestoreDefaultsView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ViewModel?.UnregisterPropertyChangedEvents();
            Closing -= MasterPostableCommandsRestoreDefaultsView_Closing;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Null when DataContext is unset or holds another type, which is why every caller uses the
        /// null-conditional operator.
        /// </summary>
        public MasterPostableCommandsRestoreDefaultsViewModel ViewModel => DataContext as MasterPostableCommandsRestoreDefaultsViewModel;


        private void Selected_Changed(object sender, RoutedEventArgs e)
        {
            ViewModel?.HandleIsSelectedChanged();
        }
    }
}
