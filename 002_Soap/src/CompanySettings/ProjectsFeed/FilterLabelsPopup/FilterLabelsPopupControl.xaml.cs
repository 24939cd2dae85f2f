/*
 * Code-behind for a WPF user control whose constructor only builds the layout declared in its
 * XAML.
 */
using System.Windows.Controls;

namespace Soap.CompanySettings.ProjectsFeed.FilterLabelsPopup
{
    public partial class FilterLabelsPopupControl : UserControl
    {
        public FilterLabelsPopupControl()
        {
            InitializeComponent();
        }
    }
}
