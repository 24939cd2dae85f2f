using System;
using System.Globalization;
using System.Windows.Data;

namespace Soap.Converter
{
    /// <summary>
    /// Puts the converter parameter in place of a null value; any other value passes unchanged.
    /// </summary>
    public class NullToValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ?? ConverterValues.ToTargetType(parameter, targetType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, parameter) ? null : value;
        }
    }
}
