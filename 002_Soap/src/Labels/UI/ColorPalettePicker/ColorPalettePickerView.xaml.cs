/*
 * Window code for the color palette picker; it closes through CloseWindow(true) when Escape is
 * pressed.
 */
using Soap.CustomControls;
using System.Windows.Input;

namespace Soap.Labels.UI.ColorPalettePicker
{
    /// <summary>
    /// Interaction logic for ColorPalettePickerView.xaml
    /// </summary>
    public partial class ColorPalettePickerView : ExtendedWindow
    {
        public ColorPalettePickerView() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// PreviewKeyDown tunnels, so Escape reaches this handler before any focused child control
        /// handles it.
        /// </summary>
        private void SoapWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                CloseWindow(true);
        }
    }
}
