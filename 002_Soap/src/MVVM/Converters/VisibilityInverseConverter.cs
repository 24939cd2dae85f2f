/*
 * Flips visibility for bindings in both directions: Visible becomes Collapsed and anything else
 * becomes Visible. Values that are not a Visibility get a fallback instead of an exception.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Soap.MVVM.Converters
{
    public class VisibilityInverseConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value is Visibility)
                {
                    Visibility visibilityVal = (Visibility)value;
                    // Hidden and Collapsed both become Visible. So Hidden does not survive a round
                    // trip; it comes back as Collapsed.
                    return visibilityVal == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                }
            }
            catch
            {
            }
            // Null or any non-Visibility input gives null.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value is Visibility)
                {
                    Visibility visibilityVal = (Visibility)value;
                    return visibilityVal == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                }
            }
            catch
            {
            }
            // Here the fallback for non-Visibility input is the boolean false, not null.
            return false;
        }        

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
