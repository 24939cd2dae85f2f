using Soap.MVVM;
using System.Windows;

namespace Soap.LoadIntersepter.Mappings
{
    /// <summary>
    /// Interaction logic for MapNodeView.xaml
    /// </summary>
    public partial class MapNodeView : Window, IAssociatedWindow
    {
        public MapNodeView(Window parentWindow = null)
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
