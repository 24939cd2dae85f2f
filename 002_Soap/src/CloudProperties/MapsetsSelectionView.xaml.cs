using Soap.MVVM;
using System.Windows;

namespace Soap.CloudProperties
{
    /// <summary>
    /// Interaction logic for MapsetsSelectionView.xaml
    /// </summary>
    public partial class MapsetsSelectionView : Window, IAssociatedWindow
    {
        public MapsetsSelectionView(Window parentWindow = null)
        {
            InitializeComponent();
            if (parentWindow == null)
            {
                RevitParentWindow.SetRevitAsParent(this);
            }
            else
            {
                Owner = parentWindow;
            }
        }

        public Window GetWindow() => this;

        /// <summary>
        /// Runs after the command has collected the chosen mapping sets.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
