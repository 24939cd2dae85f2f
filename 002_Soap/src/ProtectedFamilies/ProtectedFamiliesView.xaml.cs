/*
 * Code-behind for the non-modal protected-families window, whose DataContext supplies the view
 * model. OK runs the view model's accept command only if it can execute. A tree selection change
 * notifies the view model and then hands it the tree's selection handler. On closing, the view
 * model's property-changed subscriptions are dropped and this handler unhooks itself.
 */
using Soap.CustomControls;
using Soap.Windows;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Soap.ProtectedFamilies
{
    /// <summary>
    /// Interaction logic for ProtectedFamiliesView.xaml
    /// </summary>
    public partial class ProtectedFamiliesView : SoapWindow
    {
        public ProtectedFamiliesViewModel ViewModel => this.DataContext as ProtectedFamiliesViewModel;

        public ProtectedFamiliesView(Window parentWindow) : base(parentWindow, hideMinMaxButton: false, isModal: false)
        {
            this.InitializeComponent();
            this.Closing += ProtectedFamiliesView_Closing;
        }

        private void ProtectedFamiliesView_Closing(object sender, CancelEventArgs e)
        {
            ViewModel?.UnregisterPropertyChangedEventForAllEntities();

            // Detached after the first close so the cleanup runs only once for this instance.
            this.Closing -= ProtectedFamiliesView_Closing;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel?.AcceptChangesCommand?.CanExecute(null) == true)
            {
                ViewModel?.AcceptChangesCommand?.Execute(null);
                // Set only after a successful Execute. When CanExecute is false, nothing happens
                // and the window stays open.
                this.DialogResult = true;
            }
        }

        private void PropertyGroupTreeViewControl_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            ViewModel?.ContentSelectionChanged();
            // Runs after ContentSelectionChanged, so the view model receives the tree's handler
            // only once it has processed the new selection.
            SetSelectedElementsForCurrentTabItem();
        }

        private void SetSelectedElementsForCurrentTabItem()
        {
            ViewModel.SelectionHandler_CurrentTab = treeControl.SelectionHandler;
        }
    }
}
