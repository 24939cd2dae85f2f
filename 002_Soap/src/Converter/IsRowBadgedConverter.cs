using System;
using System.Globalization;
using System.Windows.Data;

namespace Soap.Converter
{
    /// <summary>
    /// A row is badged when its badge value is set: true, a count above zero or a non-empty text.
    /// </summary>
    public class IsRowBadgedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case null:
                    return false;
                case bool flag:
                    return flag;
                case string text:
                    return !string.IsNullOrWhiteSpace(text);
                case IConvertible number:
                    return System.Convert.ToDouble(number, culture) > 0;
                default:
                    return true;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
