using Soap.CustomControls;
using Soap.Model.Common;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Media = System.Windows.Media;

namespace Soap.Behaviors
{
    /// <summary>
    /// Attached behaviour that gives a TextBlock a tooltip always or only when its text is too wide
    /// to show.
    /// </summary>
    public class TextTrimmingTooltipBehavior
    {
        public static readonly DependencyProperty AutoTooltipModeProperty =
            DependencyProperty.RegisterAttached(
                "AutoTooltipMode",
                typeof(AutoTooltipMode),
                typeof(TextTrimmingTooltipBehavior),
                new PropertyMetadata(AutoTooltipMode.None, OnTooltipRelatedPropertyChanged)
            );

        public static readonly DependencyProperty TooltipSourceProperty =
            DependencyProperty.RegisterAttached(
                "TooltipSource",
                typeof(object),
                typeof(TextTrimmingTooltipBehavior),
                new PropertyMetadata(null, OnTooltipRelatedPropertyChanged)
            );

        public static void SetAutoTooltipMode(DependencyObject element, AutoTooltipMode value) => element.SetValue(AutoTooltipModeProperty, value);
        public static AutoTooltipMode GetAutoTooltipMode(DependencyObject element) => (AutoTooltipMode)element.GetValue(AutoTooltipModeProperty);

        public static object GetTooltipSource(DependencyObject element) => element.GetValue(TooltipSourceProperty);
        public static void SetTooltipSource(DependencyObject element, object value) => element.SetValue(TooltipSourceProperty, value);

        /// <summary>
        /// Runs on every change of either attached property, and every run adds fresh handlers.
        /// Nothing detaches them, so setting both properties registers each update handler twice.
        /// Elements other than TextBlock are ignored.
        /// </summary>
        private static void OnTooltipRelatedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextBlock textBlock)
            {
                textBlock.Loaded += (s, e1) => UpdateTooltip(textBlock);
                textBlock.SizeChanged += (s2, e2) => UpdateTooltip(textBlock);
                // The Text change is watched as well, because a new text can become trimmed or
                // untrimmed with no change in size.
                DependencyPropertyDescriptor.FromProperty(TextBlock.TextProperty, typeof(TextBlock))
                    ?.AddValueChanged(textBlock, (s3, e3) => UpdateTooltip(textBlock));
                DependencyPropertyDescriptor.FromProperty(TooltipSourceProperty, typeof(TextBlock))
                    ?.AddValueChanged(textBlock, (s4, e4) => UpdateTooltip(textBlock));
                DependencyPropertyDescriptor.FromProperty(AutoTooltipModeProperty, typeof(TextBlock))
                    ?.AddValueChanged(textBlock, (s5, e5) => UpdateTooltip(textBlock));

                UpdateTooltip(textBlock);
            }
        }

        private static void UpdateTooltip(TextBlock textBlock)
        {
            bool isTrimmed = false;

            var autoTooltipMode = GetAutoTooltipMode(textBlock);

            var text = textBlock.Text;
            // Falls back to the text itself when no TooltipSource is set.
            var tooltipSource = GetTooltipSource(textBlock) ?? text;
            if (autoTooltipMode == AutoTooltipMode.Always)
            {
                isTrimmed = true;
            }
            else if (autoTooltipMode == AutoTooltipMode.WhenTrimmed)
            {
                // Empty text never counts as trimmed.
                if (!string.IsNullOrEmpty(text))
                {
                    var tf = new Media.Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch);
                    var ft = new FormattedText(text, CultureInfo.CurrentCulture, textBlock.FlowDirection, tf, textBlock.FontSize, textBlock.Foreground, new NumberSubstitution(), Media.TextFormattingMode.Display);
                    // Measures the unwrapped single-line width with the block's font. For example,
                    // text 220 wide in a block 180 wide counts as trimmed. Before layout,
                    // ActualWidth is 0, so any text counts as trimmed until Loaded or SizeChanged
                    // re-runs this check.
                    isTrimmed = ft.Width > textBlock.ActualWidth;
                }
            }
            if (isTrimmed && tooltipSource != null)
            {
                var tooltip = new ExtendedToolTip
                {
                    Content = tooltipSource
                };
                ToolTipService.SetToolTip(textBlock, tooltip);
            }
            else
            {
                // Clears the tooltip so a tooltip from an earlier check does not remain once the
                // text fits.
                ToolTipService.SetToolTip(textBlock, null);
            }
        }
    }
}
