/*
 * Window shell for the custom tab dialog, opened over a parent window.
 */
using System.Windows.Controls;

namespace Soap.CompanySettings.ProjectsFeed.ManageCustomTab
{
    public partial class CustomTabSettingOperationView : Windows.SoapWindow
    {
        public CustomTabSettingOperationView(System.Windows.Window parent) : base(parent)
        {
            InitializeComponent();
        }
    }

}
