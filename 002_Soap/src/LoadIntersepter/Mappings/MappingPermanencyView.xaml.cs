/*
 * A WPF dialog window that takes its owner from the caller or, when none is passed, from
 * RevitParentWindow.SetRevitAsParent. It exposes itself through IAssociatedWindow, so a view model
 * given as its DataContext can reach the window and close it. Load-time setup runs once, and both
 * event handlers are detached on closing.
 */
using Soap.MVVM;
using System.Windows;
using System.Windows.Controls;

namespace Soap.LoadIntersepter.Mappings
{
    /// <summary>
    /// Interaction logic for MappingPermanencyView.xaml
    /// </summary>
    public partial class MappingPermanencyView : Window, IAssociatedWindow
    {
        /// <summary>
        /// This is to make this window modal against current active Revit
        /// </summary>
        /// <param name="parentWindow"></param>
        public MappingPermanencyView(System.Windows.Window parentWindow = null)
        {

            InitializeComponent();

            /// set parent
            if (parentWindow == null)
            {
                // With no parent given, ownership is left to RevitParentWindow; otherwise the
                // passed window becomes Owner, which ties this window's lifetime and z-order to
                // it.
                RevitParentWindow.SetRevitAsParent(this);
            }
            else
            {
                this.Owner = parentWindow;
            }
            // Both handlers unsubscribe themselves, so each runs at most once per window.
            this.Loaded += MappingPermanencyView_Loaded;
            this.Closing += MappingPermanencyView_Closing;
        }

        private void MappingPermanencyView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.Closing -= MappingPermanencyView_Closing;
            // Removing a delegate that was already removed by the Loaded handler is a no-op, so
            // this is harmless either way.
            this.Loaded -= (MappingPermanencyView_Loaded);
        }

        private void MappingPermanencyView_Loaded(object sender, RoutedEventArgs e)
        {
            RevitParentWindow.HideMinimizeMaximizeButton(this, false);
            this.Loaded -= (MappingPermanencyView_Loaded);

            // Moves keyboard focus to the next focusable element in tab order, so the dialog opens
            // with a control focused rather than the window itself.
            this.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
        }

        public LoadIntersepterQuickProcessTaskDialogViewModel ViewModel { get => this.DataContext as LoadIntersepterQuickProcessTaskDialogViewModel; }

        /// <summary>
        /// Explicit implementation that forwards to FrameworkElement.DataContext, so a value set
        /// through the interface becomes the binding source of the XAML.
        /// </summary>
        object IAssociatedWindow.DataContext { get => base.DataContext; set => base.DataContext = value; }

        public Window GetWindow()
        {
            return this;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without touching any result, so the caller sees whatever the view model
            // already holds.
            this.Close();
        }
    }
}
