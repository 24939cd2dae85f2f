/*
 * Works only from target back to source. ConvertBack walks a bound list and collects the
 * MappingInfo of each GroupedFlatMappingInfo element into a new list, keeping their order.
 * Elements of other types and entries whose MappingInfo is null are skipped. A value that is not
 * an IList gives an empty list, an exception gives null, and Convert always returns null.
 */
using Soap.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Markup;
using Autodesk.Revit.DB.ExtensibleStorage;
using Soap.Mapping;

namespace Soap.MVVM.Converters;
  
public class GroupedFlatMappingToMappingInfoConveter : MarkupExtension, IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
       return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        try
        {
            // For three elements, where one has a null MappingInfo and one is a plain string, the
            // returned list holds one item.
            IList list = new List<object>();

            if (value is IList values)
                foreach (object val in values)
                {
                    if (val is GroupedFlatMappingInfo groupedFlatMapping)
                    {
                        if(groupedFlatMapping.MappingInfo != null)
                            list.Add(groupedFlatMapping.MappingInfo);
                    }
                }

            return list;
        }
        catch { }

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
