/*
 * A SoapWindow dialog whose only code-behind logic is the OK button, which sets a true dialog
 * result and closes. It passes the same base-constructor flags as the change-history dialog.
 */
using System.Security.Principal;
using System.Windows;
using System.Windows.Media.Animation;
using Soap.MVVM;
using Soap.Windows;
using Soap.Models;
using Soap.Revit.Applications;
using Soap.CustomControls;

namespace Soap.LoadIntersepter.Mappings
{
    /// <summary>
    /// Interaction logic for MappingConfigInUseView.xaml
    /// </summary>
    public partial class MappingConfigInUseView : SoapWindow
    {
        public MappingConfigInUseView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            this.InitializeComponent();
        }

        #region Event Handlers
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        #endregion
    }
}
