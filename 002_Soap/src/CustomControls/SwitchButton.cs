/*
 * A CheckBox whose switch look is set through dependency properties. These cover background and
 * foreground brushes for the normal and active states, a stroke brush, the button's height, width
 * and corner radius, tooltip texts for the checked and unchecked states, and a flag for showing
 * tooltips. The class holds no logic of its own. Every value is exposed for styles, templates and
 * bindings to read, and the CLR properties below only forward to GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Soap.CustomControls
{
    public class SwitchButton : CheckBox
    {
        /// <summary>
        /// The normal background defaults to DarkGray. The default is held in the registration
        /// metadata, so all instances share it until a value is set.
        /// </summary>
        public static readonly DependencyProperty BackgroundButtonColorProperty = DependencyProperty.Register("BackgroundButtonColor", typeof(Brush), typeof(SwitchButton), new PropertyMetadata(Brushes.DarkGray));
        /// <summary>
        /// The two active-state defaults are parsed from hex strings by BrushConverter once, when
        /// the type is initialized. That single brush instance is shared by every SwitchButton that
        /// does not set its own.
        /// </summary>
        public static readonly DependencyProperty BackgroundActiveButtonColorProperty = DependencyProperty.Register("BackgroundActiveButtonColor", typeof(Brush), typeof(SwitchButton), new PropertyMetadata(new BrushConverter().ConvertFrom("#FF4ACB4A")));
        public static readonly DependencyProperty ForegroundActiveButtonColorProperty = DependencyProperty.Register("ForegroundActiveButtonColor", typeof(Brush), typeof(SwitchButton), new PropertyMetadata(new BrushConverter().ConvertFrom("#FF48815A")));
        /// <summary>
        /// The normal foreground defaults to White and the stroke to Gray.
        /// </summary>
        public static readonly DependencyProperty ForegroundButtonColorProperty = DependencyProperty.Register("ForegroundButtonColor", typeof(Brush), typeof(SwitchButton), new PropertyMetadata(Brushes.White));
        public static readonly DependencyProperty ForegroundButtonStrokeColorProperty = DependencyProperty.Register("ForegroundButtonStrokeColor", typeof(Brush), typeof(SwitchButton), new PropertyMetadata(Brushes.Gray));
        /// <summary>
        /// No metadata is given, so height, width and corner radius all default to 0.0 until set.
        /// </summary>
        public static readonly DependencyProperty ButtonHeightProperty = DependencyProperty.Register("ButtonHeight", typeof(double), typeof(SwitchButton));
        public static readonly DependencyProperty ButtonWidthProperty = DependencyProperty.Register("ButtonWidth", typeof(double), typeof(SwitchButton));
        public static readonly DependencyProperty ButtonCornerRadiusProperty = DependencyProperty.Register("ButtonCornerRadius", typeof(double), typeof(SwitchButton));
        /// <summary>
        /// Both tooltip texts default to null, and ShowTooltip defaults to false.
        /// </summary>
        public static readonly DependencyProperty UncheckedToolTipProperty = DependencyProperty.Register("UncheckedToolTip", typeof(string), typeof(SwitchButton));
        public static readonly DependencyProperty CheckedToolTipProperty = DependencyProperty.Register("CheckedToolTip", typeof(string), typeof(SwitchButton));
        public static readonly DependencyProperty ShowTooltipProperty = DependencyProperty.Register("ShowTooltip", typeof(bool), typeof(SwitchButton), new PropertyMetadata(false));
        /// <summary>
        /// XAML, styles and bindings call SetValue directly and bypass these wrappers, so logic
        /// added to a setter would not run for them.
        /// </summary>
        public Brush BackgroundButtonColor
        {
            get { return (Brush)GetValue(BackgroundButtonColorProperty); }
            set { SetValue(BackgroundButtonColorProperty, value); }
        }
        public Brush BackgroundActiveButtonColor
        {
            get { return (Brush)GetValue(BackgroundActiveButtonColorProperty); }
            set { SetValue(BackgroundActiveButtonColorProperty, value); }
        }
        public Brush ForegroundActiveButtonColor
        {
            get { return (Brush)GetValue(ForegroundActiveButtonColorProperty); }
            set { SetValue(ForegroundActiveButtonColorProperty, value); }
        }
        public Brush ForegroundButtonColor
        {
            get { return (Brush)GetValue(ForegroundButtonColorProperty); }
            set { SetValue(ForegroundButtonColorProperty, value); }
        }
        public Brush ForegroundButtonStrokeColor
        {
            get { return (Brush)GetValue(ForegroundButtonStrokeColorProperty); }
            set { SetValue(ForegroundButtonStrokeColorProperty, value); }
        }
        public double ButtonHeight
        {
            get { return (double)GetValue(ButtonHeightProperty); }
            set { SetValue(ButtonHeightProperty, value); }
        }
        public double ButtonWidth
        {
            get { return (double)GetValue(ButtonWidthProperty); }
            set { SetValue(ButtonWidthProperty, value); }
        }

        public double ButtonCornerRadius
        {
            get { return (double)GetValue(ButtonCornerRadiusProperty); }
            set { SetValue(ButtonCornerRadiusProperty, value); }
        }

        public string UncheckedToolTip
        {
            get { return (string)GetValue(UncheckedToolTipProperty); }
            set { SetValue(UncheckedToolTipProperty, value); }
        }
        public string CheckedToolTip
        {
            get { return (string)GetValue(CheckedToolTipProperty); }
            set { SetValue(CheckedToolTipProperty, value); }
        }
        public bool ShowTooltip
        {
            get { return (bool)GetValue(ShowTooltipProperty); }
            set { SetValue(ShowTooltipProperty, value); }
        }
    }
}
