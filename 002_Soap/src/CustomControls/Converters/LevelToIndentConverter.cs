/*
 * Turns a tree level into an indent width. The boxed int level is multiplied by 20, or by a factor
 * parsed from the string parameter; level 3 with parameter "15" gives 45.
 */
using System;
using System.Globalization;
using System.Windows;

namespace Soap.CustomControls.Converters
{
    public class LevelToIndentConverter : ConverterMarkupExtension<LevelToIndentConverter>
    {
        public override object Convert(object o, Type type, object parameter, CultureInfo culture)
        {
            double mag = 20;

            if (parameter != null)
                mag = Double.Parse((string)parameter);

            return (int)o * mag;
        }
    }
}
