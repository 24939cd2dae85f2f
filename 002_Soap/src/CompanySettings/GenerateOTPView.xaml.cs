/*
 * A window for the one-time password view. It requires a parent window, passes it to SoapWindow
 * and loads its XAML.
 */
using Soap.Windows;
using System.Windows;
using System.Windows.Controls;

namespace Soap.CompanySettings
{
    /// <summary>
    /// Interaction logic for GenerateOTPView.xaml
    /// </summary>
    public partial class GenerateOTPView : SoapWindow
    {
        public GenerateOTPView(Window parentWindow)
            : base(parentWindow)
        {
            InitializeComponent();
        }
    }
}
