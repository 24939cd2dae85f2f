/*
 * Shortens long strings for display, cutting at a maximum length and adding an ellipsis. The
 * maximum comes from the converter parameter as an int or numeric string, and is 30 otherwise.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Soap.MVVM.Converters
{
    public class TextTruncateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Non-strings, null and empty strings pass through unchanged.
            if (value is string && !string.IsNullOrEmpty((string)value))
            {
                int maxLength = 30; // Default value if no parameter is provided
                if (parameter is int)
                {
                    maxLength = (int)parameter;
                }
                else if (parameter is string && int.TryParse((string)parameter, out int parsedValue))
                {
                    maxLength = parsedValue;
                }

                string text = (string)value;
                // The result can be three characters longer than maxLength. With maxLength 5,
                // "Hello world" becomes "Hello...", and a 5-character string is returned as it is.
                return text.Length > maxLength ? text.Substring(0, maxLength) + "..." : text;
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only the ellipsis is removed; the cut text cannot be restored. A string that really
            // ended in "..." loses those characters too.
            if (value is string text && text.EndsWith("..."))
            {
                return text.Substring(0, text.Length - 3);
            }
            return value;
        }
    }
}
