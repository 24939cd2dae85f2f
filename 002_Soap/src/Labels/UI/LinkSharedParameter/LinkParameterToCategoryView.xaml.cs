/*
 * Code-behind for a fixed-size dialog window, hidden from the taskbar, that decides what happens
 * to a category. Pressing Enter closes it with a false result.
 */
using Soap.CustomControls;
using System.Windows;
using System.Windows.Input;

#nullable enable
namespace Soap.Labels.UI.LinkSharedParameter
{
    public partial class LinkParameterToCategoryView : ExtendedWindow
    {
        public LinkParameterToCategoryView() : base(showInTaskbar: false, showCloseButton: true, showMinimizeButton: true, alwaysOnTop: false, showMaximizeButton: false, showMaximizeRestore: false, allowResize: false)
        {
            InitializeComponent();
        }

        private void ExtendedWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter closes with DialogResult false, the same outcome as the cancel command.
            if (e.Key == Key.Enter)
            {
                this.DialogResult = false;
                this.Close();
            }
        }
    }
}
