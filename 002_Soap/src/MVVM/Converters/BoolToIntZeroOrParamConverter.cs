using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Markup;
using Autodesk.Revit.UI;

namespace Soap.MVVM.Converters;

/// <summary>
/// True gives the number in the parameter, or 1 if none can be read; false, null or unparseable
/// values give 0.
/// </summary>
public class BoolToIntZeroOrParamConverter : MarkupExtension, IValueConverter
{
    /// <summary>
    /// Carries the parameter into the static local function, which cannot capture locals.
    /// </summary>
    private struct dco
    {
        public object parameter;
    }

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        dco paramContainer;
        paramContainer.parameter = parameter;

        #region adjustparam

        // Local method to check
        static double? adjv(ref dco a)
        {
            double? param = null;
            try
            {
                // Only a boxed double is taken as is; text must parse as an int, so "3" gives 3
                // but "2.5" gives 1.
                if (a.parameter is double)
                    param = (double)a.parameter;
                else if (int.TryParse(a.parameter.ToString(), out var parsed))
                    param = parsed;
            }
            catch
            {
                // Before failure, check if value can be parsed to a string, and used in the parameter
                if (int.TryParse(a.parameter.ToString(), out var outr))
                    return outr;
            }
            return param;
        }

        try
        {
            if (value == null)
                return 0;

            // Check for bool
            bool b = false;
            bool.TryParse(value.ToString(), out b);

            // Check if parameter is not null
            if (b && paramContainer.parameter != null)
            {
                // If not nullable, return truthy output
                var vt = adjv(ref paramContainer);
                // The result is a boxed double here, but a boxed int for 1 and 0.
                if (vt != null)
                    return vt.Value;
                else
                    return 1;
            }

            // Default to zero
            return 0;
        }
        catch { }
        #endregion adjustparam

        return 0;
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
