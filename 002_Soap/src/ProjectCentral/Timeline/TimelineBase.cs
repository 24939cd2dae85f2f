/*
 * Holds a project's timeline data for one chart, loads it for a chosen date range and turns it
 * into LiveCharts series and axis labels. InitData starts the first load through RefreshDataAsync
 * and FetchDataAsync; FetchDataAsync asks the subclass's InternalFetchDataAsync for source data. A
 * successful result replaces RawData, and the chart is rebuilt on the Dispatcher. Live items that
 * subclasses receive are appended to RawData and ingested incrementally. Choosing another date
 * range starts a new refresh, and IsFetchingActive keeps fetches from overlapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using LiveCharts;
using LiveCharts.Configurations;
using LiveCharts.Defaults;
using LiveCharts.Wpf;
using Soap.Models;
using Soap.MVVM;
using Soap.Mapping;
using Soap.Utils;
using Soap.ProjectCentral.DataManipulation;
using Soap.Properties;

namespace Soap.ProjectCentral.Timeline
{
    public abstract class TimelineBase : ViewModelBase, IDisposable
    {
        protected readonly string instanceId;
        /// <summary>
        /// Receives a UTC start and end, or two nulls for AllTime. Returning null or an empty list
        /// leaves RawData and the chart as they were.
        /// </summary>
        protected abstract Task<List<ITimelineSourceData>> InternalFetchDataAsync(Tuple<DateTime?, DateTime?> startDateEndDate);

        /// <summary>
        /// Together with IsDataBeingInitiated, this makes InitData act only once per instance.
        /// </summary>
        private bool _isDataInitiated;

        private bool IsDataInitiated
        {
            get => _isDataInitiated;
            set
            {
                if (_isDataInitiated == value)
                {
                    return;
                }

                _isDataInitiated = value;
                OnPropertyChanged(nameof(IsDataInitiated));
            }
        }

        private bool _isDataBeingInitiated;

        private bool IsDataBeingInitiated
        {
            get => _isDataBeingInitiated;
            set
            {
                if (_isDataBeingInitiated == value)
                {
                    return;
                }

                _isDataBeingInitiated = value;
                OnPropertyChanged(nameof(IsDataBeingInitiated));
            }
        }

        /// <summary>
        /// The default range is written to the field, not the property, so no refresh starts during
        /// construction. If no Past7Day option were found, DateRange would still fall back to
        /// Past7Day.
        /// </summary>
        public TimelineBase(ProjectInfo projectInfo, IAssociatedView associatedView,
            Dispatcher dispatcher, ValueAggregationOptions valueAggregationOptions,
            double valueAggregationRounding, string instanceId)
        {
            ProjectInfo = projectInfo;
            AssociatedView = associatedView;
            Dispatcher = dispatcher;
            ValueAggregation = valueAggregationOptions;
            ValueAggregationRounding = valueAggregationRounding;
            this.instanceId = instanceId;
            
            populateDateRangeOptions();
            selectedDateRangeOption = DateRangeOptions?.FirstOrDefault(x => x.DateRangeType == DateRangeType.Past7Day);

            InitMapper();
        }

        /// <summary>
        /// Set only while FetchDataAsync awaits the subclass fetch; any call arriving meanwhile
        /// returns without fetching.
        /// </summary>
        protected bool isFetchingActive;

        protected bool IsFetchingActive
        {
            get => isFetchingActive;
            set
            {
                if (isFetchingActive == value)
                {
                    return;
                }

                isFetchingActive = value;
                OnPropertyChanged(nameof(IsFetchingActive));
            }
        }

        public virtual List<DateRangeOption> DateRangeOptions => _dateRangeOptions;

        /// <summary>
        /// Every constructor replaces this static list with newly created options, and each
        /// instance keeps its own copy in _dateRangeOptions.
        /// </summary>
        protected static List<DateRangeOption> allDateRangeOptions;

        private List<DateRangeOption> _dateRangeOptions;

        /// <summary>
        /// Replaced wholesale by each successful fetch; live items are added to the same list
        /// instance afterwards, which raises no change notification.
        /// </summary>
        public virtual List<ITimelineSourceData> RawData
        {
            get => _rawSourceDataList;
            set
            {
                if (Equals(_rawSourceDataList, value))
                {
                    return;
                }

                _rawSourceDataList = value;
                OnPropertyChanged(nameof(RawData));
            }
        }

        private List<ITimelineSourceData> _rawSourceDataList;

        public virtual SeriesCollection SeriesCollection
        {
            get => _seriesCollection;
            set
            {
                if (Equals(_seriesCollection, value))
                {
                    return;
                }

                _seriesCollection = value;
                OnPropertyChanged(nameof(SeriesCollection));
            }
        }

        private SeriesCollection _seriesCollection;

        public virtual List<string> Labels
        {
            get => _labels;
            set
            {
                if (Equals(_labels, value))
                {
                    return;
                }

                _labels = value;
                OnPropertyChanged(nameof(Labels));
            }
        }


        private List<string> _labels;

        public virtual Func<double, string> YFormatter
        {
            get => _YFormatter;
            set
            {
                if (Equals(_YFormatter, value))
                {
                    return;
                }

                _YFormatter = value;
                OnPropertyChanged(nameof(YFormatter));
            }
        }

        /// <summary>
        /// Formats the axis value with no decimals and a trailing "s". For example, 1234.6 gives
        /// "1,235s" under a culture that uses commas for grouping.
        /// </summary>
        private Func<double, string> _YFormatter = (double x) => $"{x:N0}s";

        public virtual string StringFormat => "{0:N0}";

        public virtual string ToolTipValueStringFormat
        {
            get => _toolTipValueStringFormat;
            set
            {
                if (string.Equals(_toolTipValueStringFormat, value))
                {
                    return;
                }

                _toolTipValueStringFormat = value;
                OnPropertyChanged(nameof(ToolTipValueStringFormat));
            }
        }

        private string _toolTipValueStringFormat;

        /// <summary>
        /// DateRange is derived from the selection, so the SelectedDateRangeOption setter raises
        /// change notification for both.
        /// </summary>
        public DateRangeType DateRange => SelectedDateRangeOption?.DateRangeType ?? DateRangeType.Past7Day;

        public ValueAggregationOptions ValueAggregation
        {
            get => _valueAggregation;
            set
            {
                if (_valueAggregation == value)
                {
                    return;
                }

                _valueAggregation = value;
                OnPropertyChanged(nameof(ValueAggregation));
            }
        }

        private ValueAggregationOptions _valueAggregation;

        public Dispatcher Dispatcher
        {
            get => _dispatcher;
            set
            {
                if (Equals(_dispatcher, value))
                {
                    return;
                }

                _dispatcher = value;
                OnPropertyChanged(nameof(Dispatcher));
            }
        }

        private Dispatcher _dispatcher;

        public ProjectInfo ProjectInfo
        {
            get => _projectInfo;
            set
            {
                if (Equals(_projectInfo, value))
                {
                    return;
                }

                _projectInfo = value;
                OnPropertyChanged(nameof(ProjectInfo));
            }
        }

        private ProjectInfo _projectInfo;

        public TimelineType TimelineType
        {
            get => _timelineType;
            set
            {
                if (_timelineType == value)
                {
                    return;
                }

                _timelineType = value;
                OnPropertyChanged(nameof(TimelineType));
            }
        }

        private TimelineType _timelineType;

        public string TimelineTypeCaption
        {
            get => _timelineTypeCaption;
            set
            {
                if (string.Equals(_timelineTypeCaption, value))
                {
                    return;
                }

                _timelineTypeCaption = value;
                OnPropertyChanged(nameof(TimelineTypeCaption));
            }
        }

        private string _timelineTypeCaption;


        public double ValueAggregationRounding
        {
            get => _valueAggregationRounding;
            set
            {
                if (_valueAggregationRounding == value)
                {
                    return;
                }

                _valueAggregationRounding = value;
                OnPropertyChanged(nameof(ValueAggregationRounding));
            }
        }

        private double _valueAggregationRounding;

        public DateRangeOption SelectedDateRangeOption
        {
            get => selectedDateRangeOption;
            set
            {
                if (Equals(selectedDateRangeOption, value))
                {
                    return;
                }

                selectedDateRangeOption = value;
                OnPropertyChanged(nameof(DateRange));
                OnPropertyChanged(nameof(SelectedDateRangeOption));
                RefreshProperty(nameof(SelectedDateRangeOption));
                
                // The refresh is fire-and-forget, so its exceptions are not observed here. If a
                // fetch is already running, FetchDataAsync returns at once, and the running fetch
                // loads the new range when it completes.
                _ = RefreshDataAsync();
            }
        }

        protected DateRangeOption selectedDateRangeOption;

        public bool IsPaginationEnabled
        {
            get => _isPaginationEnabled;
            set
            {
                if (_isPaginationEnabled == value)
                {
                    return;
                }

                _isPaginationEnabled = value;
                OnPropertyChanged(nameof(IsPaginationEnabled));
                RefreshProperty(nameof(IsPaginationEnabled));
            }
        }

        private bool _isPaginationEnabled = false;

        /// <summary>
        /// Charting.For registers the mapping globally for ChartSeriesInfo, so every chart of that
        /// type plots the point index on X and Value on Y. Each new instance registers the same
        /// mapping again.
        /// </summary>
        public void InitMapper()
        {
            var _ = ChartDataHelper.GetDataAggregationFunc(ValueAggregation);
            var lineConfig = Mappers.Xy<ChartSeriesInfo<ITimelineSourceData>>()
                .X((value, index) => index)
                .Y(value => value.Value);
            Charting.For<ChartSeriesInfo<ITimelineSourceData>>(lineConfig);
        }

        /// <summary>
        /// A span of at most 30 calendar days gets a short date-time without the year. Longer spans
        /// use month abbreviations when the range is Past3Month, and the "Y" year-month pattern
        /// otherwise. For example, 1 Jan to 15 Mar with Past3Month spans 73 days and gives "MMM".
        /// </summary>
        public virtual string GetXAxisDateFormat(DateTime min, DateTime max)
        {
            if (GetXAxisIntervalInDays(min, max) == 1)
            {
                return DateTimeUtilsLocale.GetShortDateTimeFormatWithoutYear();
            }

            if (DateRange == DateRangeType.Past3Month)
            {
                return "MMM";
            }

            return "Y";
        }

        /// <summary>
        /// AllTime returns open bounds. Every other range uses the enum's numeric value as the
        /// number of days to go back from now.
        /// </summary>
        protected virtual Tuple<DateTime?, DateTime?> GetStartDateEndDateUTC()
        {
            if (DateRange == DateRangeType.AllTime)
            {
                return new Tuple<DateTime?, DateTime?>(null, null);
            }

            DateTime utcNow = DateTime.UtcNow;
            return new Tuple<DateTime?, DateTime?>(utcNow.Subtract(TimeSpan.FromDays((int)DateRange)), utcNow);
        }

        /// <summary>
        /// If the refresh throws, the exception is logged and IsDataBeingInitiated is cleared. The
        /// finally block still sets IsDataInitiated, so later calls return at once and do not
        /// retry.
        /// </summary>
        public virtual async Task InitData()
        {
            if (IsDataBeingInitiated || IsDataInitiated)
            {
                return;
            }

            IsDataBeingInitiated = true;

            try
            {
                await RefreshDataAsync().ConfigureAwait(false);
            }
            catch (Exception e)
            {
                DiagnosticLogging.Instance.LogException(e);
                IsDataBeingInitiated = false;
            }
            finally
            {
                IsDataInitiated = true;
            }
        }

        public virtual async Task RefreshDataAsync()
        {
            // The cursor is restored in the finally block even when the fetch throws, and even
            // when FetchDataAsync returns at once because another fetch is running.
            SetBusyCursor();
            try
            {
                await FetchDataAsync().ConfigureAwait(false);
            }
            finally
            {
                SetNormalCursor();
            }
        }

        /// <summary>
        /// Called at the start of every fetch, so overrides must tolerate repeated calls.
        /// </summary>
        protected virtual void RegisterNewDataHandler()
        {
        }

        /// <summary>
        /// Returns without work when there is no project or a fetch is already running.
        /// </summary>
        protected virtual async Task FetchDataAsync()
        {
            if (ProjectInfo == null)
            {
                return;
            }

            if (IsFetchingActive)
            {
                return;
            }

            RegisterNewDataHandler();

            // The range is captured before awaiting, so a selection change during the fetch can be
            // detected. For example, a fetch starts for Past7Day and the user picks Past1Month
            // meanwhile. The refresh started by that choice returns at once because a fetch is
            // active. When the first fetch completes, Past7Day differs from Past1Month, so its
            // result is discarded and the fetch runs again for the new range.
            var requestedRange = DateRange;
            try
            {
                IsFetchingActive = true;
                var startDateEndDate = GetStartDateEndDateUTC();
                var fetchTask = InternalFetchDataAsync(startDateEndDate);
                var sourceDataList = await fetchTask.ConfigureAwait(false);
                // Results for an outdated range, null results and empty results all leave the
                // existing data and chart unchanged.
                if (requestedRange == DateRange && sourceDataList != null && sourceDataList.Any())
                {
                    RawData = sourceDataList;
                    SourceDataChanged(sourceDataList, overwrite: true);
                }
            }
            finally
            {
                IsFetchingActive = false;
            }

            if (requestedRange != DateRange)
            {
                // Runs only after IsFetchingActive is cleared; otherwise the repeated call would
                // hit the guard and return. If the fetch threw, this line is never reached.
                await FetchDataAsync().ConfigureAwait(false);
            }
        }
        
        /// <summary>
        /// In overwrite mode, RawData has already been replaced by the caller, and the whole chart
        /// is rebuilt from RawData. In append mode, a null list counts as empty, the items are
        /// added to RawData, and the chart is updated incrementally. Dispatcher.Invoke blocks the
        /// caller until the UI thread has done the work; live handlers already run on the UI
        /// thread, where the call executes directly.
        /// </summary>
        protected virtual void SourceDataChanged(IList<ITimelineSourceData> sourceData, bool overwrite)
        {
            if (overwrite)
            {
                sourceData = sourceData?.WhereNN().ToList();
                Dispatcher.Invoke(() => { PrepareChartData(); });
                return;
            }

            if (sourceData == null)
            {
                sourceData = new List<ITimelineSourceData>();
            }
            
            RawData.AddRangeSafeUnique(sourceData);
            Dispatcher.Invoke(() => { IngestNewData(sourceData); });
        }

        /// <summary>
        /// Null or empty RawData keeps the existing series and labels. Otherwise a new
        /// SeriesCollection instance is assigned, so bindings see a change, and then it is filled
        /// with the prepared series.
        /// </summary>
        protected virtual void PrepareChartData()
        {
            if (RawData?.Any() == true)
            {
                var chartingData = ChartDataHelper.Prepare_TimelineChartData<LineSeries>(RawData, this, StringFormat, ToolTipValueStringFormat);
                var multiLineSeriesList = chartingData.SeriesList;
                SeriesCollection = new SeriesCollection();
                SeriesCollection.AddRange(multiLineSeriesList.Select(x => x).ToList());
                Labels = chartingData.XAxisLabels;
            }
        }

        /// <summary>
        /// The helper works from the current SeriesCollection, Labels and the full RawData, which
        /// already holds the appended items at this point.
        /// </summary>
        protected virtual void IngestNewData(IList<ITimelineSourceData> addedNewData)
        {
            ChartDataHelper.IngestNewData<LineSeries>(SeriesCollection, Labels, RawData, this, StringFormat);
        }

        private void populateDateRangeOptions()
        {
            // This order is the order offered to the user; the constructor then picks Past7Day
            // from it as the default.
            allDateRangeOptions = ListUtils.New(new DateRangeOption(DateRangeType.Past3Month), new DateRangeOption(DateRangeType.Past1Month),
                new DateRangeOption(DateRangeType.Past7Day), new DateRangeOption(DateRangeType.Past3Day),
                new DateRangeOption(DateRangeType.Past1Day), new DateRangeOption(DateRangeType.AllTime));

            _dateRangeOptions = allDateRangeOptions.ToList();
        }

        /// <summary>
        /// Only calendar dates are compared, so the time of day is ignored. From 1 Jan 23:00 to 31
        /// Jan 01:00 is 30 days and gives 1; from 1 Jan to 1 Feb is 31 days and gives 30.
        /// </summary>
        internal int GetXAxisIntervalInDays(DateTime min, DateTime max)
        {
            TimeSpan ts = max.Date - min.Date;
            return ts.TotalDays <= 30 ? 1 : 30;
        }

        /// <summary>
        /// Decides from the selected range's numeric value rather than from the span of the data.
        /// </summary>
        [Obsolete]
        internal int GetXAxisIntervalInDays()
        {
            return (int)DateRange <= 30 ? 1 : 30;
        }

        /// <summary>
        /// Binds the associated view to this instance; with no view it does nothing.
        /// </summary>
        internal void EnsureViewDataContext()
        {
            if (AssociatedView != null)
            {
                AssociatedView.DataContext = this;
            }
        }
    }
}
