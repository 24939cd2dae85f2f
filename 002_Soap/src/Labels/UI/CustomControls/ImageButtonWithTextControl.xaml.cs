/*
 * Code-behind for an image button with a caption, exposing five dependency properties for its XAML
 * to bind: tooltip text, command, image, caption and caption brush. Only the tooltip property has
 * code behind it. Each change to it wraps the new text in an ExtendedToolTip and puts that on the
 * inner Button. The other four properties are plain storage that bindings read, and the caption
 * brush defaults to gray.
 */
using Soap.CustomControls;
using Soap.MVVM;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Soap.Labels.UI.CustomControls
{
    /// <summary>
    /// Interaction logic for ImageButtonWithTextControl.xaml
    /// </summary>
    public partial class ImageButtonWithTextControl : UserControl
    {
        public static readonly DependencyProperty CustomTooltipProperty = DependencyProperty.Register(nameof(CustomTooltip), typeof(string), typeof(ImageButtonWithTextControl), new PropertyMetadata(null, OnCustomTooltipChanged));

        public string CustomTooltip
        {
            get => (string)GetValue(CustomTooltipProperty);
            set => SetValue(CustomTooltipProperty, value);
        }

        /// <summary>
        /// Runs on every change of CustomTooltip and builds a fresh tooltip object each time, so
        /// the latest text is always the one shown. Setting null still assigns a tooltip object,
        /// just with null content.
        /// </summary>
        private static void OnCustomTooltipChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ImageButtonWithTextControl control)
            {
                control.Button.ToolTip = new ExtendedToolTip { Content = control.CustomTooltip };
            }
        }

        /// <summary>
        /// Typed as ActionRelayParameterCommand rather than ICommand, so only that command type can
        /// be bound or assigned here.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            nameof(Command),
            typeof(ActionRelayParameterCommand),
            typeof(ImageButtonWithTextControl),
            new PropertyMetadata(null)
        );

        public ActionRelayParameterCommand Command
        {
            get => (ActionRelayParameterCommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register(
            nameof(ImageSource),
            typeof(ImageSource),
            typeof(ImageButtonWithTextControl),
            new PropertyMetadata(null)
        );

        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        public static readonly DependencyProperty ButtonTextProperty = DependencyProperty.Register(
            nameof(ButtonText),
            typeof(string),
            typeof(ImageButtonWithTextControl),
            new PropertyMetadata(null)
        );

        public string ButtonText
        {
            get => (string)GetValue(ButtonTextProperty);
            set => SetValue(ButtonTextProperty, value);
        }

        /// <summary>
        /// Defaults to the shared gray brush when nothing is set or bound, so an unstyled caption
        /// still has a visible color.
        /// </summary>
        public static readonly DependencyProperty ButtonTextForegroundProperty = DependencyProperty.Register(
            nameof(ButtonTextForeground),
            typeof(Brush),
            typeof(ImageButtonWithTextControl),
            new PropertyMetadata(Brushes.Gray)
        );

        public Brush ButtonTextForeground
        {
            get => (Brush)GetValue(ButtonTextForegroundProperty);
            set => SetValue(ButtonTextForegroundProperty, value);
        }

        public ImageButtonWithTextControl()
        {
            InitializeComponent();
        }
    }
}
