/*
 * Code-behind for the window where the user picks one or more project configurations. It reads its
 * view model from DataContext, sets the list's selection mode from the multi-select flag, and, in
 * multi-select mode, asks for a yes/no confirmation before OK closes the window with a true dialog
 * result.
 */
using Autodesk.Revit.UI.Events;
using Soap.MessageDialogs;
using System.Windows;
using System.Windows.Controls;
namespace Soap.ProjectConfigs
{
    /// <summary>
    /// Interaction logic for SelectProjectConfigView.xaml
    /// </summary>
    public partial class SelectProjectConfigView : Windows.SoapWindow
    {
        public SelectProjectConfigView(Window parentWindow) : base(parentWindow)
        {
            InitializeComponent();
        }

        public SelectProjectConfigViewModel ViewModel => DataContext as SelectProjectConfigViewModel;

        /// <summary>
        /// `??` binds tighter than `?:`, so a missing view model counts as false and gives Single
        /// selection. Multi-select gives Extended, which lets Ctrl and Shift pick several items.
        /// </summary>
        public SelectionMode ProjectConfigListSelectionMode => ViewModel?.AllowProjectConfigMultiSelect ?? false ? SelectionMode.Extended : SelectionMode.Single;

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Answering No returns early and leaves the window open with no dialog result. In
            // single-select mode OK closes at once without asking.
            if ((ViewModel?.AllowProjectConfigMultiSelect ?? false) && !MessageDialog.ShowYesNoDialog(Properties.Resources.PropagateConfig_Confirmation, MessageDialogStyle.Question))
            {
                return;
            }

            this.DialogResult = true;
            this.Close();
        }
    }
}
