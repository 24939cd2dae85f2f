/*
 * Maps text to Visible or Hidden, so a hidden element keeps its layout space. By default,
 * non-blank text shows the element. A parameter of "false" reverses this.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Soap.MVVM.Converters
{
    internal class StringToHiddenVisibilityConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var showWhenFilled = true;
                // bool.TryParse is case-insensitive, so "False" also reverses. Any other
                // parameter, including unparsable text, keeps the default. For example, value
                // "abc" with parameter "false" gives Hidden, and "" gives Visible.
                if (parameter != null && bool.TryParse(parameter.ToString(), out showWhenFilled) && showWhenFilled == false)
                {
                    return !string.IsNullOrWhiteSpace(value?.ToString()) ?
                        Visibility.Hidden : Visibility.Visible;
                }
                if (!string.IsNullOrWhiteSpace(value?.ToString()))
                    return Visibility.Visible;
            }
            catch
            {
            }
            // Reached for null, empty or whitespace-only text in default mode, or after any
            // exception.
            return Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
