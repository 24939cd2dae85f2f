/*
 * Code-behind for a dialog whose DataContext is a ProtectedViewTemplatesViewModel. It forwards
 * tree selection changes and the OK button to that view model, and when the window closes it has
 * the view model unregister its property-changed handlers.
 */
using Soap.CustomControls;
using Soap.Utils;
using Soap.Windows;
using System.ComponentModel;
using System.Windows;

namespace Soap.ProtectedViewTemplates
{
    /// <summary>
    /// Interaction logic for ProtectedViewTemplatesView.xaml
    /// </summary>
    public partial class ProtectedViewTemplatesView : SoapWindow
    {
        public ProtectedViewTemplatesViewModel ViewModel => DataContext as ProtectedViewTemplatesViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProtectedViewTemplatesView"/> class
        /// </summary>
        public ProtectedViewTemplatesView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();

            Closing += ProtectedViewTemplatesView_Closing;
        }

        private void ProtectedViewTemplatesView_Closing(object sender, CancelEventArgs e)
        {
            ViewModel?.UnregisterPropertyChangedEventForAllEntities();

            // The handler detaches itself, so closing runs this cleanup once.
            Closing -= ProtectedViewTemplatesView_Closing;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // If the command is missing or cannot execute, nothing happens and the dialog stays
            // open; otherwise the command runs and the dialog closes with a true result.
            if (ViewModel?.AcceptChangesCommand?.CanExecute(null) ?? false)
            {
                ViewModel?.AcceptChangesCommand?.Execute(null);
                DialogResult = true;
            }
        }

        private void ProtectedViewTemplatesTreeViewControl_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            ViewModel?.ContentSelectionChanged();
            // The selection handler is handed over after the view model has processed the change.
            SetSelectedElementsForCurrentTabItem();
        }

        private void SetSelectedElementsForCurrentTabItem()
        {
            ViewModel.SelectionHandler_CurrentTab = treeControl.SelectionHandler;
        }
    }
}
