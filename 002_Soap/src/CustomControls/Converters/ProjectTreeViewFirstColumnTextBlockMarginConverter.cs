using System;
using System.Globalization;
using System.Windows;

namespace Soap.CustomControls.Converters
{
    public class ProjectTreeViewFirstColumnTextBlockMarginConverter : ConverterMarkupExtension<ProjectTreeViewFirstColumnTextBlockMarginConverter>
    {
        /// <summary>
        ///     The Convert Method
        /// </summary>
        /// <param name="o">The value</param>
        /// <param name="type">The target type</param>
        /// <param name="parameter">The additional parameter</param>
        /// <param name="culture">The culture</param>
        /// <returns>The object</returns>
        public override object Convert(object o, Type type, object parameter, CultureInfo culture)
        {
            var depth = 0;
            if (o is int)
                depth = (int)o;

            // Right margin is 22 at the top level and 42 at every deeper level; a value that is
            // not an int counts as depth 0.
            int thickness = depth == 0 ? 22 : 42;
            return new Thickness(0, 0, thickness, 0);
        }
        public override object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
