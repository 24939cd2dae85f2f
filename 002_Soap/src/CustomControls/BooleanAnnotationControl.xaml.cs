/*
 * A XAML-backed user control that turns a boolean into display settings. It holds a text and a
 * brush for the true case and for the false case, a prefix and a suffix, and the Value that
 * chooses between them. All are dependency properties with defaults, so a bare instance already
 * shows something sensible. The constructor only loads the XAML part of the control.
 */
using Soap.Properties;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Soap.CustomControls
{
    [SuppressMessage("ReSharper", "RedundantExplicitArrayCreation", Justification = "<Pending>")]
    [SuppressMessage("ReSharper", "InlineOutVariableDeclaration", Justification = "<Pending>")]
    public partial class BooleanAnnotationControl : UserControl
    {
        /// <summary>
        /// The default text comes from the resource class only once, when the static fields are
        /// first initialized. If the UI culture changes later, the default text does not follow it,
        /// but a value set per instance still works.
        /// </summary>
        public static readonly DependencyProperty TrueValueProperty =
            DependencyProperty.Register("TrueValue", typeof(string), typeof(BooleanAnnotationControl),
                new PropertyMetadata(Soap.Properties.Resources.Common_enabled));

        public static readonly DependencyProperty FalseValueProperty =
            DependencyProperty.Register("FalseValue", typeof(string), typeof(BooleanAnnotationControl),
                new PropertyMetadata(Soap.Properties.Resources.Common_disabled));

        /// <summary>
        /// Brushes.Green and Brushes.Red are frozen shared brushes, so every instance can safely
        /// share them as defaults.
        /// </summary>
        public static readonly DependencyProperty TrueForecolorProperty = DependencyProperty.Register(
            "TrueForecolor", typeof(Brush), typeof(BooleanAnnotationControl), new PropertyMetadata(Brushes.Green));

        public static readonly DependencyProperty FalseForecolorProperty = DependencyProperty.Register(
            "FalseForecolor", typeof(Brush), typeof(BooleanAnnotationControl), new PropertyMetadata(Brushes.Red));

        /// <summary>
        /// The prefix and suffix default to parentheses, which wrap the annotation as "(text)". Set
        /// either to an empty string to drop it.
        /// </summary>
        public static readonly DependencyProperty PrefixValueProperty = DependencyProperty.Register(
            "PrefixValue", typeof(string), typeof(BooleanAnnotationControl), new PropertyMetadata("("));

        public static readonly DependencyProperty SuffixValueProperty = DependencyProperty.Register(
            "SuffixValue", typeof(string), typeof(BooleanAnnotationControl), new PropertyMetadata(")"));

        /// <summary>
        /// Value defaults to true, so an unbound control shows the true text and brush.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(bool),
            typeof(BooleanAnnotationControl), new PropertyMetadata(true));
        /// <summary>
        /// InitializeComponent builds the visual tree from the paired XAML file. Without it, the
        /// control has no content.
        /// </summary>
        public BooleanAnnotationControl() => this.InitializeComponent();

        public string TrueValue
        {
            get => (string) GetValue(TrueValueProperty);
            set => SetValue(TrueValueProperty, value);
        }

        public string FalseValue
        {
            get => (string) GetValue(FalseValueProperty);
            set => SetValue(FalseValueProperty, value);
        }

        public Brush TrueForecolor
        {
            get => (Brush) GetValue(TrueForecolorProperty);
            set => SetValue(TrueForecolorProperty, value);
        }

        public Brush FalseForecolor
        {
            get => (Brush) GetValue(FalseForecolorProperty);
            set => SetValue(FalseForecolorProperty, value);
        }

        public string PrefixValue
        {
            get => (string) GetValue(PrefixValueProperty);
            set => SetValue(PrefixValueProperty, value);
        }

        public string SuffixValue
        {
            get => (string) GetValue(SuffixValueProperty);
            set => SetValue(SuffixValueProperty, value);
        }

        public bool Value
        {
            get => (bool) GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }
    }
}
