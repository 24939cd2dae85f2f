/*
 * Code-behind for a dialog window that only builds its XAML content when constructed. It passes
 * the parent window and seven fixed flags to the SoapWindow base and holds no state of its own.
 */
using System.Windows;
using Soap.MVVM;
using Soap.Models;
using Soap.Windows;
using Soap.CustomControls;
using Soap.Utils;
using Soap.GuardianProperties;
using Soap.ClientModel.SpecialParameters;


namespace Soap.ProjectProperties
{
    /// <summary>
    /// Interaction logic for OrdinateDimensionSettingView.xaml
    /// </summary>
    public partial class OrdinateDimensionSettingView : SoapWindow
    {
        public OrdinateDimensionSettingView(System.Windows.Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            this.InitializeComponent();
        }
    }
}
