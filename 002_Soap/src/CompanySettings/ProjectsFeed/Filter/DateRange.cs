using System;

namespace Soap.CompanySettings.ProjectsFeed.Filter
{
    /// <summary>
    /// Represents a simple from/to date range.
    /// </summary>
    public struct DateRange
    {
        /// <summary>
        /// Represents start of range.
        /// </summary>
        public DateTime From;

        /// <summary>
        /// Represents end of range.
        /// </summary>
        public DateTime To;

        /// <summary>
        /// Creates a date range instance.
        /// </summary>
        /// <param name="from">Start date.</param>
        /// <param name="to">End date.</param>
        public DateRange(DateTime from, DateTime to)
        {
            // No check that From is not after To; callers rely on the ranges produced by
            // DateRangeHelper being ordered.
            From = from;
            To = to;
        }
    }
}
