using Soap.MVVM;
using System.Windows;

namespace Soap.LoadIntersepter.Mappings
{
    /// <summary>
    /// Interaction logic for AddNewMapsetView.xaml
    /// </summary>
    public partial class AddNewMapsetView : Window, IAssociatedWindow
    {
        public AddNewMapsetView(Window parentWindow = null)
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
    }
}
