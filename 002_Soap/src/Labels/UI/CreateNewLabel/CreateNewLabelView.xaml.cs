/*
 * Code-behind for a window that, in its tunneling PreviewKeyDown handler, calls CloseWindow(true)
 * whenever Enter is pressed, before any child control sees the key.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Soap.Labels.UI.CreateNewLabel
{
    public partial class CreateNewLabelView
    {
        public CreateNewLabelView() : base(null, false, true, true, false, false, false, false)
        {
            InitializeComponent();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter) CloseWindow(true);
        }
    }
}
