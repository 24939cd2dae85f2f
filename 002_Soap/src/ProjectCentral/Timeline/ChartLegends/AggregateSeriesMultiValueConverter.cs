/*
 * Turns a chart series into one legend text by summing its point values, optionally averaging
 * them, and formatting the result. Only the first binding value is read, as an ISeriesView. Its
 * points count only when they are ChartSeriesInfo<ITimelineSourceData> with a non-NaN Value. The
 * first counted point with a non-blank StringFormat sets the format. The first counted point sets
 * the aggregation option. Any failure yields null instead of an exception.
 */
using LiveCharts.Definitions.Series;
using Soap.ProjectCentral.DataManipulation;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Soap.ProjectCentral.Timeline.ChartLegends
{
    public class AggregateSeriesMultiValueConverter : IMultiValueConverter
    {
        /// <summary>
        /// For the Aggregation in the chart legend
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            object output = null;

            try
            {
                if (values != null)
                {
                    // An empty values array makes this index throw, and the catch below turns that
                    // into a null result.
                    ISeriesView view = values[0] as ISeriesView;
                    if (view != null && view.Values != null && view.Values.Count > 0)
                    {
                        double aggregatedValue = 0d;
                        string stringFormat = string.Empty;
                        // Stays null until a counted point supplies one, so a series with no
                        // usable points is never averaged.
                        ValueAggregationOptions? valueAggregationOption = null;
                        int aggregatedValueCount = 0;
                        foreach (object item in view.Values)
                        {
                            ChartSeriesInfo<ITimelineSourceData> chartSeriesInfo = item as ChartSeriesInfo<ITimelineSourceData>;
                            if (chartSeriesInfo != null && !double.IsNaN(chartSeriesInfo.Value))
                            {
                                aggregatedValue += chartSeriesInfo.Value;
                                aggregatedValueCount++;

                                if (string.IsNullOrWhiteSpace(stringFormat))
                                    stringFormat = chartSeriesInfo.StringFormat;

                                if (!valueAggregationOption.HasValue)
                                    valueAggregationOption = chartSeriesInfo.ValueAggregationOption;
                            }
                        }

                        // Divides only for a positive sum. With points 10, 20 and 30 under Average
                        // this gives 60 / 3 = 20. A series with no usable points keeps a sum of 0
                        // and a count of 0, and is not divided.
                        if (aggregatedValue > 0 && valueAggregationOption == ValueAggregationOptions.Average)
                            aggregatedValue /= aggregatedValueCount;

                        if (!string.IsNullOrWhiteSpace(stringFormat))
                        {
                            // Read as a duration in seconds. 3725 gives "01:02:05"; 125 gives
                            // "02:05", because the hour part is dropped when it is zero. Totals
                            // of 24 hours or more show all hours: 90000 gives "25:00:00".
                            if (string.Equals(stringFormat, "hh\\:mm\\:ss"))
                            {
                                TimeSpan timeSpan = TimeSpan.FromSeconds(aggregatedValue);
                                if (timeSpan.TotalHours >= 1)
                                    output = ((long)timeSpan.TotalHours).ToString("00") + ":" + timeSpan.ToString("mm\\:ss");
                                else
                                    output = timeSpan.ToString("mm\\:ss");
                            }
                            else
                                output = string.Format(stringFormat, aggregatedValue);
                        }
                        else
                            output = aggregatedValue.ToString();
                    }
                }
            }
            catch
            {
            }

            // Stays null when values is null, the series is missing or empty, or any step throws.
            return output;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Legend text is display-only, so converting back is not supported.
            throw new System.NotImplementedException();
        }
    }
}
