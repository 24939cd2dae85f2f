/*
 * Maps text to Visible or Collapsed, so an empty field frees its layout space. Non-blank text
 * shows the element unless the parameter parses to false, which reverses the rule.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Soap.MVVM.Converters
{
    internal class StringVisibilityConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var showWhenFilled = true;
                // A parameter that parses as true, or does not parse at all, keeps the default
                // behaviour. With "false", the value "abc" collapses the element and " " shows it.
                if (parameter != null && bool.TryParse(parameter.ToString(), out showWhenFilled) && showWhenFilled == false)
                {
                    return !string.IsNullOrWhiteSpace(value?.ToString()) ?
                        Visibility.Collapsed : Visibility.Visible;
                }
                if (!string.IsNullOrWhiteSpace(value?.ToString()))
                    return Visibility.Visible;
            }
            catch
            {
            }

            // Reached for null, empty or whitespace-only text in default mode, or after any
            // exception.
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
