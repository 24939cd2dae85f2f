/*
 * A WPF user control whose XAML part is loaded in the constructor and which exposes two bindable
 * dependency properties, a property item and a virtualizing stack panel, both null by default and
 * with no change callbacks.
 */
using Soap.GuardianPropertyContract;
using System.Windows;
using System.Windows.Controls;

namespace Soap.CustomControls {
    /// <summary>
    /// Interaction logic for LinePatternPreviewControl.xaml
    /// </summary>
    public partial class LinePatternPreviewControl :
        UserControl {

        /// <summary>
        /// Registered under the CLR wrapper's name through nameof, so XAML bindings address it as
        /// VirtualizingPanel.
        /// </summary>
        public static readonly DependencyProperty VirtualizingPaanelProperty =
            DependencyProperty.Register(nameof(VirtualizingPanel),
            typeof(VirtualizingStackPanel), typeof(LinePatternPreviewControl));

        public static readonly DependencyProperty PropertyItemProperty =
            DependencyProperty.Register(nameof(PropertyItem),
            typeof(IPropertyItem), typeof(LinePatternPreviewControl));

        public LinePatternPreviewControl() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Bindings and styles call GetValue and SetValue directly and skip these accessors, so
        /// logic added here would not run for them.
        /// </summary>
        public VirtualizingStackPanel VirtualizingPanel {
            get {
                return (VirtualizingStackPanel)GetValue(VirtualizingPaanelProperty);
            }
            set {
                SetValue(VirtualizingPaanelProperty, value);
            }
        }

        public IPropertyItem PropertyItem {
            get {
                return (IPropertyItem)GetValue(PropertyItemProperty);
            }
            set {
                SetValue(PropertyItemProperty, value);
            }
        }
    }
}
