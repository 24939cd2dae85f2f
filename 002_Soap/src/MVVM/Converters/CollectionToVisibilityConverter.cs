/*
 * Shows an element only when a bound sequence holds at least a given number of items. The
 * threshold comes from a string parameter parsed as an int and defaults to 1 when the parameter is
 * missing, empty or unparsable. A value that is not IEnumerable, or an exception while
 * enumerating, gives Collapsed, and ConvertBack passes the value back unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Data;
using System.Windows;
using System.Windows.Markup;
using Autodesk.Revit.UI;

namespace Soap.MVVM.Converters;

public class CollectionToVisibilityConverter : MarkupExtension, IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        try
        {
            // With parameter "3", a two-item list ends the loop at itemCount 2 and falls through
            // to Collapsed, while a third item returns Visible. A threshold of 0 or less makes any
            // non-empty sequence visible, but an empty one stays Collapsed.
            int count = 1;
            if (parameter is string)
            {
                string tv = parameter as string;
                if (!string.IsNullOrEmpty(tv))
                    if (int.TryParse(tv, out var parsedCount))
                        count = parsedCount;
            }

            if (value is IEnumerable enu)
            {
                int itemCount = 0;
                // Enumeration stops as soon as the threshold is reached, so a long or lazy
                // sequence is read only as far as needed.
                foreach (object item in enu)
                {
                    itemCount += 1;
                    if (itemCount >= count)
                        return Visibility.Visible;
                }
            }
        }
        catch { }

        return Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        return value;
    }

    /// <summary>
    /// ProvideValue is where you actually hand over the instance of this converter class for using it as markup extension.
    /// </summary>
    /// <param name="serviceProvider"></param>
    /// <returns></returns>  
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }

}
