/*
 * Turns raw binding values into tooltip content for aggregate chart points. Four converters take
 * several bound inputs and one takes a single value: a formatted number (optionally averaged per
 * session, or shown as a duration), a formatted date, and a capped, sorted list of session records
 * with a matching "and N more" caption. Both record converters read the cap from the same string
 * ConverterParameter, so binding the same number to both keeps the list and the caption
 * consistent. The last converter labels a single ChartPoint using its series' own label delegate.
 * All of them are one-way, and ConvertBack throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using LiveCharts;
using Soap.ProjectCentral.DataManipulation;
using Soap.Utils;

namespace Soap.ProjectCentral.Timeline.ChartToolTips
{
    /// <summary>
    /// Formats a value with the given label function; when a session
    /// count is given, the value is averaged over the sessions.
    /// </summary>
    public class AggregateDetailMultiValueConverter : IMultiValueConverter
    {
        /// <summary>
        /// Expects values[0] as the double to show and values[1] as a Func&lt;double,string&gt;
        /// formatter. An optional values[2] is a session count and an optional values[3] is a
        /// format string. If the first two don't have those types, the result is null.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            object result = null;
            // Any exception leaves result null, which WPF displays as empty. That includes an
            // index out of range when fewer than two values are bound, and anything thrown by the
            // delegate.
            try
            {
                if (values != null)
                {
                    var firstValue = values[0];
                    if (firstValue is double value)
                    {
                        var lambda_func = values[1] as Func<double, string>;
                        if (lambda_func != null)
                        {
                            // A count of zero or less, or a non-double, skips averaging and
                            // formats the raw value instead, so the division never runs with a
                            // zero divisor.
                            if (values.Length >= 3
                                && values[2] is double sessionCount
                                && sessionCount > 0)
                            {
                                // The comparison is with the literal text hh\:mm\:ss. When it
                                // matches, the averaged value is read as seconds and shown as a
                                // friendly duration instead of going through the delegate. For
                                // example, a value of 3600 with 4 sessions gives
                                // TimeSpan.FromSeconds(900).
                                if (values.Length >= 4
                                    && values[3] is string toolTipValueFormat
                                    && string.Equals(toolTipValueFormat, "hh\\:mm\\:ss"))
                                {
                                    result = DateTimeUtilsLocale.GetUserFriendlyTimeSpan(TimeSpan.FromSeconds(value / sessionCount));
                                }
                                else
                                {
                                    result = lambda_func(value / sessionCount);
                                }
                            }
                            else
                            {
                                result = lambda_func(value);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class AggregateDetailDateTimeMultiValueConverter : IMultiValueConverter
    {
        /// <summary>
        /// values[0] must be a DateTime and values[1] a string, or the result is null. There is no
        /// catch here, so a shorter array throws out of Convert.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            object result = null;
            if (values != null)
            {
                var firstValue = values[0];
                if (firstValue is DateTime value)
                {
                    var formatString = values[1] as string;
                    if (formatString != null)
                    {
                        // A blank or whitespace format returns the DateTime itself and leaves
                        // formatting to the target. Any other string goes through
                        // DateTime.ToString with the current culture.
                        if (string.IsNullOrWhiteSpace(formatString))
                        {
                            result = value;
                        }
                        else
                        {
                            result = value.ToString(formatString);
                        }
                    }
                }
            }
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class AggregateDetailRecordsLimitConverter : IMultiValueConverter
    {
        /// <summary>
        /// The parameter is cast straight to string, so a non-string ConverterParameter throws
        /// InvalidCastException. A missing or non-numeric one yields null.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            object result = null;
            if (values != null && int.TryParse((string)parameter, out var maxRecords))
            {
                if (values[0] is List<ITimelineSourceData> tlSessions)
                {
                    var toolTipDetailsOrderBy = values[1];
                    if (toolTipDetailsOrderBy is ToolTipDetailsOrderBy toolTip)
                    {
                        // Returns a lazy LINQ query, evaluated when the bound control enumerates
                        // it, holding the first maxRecords items in descending order. For example,
                        // 12 sessions with parameter "5" give the 5 largest by Value or the 5
                        // latest by DateTimeUtc. An enum value not listed here leaves null.
                        switch (toolTip)
                        {
                            case ToolTipDetailsOrderBy.Value:
                                result = tlSessions.OrderByDescending(x => x.Value).Take(maxRecords);
                                break;
                            case ToolTipDetailsOrderBy.DateTime:
                                result = tlSessions.OrderByDescending(x => x.DateTimeUtc).Take(maxRecords);
                                break;
                        }
                    }
                }
            }
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class AggregateDetailRecordsMoreCountConverter : IValueConverter
    {
        /// <summary>
        /// Companion to the limit converter: with parameter "5" and 12 sessions it returns "and 7
        /// more". It returns an empty string when the list fits, is not a
        /// List&lt;ITimelineSourceData&gt;, or the parameter doesn't parse.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int? moreCount = 0;
            string strResult = string.Empty;
            if (int.TryParse((string)parameter, out var maxRecords))
            {
                if (value is List<ITimelineSourceData> tlSessions
                    && tlSessions.Count > maxRecords)
                {
                    moreCount = tlSessions.Count - maxRecords;
                    strResult = $"and {moreCount} more";
                }
            }
            return strResult;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Gets the tooltip label of a chart point, using the delegate
    /// method of its series that formats the point's value.
    /// </summary>
    public class ChartPointLabelMultiValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            object result = null;
            try
            {
                if (values != null && values.Length > 0)
                {
                    if (values[0] is ChartPoint chartPoint)
                    {
                        // A matching duration format treats the point's Y value as seconds.
                        // Otherwise the series' LabelPoint delegate builds the text, and a null
                        // delegate or a missing SeriesView throws inside the try, giving null.
                        if (values.Length >= 2
                            && values[1] is string toolTipValueFormat && string.Equals(toolTipValueFormat, "hh\\:mm\\:ss"))
                        {
                            result = DateTimeUtilsLocale.GetUserFriendlyTimeSpan(TimeSpan.FromSeconds(chartPoint.Y));
                        }
                        else
                        {
                            result = chartPoint
                                .SeriesView
                                .LabelPoint(chartPoint);
                        }
                    }
                }
            }
            catch
            {
            }

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
