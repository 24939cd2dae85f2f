/*
 * Shows a tooltip on a TextBlock either always or only when its text is wider than the space the
 * TextBlock has. Two attached properties set the mode and the tooltip content. Changing either one
 * hooks Loaded, Unloaded and SizeChanged on the TextBlock. While it is loaded, the TextBlock is
 * also watched for changes to Text and both attached properties. Every one of these paths ends in
 * UpdateTooltip, which decides whether the text is trimmed and then sets or clears the tooltip.
 */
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
    public class TextTrimmingTooltipBehavior
    {
        /// <summary>
        /// The default, None, leaves the tooltip cleared until a mode is chosen.
        /// </summary>
        public static readonly DependencyProperty AutoTooltipModeProperty =
            DependencyProperty.RegisterAttached(
                "AutoTooltipMode",
                typeof(AutoTooltipMode),
                typeof(TextTrimmingTooltipBehavior),
                new PropertyMetadata(AutoTooltipMode.None, OnTooltipRelatedPropertyChanged)
            );

        /// <summary>
        /// When left null, UpdateTooltip uses the TextBlock's own Text as the tooltip content.
        /// </summary>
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
        /// Runs on every change of either attached property. Removing before adding keeps one of
        /// each handler however often it runs. The value-changed subscriptions hold the TextBlock
        /// in a static table, so they are kept only while it is loaded: Unloaded releases them and
        /// Loaded adds them again. Elements other than TextBlock are ignored.
        /// </summary>
        private static void OnTooltipRelatedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextBlock textBlock)
            {
                textBlock.Loaded -= TextBlock_Loaded;
                textBlock.Loaded += TextBlock_Loaded;
                textBlock.Unloaded -= TextBlock_Unloaded;
                textBlock.Unloaded += TextBlock_Unloaded;
                textBlock.SizeChanged -= TextBlock_SizeChanged;
                textBlock.SizeChanged += TextBlock_SizeChanged;
                // Loaded has already fired for an element that is already on screen, so the value
                // watch is started here.
                if (textBlock.IsLoaded)
                {
                    WatchValueChanges(textBlock, true);
                }

                UpdateTooltip(textBlock);
            }
        }

        private static void TextBlock_Loaded(object sender, RoutedEventArgs e)
        {
            WatchValueChanges((TextBlock)sender, true);
            UpdateTooltip((TextBlock)sender);
        }

        private static void TextBlock_Unloaded(object sender, RoutedEventArgs e) => WatchValueChanges((TextBlock)sender, false);

        private static void TextBlock_SizeChanged(object sender, SizeChangedEventArgs e) => UpdateTooltip((TextBlock)sender);

        /// <summary>
        /// The sender is the watched TextBlock, because the descriptor registrations in
        /// WatchValueChanges are made against it.
        /// </summary>
        private static void WatchedValue_Changed(object sender, System.EventArgs e) => UpdateTooltip((TextBlock)sender);

        /// <summary>
        /// Each pass removes the handler before adding it, so repeated Loaded events never stack
        /// handlers. Passing false only removes them.
        /// </summary>
        private static void WatchValueChanges(TextBlock textBlock, bool watch)
        {
            foreach (var property in new[] { TextBlock.TextProperty, TooltipSourceProperty, AutoTooltipModeProperty })
            {
                // The null-conditional calls below skip any property for which no descriptor is
                // found.
                var descriptor = DependencyPropertyDescriptor.FromProperty(property, typeof(TextBlock));
                descriptor?.RemoveValueChanged(textBlock, WatchedValue_Changed);
                if (watch)
                {
                    descriptor?.AddValueChanged(textBlock, WatchedValue_Changed);
                }
            }
        }

        private static void UpdateTooltip(TextBlock textBlock)
        {
            // This stays false for None, so None always clears the tooltip.
            bool isTrimmed = false;

            var autoTooltipMode = GetAutoTooltipMode(textBlock);

            var text = textBlock.Text;
            // A null TooltipSource falls back to Text, so an empty Text still yields non-null
            // content here.
            var tooltipSource = GetTooltipSource(textBlock) ?? text;
            if (autoTooltipMode == AutoTooltipMode.Always)
            {
                isTrimmed = true;
            }
            else if (autoTooltipMode == AutoTooltipMode.WhenTrimmed)
            {
                // Empty or null text is never counted as trimmed.
                if (!string.IsNullOrEmpty(text))
                {
                    var tf = new Media.Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch);
                    var ft = new FormattedText(text, CultureInfo.CurrentCulture, textBlock.FlowDirection, tf, textBlock.FontSize, textBlock.Foreground, new NumberSubstitution(), Media.TextFormattingMode.Display);
                    // The text is measured as one line with the TextBlock's font settings. For
                    // example, a measured width of 180 against an ActualWidth of 150 counts as
                    // trimmed, while a width of 150 or less does not.
                    isTrimmed = ft.Width > textBlock.ActualWidth;
                }
            }
            if (isTrimmed && tooltipSource != null)
            {
                // A new tooltip object is built on every update and replaces the previous one.
                var tooltip = new ExtendedToolTip
                {
                    Content = tooltipSource
                };
                ToolTipService.SetToolTip(textBlock, tooltip);
            }
            else
            {
                // Null removes whatever tooltip the TextBlock currently has.
                ToolTipService.SetToolTip(textBlock, null);
            }
        }
    }
}
