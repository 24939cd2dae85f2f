using System.Windows;
using Soap.Windows;

namespace Soap.GuardianProperties
{
    /// <summary>
    /// Interaction logic for PropertyHistoryView.xaml
    /// </summary>
    public partial class PropertyHistoryView : SoapWindow
    {
        public PropertyHistoryView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
        }
    }
}
