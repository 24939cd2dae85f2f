using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Soap.Converter
{
    /// <summary>
    /// Shows the verified mark only for a document whose verified flag is true.
    /// </summary>
    public class DocumentVerifiedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool isVerified && isVerified ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Visibility visibility && visibility == Visibility.Visible;
        }
    }
}
