using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Soap.Converter
{
    /// <summary>
    /// Joins a list of items into one text, separated by the parameter (", " without one).
    /// </summary>
    public class ItemsConsolidationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string text)
            {
                return text;
            }

            var items = (value as IEnumerable)?.Cast<object>().Where(x => x != null).Select(x => x.ToString());
            return items == null ? string.Empty : string.Join(parameter as string ?? ", ", items);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
