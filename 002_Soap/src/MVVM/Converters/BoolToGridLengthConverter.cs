using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Markup;
using Autodesk.Revit.UI;

namespace Soap.MVVM.Converters;

/// <summary>
/// True gives the length written in the parameter; false, null or unparseable text give Auto.
/// Without a parameter both cases give Auto.
/// </summary>
public class BoolToGridLengthConverter : MarkupExtension, IValueConverter
{
    private readonly GridLength NullOrFalseLength = GridLength.Auto;
    private readonly GridLengthConverter GridLengthConveter = new GridLengthConverter();

    public BoolToGridLengthConverter()
    {
    }

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // falsey output must always work in case method fails.
        GridLength falsey = this.NullOrFalseLength;

        try
        {
            // Try to get parameter value first
            if (parameter != null)
            {
                try
                {
                    // Parameter text uses GridLength syntax, e.g. "2*", "120" or "Auto"; a
                    // non-string parameter or bad text falls back to Auto.
                    falsey = (GridLength)GridLengthConveter.ConvertFromString(parameter as string);
                }
                catch
                {
                    falsey = this.NullOrFalseLength;
                }
            }

            // null as value will return auto
            if (value == null)
                return this.NullOrFalseLength;

            // parse value as bool
            bool bTest = false;
            bool.TryParse(value.ToString(), out bTest);

            // If true, return the falseyvalue, else return Auto
            return bTest ? falsey : NullOrFalseLength;
        }
        catch { }
        // Reached only on an exception after parsing; it then returns the parameter length, not
        // Auto.
        return falsey;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        return true;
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
