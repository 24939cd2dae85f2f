/*
 * Turns a boxed int level into a Thickness with only its left side set, level times 20 or times
 * the parsed parameter, and negated when IsNegative is set. ProvideValue returns this, so each
 * XAML use keeps its own IsNegative.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Soap.CustomControls.Converters
{
    public class LevelToIndentLinesMarginConverter : MarkupExtension, IValueConverter
    {
        public bool IsNegative { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object o, Type type, object parameter, CultureInfo culture)
        {
            double mag = 20;

            // Double.Parse uses the current culture and throws on text it cannot parse.
            if (parameter != null)
                mag = Double.Parse((string)parameter);

            // Level 2 with the default factor gives Thickness(-40, 0, 0, 0) here and (40, 0, 0, 0)
            // otherwise.
            if (IsNegative)
                return new Thickness(-((int)o * mag), 0, 0, 0);
            return new Thickness((int)o * mag, 0, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
