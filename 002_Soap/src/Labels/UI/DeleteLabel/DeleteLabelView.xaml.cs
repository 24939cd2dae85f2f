/*
 * Code-behind for a fixed-size delete-label dialog window that is hidden from the taskbar.
 * Pressing Enter closes it with a false result.
 */
using Soap.CustomControls;
using System.Windows;
using System.Windows.Input;

#nullable enable
namespace Soap.Labels.UI.DeleteLabel
{
    public partial class DeleteLabelView : ExtendedWindow
    {
        public DeleteLabelView() : base(showInTaskbar: false, showCloseButton: true, showMinimizeButton: true, alwaysOnTop: false, showMaximizeButton: false, showMaximizeRestore: false, allowResize: false)
        {
            InitializeComponent();
        }

        private void SoapWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown sees Enter before any focused control does, so Enter gives the same
            // false result as cancelling.
            if (e.Key == Key.Enter)
            {
                this.DialogResult = false;
                this.Close();
            }
        }
    }
}
