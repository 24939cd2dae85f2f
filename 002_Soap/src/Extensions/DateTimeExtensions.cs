using System;

namespace Soap.Extensions
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Generates year and month integer format, e.g. 202103.
        /// </summary>
        public static int YearMonthInt(this DateTime date)
        {
            // Month is padded to two digits, so March 2021 gives "202103" and parses to 202103.
            return int.Parse(date.Year.ToString() + date.Month.ToString("00"));
        }

        /// <summary>
        /// Get a DateTime object with date value set to 1.
        /// Returned format will be yyyy-mm-01 00:00:00.
        /// This will return the to the first day of the current month and year.
        /// We can use this for grouping, since we need only a month and year
        /// without day to group tranasctions by month.
        /// </summary>
        public static DateTime YearMonth(this DateTime date)
        {
            // Kind is Unspecified and the time of day is dropped.
            return new DateTime(date.Year, date.Month, 1);
        }

        /// <summary>
        /// Check if the year and month equal.
        /// </summary>
        public static bool SameYearMonth(this DateTime thisDate, DateTime date)
        {
            // Time of day and day are ignored.
            return thisDate.Year == date.Year && thisDate.Month == date.Month;
        }
    }
}
