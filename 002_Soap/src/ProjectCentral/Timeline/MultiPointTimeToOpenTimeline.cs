/*
 * Plots the values of project sessions for one project as line series against a date axis, with
 * TimelineType set to TimeToOpen. The date range choices are limited to Past1Day and Past7Day.
 * InternalFetchDataAsync loads the sessions that have a LastMRUTime. PrepareChartData derives the
 * time and value bounds from that data before it builds the series, and Dispose removes the event
 * subscription.
 */
using Soap.MVVM;
using Soap.Utils;
using Soap.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Soap.ProjectCentral.DataManipulation;
using Soap;
using Soap.Prism.Events;
using Soap.Mapping;
using Soap.Revit.Applications;
using LiveCharts;
using LiveCharts.Wpf;
namespace Soap.ProjectCentral.Timeline
{
    public class MultiPointTimeToOpenTimeline: TimelineBase
    {
        public static long MINNUTE_TICKS => ChartDataHelper.MINUTE_TICKS;
        /// <summary>
        /// Holds the largest raw Value divided by 1000 and is set in PrepareChartData; 100 stays
        /// until data is loaded.
        /// </summary>
        private double maxValue = 100;
        public double MaxValue
        {
            get => maxValue;
            set
            {
                if (maxValue == value) return;
                maxValue = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(MaxValue)));
            }
        }

       

        /// <summary>
        /// MinTick and MaxTick hold the earliest and latest local record times, as DateTime ticks
        /// divided by MINNUTE_TICKS, and are set in PrepareChartData.
        /// </summary>
        private long minTick = 0;
        public long MinTick
        {
            get => minTick;
            set
            {
                if (minTick == value) return;
                minTick = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(MinTick)));
            }
        }

        private long maxTick = 100;

        public long MaxTick
        {
            get => maxTick;
            set
            {
                if (maxTick == value) return;
                maxTick = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(MaxTick)));
            }
        }

        public MultiPointTimeToOpenTimeline(ProjectInfo projectInfo, IAssociatedView associatedView, Dispatcher dispatcher, string instanceId)
            : base(projectInfo, associatedView, dispatcher, ValueAggregationOptions.Average, 1000, instanceId)
        {
            TimelineType = TimelineType.TimeToOpen;
            TimelineTypeCaption = Soap.Properties.Resources.ProjectCentral_TimeToOpen_plot_all;

            // This call must run before the lookup below, because DateRangeOptions returns the
            // list it fills and is null until then. Past7Day becomes the initial selection, and
            // FirstOrDefault would give null if it were missing from the list.
            populateDateRangeOptions();
            selectedDateRangeOption = DateRangeOptions.FirstOrDefault(x => x.DateRangeType == DateRangeType.Past7Day);
        }

        
        
        private List<DateRangeOption> _dateRangeOptions;
        public override List<DateRangeOption> DateRangeOptions => _dateRangeOptions;
        private void populateDateRangeOptions()
        {
            // Keeps only Past1Day and Past7Day out of the base class options, in the base list's
            // order.
            _dateRangeOptions = allDateRangeOptions.Where(x => x.DateRangeType == DateRangeType.Past1Day || x.DateRangeType == DateRangeType.Past7Day).ToList();
        }
        
        protected override void RegisterNewDataHandler()
        {
            //add another handler
            if (ProjectInfo != null && !SoapApplication.EventAggregator.GetEvent<Soap.Events.ProjectCentral.ProjectSessionReceivedEvent>().Contains(OnSignalRDataReceived))
            {
                // Unlike the file size timeline, this filter matches every session of the project,
                // closed or not.
                SoapApplication.EventAggregator.GetEvent<Soap.Events.ProjectCentral.ProjectSessionReceivedEvent>().Subscribe(OnSignalRDataReceived, ThreadOption.UIThread, true, ps => string.Equals(ps.ProjectGuid, ProjectInfo.ProjectCookieGuid));
            }
        }

        public void OnSignalRDataReceived(ProjectSession projectSession)
        {
        }

        protected async override Task<List<ITimelineSourceData>> InternalFetchDataAsync(Tuple<DateTime?, DateTime?> startDateEndDate)
        {
            var records = await MelreNixAppHelper.Instance.GetProjectSessionAsync(ProjectInfo.ProjectCookieGuid, startDateEndDate.Item1, startDateEndDate.Item2, null).ConfigureAwait(false);

            // Records without a LastMRUTime are dropped, and each ProjectSession is passed through
            // as its own ITimelineSourceData. A null service result yields null.
            return records?.Where(x => x.LastMRUTime != null).Select<ProjectSession, ITimelineSourceData>(x => x).ToList();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                SoapApplication.EventAggregator.GetEvent<Soap.Events.ProjectCentral.ProjectSessionReceivedEvent>().Unsubscribe(OnSignalRDataReceived);
            }

            base.Dispose(disposing);
        }

        protected override void PrepareChartData()
        {
            if (RawData?.Any() == true)
            {
                // Integer division truncates. With a divisor of 600, for example, 1250 ticks gives
                // 2, so times fall to the earlier boundary.
                MinTick = RawData.Min(x => x.DateTimeLocal).Ticks / MINNUTE_TICKS;
                MaxTick = RawData.Max(x => x.DateTimeLocal).Ticks / MINNUTE_TICKS;
                // Value is a double, so the division keeps fractions: a largest Value of 4500
                // gives 4.5.
                MaxValue = RawData.Max(x => x.Value) / 1000;//second
                var chartingData = ChartDataHelper.Prepare_TimelineChartData_date(RawData, this);

                var extractedSeries = chartingData.SeriesList;

                SeriesCollection = new SeriesCollection();
                // Items that are not LineSeries become null through the as cast.
                SeriesCollection.AddRange(
                    extractedSeries.Select(x => x as LineSeries).ToList()
                );

                Labels = chartingData.XAxisLabels;
            }
        }

        protected override void IngestNewData(IList<ITimelineSourceData> addedNewData)
        {
        }
    }
}
