/*
 * Code-behind for a user control that only loads its XAML layout and holds no state or logic of
 * its own.
 */
using Soap.CustomControls;
using System.Windows;
using System.Windows.Controls;

namespace Soap.Labels.UI.CustomControls
{
    /// <summary>
    /// Interaction logic for DangerPaletteControl.xaml
    /// </summary>
    public partial class DangerPaletteControl : UserControl
    {
        public DangerPaletteControl()
        {
            InitializeComponent();
        }
    }
}
