using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;

namespace Soap.Converter
{
    /// <summary>
    /// Gives TrueValue for true and FalseValue for anything else. Values written as text in XAML
    /// (like "Visible") are turned into the binding target's type.
    /// </summary>
    public class BoolToValueConverter : IValueConverter
    {
        public object TrueValue { get; set; }

        public object FalseValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = value is bool b && b ? TrueValue : FalseValue;
            return ConverterValues.ToTargetType(result, targetType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, ConverterValues.ToTargetType(TrueValue, value?.GetType()));
        }
    }

    internal static class ConverterValues
    {
        /// <summary>
        /// Text is turned into the target type through that type's converter; other values pass
        /// unchanged.
        /// </summary>
        internal static object ToTargetType(object value, Type targetType)
        {
            if (value is string text && targetType != null && targetType != typeof(object) && !targetType.IsInstanceOfType(value))
            {
                var typeConverter = TypeDescriptor.GetConverter(targetType);
                if (typeConverter.CanConvertFrom(typeof(string)))
                {
                    return typeConverter.ConvertFromInvariantString(text);
                }
            }

            return value;
        }
    }
}
