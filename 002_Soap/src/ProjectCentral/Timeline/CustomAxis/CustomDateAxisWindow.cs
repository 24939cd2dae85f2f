/*
 * Provides the axis label formatters for date-based chart zoom levels. An axis value x is a count
 * of MINUTE_TICKS units, and each formatter multiplies it back into DateTime ticks before
 * formatting. ProjectSessionChartPointVM produces positions on the same scale by dividing ticks by
 * MINUTE_TICKS. The subclasses differ in the labels they produce: finer levels show a date on
 * header positions and a short time elsewhere, coarser levels show only a short date, and the
 * month and year levels use the "Y" year-month pattern.
 */
using LiveCharts;
using Soap.ProjectCentral.DataManipulation;
using Soap.Utils;
using System;

namespace Soap.ProjectCentral.Timeline.CustomAxis
{
    public class CustomDateAxisWindow : AxisWindow
    {
        protected static long MINUTE_TICKS => ChartDataHelper.MINUTE_TICKS;
        /// <summary>
        /// 1440 minutes is one day: 1440 × 60 × 10,000,000 = 864,000,000,000 ticks, and
        /// HALFDAY_TICKS is 432,000,000,000.
        /// </summary>
        public static long DAY_TICKS { get; } = TimeSpan.FromMinutes(1440).Ticks;
        public static long HALFDAY_TICKS { get; } = DAY_TICKS / 2;

        public override double MinimumSeparatorWidth => 10;

        /// <summary>
        /// The base formatter shows a short date without the year.
        /// </summary>
        public override string FormatAxisLabel(double x)
        {
            string shortDateTimeFormat = GetShortDateTimeFormatWithoutYear();
            return GetDate((x * MINUTE_TICKS)).ToString(shortDateTimeFormat);
        }

        /// <summary>
        /// Both formatting helpers are virtual, so a subclass or test can replace the
        /// locale-dependent output without touching the tick arithmetic.
        /// </summary>
        protected virtual string GetShortDateTimeFormatWithoutYear()
        {
            return DateTimeUtilsLocale.GetShortDateTimeFormatWithoutYear();
        }

        protected virtual string GetUserFriendlyShortTime(DateTime dateTimeLocal, bool isUTC)
        {
            return DateTimeUtilsLocale.GetDateTimeForChartWindow(dateTimeLocal, isUTC);
        }

        /// <summary>
        /// The cast to long truncates any fractional tick. A value outside DateTime's tick range
        /// makes the DateTime constructor throw ArgumentOutOfRangeException.
        /// </summary>
        protected DateTime GetDate(double tick)
        {
            return this.GetDate((long)tick);
        }

        private DateTime GetDate(long tick)
        {
            return new DateTime(tick);
        }

        /// <summary>
        /// Declared nullable, but it returns a DateTime or throws; it never returns null.
        /// </summary>
        public static DateTime? GetDateFromX(double x)
        {
            return new DateTime((long)(x * MINUTE_TICKS));
        }
    }

    /// <summary>
    /// Labels every position with a short time. Every GetUserFriendlyShortTime call in this file
    /// passes false for isUTC, so the times are treated as local.
    /// </summary>
    public class EveryMinutesHourDateWindow : CustomDateAxisWindow
    {
        public override string FormatAxisLabel(double x)
        {
            var dateTimeLocal = GetDate(x * MINUTE_TICKS);
            return GetUserFriendlyShortTime(dateTimeLocal, false);
        }
    }

    public class TenMinutesHourDateWindow : CustomDateAxisWindow
    {
        public override string FormatAxisLabel(double x)
        {
            var dateTimeLocal = GetDate(x * MINUTE_TICKS);
            return GetUserFriendlyShortTime(dateTimeLocal, false);
        }
    }

    /// <summary>
    /// IsHeader is inherited from AxisWindow. Header positions get the date label and all others
    /// get the time label.
    /// </summary>
    public class HalfHourDateWindow : CustomDateAxisWindow
    {

        public override string FormatAxisLabel(double x)
        {
            if (IsHeader(x))
            {
                var shortDateTimeFormat = GetShortDateTimeFormatWithoutYear();
                return GetDate((x * MINUTE_TICKS)).ToString(shortDateTimeFormat);
            }

            var dateTimeLocal = GetDate(x * MINUTE_TICKS);
            return GetUserFriendlyShortTime(dateTimeLocal, false);
        }
    }

