using System.Windows;
using Soap.Windows;

namespace Soap.GuardianProperties
{
    /// <summary>
    /// Interaction logic for FormatOptionViewDialog.xaml
    /// </summary>
    public partial class FormatOptionViewDialog : SoapWindow
    {
        public FormatOptionViewDialog(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
        }
    }
}
