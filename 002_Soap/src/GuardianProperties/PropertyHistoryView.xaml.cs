using System.Windows;
using Soap.Windows;

namespace Soap.GuardianProperties
{
    /// <summary>
    /// Interaction logic for PropertyHistoryView.xaml: lists the changesets of one property.
    /// </summary>
    public partial class PropertyHistoryView : SoapWindow
    {
        public PropertyHistoryView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
        }
    }
}
