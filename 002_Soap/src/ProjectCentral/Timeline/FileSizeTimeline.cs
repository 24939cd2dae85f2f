/*
 * Builds a column chart of file size per closed project session for one project. Historical
 * sessions come from InternalFetchDataAsync, and live ones arrive through the
 * ProjectSessionReceivedEvent subscription made in RegisterNewDataHandler. Both paths turn each
 * session into a ProjectSizeAbstract, whose Create drops sessions that cannot be plotted.
 * PrepareChartData builds the series from RawData, IngestNewData rebuilds them from RawData after
 * new points arrive, and Dispose removes the event subscription.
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
    public class FileSizeTimeline: TimelineBase
    {
        /// <summary>
        /// Formats axis values with one decimal and an MB suffix, so 12.345 becomes "12.3MB";
        /// StringFormat applies the same pattern to data labels.
        /// </summary>
        private Func<double, string> yFormatter = x => $"{x.ToString("N1")}MB";
        public override Func<double, string> YFormatter
        { 
            get => yFormatter;
            set
            {
                if (Equals(yFormatter, value))
                { return; }

                yFormatter = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(YFormatter)));
            }
        }

        public FileSizeTimeline(ProjectInfo projectInfo, IAssociatedView associatedView, Dispatcher dispatcher, string instanceId)
            : base(projectInfo, associatedView, dispatcher, ValueAggregationOptions.Average, 1000_000, instanceId)
        {
            TimelineType = TimelineType.TimeToSync;
            TimelineTypeCaption = Soap.Properties.Resources.ProjectCentral_Timeline_FileSize;
        }

        public override string StringFormat => "{0:N1}MB";

        protected override void RegisterNewDataHandler()
        {
            //add another handler
            if (ProjectInfo != null && !SoapApplication.EventAggregator.GetEvent<Soap.Events.ProjectCentral.ProjectSessionReceivedEvent>().Contains(OnSignalRDataReceived))
            {
                // The Contains check above stops repeated calls from adding a second handler. The
                // filter passes only sessions for this project's ProjectCookieGuid that have a
                // ClosedTime, which matches what Create accepts.
                SoapApplication.EventAggregator.GetEvent<Soap.Events.ProjectCentral.ProjectSessionReceivedEvent>().Subscribe(OnSignalRDataReceived, ThreadOption.UIThread, true, ps => string.Equals(ps.ProjectGuid, ProjectInfo.ProjectCookieGuid) && ps.ClosedTime.HasValue);
            }
        }

        public void OnSignalRDataReceived(ProjectSession data)
        {
            // Any exception from the conversion or from SourceDataChanged is caught and dropped,
            // so it never leaves the event callback.
            try
            {

                var newRawData = ProjectSizeAbstract.Create(data);

                if (newRawData != null)
                {
                    List<ITimelineSourceData> newList = ListUtils.NewNN<ITimelineSourceData>(
                        newRawData
                    );
                    SourceDataChanged(newList, false);
                }
            }
            catch (Exception)
            { }
        }

        protected async override Task<List<ITimelineSourceData>> InternalFetchDataAsync(Tuple<DateTime?, DateTime?> startDateEndDate)
        {
            // ConfigureAwait(false) lets the continuation run off the UI thread, so the conversion
            // below must not touch UI objects.
            var records = await MelreNixAppHelper.Instance.GetClosedProjectSessionsAsync(ProjectInfo.ProjectCookieGuid, startDateEndDate.Item1, startDateEndDate.Item2, null).ConfigureAwait(false);

            // A null result from the service yields null rather than an empty list. Sessions that
            // Create rejects are removed by WhereNN.
            return records?.Select(x => ProjectSizeAbstract.Create(x)).WhereNN().ToList<ITimelineSourceData>();
        }

        protected override void PrepareChartData()
        {
            // With no raw data, the existing SeriesCollection and Labels are left unchanged.
            if (RawData?.Any() == true)
            {
                var chartingData = ChartDataHelper.Prepare_TimelineChartData<ColumnSeries>(RawData, this, StringFormat);

                var extractedSeries = chartingData.SeriesList;

                SeriesCollection = new SeriesCollection();
                SeriesCollection.AddRange(
                    extractedSeries.Select(x => x as ColumnSeries).ToList()
                );

                Labels = chartingData.XAxisLabels;
            }
        }
        
        protected override void IngestNewData(IList<ITimelineSourceData> addedNewData)
        {
            // The added items are not used directly; the helper receives the full RawData along
            // with the current series and labels.
            ChartDataHelper.IngestNewData<ColumnSeries>(SeriesCollection, Labels, RawData, this, StringFormat);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                SoapApplication.EventAggregator.GetEvent<Soap.Events.ProjectCentral.ProjectSessionReceivedEvent>().Unsubscribe(OnSignalRDataReceived);
            }


            base.Dispose(disposing);
        }
    }

    public class ProjectSizeAbstract: ITimelineSourceData
    {
        public ProjectSession ProjectSession
        {
            get; set;
        }
        /// <summary>
        /// Falls back to the current UTC time only when no session is attached; instances built by
        /// Create always have a ClosedTime.
        /// </summary>
        public DateTime DateTimeUtc => ProjectSession?.ClosedTime ?? DateTime.UtcNow;
        public DateTime DateTimeLocal => DateTimeUtc.ConvertToLocalTime();
        /// <summary>
        /// Prefers the central size and uses the local one when the central size is null or zero.
        /// For example, FileSizeCentral null with FileSize 5000000 gives 5000000, while
        /// FileSizeCentral 8000000 gives 8000000 whatever FileSize is.
        /// </summary>
        public double Value => (ProjectSession.FileSizeCentral ?? 0L) == 0L? (ProjectSession.FileSize ?? 0L): (ProjectSession.FileSizeCentral ?? 0L);
        public string SeriesCaption => "File size";
        public object Payload => this;
        public static ProjectSizeAbstract Create(ProjectSession projectSession)
        {
            if (projectSession == null)
            {
                 return null;
            }

            if (!projectSession.ClosedTime.HasValue)
            {
                 return null;
            }
            
            // A session is rejected only when both sizes are missing; either one alone is enough
            // to plot a value.
            if (!projectSession.FileSize.HasValue)
            {
                if (!projectSession.FileSizeCentral.HasValue)
                {
                    return null;
                }
            }

            var r = new ProjectSizeAbstract()
            {
                  ProjectSession = projectSession
            };
            return r;
        }
    }
}
