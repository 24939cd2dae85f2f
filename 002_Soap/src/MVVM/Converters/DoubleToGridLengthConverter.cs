using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Markup;
using Autodesk.Revit.UI;

namespace Soap.MVVM.Converters;

public class DoubleToGridLengthConverter : MarkupExtension, IValueConverter
{
    private readonly GridLength NullOrFalseLength = GridLength.Auto;
    private readonly GridLengthConverter GridLengthConveter = new GridLengthConverter();

    public DoubleToGridLengthConverter()
    {
    }

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // falsey output is returned when value is not a double.
        GridLength falsey = this.NullOrFalseLength;

        // Only a boxed double matches; int or string values give Auto. 120.0 gives a 120-pixel
        // length.
        if (value is double d)
        {
            // Return the double as a Pixel type grid length
            GridLength output = new GridLength(d, GridUnitType.Pixel);
            falsey = output;
        }
        return falsey;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // Take the value as a gridlength if it is one, else leave it null
        GridLength? b_value = null;
        // Star and Auto lengths give null; a pixel length goes back as its numeric Value.
        if (value is GridLength val)
            b_value = val as GridLength?;

        // Check if success
        if (b_value != null)
            if (b_value.Value.GridUnitType == GridUnitType.Pixel) // Test each value to only allow pixel type lengths
                return b_value.Value.Value;

        // Return null back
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
