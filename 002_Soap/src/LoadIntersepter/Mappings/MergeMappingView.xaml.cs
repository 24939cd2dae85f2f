/*
 * Dialog shown centred on its parent window that, when OK is pressed, runs the data context's
 * merge command if it can execute and then closes with a positive result.
 */
using System.Windows;
using System.Windows.Controls;
using Soap.LoadIntersepter.Mappings;
using Soap.Windows;

namespace Soap.LoadIntersepter.Mappings
{
    /// <summary>
    /// Interaction logic for MergeMappingView.xaml
    /// </summary>
    public partial class MergeMappingView : SoapWindow
    {
        public MergeMappingView(Window parentWindow) : 
            base(parentWindow)
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;

            InitializeComponent();
        }

        /// <summary>
        /// Null when the data context is missing or of another type; the click handler's null
        /// checks cover that.
        /// </summary>
        MergeMappingViewModel ViewModel => this.DataContext as MergeMappingViewModel;

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            var canExecute = ViewModel?.MergeMappingCommand?.CanExecute(null);
            if (canExecute == true)
            {
                ViewModel.MergeMappingCommand.Execute(null);
            }
            // The dialog reports true whether or not the command ran.
            DialogResult = true;
            Close();
        }
    }
}
