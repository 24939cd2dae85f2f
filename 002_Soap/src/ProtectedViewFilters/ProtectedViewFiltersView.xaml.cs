/*
 * Code-behind for a dialog that shows protected view filters in a tree. Tree selection changes go
 * to the view model, which also receives the tree's selection handler. OK runs the view model's
 * accept command and closes with a true result only if that command could execute. On closing, the
 * view model's property-change subscriptions are released.
 */
using System.ComponentModel;
using System.Windows;
using Autodesk.Revit.DB;
using Soap.Revit.Applications;
using Soap.Windows;

namespace Soap.ProtectedViewFilters
{
    /// <summary>
    /// Interaction logic for ProtectedViewFiltersView.xaml
    /// </summary>
    public partial class ProtectedViewFiltersView : SoapWindow
    {
        public ProtectedViewFiltersViewModel ViewModel
        {
            get { return DataContext as ProtectedViewFiltersViewModel; }
        }


        public ProtectedViewFiltersView(Window parentWindow)
            : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
            Closing += ProtectedViewFiltersView_Closing;
        }

        private void ProtectedViewFiltersView_Closing(object sender, CancelEventArgs e)
        {
            // Releases the per-entity property-change subscriptions, then removes this handler so
            // it runs only once.
            ViewModel?.UnregisterPropertyChangedEventForAllEntities();
            Closing -= ProtectedViewFiltersView_Closing;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel?.AcceptChangesCommand?.CanExecute(null) == true)
            {
                ViewModel?.AcceptChangesCommand?.Execute(null);
                // Setting DialogResult closes the window; when the command cannot execute, the
                // dialog stays open.
                DialogResult = true;
            }
        }

        private void ProtectedViewFiltersTreeViewControl_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            ViewModel?.ContentSelectionChanged();
            SetSelectedElementsForCurrentTabItem();
        }

        private void SetSelectedElementsForCurrentTabItem()
        {
            // Uses ViewModel without a null check, so this throws if DataContext is not the
            // expected view model.
            ViewModel.SelectionHandler_CurrentTab = treeControl.SelectionHandler;
        }
    }
}