    public class HourLevelDateWindow : CustomDateAxisWindow
    {
        public override string FormatAxisLabel(double x)
        {
            if (IsHeader(x))
            {
                var shortDateTimeFormat = GetShortDateTimeFormatWithoutYear();
                return GetDate((x * MINUTE_TICKS)).ToString(shortDateTimeFormat);
            }

            var dateTimeLocal = GetDate(x * MINUTE_TICKS);
            return GetUserFriendlyShortTime(dateTimeLocal, false);
        }
    }

    public class AlternateHourLevelDateWindow : CustomDateAxisWindow
    {
        public override string FormatAxisLabel(double x)
        {
            if (IsHeader(x))
            {
                var shortDateTimeFormat = GetShortDateTimeFormatWithoutYear();
                return GetDate((x * MINUTE_TICKS)).ToString(shortDateTimeFormat);
            }

            var dateTimeLocal = GetDate(x * MINUTE_TICKS);
            return GetUserFriendlyShortTime(dateTimeLocal, false);
        }
    }

    public class ThreeHourLevelDateWindow : CustomDateAxisWindow
    {
        public override string FormatAxisLabel(double x)
        {
            if (IsHeader(x))
            {
                var shortDateTimeFormat = GetShortDateTimeFormatWithoutYear();
                return GetDate((x * MINUTE_TICKS)).ToString(shortDateTimeFormat);
            }

            var dateTimeLocal = GetDate(x * MINUTE_TICKS);
            return GetUserFriendlyShortTime(dateTimeLocal, false);
        }
    }

    public class TwelveHourLevelDateWindow : CustomDateAxisWindow
    {
        public override string FormatAxisLabel(double x)
        {
            if (IsHeader(x))
            {
                var shortDateTimeFormat = GetShortDateTimeFormatWithoutYear();
                return GetDate((x * MINUTE_TICKS)).ToString(shortDateTimeFormat);
            }

            // base.GetDate calls the same method that GetDate reaches in the sibling classes,
            // because no subclass overrides it.
            var dateTimeLocal = base.GetDate(x * MINUTE_TICKS);
            return GetUserFriendlyShortTime(dateTimeLocal, false);
        }
    }

    public class DayLevelDateWindow : CustomDateAxisWindow
    {
        public override string FormatAxisLabel(double x)
        {
            if (IsHeader(x))
            {
                var shortDateTimeFormat = GetShortDateTimeFormatWithoutYear();
                return GetDate((x * MINUTE_TICKS)).ToString(shortDateTimeFormat);
            }

            var dateTimeLocal = GetDate(x * MINUTE_TICKS);
            return GetUserFriendlyShortTime(dateTimeLocal, false);
        }
    }

    /// <summary>
    /// This and the next two levels show only the short date on every label.
    /// </summary>
    public class AlterneteLevelDateWindow : CustomDateAxisWindow
    {
        public override string FormatAxisLabel(double x)
        {
            var shortDateTimeFormat = GetShortDateTimeFormatWithoutYear();
            return GetDate((x * MINUTE_TICKS)).ToString(shortDateTimeFormat);
        }
    }

    public class FourDayLevelDateWindow : CustomDateAxisWindow
    {
        public override string FormatAxisLabel(double x)
        {
            var shortDateTimeFormat = GetShortDateTimeFormatWithoutYear();
            return GetDate((x * MINUTE_TICKS)).ToString(shortDateTimeFormat);
        }
    }

    public class EightDayLevelDateWindow : CustomDateAxisWindow
    {
        public override string FormatAxisLabel(double x)
        {
            var shortDateTimeFormat = GetShortDateTimeFormatWithoutYear();
            return GetDate((x * MINUTE_TICKS)).ToString(shortDateTimeFormat);
        }
    }

    public class MonthLevelDateWindow : CustomDateAxisWindow
    {
        public override string FormatAxisLabel(double x)
        {
            // "Y" is the standard year-month pattern, so the text follows the current culture.
            return GetDate((x * MINUTE_TICKS)).ToString("Y");
        }
    }

    public class YearLevelDateWindow : CustomDateAxisWindow
    {
        public override string FormatAxisLabel(double x)
        {
            return GetDate((x * MINUTE_TICKS)).ToString("Y");
        }
    }
}
