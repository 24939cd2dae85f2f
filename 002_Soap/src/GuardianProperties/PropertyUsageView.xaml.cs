using System.Windows;
using Soap.Windows;

namespace Soap.GuardianProperties
{
    /// <summary>
    /// Interaction logic for PropertyUsageView.xaml: lists the properties in use and their usage.
    /// </summary>
    public partial class PropertyUsageView : SoapWindow
    {
        public PropertyUsageView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
        }
    }
}
