/*
 * Dialog window whose view model comes from its DataContext. The OK button closes it with a true
 * dialog result, a grid selection change refreshes a view-model flag, and closing the window
 * unregisters the view model's property-changed events and detaches its own closing handler.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Soap.Windows;

namespace Soap.CompanySettings
{
    /// <summary>
    /// Interaction logic for ManagePostableCommandView.xaml
    /// </summary>
    public partial class ManagePostableCommandView : SoapWindow
    {
        public ManagePostableCommandView(Window parentWindow) : base(parentWindow)
        {
            this.InitializeComponent();
            this.Closing += ManagePostableCommandView_Closing;
        }

        #region Event Actions

        #region After Changes Events

        private void ManagePostableCommandView_Closing(object sender, CancelEventArgs e)
        {
            // Unregisters when the window closes, by any route, so the view model's handlers end
            // with the dialog.
            this.ViewModel?.UnregisterPropertyChangedEvents();
            this.Closing -= ManagePostableCommandView_Closing;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        #endregion After Changes Events

        #region During Changes Events

        private void EnhancedDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The flag is true only if at least one selected command is not yet added to the
            // config; a null selection list gives false through the comparison with true.
            this.ViewModel.IsAnyCommandNotInConfigSelected = this.ViewModel?.SelectedMasterRevitCommands?.Any(x => !x.IsAddedToConfig) == true;
        }

        private void CommandId_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        #endregion During Changes Events

        #endregion Event Actions

        #region Helper methods and properties
        public ManagePostableCommandViewModel ViewModel
        {
            // Yields null when the DataContext is unset or of another type.
            get { return this.DataContext as ManagePostableCommandViewModel; }
        }
        #endregion
    }
}
