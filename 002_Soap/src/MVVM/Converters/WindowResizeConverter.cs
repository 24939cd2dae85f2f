/*
 * Adds WindowResizeParameter to an int-bound size on the way to the target and subtracts it on the
 * way back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Soap.MVVM.Converters
{
    public class WindowResizeConverter : IValueConverter
    {
        public int WindowResizeParameter { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Value must be a boxed int. With a parameter of 20, 400 becomes 420, and ConvertBack
            // turns 420 back into 400.
            return (int)value + WindowResizeParameter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (int)value - WindowResizeParameter;
        }

        
    }
}
