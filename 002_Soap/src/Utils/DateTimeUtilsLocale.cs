using System;
using System.Globalization;
using System.Linq;
using Soap.Extensions;

namespace Soap.Utils
{
    /// <summary>
    /// Dates and spans as the views show them, in the user's UI culture. A date flagged isUTC is
    /// turned to local time first.
    /// </summary>
    public static class DateTimeUtilsLocale
    {
        private static CultureInfo Culture => CultureInfo.CurrentUICulture;

        public static DateTime ConvertToLocalTime(this DateTime dateTimeUtc)
        {
            return DateTime.SpecifyKind(dateTimeUtc, DateTimeKind.Utc).ToLocalTime();
        }

        private static DateTime ToLocal(DateTime dateTime, bool isUTC) => isUTC ? ConvertToLocalTime(dateTime) : dateTime;

        /// <summary>
        /// "Today" for today's date, else the short date.
        /// </summary>
        public static string GetUserFriendlyDate(DateTime dateTime, bool isUTC = false)
        {
            var local = ToLocal(dateTime, isUTC);
            return local.Date == DateTime.Today ? Properties.Resources.Common_Today : local.ToString("d", Culture);
        }

        public static string GetUserFriendlyDateAndTime(DateTime dateTime, bool isUTC = false)
        {
            return $"{GetUserFriendlyDate(dateTime, isUTC)} {ToLocal(dateTime, isUTC).ToString("t", Culture)}";
        }

        /// <summary>
        /// The date without its year, and the time.
        /// </summary>
        public static string GetUserFriendlyShortDateAndTime(DateTime dateTime, bool isUTC = false)
        {
            return ToLocal(dateTime, isUTC).ToString($"{GetShortDateTimeFormatWithoutYear()} {Culture.DateTimeFormat.ShortTimePattern}", Culture);
        }

        public static string GetDateTimeForChartWindow(DateTime dateTime, bool isUTC)
        {
            return ToLocal(dateTime, isUTC).ToString("t", Culture);
        }

        public static string GetUserFriendlyTimeSpan(TimeSpan timeSpan)
        {
            return timeSpan.ToFriendlyString(true);
        }

        public static string GetShortDateTimeFormatWithoutYear()
        {
            return GetShortDateTimeFormatWithoutYear(Culture.DateTimeFormat.DateSeparator, Culture.DateTimeFormat.ShortDatePattern);
        }

        /// <summary>
        /// The short date pattern with its year part taken out, e.g. "M/d/yyyy" gives "M/d".
        /// </summary>
        public static string GetShortDateTimeFormatWithoutYear(string dateSeparator, string shortDatePattern)
        {
            var parts = shortDatePattern.Split(new[] { dateSeparator }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Trim())
                .Where(p => !p.StartsWith("y", StringComparison.OrdinalIgnoreCase));
            return string.Join(dateSeparator, parts);
        }
    }
}
