/*
 * Builds a count caption from a bound List of IPropertyItem. An empty list gives the no-duplicates
 * resource text, and one item gives the singular format filled with 1. More items give the plural
 * format filled with the count. Null, any other type and any exception all give the no-duplicates
 * text, and ConvertBack returns null.
 */
using Soap.GuardianPropertyContract;
using Soap.Properties;
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Markup;

namespace Soap.MVVM.Converters;

internal class DuplicateCounterpartItemsToSyncLinkCaptionConverter : MarkupExtension, IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        try
        {
            if (value != null && value is List<IPropertyItem>)
            {
                List<IPropertyItem> counterpart = value as List<IPropertyItem>;
                // The count alone picks the resource. A three-item list skips the first two
                // branches and formats the plural resource with 3.
                if (counterpart?.Count == 0)
                    return Resources.Common_No_duplicates_found;
                else if (counterpart?.Count == 1)
                    return string.Format(Resources.Common_duplicate_found, counterpart?.Count);
                else
                    return string.Format(Resources.Common_duplicates_found, counterpart?.Count ?? 0 );
            }
        }
        catch { }
        return Resources.Common_No_duplicates_found;
    }   

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        return null;
    }


    /// <summary>
    /// ProvideValue is wohere you actually hand over the instance of this converter class for using it as markup extension.
    /// </summary>
    /// <param name="serviceProvider"></param>
    /// <returns></returns>  
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }

}
