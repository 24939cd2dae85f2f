using Soap.MVVM;
using System.Windows;

namespace Soap.LoadIntersepter.Mappings
{
    /// <summary>
    /// Interaction logic for AddEditMappingView.xaml
    /// </summary>
    public partial class AddEditMappingView : Window, IAssociatedWindow
    {
        public static readonly DependencyProperty CanUserChangePropertyTypeProperty =
            DependencyProperty.Register(nameof(CanUserChangePropertyType), typeof(bool), typeof(AddEditMappingView), new PropertyMetadata(true));

        /// <summary>
        /// False when editing: the mapping's property type stays as it is.
        /// </summary>
        public bool CanUserChangePropertyType
        {
            get => (bool)GetValue(CanUserChangePropertyTypeProperty);
            set => SetValue(CanUserChangePropertyTypeProperty, value);
        }

        public AddEditMappingView(Window parentWindow = null)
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
