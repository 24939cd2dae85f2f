/*
 * Code-behind for the dialog that shows transitive mapping conflicts. It reads its view model from
 * DataContext, and the OK button sets a true result on both the view model and the window.
 */
using Soap.MVVM;
using Soap.Windows;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Soap.LoadIntersepter.Mappings
{
    /// <summary>
    /// Interaction logic for TransitiveConflictView.xaml
    /// </summary>
    public partial class TransitiveConflictView : SoapWindow
    {
        public TransitiveConflictView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            this.InitializeComponent();
        }

        private void TreeViewMultiSelector_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

           
        }

        private void ContentControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
           
        }

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            
        }
        /// <summary>
        /// Evaluated on each access, and null when DataContext is unset or holds another type.
        /// </summary>
        public TransitiveConflictViewModel ViewModel => this.DataContext as TransitiveConflictViewModel;

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // The view model is marked first, so its result is already set when the window's own
            // result changes.
            ViewModel.DialogResult = true;
            this.DialogResult = true;
        }
    }
}
