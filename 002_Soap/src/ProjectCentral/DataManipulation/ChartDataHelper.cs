/*
 * Turns flat lists of timeline records into LiveCharts series and x-axis labels, and merges later
 * batches into series already on screen. Prepare_TimelineChartData groups records into day or
 * month buckets through the three _xAxis helpers, which must agree on the bucket unit. It gives
 * every series one ChartSeriesInfo per bucket, so all series line up with the label list.
 * IngestNewData reruns that preparation on a new batch and copies the result into the existing
 * collection and label list in place. The _date and session variants build plotted points instead,
 * and Ingest_TimelineChartData_session_tick merges a single session into the chart.
 */
namespace Soap.ProjectCentral.DataManipulation
{
    using LiveCharts;
    using LiveCharts.Defaults;
    using LiveCharts.Wpf;
    using Soap.Extensions;
    using Soap.Models;
    using Soap.ProjectCentral.Timeline;
    using Soap.ProjectCentral.Timeline.TimelineCharts;
    using Soap.SyncTrafficManager.Managers;
    using Soap.Utils;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class ChartDataHelper
    {
        /// <summary>
        /// Number of DateTime ticks in one minute (a tick is 100 ns), so dividing DateTime.Ticks by
        /// it gives minutes since DateTime.MinValue, the X unit used by
        /// Prepare_TimelineChartData_date.
        /// </summary>
        public static readonly long MINUTE_TICKS = 600000000L;

        /// <summary>
        /// Builds category-style chart data: one series per distinct SeriesCaption and one label
        /// per bucket between the earliest and latest record. sourceData must not be empty, because
        /// Min and Max below run outside the try and throw on an empty list; IngestNewData checks
        /// this before calling. The bucket unit is a day when the timeline reports an interval of
        /// 1, otherwise a month.
        /// </summary>
        public static ChartingData<TSeriesType> Prepare_TimelineChartData<TSeriesType>(List<ITimelineSourceData> sourceData, TimelineBase timeline, string stringFormat = "",  string toolTipValueStringFormat = "",  double defaultValueForDataNotAvailable = double.NaN)
            where TSeriesType : Series, new()
        {
            // Series order follows the first appearance of each caption in sourceData, and every
            // series holds ChartSeriesInfo points, which IngestNewData relies on when padding.
            var series = sourceData
                .Select(x => x.SeriesCaption)
                .Distinct()
                .Select(x => new TSeriesType
                {
                    Title = x,
                    Values = new ChartValues<ChartSeriesInfo<ITimelineSourceData>>()
                })
                .ToList();

            var xAxisLabels = new List<string>();
            var minDT = sourceData.Min(x => x.DateTimeLocal);
            var maxDT = sourceData.Max(x => x.DateTimeLocal);
            var interval = timeline.GetXAxisIntervalInDays(minDT, maxDT);
            var aggregteOption = timeline.ValueAggregation;
            var roundTo = timeline.ValueAggregationRounding;
            var xLabelFormat = timeline.GetXAxisDateFormat(minDT, maxDT);

            var dataAggregationFunc = GetDataAggregationFunc(aggregteOption);

            // Tooltips show only the time when buckets are single days, and a date and time
            // without the year for monthly buckets.
            var toolTipDateFormat = timeline.GetXAxisIntervalInDays(minDT, maxDT) == 1
                ? System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.ShortTimePattern
                : DateTimeUtilsLocale.GetShortDateTimeFormatWithoutYear(System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.DateSeparator, System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern);

            // Any exception ends the walk and the lists built so far are returned as they are, so
            // a caller may receive fewer labels than the date range spans.
            try
            {
                // Example with daily buckets: records at 3 Mar 10:00 and 5 Mar 08:00 give _x = 3
                // Mar 00:00, and the loop runs for 3, 4 and 5 Mar, producing three labels and
                // three points per series.
                var _x = GetAbstractDatePart_xAxis(minDT, interval);
                while (_x <= GetAbstractDatePart_xAxis(maxDT, interval))
                {
                    xAxisLabels.Add(_x.ToString(xLabelFormat));

                    foreach (var serie in series)
                    {
                        // A record belongs to this point when its caption matches exactly and it
                        // falls on the same day, or the same year and month, as the bucket.
                        var _sourceDates = sourceData
                            .Where(x => string.Equals(x.SeriesCaption, serie.Title) && CompareDateTime_xAxis(x.DateTimeLocal, _x.Date, interval))
                            .ToList();

                        // A point is added for every bucket even without data, keeping index i of
                        // every series aligned with xAxisLabels[i].
                        var info = new ChartSeriesInfo<ITimelineSourceData>(defaultValueForDataNotAvailable)
                        {
                            Caption = serie.Title,
                            StringFormat = stringFormat,
                            ToolTipAggregateDetailValueFormat = toolTipValueStringFormat,
                            ToolTipAggregateDetailDateFormat = toolTipDateFormat,
                            ValueAggregationOption = timeline.ValueAggregation,
                            ValueAggregationRounding = timeline.ValueAggregationRounding
                        };

                        // Values stays null for empty buckets, so ChartSeriesInfo.Value falls back
                        // to defaultValueForDataNotAvailable, which is NaN unless the caller
                        // passes another value.
                        if (_sourceDates.Any())
                        {
                            info.Values = _sourceDates;
                            serie.Values.Add(info);
                        }
                        else
                        {
                            serie.Values.Add(info);
                        }
                    }

                    // Advancing with the same unit used to truncate the start keeps _x on the
                    // bucket keys that the loop condition compares against.
                    _x = IncrementDateTime_xAxis(_x, interval);
                }
            }
            catch {}

            return new ChartingData<TSeriesType>()
            {
                SeriesList = series,
                XAxisLabels = xAxisLabels
            };
        }

        /// <summary>
        /// Builds line data in which each point carries its own X position in minutes, with one
        /// LineSeries per caption; xAxisLabels is returned empty. As in the generic variant,
        /// sourceData must not be empty.
        /// </summary>
        public static ChartingData<LineSeries> Prepare_TimelineChartData_date(List<ITimelineSourceData> sourceData, TimelineBase timeline)
        {
            var allSeriesCaption = sourceData
                .Select(x => x.SeriesCaption)
                .Distinct()
                .ToList();
            var minDT = sourceData.Min(x => x.DateTimeLocal);
            var maxDT = sourceData.Max(x => x.DateTimeLocal);

            var series = allSeriesCaption
                .Select(x => new LineSeries
                {
                    Title = x,
                    Values = new ChartValues<ObservablePoint>()
                })
                .ToList();

            var xAxisLabels = new List<string>();
            try
            {
                var _minDT = minDT.Date;
                // Walks calendar days from the first record's date to the last record's date
                // inclusive; each window is the half-open range from that day's midnight up to,
                // but not including, the next midnight.
                while (_minDT <= maxDT.Date)
                {
                    var _maxDT = _minDT.AddDays(1);

                    foreach (var serie in series)
                    {
                        var _sourceDates = sourceData
                            .Where(x => string.Equals(x.SeriesCaption, serie.Title) && x.DateTimeLocal >= _minDT.Date && x.DateTimeLocal < _maxDT)
                            .ToList();

                        if (_sourceDates.Any())
                        {
                            // Each record becomes its own point: X is its local time in minutes
                            // (Ticks / MINUTE_TICKS) and Y is Value divided by 1000, so a Value of
                            // 2500 plots at 2.5.
                            _sourceDates.ToList().ForEach(x => serie.Values.Add(new ObservablePoint(((double)x.DateTimeLocal.Ticks) / ((double)MINUTE_TICKS), x.Value / 1000)));
                        }
                        else
                        {
                            // A day with no records for this series gets a single NaN point at
                            // that day's midnight, so the day is still represented.
                            serie.Values.Add(new ObservablePoint(((double)_minDT.Ticks) / ((double)MINUTE_TICKS), double.NaN));
                        }
                    }

                    _minDT = _maxDT;
                }
            }
            catch { }

            return new ChartingData<LineSeries>()
            {
                SeriesList = series,
                XAxisLabels = xAxisLabels
            };
        }

        /// <summary>
        /// Builds one series per caption whose values are session point view models, with the
        /// series titles as the labels, so label i names series i. Returns the series list and
        /// labels as a tuple instead of ChartingData.
        /// </summary>
        public static Tuple<List<SeriesType>, List<string>> Prepare_TimelineChartData_session_tick<SeriesType>(List<ITimelineSourceData> sourceData)
            where SeriesType : Series, new()
        {
            var allSeriesCaption = sourceData
                .Select(x => x.SeriesCaption)
                .Distinct()
                .ToList();
            sourceData = sourceData
                .Where(x => allSeriesCaption.Contains(x.SeriesCaption))
                .ToList();

            var series = allSeriesCaption
                .Select(x => new SeriesType
                {
                    Title = x,
                    Values = new ChartValues<ProjectSessionChartPointVM>()
                })
                .ToList();

            var xAxisLabels = new List<string>();
            var vms = new List<ProjectSessionChartPointVM>();
            try
            {
                foreach (var serie in series)
                {
                    var _sourceDates = sourceData
                        .Where(x => string.Equals(x.SeriesCaption, serie.Title))
                        .ToList();
                    
                    if (_sourceDates.Any())
                    {
                        // Records that are not ProjectSession instances reach Create as null
                        // through the as cast, and any null result from Create is dropped.
                        _sourceDates
                            .Select(x => ProjectSessionChartPointVM.Create(x as ProjectSession))
                            .Where(x => x != null)
                            .ToList()
                            .ForEach(x => serie.Values.Add(x));
                    }
                    else
                    {
                        // A series with no records gets a single point from CreateNoData.
                        serie.Values.Add(ProjectSessionChartPointVM.CreateNoData());
                    }

                    xAxisLabels.Add(serie.Title);
                }
            }
            catch { }

            return new Tuple<List<SeriesType>, List<string>>(series, xAxisLabels);
        }

        #region Ingestion

        /// <summary>
        /// Merges a new batch into a chart that is already bound: it reruns
        /// Prepare_TimelineChartData on rawData and copies the result into the given collection and
        /// label list. Existing series are updated in place and series with unseen titles are
        /// appended. Series whose titles are absent from the batch are left as they are. Null or
        /// empty rawData leaves everything unchanged, and an exception stops the merge silently,
        /// possibly after a partial update.
        /// </summary>
        internal static void IngestNewData<TSeriesType>(SeriesCollection seriesCollection, List<string> xAxisLabels, List<ITimelineSourceData> rawData, TimelineBase timeline, string stringFormat = "", string toolTipValueStringFormat = "", double defaultValueForDataNotAvailable = double.NaN) where TSeriesType : Series, new()
        {
            // Grows listToUpdate to the reference length with "..." placeholders, then overwrites
            // each differing entry; entries beyond the reference length are kept. Example: [A, B]
            // against [A, C, D] becomes [A, B, ...] and then [A, C, D].
            void updateXAxisLabels(List<string> listToUpdate, List<string> listToRefer)
            {
                var emptyCount = listToRefer.Count - listToUpdate.Count;
                for (int i = 0; i < emptyCount; i++)
                {
                    listToUpdate.Add("...");
                }

                for (int i = 0; i < listToRefer.Count; i++)
                {
                    if (!string.Equals(listToRefer[i], listToUpdate[i]))
                    {
                        listToUpdate[i] = listToRefer[i];
                    }
                }
            }

            // Same pad-then-overwrite scheme for series values, padding with empty ChartSeriesInfo
            // points. Values entries are typed as object here, so != compares references and any
            // entry that is not the same instance is replaced.
            void updateSeries(LiveCharts.Definitions.Series.ISeriesView seriesToUpdate, LiveCharts.Definitions.Series.ISeriesView seriesToRefer)
            {
                var emptyCount = seriesToRefer.Values.Count - seriesToUpdate.Values.Count;
                for (int i = 0; i < emptyCount; i++)
                {
                    seriesToUpdate.Values.Add(new ChartSeriesInfo<ITimelineSourceData>(defaultValueForDataNotAvailable));
                }

                for (int i = 0; i < seriesToRefer.Values.Count; i++)
                {
                    if (seriesToUpdate.Values[i] != seriesToRefer.Values[i])
                    {
                        seriesToUpdate.Values[i] = seriesToRefer.Values[i];
                    }
                }
            }

            try
            {
                if (rawData != null && rawData.Any())
                {
                    var processedData = Prepare_TimelineChartData<TSeriesType>(rawData, timeline, stringFormat, toolTipValueStringFormat, defaultValueForDataNotAvailable);
                    if (processedData.SeriesList == null || processedData.XAxisLabels == null)
                    {
                        return;
                    }

                    var newSeriesList = processedData.SeriesList;
                    var updatedXAxisLabels = processedData.XAxisLabels;

                    updateXAxisLabels(xAxisLabels, updatedXAxisLabels);

                    foreach (var newSeries in newSeriesList)
                    {
                        // Series are matched by exact, case-sensitive Title, so captions differing
                        // only in case count as different series.
                        var existing = seriesCollection.FirstOrDefault(x => string.Equals(x.Title, newSeries.Title));
                        if (existing != null)
                        {
                            updateSeries(existing, newSeries);
                        }
                        else
                        {
                            seriesCollection.Add(newSeries);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Merges one session into the chart: it finds the series by caption and the point by
        /// ProjectSessionGuid, then updates that point, appends a new point, or creates a new
        /// series holding only this point. A null session does nothing.
        /// </summary>
        public static void Ingest_TimelineChartData_session_tick<TSeriesType>(SeriesCollection seriesCollection, ProjectSession newData)
            where TSeriesType : Series, new()
        {
            if (newData != null)
            {
                var series = seriesCollection.FirstOrDefault(x => string.Equals(x.Title, newData.SeriesCaption));
                if (series != null)
                {
                    var existing = series.Values.OfType<ProjectSessionChartPointVM>().FirstOrDefault(x => string.Equals(x.ProjectSession.ProjectSessionGuid, newData.ProjectSessionGuid));
                    if (existing != null)
                    {
                        bool shouldRaisePointChanged = false;
                        if (existing != null && newData != null)
                        {
                            // The closing time is copied only while the point has no EndTime and
                            // the local closing time differs, so a point that already has an
                            // EndTime keeps its closing time.
                            if (existing.EndTime == null && existing.ProjectSession.ClosedTimeLocal != newData.ClosedTimeLocal)
                            {
                                existing.ProjectSession.ClosedTime = newData.ClosedTime;
                                ClientSyncManager.Instance.AddLog(OperationTracker.NewEntry(), "---", $"updateVM: {existing.ProjectSession.ProjectSessionGuid} - {existing.ProjectSession.ProjectGuid} - {existing.ProjectSession.ProjectId}; {existing.ProjectSession.OpenedTime} - {existing.ProjectSession.TimeTakenToOpen} - {existing.ProjectSession.WasUpgradedOnOpening} - {existing.ProjectSession.Username}; {existing.ProjectSession.CompanyLicenseGuid} - {existing.ProjectSession.UserSessionGuid}; ClosedTime: {existing.ProjectSession.ClosedTime}");

                                shouldRaisePointChanged = true;
                            }

                            // Sync stats are merged by SyncGuid, adding only entries not yet
                            // present; a repeated SyncGuid within newData is added once, since the
                            // first copy is found on later passes.
                            if (newData?.SyncStats?.Any() == true)
                            {
                                if (existing.ProjectSession.SyncStats == null)
                                {
                                    existing.ProjectSession.SyncStats = new List<ProjectSyncStat>();
                                }

                                foreach (var sync in newData.SyncStats)
                                {
                                    if (existing.ProjectSession.SyncStats.FirstOrDefault(x => string.Equals(x.SyncGuid, sync.SyncGuid)) == null)
                                    {
                                        existing.ProjectSession.SyncStats.Add(sync);

                                        shouldRaisePointChanged = true;
                                    }
                                }
                            }
                        }

                        // The point-changed event fires at most once per call, and only when the
                        // closing time or the sync list actually changed.
                        if (shouldRaisePointChanged)
                        {
                            existing?.RaisePointChangedEvent();
                        }
                    }
                    else
                    {
                        series.Values.Add(ProjectSessionChartPointVM.Create(newData));
                    }
                }
                else
                {
                    // A session with an unknown caption starts a new series of TSeriesType that
                    // contains only this session's point.
                    var s = new TSeriesType
                    {
                        Title = newData.SeriesCaption,
                        Values = new ChartValues<ProjectSessionChartPointVM>()
                    };
                    s.Values.Add(ProjectSessionChartPointVM.Create(newData));

                    seriesCollection.Add(s);
                }
            }
        }
                
        /// <summary>
        /// Any frequency other than 1 is treated as monthly. This step, CompareDateTime_xAxis and
        /// GetAbstractDatePart_xAxis must use the same rule, or buckets and records stop lining up.
        /// </summary>
        private static DateTime IncrementDateTime_xAxis(DateTime date, int dayFrequency)
        {
            if (dayFrequency == 1)
            {
                return date.AddDays(1);
            }
            else
            {
                return date.AddMonths(1);
            }
        }

        /// <summary>
        /// Decides whether a record belongs to a bucket: the same calendar date for daily buckets,
        /// SameYearMonth otherwise.
        /// </summary>
        private static bool CompareDateTime_xAxis(DateTime date1, DateTime date2, int dayFrequency)
        {
            if (dayFrequency == 1)
            {
                return date1.Date == date2.Date;
            }
            else
            {
                return date1.SameYearMonth(date2);
            }
        }

        /// <summary>
        /// Reduces a date to its bucket key: the date at midnight for daily buckets, YearMonth
        /// otherwise; used for both the loop start and the end bound.
        /// </summary>
        private static DateTime GetAbstractDatePart_xAxis(DateTime date, int dayFrequency)
        {
            if (dayFrequency == 1)
            {
                return date.Date;
            }
            else
            {
                return date.YearMonth();
            }
        }

        #endregion

        #region Data Aggregation

        /// <summary>
        /// Returns a sum for Sum and an average for every other option. Average throws on an empty
        /// sequence, so ChartSeriesInfo.Value calls the result only when Values has items.
        /// </summary>
        public static Func<IEnumerable<ITimelineSourceData>, double> GetDataAggregationFunc(ValueAggregationOptions valueAggregation)
        {
            switch (valueAggregation)
            {
                case ValueAggregationOptions.Sum:
                    return x => x.Sum(d => d.Value);
                case ValueAggregationOptions.Average:
                default:
                    return x => x.Average(d => d.Value);
            }
        }

        #endregion
    }
}
