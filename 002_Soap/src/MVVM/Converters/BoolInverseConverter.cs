using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Soap.MVVM.Converters;

/// <summary>
/// Returns the negation of the value's text read as a bool; a "True" parameter maps a null value to
/// null.
/// </summary>
public class BoolInverseConverter : MarkupExtension, IValueConverter
{
    public object Convert(object value, Type targetType, object returnNullIfNull, System.Globalization.CultureInfo culture)
    {
        try
        {
            // returnNullIfNull will force method to return null instead of false when value is null.
            if (returnNullIfNull != null && bool.TryParse(returnNullIfNull.ToString(), out bool res))
                if (res && value == null)
                    return null;

            // Apply null check after testing returnNullIfNull parameter, in case it should return null instead of false
            bool b = false;
            if (value != null)
            {
                // Text that does not parse as true or false leaves b false, so "yes" or 1 converts
                // to true.
                bool.TryParse(value.ToString(), out b);
                return !b;
            }
        }
        catch { }
        return false;
    }

    /// <summary>
    /// Same inversion backwards, but a null value always gives false here.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        try
        {
            bool b = false;
            if (value != null)
            {
                bool.TryParse(value.ToString(), out b);
                return !b;
            }
        }
        catch { }
        return false;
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
