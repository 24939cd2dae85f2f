/*
 * Confirmation dialog that shows a tree of dependent elements before a delete goes ahead. The view
 * model comes from DataContext, which is set from outside. Continue runs the view model's proceed
 * command, when it can execute, and closes with a true result. Cancel closes with false.
 * Double-clicking a tree item toggles whether it is expanded, and changes in the tree's selection
 * are copied into the view model's SelectedItems.
 */
using Soap.CustomControls;
using Soap.VisualHierarchy;
using Soap.Windows;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Soap.CompanySettings
{
    /// <summary>
    /// Interaction logic for ConfirmDeleteWithDependentElementsView.xaml
    /// </summary>
    public partial class ConfirmDeleteWithDependentElementsView : SoapWindow
    {
        public ConfirmDeleteWithDependentElementsView(Window parentWindow = null) : base(parentWindow, true, true, true, false, false, false, false)
        {
            InitializeComponent();

        }

        public ConfirmDeleteWithDependentElementsViewModel ViewModel
        {
            // Returns null when DataContext is unset or of another type, which is why every caller
            // uses null-conditional access.
            get { return DataContext as ConfirmDeleteWithDependentElementsViewModel; }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void BtnContinue_Click(object sender, RoutedEventArgs e)
        {

            // The dialog still reports true when the command is absent or cannot execute; only the
            // command call is skipped.
            if (ViewModel?.ProceedWithActionCommand?.CanExecute(null) == true)
            {
                ViewModel?.ProceedWithActionCommand?.Execute(null);
            }

            DialogResult = true;
            Close();
        }

        private void ContentControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

            var hierarchyItem = (sender as FrameworkElement).DataContext as PropertyHierarchyItem;
            if (hierarchyItem != null)
            {
                // The expand and collapse helpers take a collection, so the single item is wrapped
                // in a list.
                var items = Soap.Utils.ListUtils.New(hierarchyItem);

                
                // Expanding is tried first and collapsing only when expanding is not possible, so
                // repeated double-clicks alternate between the two states.
                if (PropertyHierarchyItem.CanExpandItems(items))
                    PropertyHierarchyItem.ExpandItems(items);
                else if (PropertyHierarchyItem.CanCollapseItems(items))
                    PropertyHierarchyItem.CollapseItems(items);
            }

        }

        private void dependentElementsTreeControl_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
         
            if (sender is PropertyItemTreeView tree &&
                           ViewModel != null)
            {
                 // An empty or missing selection is stored as null rather than an empty list; a
                 // non-empty selection is copied with ToList.
                 if (tree.SelectionHandler?.SelectedList?.Any() == true)
                        ViewModel.SelectedItems = tree.SelectionHandler?.SelectedList?.ToList();
                    else
                        ViewModel.SelectedItems = null;
            }
        }
    }
}
