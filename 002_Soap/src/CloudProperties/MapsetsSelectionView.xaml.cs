using System.Windows;
using Soap.Windows;

namespace Soap.CloudProperties
{
    /// <summary>
    /// Interaction logic for MapsetsSelectionView.xaml
    /// </summary>
    public partial class MapsetsSelectionView : SoapWindow
    {
        public MapsetsSelectionView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
        }

        /// <summary>
        /// OK collects the ticked mapsets into the view model, then closes with a positive result.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as MapsetsSelectionViewModel)?.ProceedWithActionCommand?.Execute(null);
            DialogResult = true;
        }
    }
}
