/*
 * Code-behind for a WPF user control. The constructor calls InitializeComponent to build the
 * element tree declared in the paired XAML, and the two tree-view SelectedItemChanged handlers
 * take no action when the selection changes.
 */
using System.Windows.Controls;

namespace Soap.CompanySettings.ProjectsFeed.EditLabelsPopup
{
    public partial class EditLabelsPopupControl : UserControl
    {
        public EditLabelsPopupControl()
        {
            InitializeComponent();
        }

        private void ProjectTagTreeview_SelectedItemChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
        {
        }

        private void ProjectTagTreeview_SelectedItemChanged_1(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
        {
        }
    }
}
