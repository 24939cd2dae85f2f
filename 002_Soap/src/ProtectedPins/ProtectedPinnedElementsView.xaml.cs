/*
 * Code-behind for a non-modal window that lists protected pinned elements in a tree and hands the
 * user's choices to a ProtectedPinnedElementsViewModel taken from its DataContext. It forwards the
 * tree selection to the view model, toggles a node's expansion on double-click, and runs the view
 * model's proceed command when OK is pressed.
 */
using Soap.MVVM;
using Soap.Properties;
using Soap.Utils;
using Soap.VisualHierarchy;
using Soap.Windows;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Soap.ProtectedPins
{
    /// <summary>
    /// Interaction logic for ProtectedPinnedElementsView.xaml
    /// </summary>
    public partial class ProtectedPinnedElementsView : SoapWindow
    {
        public ProtectedPinnedElementsView(Window parentWindow) : base(parentWindow, useSizeAndLocation: false, isModal: false)
        {
            this.InitializeComponent();
        }

        public ProtectedPinnedElementsViewModel ViewModel
        {
            get
            {
                // Returns null when the DataContext is missing or is of another type; each handler
                // checks for that before using it.
                return base.DataContext as ProtectedPinnedElementsViewModel;
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // The flag is false only when a view model exists, which gates the CanExecute check.
            bool? flag = this.ViewModel == null;
            if (flag == false)
            {
                // The flag becomes null when ProceedWithActionCommand is null, and null is not
                // true, so the command runs only when it exists and CanExecute returns true.
                flag = ((this.ViewModel != null) ? this.ViewModel.ProceedWithActionCommand?.CanExecute(null) : default(bool?));
                if (flag == true)
                {
                    this.ViewModel.ProceedWithActionCommand.Execute(null);
                }
            }
            // The dialog result is set to true and the window closes even when the command did not
            // run.
            base.DialogResult = true;
            base.Close();
        }

        private void TreeViewMultiSelector_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (this.ViewModel != null)
            {
                // Becomes null when the tree control or its selection handler is null; the refresh
                // call follows so bindings on the list are notified.
                this.ViewModel.SelectedPinnedElementList = this.protectedPinsTreeControl?.SelectionHandler?.SelectedList;
                this.ViewModel.RefreshProperty("SelectedPinnedElementList");
            }
        }

        private void ContentControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Acts only when the double-clicked element is bound to a GenericHierarchyItem; any
            // other data context is ignored.
            GenericHierarchyItem genericHierarchyItem = (sender as FrameworkElement).DataContext as GenericHierarchyItem;
            if (genericHierarchyItem != null)
            {
                List<GenericHierarchyItem> item = ListUtils.New<GenericHierarchyItem>(new GenericHierarchyItem[] { genericHierarchyItem });
                // Expansion is tried first and collapse only when expansion is not possible, so
                // repeated double-clicks toggle the node.
                if (GenericHierarchyItem.CanExpandItems(item) == true)
                {
                    GenericHierarchyItem.ExpandItems(item);
                    return;
                }
                if (GenericHierarchyItem.CanCollapseItems(item) == true)
                {
                    GenericHierarchyItem.CollapseItems(item);
                }
            }
        }
    }
}
