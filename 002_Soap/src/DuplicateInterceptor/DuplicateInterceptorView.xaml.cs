/*
 * Code-behind for a window whose logic lives in a DuplicateInterceptorViewModel supplied as
 * DataContext. Once the window is loaded, it moves keyboard focus to the first control and
 * forwards radio-button source updates to the view model.
 */
using Autodesk.Revit.DB;
using Soap.Utils;
using Soap.Properties;
using Soap.Windows;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Soap.DuplicateInterceptor
{
    /// <summary>
    /// Interaction logic for DuplicateInterceptorView.xaml
    /// </summary>
    public partial class DuplicateInterceptorView : SoapWindow
    {
        public DuplicateInterceptorView(Window parentWindow = null) : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();

            this.Loaded += DuplicateInterceptorView_Loaded;
        }


        /// <summary>
        /// Null when the DataContext is not a DuplicateInterceptorViewModel, which is why the
        /// handler below checks it before use.
        /// </summary>
        public DuplicateInterceptorViewModel ViewModel { get { return this.DataContext as DuplicateInterceptorViewModel; } }


        private void DuplicateInterceptorView_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first makes the focus move happen only on the first Loaded event.
            this.Loaded -= DuplicateInterceptorView_Loaded;
            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
        }


        private void RadioButton_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            if (this.ViewModel != null)
            {
                this.ViewModel.ProcessPropertySelectionChanged();
            }
        }
    }
}
