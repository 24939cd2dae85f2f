/*
 * Code-behind for a tooltip user control whose constructor only loads its XAML-defined content
 * through InitializeComponent.
 */
using System.Windows.Controls;
using Newtonsoft.Json;

namespace Soap.CustomControls
{
    /// <summary>
    /// Interaction logic for SharedParameterTooltipControl.xaml
    /// </summary>
    public partial class SharedParameterTooltipControl : UserControl
    {
        public SharedParameterTooltipControl()
        {
            InitializeComponent();
        }
    }

}
