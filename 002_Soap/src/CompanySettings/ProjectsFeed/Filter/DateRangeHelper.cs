using System;

namespace Soap.CompanySettings.ProjectsFeed.Filter
{
    /// <summary>
    /// Computes from/to dates based on DateRangeType.
    /// Rolling ranges end at the end of today; calendar month ranges start on the 1st.
    /// </summary>
    public static class DateRangeHelper
    {
        /// <summary>
        /// Returns concrete from/to dates for a given range type.
        /// </summary>
        /// <param name="type">The range type.</param>
        /// <param name="now">Optional 'now' time; defaults to DateTime.Now.</param>
        public static DateRange GetRange(DateRangeType type, DateTime? now = null)
        {
            // Passing now makes the result deterministic; without it every call reads the local
            // clock, so two calls around midnight can return different days.
            var localNow = now ?? DateTime.Now;
            var today = localNow.Date;

            DateRange R(DateTime f, DateTime t) => new DateRange(f, t);
            // Last tick of the day, so To is inclusive: 2024-03-05 gives 2024-03-05
            // 23:59:59.9999999.
            DateTime EndOfDay(DateTime d) => d.AddDays(1).AddTicks(-1);

            switch (type)
            {
                // Custom has no dates of its own here and falls back to today.
                case DateRangeType.Custom:
                case DateRangeType.Today:
                    return R(today, EndOfDay(today));

                case DateRangeType.Yesterday:
                {
                    var y = today.AddDays(-1);
                    return R(y, EndOfDay(y));
                }

                case DateRangeType.Last7Days:
                    // rolling 7 days: today-6 .. today
                    return R(today.AddDays(-6), EndOfDay(today));

                case DateRangeType.Last30Days:
                    // rolling 30 days: today-29 .. today
                    return R(today.AddDays(-29), EndOfDay(today));

                case DateRangeType.LastMonth:
                {
                    // previous calendar month: 1st .. last day of that month
                    var firstOfThisMonth = new DateTime(today.Year, today.Month, 1, 0, 0, 0, today.Kind);
                    // AddMonths handles the year change: a first of 2024-01-01 gives 2023-12-01.
                    var from = firstOfThisMonth.AddMonths(-1);
                    // Stepping back one day from the 1st gives the previous month's real last day,
                    // whatever its length, e.g. Feb 29 in a leap year.
                    var to = EndOfDay(firstOfThisMonth.AddDays(-1));
                    return R(from, to);
                }

                case DateRangeType.Last3Months:
                {
                    // last 3 FULL calendar months before current month:
                    // e.g. if now is Aug 15 → May 1 .. Jul 31
                    //
                    // Implementation:
                    // - firstOfThisMonth = first day of current month
                    // - from = firstOfThisMonth.AddMonths(-3)
                    // - to   = last day of previous month
                    var firstOfThisMonth = new DateTime(today.Year, today.Month, 1, 0, 0, 0, today.Kind);
                    var from = firstOfThisMonth.AddMonths(-3);           // start of 3 months ago
                    var to = EndOfDay(firstOfThisMonth.AddDays(-1));     // last day of previous month
                    return R(from, to);
                }

                case DateRangeType.Last2Days:
                {
                    // Yesterday and today together: today-1 .. end of today.
                    return R(today.AddDays(-1), EndOfDay(today));
                }

                case DateRangeType.Last90Days:
                {
                    // rolling 90 days: today-89 .. today
                    return R(today.AddDays(-89), EndOfDay(today));
                }

                // Any unlisted value also falls back to today rather than throwing.
                default:
                    return R(today, EndOfDay(today));
            }
        }

        /// <summary>
        /// Returns ISO strings for from/to, suitable for REST filters.
        /// </summary>
        public static Tuple<string, string> GetRangeStrings(DateRangeType type, DateTime? now = null)
        {
            var r = GetRange(type, now);
            // The "o" round-trip format keeps all seven fractional digits and the DateTime Kind; a
            // local time from DateTime.Now carries its offset, e.g.
            // 2024-03-05T23:59:59.9999999+01:00.
            return new Tuple<string, string>(r.From.ToString("o"), r.To.ToString("o"));
        }
    }
}
