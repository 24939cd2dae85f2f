using Soap.Windows;
using System.Windows;
using System.Windows.Controls;

namespace Soap.Tools.ParameterPrompt
{
    /// <summary>
    /// The dialog that chooses which parameters prompt for input: one tab each for project,
    /// built-in and family parameters.
    /// </summary>
    public partial class ParameterSelectionView : SoapWindow
    {
        public ParameterSelectionView(Window parentWindow) : base(parentWindow, false, true, true)
        {
            InitializeComponent();
        }

        internal ParameterSelectionViewModel ViewModel => DataContext as ParameterSelectionViewModel;

        private ParameterSelectionControl CurrentControl =>
            (parameterTabs.SelectedItem as TabItem)?.Content as ParameterSelectionControl;

        /// <summary>
        /// Hands the selection of the tab shown to the view model, which checks and lists the
        /// selected items through it.
        /// </summary>
        public void EnsurePropertyTab()
        {
            if (ViewModel != null)
                ViewModel.SelectionHandler_CurrentTab = CurrentControl?.SelectionHandler;
        }

        private void ParameterTabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ReferenceEquals(e.OriginalSource, parameterTabs))
                EnsurePropertyTab();
        }

        private void ParameterControl_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            ViewModel?.ContentSelectionChanged();
        }

        private void Accept_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
