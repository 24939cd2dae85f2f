using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Soap.CustomControls.Converters
{
    /// <summary>
    /// Converter for StringToDateTim
    /// </summary>
    public class StringToDateTimeConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// The convert
        /// </summary>
        /// <param name="value">The value</param>
        /// <param name="targetType">The target type</param>
        /// <param name="parameter">The parameter</param>
        /// <param name="culture">The culture</param>
        /// <returns>The date time</returns>
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            DateTime? returnDateTime = null;
            string valueAsString = value as string;
            // Attempt to parse
            DateTime parsed;
            // Parsing uses the current culture; text that cannot be parsed gives null rather than
            // an error.
            if (valueAsString != null && !string.IsNullOrWhiteSpace(valueAsString)
                && DateTime.TryParse(valueAsString, out parsed))
            {
                returnDateTime = parsed;
            }
            return returnDateTime;
        }

        /// <summary>
        /// The convert back
        /// </summary>
        /// <param name="value">The value</param>
        /// <param name="targetType">The target type</param>
        /// <param name="parameter">The parameter</param>
        /// <param name="culture">The culture</param>
        /// <returns>The string</returns>
        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            string returnData = null;

            if (value is DateTime)
            {
                DateTime dtdata = (DateTime)value;

                // Without a parameter, the time of day is kept as given.
                int hours = dtdata.Hour,
                    minutes = dtdata.Minute,
                    seconds = dtdata.Second,
                    milliseconds = dtdata.Millisecond;

                // Required for Parameter to alter the behaviour when ConvertBack is used
                string param = parameter as string;
                if (param != null && !string.IsNullOrWhiteSpace(param))
                {
                    // "from" moves the time to the start of the local day and "to" to its last
                    // millisecond; any other text leaves the time unchanged.
                    if (param == "from")
                    {
                        hours = minutes = seconds = milliseconds = 0;
                    }
                    else if (param == "to")
                    {
                        hours = 23;
                        minutes = 59;
                        seconds = 59;
                        milliseconds = 999;
                    }
                }
                DateTime adjusted = new DateTime(dtdata.Year, dtdata.Month, dtdata.Day, hours, minutes, seconds, milliseconds);
                // The date is taken as local time whatever its Kind, so a UTC input is shifted
                // again.
                adjusted = DateTime.SpecifyKind(adjusted, DateTimeKind.Local);
                // Round-trip "O" text in UTC, for example local 23:59:59.999 at UTC+2 becomes
                // 21:59:59.9990000Z.
                returnData = adjusted.ToUniversalTime().ToString("O");
            }
            return returnData;
        }

        /// <summary>
        /// The provide value
        /// </summary>
        /// <param name="serviceProvider">The service provider</param>
        /// <returns>The return value</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
