/*
 * Links a set of options to one int model value. Each option carries its int as ConverterParameter
 * and is shown as checked when the model value equals it. ConvertBack writes that int back when
 * the option is checked.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Soap.MVVM.Converters
{
    public class UpdatePropertiesSyncModeIntValueToBoolConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                int theModelIntVal = 0;
                // On failure TryParse sets the value to 0. So an unparsable value against a
                // missing or unparsable parameter compares 0 with 0 and returns true.
                Int32.TryParse(value.ToString(), out theModelIntVal);
                var theConversionValueSent = 0;
                // With no parameter the option stands for 0. For example, value 2 with parameter
                // "2" gives true, and value 2 with no parameter gives false.
                if (parameter != null)
                {
                    Int32.TryParse(parameter.ToString(), out theConversionValueSent);
                }
                if (theModelIntVal == theConversionValueSent)
                {
                    return true;
                }
                return false;
            }
            catch
            {
            }
            // Reached only through the catch, such as when value is null and ToString throws.
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Checking an option writes its parameter back, e.g. "2" gives 2. Unchecking writes
            // nothing, so the option checked in its place keeps its value; nor does an unparsable
            // value write anything.
            var theCurretntSelectedValueInPopup = false;
            bool.TryParse(value.ToString(), out theCurretntSelectedValueInPopup);
            var theIntValueToSet = 0;
            if (parameter != null)
            {
                Int32.TryParse(parameter.ToString(), out theIntValueToSet);
            }
            if (theCurretntSelectedValueInPopup)
            {
                return theIntValueToSet;
            }
            return Binding.DoNothing;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
