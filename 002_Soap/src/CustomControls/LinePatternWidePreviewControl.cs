/*
 * A WPF user control that loads its XAML part in the constructor and exposes one bindable property
 * item, null by default, with no change callback.
 */
using Soap.GuardianPropertyContract;
using System.Windows;
using System.Windows.Controls;

namespace Soap.CustomControls {
    /// <summary>
    /// Interaction logic for LinePatternWidePreviewControl.xaml
    /// </summary>
    public partial class LinePatternWidePreviewControl :
        UserControl {
        public static readonly DependencyProperty PropertyItemProperty =
            DependencyProperty.Register(nameof(PropertyItem),
            typeof(IPropertyItem), typeof(LinePatternWidePreviewControl));

        public LinePatternWidePreviewControl() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Bound values reach the dependency property without passing through this wrapper, so it
        /// should stay a plain GetValue and SetValue pair.
        /// </summary>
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
