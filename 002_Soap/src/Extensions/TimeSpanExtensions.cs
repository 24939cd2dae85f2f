using System;

namespace Soap.Extensions
{
    public static class TimeSpanExtensions
    {
        /// <summary>
        /// Transform a TimeSpan into a human reading friendly string, e.g. "1day" or "25h 20m"
        /// </summary>
        /// <param name="span">The TimeSpan to be transformed.</param>
        /// <param name="includeNextUnit">If true, next unit will be included in the string even though it's 0 for now.</param>
        /// <returns></returns>
        public static string ToFriendlyString(this TimeSpan span,
                                              bool includeNextUnit,
                                              string specificFormat = "")
        {
            if (span < TimeSpan.Zero)
                span = span.Negate();

            // Formatting. This should be lite.
            if (!string.IsNullOrWhiteSpace(specificFormat))
            {
                // "hh:mm" uses only the Hours part, so 25h 20m gives "01:20". Any other format
                // gives "0 s".
                if (specificFormat == "hh:mm")
                {
                    return string.Format("{0:00}:{1:00}", span.Hours, span.Minutes);
                }
                else
                    return "0 s";
            }


            if (span.TotalDays >= 1)
            {
                if (includeNextUnit)
                {
                    // Days are taken off, so 1 day 3h 20m with includeNextUnit gives "1days 3h".
                    var remainder = span.Subtract(TimeSpan.FromDays(span.Days));
                    return string.Format("{0}days {1}", span.Days, remainder.getFirstPositiveUnitString());
                }
                else
                    return string.Format("{0}days", span.Days);
            }

            if (span.TotalHours >= 1)
            {
                if (includeNextUnit)
                {
                    // Hours is the 0–23 part, so a span under a day gives "Nh"; minutes that are
                    // left give e.g. "2h 5m".
                    var remainder = span.Subtract(TimeSpan.FromHours(span.Hours));
                    return string.Format("{0}h {1}", span.Hours, remainder.getFirstPositiveUnitString());
                }
                else
                    return string.Format("{0}h", span.Hours);
            }

            if (span.TotalMinutes >= 1)
            {
                if (includeNextUnit)
                {
                    var remainder = span.Subtract(TimeSpan.FromMinutes(span.Minutes));
                    return string.Format("{0}m {1}", span.Minutes, remainder.getFirstPositiveUnitString());
                }
                else
                    return string.Format("{0}m", span.Minutes);
            }

            if (span.TotalSeconds >= 1)
            {
                if (includeNextUnit)
                {
                    var remainder = span.Subtract(TimeSpan.FromSeconds(span.Seconds));
                    return string.Format("{0}s {1}", span.Seconds, remainder.getFirstPositiveUnitString());
                }
                else
                    return string.Format("{0}s", span.Seconds);
            }

            // Spans under one second, including zero, give "0 s".
            return "0 s";
        }

        /// <summary>
        /// Get the first positive unit of TimeSpan. 
        /// If the span is 0, return an empty string.
        /// If all units are positive, returns the first/biggest unit in form "N unit".
        /// otherwise, returns the first greater than 0 unit in form "N unit".
        /// </summary>
        /// <param name="span"></param>
        /// <returns></returns>
        static string getFirstPositiveUnitString(this TimeSpan span)
        {
            // Returns one unit, or an empty string under one second, so the caller may end with a
            // trailing space.
            if (span < TimeSpan.Zero)
                span = span.Negate();

            if (span.TotalDays >= 1)
                return string.Format("{0}days", span.Days);

            if (span.TotalHours >= 1)
                return string.Format("{0}h", span.Hours);

            if (span.TotalMinutes >= 1)
                return string.Format("{0}m", span.Minutes);

            if (span.TotalSeconds >= 1)
                return string.Format("{0}s", span.Seconds);

            return string.Empty;
        }

        /// <summary>
        /// Optimizing the refresh rate for a task based on its timespan.
        /// </summary>
        /// <param name="span">The total time span of the task from start to end.</param>
        /// <returns>Timespan of the refresh rate.</returns>
        public static TimeSpan GetOptimizedRefreshRate(this TimeSpan span)
        {
            // More than a day refreshes hourly, more than an hour every minute, otherwise every
            // second.
            if (span < TimeSpan.Zero)
                span = span.Negate();

            if (span.TotalDays > 1)
                return TimeSpan.FromHours(1);

            if (span.TotalHours > 1)
                return TimeSpan.FromMinutes(1);

            if (span.TotalMinutes > 1)
                return TimeSpan.FromSeconds(1);

            if (span.TotalSeconds > 1)
                return TimeSpan.FromSeconds(1);

            return TimeSpan.FromSeconds(1);
        }
    }
}
