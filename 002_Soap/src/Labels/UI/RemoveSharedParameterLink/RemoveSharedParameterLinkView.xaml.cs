/*
 * Code-behind for a fixed-size dialog window, hidden from the taskbar, that confirms removing a
 * shared parameter link. Pressing Enter passes true to the base window's CloseWindow.
 */
using Soap.CustomControls;
using System.Windows;
using System.Windows.Input;

#nullable enable
namespace Soap.Labels.UI.RemoveSharedParameterLink
{
    public partial class RemoveSharedParameterLinkView : ExtendedWindow
    {
        public RemoveSharedParameterLinkView() : base(showInTaskbar: false, showCloseButton: true, showMinimizeButton: true, alwaysOnTop: false, showMaximizeButton: false, showMaximizeRestore: false, allowResize: false)
        {
            InitializeComponent();
        }

        private void ExtendedWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Unlike the sibling dialogs, Enter here passes true rather than closing with a
                // false result.
                CloseWindow(true);
            }
        }
    }
}
