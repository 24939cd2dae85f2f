/*
 * Maps a bound value to a black or gray brush. The value's ToString text is parsed as a bool, and
 * text that does not parse counts as false. With no converter parameter, true gives gray and false
 * gives black. Any non-null parameter flips this mapping, whatever the parameter holds. A null
 * value or an exception gives black, and ConvertBack always returns true.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Media;
using System.Windows.Markup;

namespace Soap.MVVM.Converters;

public class BoolToBrushColorConverter : MarkupExtension, IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // Both brushes are created anew on each call, so no brush instance is shared between
        // bindings.
        Brush trueBrush = new SolidColorBrush(Colors.Black);
        Brush falseBrush = new SolidColorBrush(Colors.Gray);

        try
        {
            int revVersion = 0;
            if (parameter == null)
            {
                revVersion = 1;
            }
            else
            {
                revVersion = 2;
            }

            // This check comes before the switch, so in parameter mode a null value gives black,
            // the same as true, not the gray a false value would give.
            if (value == null)
                return trueBrush;

            switch (revVersion)
            {
                case 1:
                    bool hTest = false;
                    bool.TryParse(value.ToString(), out hTest);
                    return hTest ? falseBrush : trueBrush;
                case 2:
                    bool hTest2 = false;
                    bool.TryParse(value.ToString(), out hTest2);

                    // This is the part that reverts the result
                    return !hTest2 ? falseBrush : trueBrush;
                default:
                    break;
            }
        }
        catch { }
        return trueBrush;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        return true;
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
