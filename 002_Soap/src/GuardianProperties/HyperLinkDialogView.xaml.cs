/*
 * Code-behind for the hyperlink dialog window; it only loads its XAML layout and passes fixed
 * options to SoapWindow.
 */
using System.Windows;
using Soap.Windows;

namespace Soap.GuardianProperties
{
    public partial class HyperLinkDialogView : SoapWindow
    {
        public HyperLinkDialogView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
        }
    }
}
