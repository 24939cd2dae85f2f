/*
 * Two WPF multi-value converters for label bindings: one turns color strings into a brush, and the
 * other gives a cannot-delete message for linked labels. Both are one-way only, so ConvertBack
 * throws.
 */
using Soap.MVVM;
using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Soap.Labels.UI.CustomControls
{
    public class LabelColorBrushConverter : IMultiValueConverter
    {
        /// <summary>
        /// Uses the first value if it is non-blank text, otherwise the second. Missing, blank,
        /// non-string or unparseable input gives gray. Example: ["", "#FF0000"] gives a red brush,
        /// while ["nope", "#FF0000"] gives gray because an invalid first value is not retried with
        /// the second.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var foreground = values != null && values.Length >= 1 ? values[0] as string : null;
            var background = values != null && values.Length >= 2 ? values[1] as string : null;

            var color = !string.IsNullOrWhiteSpace(foreground) ? foreground : background;
            if (string.IsNullOrWhiteSpace(color))
                return Brushes.Gray;

            try
            {
                return (Brush)new BrushConverter().ConvertFromString(color);
            }
            catch
            {
                return Brushes.Gray;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class DeleteTooltipConverter : IMultiValueConverter
    {
        /// <summary>
        /// Returns the resource message only when the first value is non-blank text, and null for
        /// missing, blank or non-string input.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var sharedParameterGuid = values != null && values.Length >= 1 ? values[0] as string : null;
            if (!string.IsNullOrWhiteSpace(sharedParameterGuid))
            {
                return Soap.Properties.Resources.Labels_CannotDeleteLinkedTags;
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
