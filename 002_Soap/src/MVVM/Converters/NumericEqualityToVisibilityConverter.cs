/*
 * Shows an element only when the bound value and the converter parameter hold the same number,
 * whatever their types. Both are compared as doubles.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Soap.MVVM.Converters
{
    public partial class NumericEqualityToVisibilityConverter : MarkupExtension, IValueConverter
    {
        private Visibility BoolToVisibility(bool val)
        {
            if (!val)
                return Visibility.Collapsed;

            return Visibility.Visible;
        }

        /// <summary>
        /// Visible when the value and the parameter are the same number.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both sides go through their culture string form, then double.TryParse with
            // NumberStyles.Any. For example, int 2 with parameter "2.0" matches under a culture
            // that uses a dot. A null value becomes an empty string and fails to parse, so
            // anything unparsable gives Collapsed. The final comparison is exact double equality.
            return BoolToVisibility(double.TryParse(System.Convert.ToString(value, culture), NumberStyles.Any, culture, out var number)
                && double.TryParse(System.Convert.ToString(parameter, culture), NumberStyles.Any, culture, out var expected)
                && number == expected);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter is one-way; nothing is written back.
            return null;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
