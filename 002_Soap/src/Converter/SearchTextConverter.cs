using System;
using System.Globalization;
using System.Windows.Data;

namespace Soap.Converter
{
    /// <summary>
    /// Search text without its surrounding blanks; blank text becomes empty both ways.
    /// </summary>
    public class SearchTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString().Trim() ?? string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString().Trim() ?? string.Empty;
        }
    }
}
