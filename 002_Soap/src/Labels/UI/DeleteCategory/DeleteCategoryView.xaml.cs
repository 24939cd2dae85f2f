/*
 * The dialog window for deleting a label category. It passes a fixed set of flags to its
 * ExtendedWindow base and closes through CloseWindow(true) when Escape is pressed.
 */
using Soap.CustomControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Soap.Labels.UI.DeleteCategory
{
    /// <summary>
    /// Interaction logic for DeleteCategoryView.xaml
    /// </summary>
    public partial class DeleteCategoryView : ExtendedWindow
    {
        public DeleteCategoryView() : base(null, false, true, true, false, false, false, false)
        {
            InitializeComponent();
        }

        /// <summary>
        /// PreviewKeyDown tunnels from the window down to the focused element, so Escape closes the
        /// dialog before any child control can handle the key.
        /// </summary>
        private void ExtendedWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                CloseWindow(true);
            }
        }
    }
}
