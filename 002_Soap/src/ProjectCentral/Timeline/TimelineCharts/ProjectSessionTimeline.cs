/*
 * Shows a project's sessions as a LiveCharts timeline with one row per user, pages or zooms the
 * visible window across four date-range sizes, shades weekends, and loads sessions for each new
 * window. Pan and zoom commands set the axis bounds (MinTickValue and MaxTickValue, stored as
 * DateTime ticks divided by MINNUTE_TICKS) and then call HandleRangeChanged. That redraws the
 * weekend sections and starts FetchSessionsOnPanningAsync, which skips windows already covered by
 * loadedDataRange and marshals new sessions to the dispatcher for IngestNewData. Live sessions
 * arrive through an event-aggregator subscription made in RegisterNewDataHandler and removed in
 * Dispose. ZoomLevel and SelectedDateRangeOption mirror each other through SetZoomLevel and the
 * PropertyChanged handler.
 */
using LiveCharts;
using LiveCharts.Wpf;
using Soap.Events.ProjectCentral;
using Soap.Mapping;
using Soap.MVVM;
using Soap.Revit.Applications;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace Soap.ProjectCentral.Timeline.TimelineCharts
{
    class ProjectSessionTimeline : TimelineBase
    {
        /// <summary>
        /// Zoom scale used by SetZoomLevel and the PropertyChanged handler: 1 is four hours, 0 one
        /// day, -1 three days and -2 seven days; any other value leaves the range unchanged.
        /// </summary>
        int zoomLevel;

        #region backing variables

        List<DateRangeOption> _dateRangeOptions;

        bool cancelPreviousRequest;

        double _minTickValue;

        double _maxTickValue;

        double _zoomPoint;

        /// <summary>
        /// Span of time already requested from the server, widened by each fetch and put back to
        /// its old value when a fetch fails or is cancelled; null means nothing is loaded yet, so
        /// the next fetch records the window as it stands.
        /// </summary>
        Tuple<DateTime, DateTime> loadedDataRange;
        DateTime? lastFetchedStartDate;
        DateTime? LastFetchedStartDate
        {
            get => lastFetchedStartDate;
            set
            {
                if (Nullable.Equals(lastFetchedStartDate, value)) return;
                lastFetchedStartDate = value;
                OnPropertyChanged(nameof(LastFetchedStartDate));
            }
        }

        string lookBeforeToken;
        string LookBeforeToken
        {
            get => lookBeforeToken;
            set
            {
                if (string.Equals(lookBeforeToken, value)) return;
                lookBeforeToken = value;
                OnPropertyChanged(nameof(LookBeforeToken));
            }
        }

        bool hasMoreData = true;
        bool HasMoreData
        {
            get => hasMoreData;
            set
            {
                if (hasMoreData == value) return;
                hasMoreData = value;
                OnPropertyChanged(nameof(HasMoreData));
            }
        }

        object locker = new object();
        object Locker
        {
            get => locker;
            set
            {
                if (Equals(locker, value))
                    return;
                locker = value;
                OnPropertyChanged(nameof(Locker));
            }
        }

        /// <summary>
        /// Replaced with a new source on every fetch, and its token is handed to that fetch.
        /// </summary>
        CancellationTokenSource _cancellationTokenSource;
        CancellationTokenSource cancellationTokenSource
        {
            get => _cancellationTokenSource;
            set
            {
                if (Equals(_cancellationTokenSource, value))
                    return;
                _cancellationTokenSource = value;
                OnPropertyChanged(nameof(cancellationTokenSource));
            }
        }

        public ProjectSessionTimeline(Models.ProjectInfo projectInfo,
            IAssociatedView associatedView,
            Dispatcher dispatcher,
            string instanceId
            ) : base(projectInfo, associatedView, dispatcher, DataManipulation.ValueAggregationOptions.Average, 1e6, instanceId)
        {
            // The starting window runs from midnight three days before today to the present
            // moment, in axis units of MINNUTE_TICKS ticks; the integer division drops any part of
            // a unit.
            _minTickValue = DateTime.Now.Date.AddDays(-3).Ticks / MINNUTE_TICKS;
            _maxTickValue = DateTime.Now.Ticks / MINNUTE_TICKS;
            
            this.TimelineType = TimelineType.SessionDuration;
            this.TimelineTypeCaption = Properties.Resources.ProjectCentral_Timeline_ProjectSessions;
            // The class listens to its own change notifications so that a ZoomLevel change can
            // recompute the visible window.
            PropertyChanged += ProjectSessionTimeline_PropertyChanged;

            PointActionCommand = new ActionRelayParameterCommand(PointAction);
            PreviousCommand = new ActionRelayCommand(Previous);
            NextCommand = new ActionRelayCommand(Next);

            populateDateRangeOptions();
            IsPaginationEnabled = true;

            // Registers the chart mapping for ProjectSessionChartPointVM before any series is
            // built.
            SetMapper();
        }

        #endregion

        #region UI Related Elements
        ActionRelayParameterCommand pointActionCommand = null;
        public ActionRelayParameterCommand PointActionCommand
        {
            get => pointActionCommand;
            set
            {
                if (Equals(pointActionCommand, value))
                    return;
                pointActionCommand = value;
                OnPropertyChanged(nameof(PointActionCommand));
            }
        }

        ActionRelayCommand previousCommand;

        public ActionRelayCommand PreviousCommand
        {
            get { return previousCommand; }
            set
            {
                if (Equals(previousCommand, value))
                    return;
                previousCommand = value;
                OnPropertyChanged(nameof(PreviousCommand));
            }
        }

        ActionRelayCommand nextCommand;

        public ActionRelayCommand NextCommand
        {
            get { return nextCommand; }
            set
            {
                if (Equals(nextCommand, value))
                    return;
                nextCommand = value;
                OnPropertyChanged(nameof(NextCommand));
            }
        }


        public override List<DateRangeOption> DateRangeOptions
        {
            get { return _dateRangeOptions; }
        }

        /// <summary>
        /// Size of one axis unit in DateTime ticks; every tick value in this class is
        /// DateTime.Ticks divided by this, and the DateTime properties multiply back by it.
        /// </summary>
        public static long MINNUTE_TICKS
        {
            get => DataManipulation.ChartDataHelper.MINUTE_TICKS;
        }

        #region Chart

        SeriesCollection seriesCollection = new SeriesCollection();
        public override SeriesCollection SeriesCollection
        {
            get => seriesCollection;
            set
            {
                if (Equals(seriesCollection, value))
                    return;
                seriesCollection = value;
                OnPropertyChanged(nameof(SeriesCollection));
            }
        }

        List<string> labels;
        public override List<string> Labels
        {
            get => labels;
            set
            {
                if (Equals(labels, value))
                    return;
                    labels = value;
                OnPropertyChanged(nameof(Labels));
            }
        }

        public override Func<double, string> YFormatter
        {
            get => yFormatter;
            set
            {
                if (Equals(yFormatter, value))
                    return;
                yFormatter = value;
                OnPropertyChanged(nameof(YFormatter));
            }
        }
        /// <summary>
        /// Y values print as whole numbers with group separators and an "s" suffix.
        /// </summary>
        Func<double, string> yFormatter = x => x.ToString("N0") + "s";

        /// <summary>
        /// A change also raises MinDateTime, because that value is derived from this one.
        /// </summary>
        public double MinTickValue
        {
            get => _minTickValue;
            set 
            {
                if (_minTickValue == value)
                    return; 
                _minTickValue = value;
                OnPropertyChanged(nameof(MinDateTime));
                OnPropertyChanged(nameof(MinTickValue));
                RefreshProperty(nameof(MinTickValue));
            }
        }

        /// <summary>
        /// Turns the axis value back into a DateTime; with the default value of 0 the result is
        /// DateTime.MinValue, which Next and Previous test to skip paging.
        /// </summary>
        public DateTime MinDateTime => new DateTime((long)(MinTickValue * MINNUTE_TICKS));

        public double MaxTickValue
        {
            get => _maxTickValue;
            set 
            {
                if (_maxTickValue == value)
                    return;
                _maxTickValue = value;
                OnPropertyChanged(nameof(MaxDateTime));
                OnPropertyChanged(nameof(MaxTickValue));
                RefreshProperty(nameof(MaxTickValue));
            }
        }

        public DateTime MaxDateTime => new DateTime((long)(MaxTickValue * MINNUTE_TICKS));

        double minRangeLimit;
        public double MinRangeLimit
        {
            get => minRangeLimit;
            set
            {
                if (minRangeLimit == value)
                    return;
                    minRangeLimit = value;
                OnPropertyChanged(nameof(MinRangeLimit));
            }
        }

        double maxRangeLimit;
        public double MaxRangeLimit
        {
            get => maxRangeLimit;
            set
            {
                if (maxRangeLimit == value)
                    return;
                maxRangeLimit = value;
                OnPropertyChanged(nameof(MaxRangeLimit));
            }
        }

        /// <summary>
        /// Shaded weekend bands on the X axis, rebuilt by RecalculateWeekendSections whenever the
        /// window or the data changes.
        /// </summary>
        SectionsCollection weekendSections = new SectionsCollection();

        public SectionsCollection WeekendSections
        {
            get => weekendSections; set
            {
                if (Equals(weekendSections, value))
                    return;
                weekendSections = value;
                OnPropertyChanged(nameof(WeekendSections));
            }
        }

        /// <summary>
        /// Has no equality check, so assigning the same level refreshes again and lets the
        /// PropertyChanged handler recompute the window around the zoom point.
        /// </summary>
        public int ZoomLevel
        {
            get => zoomLevel;
            set
            {
                zoomLevel = value;
                RefreshProperty(nameof(ZoomLevel));
            }
        }



        public double ZoomPoint
        {
            get => _zoomPoint;
            set
            {
                _zoomPoint = value;
                RefreshProperty(nameof(ZoomPoint));
            }
        }

        /// <summary>
        /// Converts the X position through the custom date axis; when that gives DateTime.MinValue
        /// the current time is used, so this never returns null.
        /// </summary>
        public DateTime? ZoomPointDateTime
        {
            get
            {
                var retVal = Soap.ProjectCentral.Timeline.CustomAxis.CustomDateAxisWindow.GetDateFromX(ZoomPoint);
                return (retVal == DateTime.MinValue) ? DateTime.Now : retVal;
            }
        }

        /// <summary>
        /// Setting this goes through SetZoomLevel, which moves ZoomLevel to match the chosen range
        /// type.
        /// </summary>
        public DateRangeOption SelectedDateRangeOption
        {
            get => selectedDateRangeOption;
            set
            {
                selectedDateRangeOption = value;
                SetZoomLevel();
                RefreshProperty(nameof(SelectedDateRangeOption));
            }
        }


        #endregion
        #endregion


        #region methods
        public void OnSignalRDataReceived(Models.ProjectSession projectSession)
        {
            try
            {
                // Wraps the one received session in a list and hands it to the base
                // SourceDataChanged with false; any exception is swallowed so one bad message does
                // not break the subscription.
                SourceDataChanged(ListUtils.NewNN<DataManipulation.ITimelineSourceData>(new DataManipulation.ITimelineSourceData[] { projectSession }), false);
            }
            catch { }
        }

        private void PointAction(object param)
        {
            if (param is ChartPoint chartPoint && chartPoint.Instance is ProjectSessionChartPointVM pointVM)
            {
                // The filter key is the session GUID and its friendly start time joined by an
                // underscore.
                string filter = pointVM.ProjectSession.ProjectSessionGuid + "_" + pointVM.StartTime_friendly;

                var filterEvenrArgs = new ActivityFeedFilterEventArgs()
                {
                    InstanceId = this.instanceId,
                    Filters = new Dictionary<ProjectCentral.ActivityFeed.ActivityFeedFilterOption, string>
                    {
                        { ProjectCentral.ActivityFeed.ActivityFeedFilterOption.ProjectSession,  filter }
                    }
                };
                // The event carries this timeline's instanceId, so listeners can tell which
                // timeline the filter belongs to.
                SoapApplication.EventAggregator.GetEvent<ActivityFeedApplyFilterEvent>().Publish(filterEvenrArgs);
            }
        }

        public void Next()
        {
            try
            {
                // Pages forward from the current right edge of the window; exceptions are
                // swallowed so a bad range leaves the chart as it was.
                var currentMaxDateTime = new DateTime((long)(MaxTickValue * MINNUTE_TICKS));

                if (currentMaxDateTime != DateTime.MinValue)
                {
                    if (SelectedDateRangeOption != null)
                    {
                        switch (SelectedDateRangeOption.DateRangeType)
                        {
                            case DateRangeType.FourHours:
                                // Four-hour paging starts just past the old right edge and adds a
                                // 30-minute margin, so the new window spans four and a half hours.
                                MinTickValue = currentMaxDateTime.AddTicks(1).Ticks / MINNUTE_TICKS;
                                MaxTickValue = currentMaxDateTime.AddHours(4).AddMinutes(30).Ticks / MINNUTE_TICKS;

                                var maxvvv = new DateTime((long)MaxTickValue * MINNUTE_TICKS);

                                // If the forward window reaches past now, GetHoursRange instead
                                // gives a window centred on the old edge, or, when that would also
                                // pass now, the four hours before now plus 30 minutes.
                                if (maxvvv > DateTime.Now)
                                {
                                    var fofn = GetHoursRange(currentMaxDateTime, 4);
                                    MinTickValue = fofn.Item1.Ticks / MINNUTE_TICKS;
                                    MaxTickValue = fofn.Item2.Ticks / MINNUTE_TICKS;
                                }

                                break;
                            case DateRangeType.OneDay:
                                // One-day paging picks the whole day after the old right edge, and
                                // GetDateRange replaces it with today up to now plus 30 minutes
                                // once it reaches today.
                                var fon = GetDateRange(currentMaxDateTime.AddDays(1), 1);
                                MinTickValue = fon.Item1.Ticks / MINNUTE_TICKS;
                                MaxTickValue = fon.Item2.Ticks / MINNUTE_TICKS;
                                break;
                            case DateRangeType.ThreeDays:
                                // Covers the three full days after the day of the old right edge;
                                // for example, an edge on day D gives D+1 at midnight to the end
                                // of D+3, and GetDateRange takes over if that passes now.
                                MinTickValue = currentMaxDateTime.Date.AddDays(1).Ticks / MINNUTE_TICKS;
                                MaxTickValue = currentMaxDateTime.Date.AddDays(3).AddDays(1).AddTicks(-1).Ticks / MINNUTE_TICKS;

                                if (new DateTime((long)MaxTickValue * MINNUTE_TICKS) > DateTime.Now)
                                {
                                    var fp = GetDateRange(currentMaxDateTime.AddDays(1), 3);
                                    MinTickValue = fp.Item1.Ticks / MINNUTE_TICKS;
                                    MaxTickValue = fp.Item2.Ticks / MINNUTE_TICKS;
                                }
                                break;
                            case DateRangeType.SevenDays:
                                MinTickValue = currentMaxDateTime.Date.AddDays(1).Ticks / MINNUTE_TICKS;
                                MaxTickValue = currentMaxDateTime.Date.AddDays(7).AddDays(1).AddTicks(-1).Ticks / MINNUTE_TICKS;

                                if (new DateTime((long)MaxTickValue * MINNUTE_TICKS) > DateTime.Now)
                                {
                                    var fp = GetDateRange(currentMaxDateTime.AddDays(1), 7);
                                    MinTickValue = fp.Item1.Ticks / MINNUTE_TICKS;
                                    MaxTickValue = fp.Item2.Ticks / MINNUTE_TICKS;
                                }

                                break;
                        }
                    }
                    // The zoom point moves to the new right edge, so a later zoom centres on it.
                    ZoomPoint = MaxTickValue;
                    HandleRangeChanged(MinDateTime, MaxDateTime);
                }
            }
            catch (Exception ex)
            {

            }
        }

        public void Previous()
        {
            try
            {
                var currentMinDateTime = new DateTime((long)(MinTickValue * MINNUTE_TICKS));

                if (currentMinDateTime != DateTime.MinValue)
                {
                    if (SelectedDateRangeOption != null)
                    {
                        switch (SelectedDateRangeOption.DateRangeType)
                        {
                            case DateRangeType.FourHours:
                                // Four-hour paging backward ends 30 minutes after the old left
                                // edge, so the new window overlaps the old one by that margin.
                                MinTickValue = currentMinDateTime.AddHours(-4).Ticks / MINNUTE_TICKS;
                                MaxTickValue = currentMinDateTime.AddMinutes(30).Ticks / MINNUTE_TICKS;
                                break;
                            case DateRangeType.OneDay:
                                var fon = GetDateRange(currentMinDateTime.AddDays(-1), 1);
                                MinTickValue = fon.Item1.Ticks / MINNUTE_TICKS;
                                MaxTickValue = fon.Item2.Ticks / MINNUTE_TICKS;
                                break;
                            case DateRangeType.ThreeDays:
                                // Covers the three full days before the day of the old left edge:
                                // day D gives D-3 at midnight to one tick before D.
                                MinTickValue = currentMinDateTime.AddDays(-3).Date.Ticks / MINNUTE_TICKS;
                                MaxTickValue = currentMinDateTime.Date.AddTicks(-1).Ticks / MINNUTE_TICKS;
                                break;
                            case DateRangeType.SevenDays:
                                MinTickValue = currentMinDateTime.AddDays(-7).Date.Ticks / MINNUTE_TICKS;
                                MaxTickValue = currentMinDateTime.Date.AddTicks(-1).Ticks / MINNUTE_TICKS;
                                break;
                        }
                    }
                    ZoomPoint = MaxTickValue;
                    HandleRangeChanged(MinDateTime, MaxDateTime);
                }
            }
            catch (Exception ex)
            {

            }
        }

        public override Task RefreshDataAsync()
        {
            // Clears the series and forgets the loaded range, so the following HandleRangeChanged
            // fetches the current window from scratch; the returned task is already complete.
            SeriesCollection = new SeriesCollection();
            loadedDataRange = null;

            RegisterNewDataHandler();
            if (SelectedDateRangeOption == null)
            {
                // With no option chosen yet, four hours is picked, which through SetZoomLevel sets
                // ZoomLevel to 1.
                SelectedDateRangeOption = DateRangeOptions.FirstOrDefault(x => x.DateRangeType == DateRangeType.FourHours);
            }
            HandleRangeChanged(MinDateTime, MaxDateTime);

            return Task.FromResult(true);
        }

        protected override void RegisterNewDataHandler()
        {
            // The Contains check keeps a second refresh from subscribing twice. Delivery is on the
            // UI thread, and only sessions whose ProjectGuid equals this project's cookie GUID
            // pass the filter. The third Prism argument keeps a strong reference, so Dispose has
            // to unsubscribe.
            if (ProjectInfo != null && !SoapApplication.EventAggregator.GetEvent<ProjectSessionReceivedEvent>().Contains(OnSignalRDataReceived))
                SoapApplication.EventAggregator.GetEvent<ProjectSessionReceivedEvent>().Subscribe(OnSignalRDataReceived, Prism.Events.ThreadOption.UIThread, true, x => string.Equals(x.ProjectGuid, ProjectInfo.ProjectCookieGuid));
        }


        protected override async Task<List<DataManipulation.ITimelineSourceData>> InternalFetchDataAsync(Tuple<DateTime?, DateTime?> startDateEndDate)
        {
            return null;
        }

        protected override void PrepareChartData()
        {
            // With no raw data the chart and axis bounds stay untouched; otherwise the series are
            // rebuilt and the axis is fitted to the sessions.
            if (RawData?.Any() == true)
            {
                UpdateChartData();
                SetupChartPropertiesForData();
            }
        }

        protected override void IngestNewData(IList<DataManipulation.ITimelineSourceData> addedNewData)
        {
            if (addedNewData?.Any() == true)
            {
                foreach (var item in addedNewData)
                {
                    // Each item is cast to ProjectSession and merged into the existing series by
                    // the helper.
                    DataManipulation.ChartDataHelper.Ingest_TimelineChartData_session_tick<LiveCharts.Wpf.SessionSeries>(
                        SeriesCollection, item as Models.ProjectSession);
                }
                // One label per series (its user), and each session on the row of its user's label.
                Labels = SeriesCollection.Select(x => x.Title).ToList();
                // Labels.IndexOf returns the first match, so series with the same title share one
                // row.
                foreach (var series in SeriesCollection)
                    series.Values.OfType<ProjectSessionChartPointVM>().ToList().ForEach(x => x.Row = Labels.IndexOf(series.Title));
            }
        }

        internal void CancelPreviousRequest()
        {
            if (cancellationTokenSource != null)
                cancelPreviousRequest = true;
        }

        internal void HandleRangeChanged(DateTime minDate, DateTime maxDate)
        {
            // Weekend shading is redrawn at once; the fetch runs without being awaited, so this
            // returns before any data arrives, and errors are handled inside the fetch.
            RecalculateWeekendSections(minDate, maxDate);
            FetchSessionsOnPanningAsync(minDate, maxDate).ConfigureAwait(false);
        }

        internal void RecalculateWeekendSections(DateTime minDate, DateTime maxDate)
        {
            // Finds the first Sunday on or after the given day and returns the midnight after it;
            // a Saturday gives the Monday two days later and a Sunday the next day.
            DateTime GetStartOfTheDayMonday(DateTime startTime)
            {
                for (DateTime i = startTime.Date; ; i = i.AddDays(1))
                {
                    if (i.DayOfWeek == DayOfWeek.Sunday)
                    {
                        return i.AddDays(1).Date;
                    }
                }
            }
            WeekendSections.Clear();
            // Walks whole days from the first to the last day of the range; each pass moves the
            // day forward, so the loop always ends.
            for (DateTime day = minDate.Date; day <= maxDate.Date;)
            {
                switch (day.DayOfWeek)
                {
                    case DayOfWeek.Saturday:
                    case DayOfWeek.Sunday:
                        var nextMondayStart = GetStartOfTheDayMonday(day);
                        // The band begins at the weekend day's midnight and is as wide as the time
                        // up to Monday midnight, so a range that starts on a Sunday gets a one-day
                        // band, and a band may reach past maxDate.
                        AxisSection section = new AxisSection
                        {
                            Value = day.Ticks / MINNUTE_TICKS,
                            SectionWidth = (nextMondayStart - day).Ticks / MINNUTE_TICKS,
                            DisableAnimations = true,
                            Fill = new SolidColorBrush(Colors.Beige) { Opacity = 0.6 }
                        };
                        WeekendSections.Add(section);
                        // Jumping to Monday keeps the Sunday of the same weekend from adding a
                        // second band.
                        day = nextMondayStart;
                        break;
                    default:
                        day = day.AddDays(1);
                        break;
                }
            }
        }

        void populateDateRangeOptions()
        {
            // The four options are listed from the narrowest to the widest.
            _dateRangeOptions = ListUtils.New(new DateRangeOption(DateRangeType.FourHours), new DateRangeOption(DateRangeType.OneDay), new DateRangeOption(DateRangeType.ThreeDays), new DateRangeOption(DateRangeType.SevenDays));
        }

        private bool hasPannedEnough(DateTime newStartDate)
        {
            if (LastFetchedStartDate.HasValue)
            {
                if ((LastFetchedStartDate.Value - newStartDate) > TimeSpan.FromDays(1))
                {
                    return true;
                }
            }
            return false;
        }

        async Task FetchSessionsOnPanningAsync(DateTime startDate, DateTime endDate)
        {
            if (HasMoreData)
            {
                // A new token source is made for each call.
                cancellationTokenSource = new CancellationTokenSource();
                var wasCancelled = false;
                // Kept so that a failed or cancelled fetch can restore the range and let a later
                // pan request it again.
                var previousLoadedDataRange = loadedDataRange;
                try
                {
                    {
                        // On the first call the requested window becomes the loaded range as it
                        // stands.
                        if (loadedDataRange == null)
                        {
                            loadedDataRange = new Tuple<DateTime, DateTime>(startDate, endDate);
                        }
                        else
                        {
                            DateTime? requestFetchMin = null;
                            DateTime? requestFetchMax = null;
                            if (startDate < loadedDataRange.Item1)
                            {
                                requestFetchMin = startDate;
                            }
                            if (endDate > loadedDataRange.Item2)
                            {
                                requestFetchMax = endDate;
                            }
                            // A window that lies wholly inside the loaded range needs no request.
                            // The finally block still runs, so SetNormalCursor is called here as
                            // well.
                            if (!requestFetchMin.HasValue && !requestFetchMax.HasValue)
                            {
                                return;
                            }
                            if (!requestFetchMin.HasValue)
                            {
                                requestFetchMin = loadedDataRange.Item1;
                            }
                            if (!requestFetchMax.HasValue)
                            {
                                requestFetchMax = loadedDataRange.Item2;
                            }
                            // The loaded range grows to cover the new window on whichever side it
                            // reached past; for example, loaded 10:00–14:00 and a request for
                            // 08:00–12:00 gives 08:00–14:00.
                            loadedDataRange = new Tuple<DateTime, DateTime>(requestFetchMin.Value, requestFetchMax.Value);
                        }

                        #region Check loadedDataRange and figure out what new request are to be fetched
                        SetBusyCursor();
                        // The whole requested window is fetched, not only the part outside the old
                        // range, and its local bounds are sent as UTC.
                        var newSessions = await FetchSessionsAsync(new Tuple<DateTime?, DateTime?>(
                            startDate.ToUniversalTime(), endDate.ToUniversalTime()), cancellationTokenSource.Token).ConfigureAwait(false);

                        if (newSessions?.Any() == true)
                        {
                            // ConfigureAwait(false) may resume on a pool thread, so the ingest is
                            // sent to the dispatcher, which owns the bound series.
                            Dispatcher.Invoke(() => IngestNewData(newSessions));
                        }

                        #endregion
                    }
                }
                catch (OperationCanceledException)
                {
                    wasCancelled = true;
                    // Exceptions other than cancellation are handled the same way; in both cases
                    // SetNormalCursor is skipped in finally.
                    loadedDataRange = previousLoadedDataRange;
                    //Do nothing!
                }
                catch (Exception ex)
                {
                    wasCancelled = true;
                    loadedDataRange = previousLoadedDataRange;
                }
                finally
                {
                    if (!wasCancelled)
                        SetNormalCursor();
                }
            }
        }

        async Task<List<DataManipulation.ITimelineSourceData>> FetchSessionsAsync(Tuple<DateTime?, DateTime?> startDateEndDate, CancellationToken cancellationToken = default)
        {
            // Asks for this project's sessions between the two bounds, passing null for the fourth
            // argument and the caller's cancellation token.
            var projectSessions = await MelreNixAppHelper.Instance.GetProjectSessionAsync(ProjectInfo.ProjectCookieGuid, startDateEndDate.Item1, startDateEndDate.Item2, null, cancellationToken).ConfigureAwait(false);

            // A null reply gives null, which the caller treats as no new sessions.
            return projectSessions?.Select(x => x as DataManipulation.ITimelineSourceData).ToList();
        }

        void SetupChartPropertiesForData()
        {
            RecalculateMinMaxTickValues(out var minDate, out var maxDate);
            RecalculateWeekendSections(minDate, maxDate);
        }

        void RecalculateMinMaxTickValues(out DateTime minDate, out DateTime maxDate)
        {
            // Items that are not ProjectSession become null here. If no session has an opened
            // time, Min throws because the sequence is empty, and Max does the same for the alive
            // time.
            minDate = RawData
                .Select(x => x as Models.ProjectSession)
                .Where(x => x.OpenedTimeLocal.HasValue).Min(x => x.OpenedTimeLocal.Value);
            maxDate = RawData.Select(x => x as Models.ProjectSession).Where(x => x.TimeTillAliveLocal.HasValue).Max(x => x.TimeTillAliveLocal.Value);

            // The bounds get 30 axis units of margin on each side; for example, sessions from
            // 09:00 to 17:00 give an axis from 08:30 to 17:30.
            MinTickValue = (minDate.Ticks - (MINNUTE_TICKS * 30)) / MINNUTE_TICKS;
            MaxTickValue = (maxDate.Ticks + (MINNUTE_TICKS * 30)) / MINNUTE_TICKS;
        }

        void UpdateChartData()
        {
            // The helper returns the series as Item1 and their row labels as Item2.
            var chart_tupleResult = DataManipulation.ChartDataHelper.Prepare_TimelineChartData_session_tick<SessionSeries>(this.RawData);
            var sessions = chart_tupleResult.Item1;

            // A new collection is assigned instead of being cleared, so the setter raises a change
            // for any bound chart.
            SeriesCollection = new SeriesCollection();
            SeriesCollection.AddRange(sessions.Select(x => x as LiveCharts.Definitions.Series.ISeriesView).ToList());
            this.Labels = chart_tupleResult.Item2;
        }

        /// <summary>
        /// Charting.For sets a global LiveCharts mapping for the point type, so every chart that
        /// plots ProjectSessionChartPointVM uses it, and each new timeline registers it again. A
        /// session shows an end only when EndTime has a value, and the active and inactive slots
        /// both come from GetActiveOrInactiveSlots.
        /// </summary>
        static void SetMapper()
        {
            // Each session is drawn on the row (Y) of its user's label. A null point maps
            // to NaN so it is not plotted. Sync markers come only from sync stats that have a
            // start time.
            Charting.For<ProjectSessionChartPointVM>(LiveCharts.Configurations.Mappers.Session<ProjectSessionChartPointVM>()
                .YStart((data, index) => data.Row).XStart(data => data?.StartTimeTick ?? double.NaN)
                .Y((data, index) => data.Row).X(data => data?.TimeTillAliveTick ?? double.NaN).HasEnd(data => data.EndTime.HasValue)
    .XSessionEventPoints(data => data.ProjectSession?.SyncStats?.Where(x => x.StartTime.HasValue)?.Select(x => new Tuple<double, string>(x.StartTimeTick, "Sync: " + x.StartTimeLocal_friendly))?.ToList())
    .ActiveSlotPoints(data => data.GetActiveOrInactiveSlots(true))
    .InActiveSlotPoints(data => data.GetActiveOrInactiveSlots(false))
    .StartXTooltip(data => data.StartTime_friendly)
    .XTooltip(data => data.EndTime_friendly)
    .LengthTooltip(data => data.SessionDuration_friendly)
                , LiveCharts.SeriesOrientation.All);
        }
        #endregion


        #region INPC Handlers

        /// <summary>
        /// Turns a ZoomLevel change into a range option and a window around the zoom point, then
        /// fetches for it; exceptions are swallowed and leave the window as it was.
        /// </summary>
        private void ProjectSessionTimeline_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName == nameof(ZoomLevel))
                {
                    Tuple<DateTime, DateTime> optedRange = null;
                    switch (ZoomLevel)
                    {
                        case -2: //7 days
                            // The backing field is written, not the property, because the
                            // property's setter calls SetZoomLevel, which would set ZoomLevel
                            // again and re-enter this handler.
                            selectedDateRangeOption = DateRangeOptions.FirstOrDefault(x => x.DateRangeType == DateRangeType.SevenDays);
                            optedRange = GetDateRange(ZoomPointDateTime.Value, 7);
                            break;
                        case -1: //3 days
                            selectedDateRangeOption = DateRangeOptions.FirstOrDefault(x => x.DateRangeType == DateRangeType.ThreeDays);
                            optedRange = GetDateRange(ZoomPointDateTime.Value, 3);
                            break;
                        case 0: //1 day
                            selectedDateRangeOption = DateRangeOptions.FirstOrDefault(x => x.DateRangeType == DateRangeType.OneDay);
                            optedRange = GetDateRange(ZoomPointDateTime.Value, 1);
                            break;
                        case 1: //4 hours
                            selectedDateRangeOption = DateRangeOptions.FirstOrDefault(x => x.DateRangeType == DateRangeType.FourHours);
                            optedRange = GetHoursRange(ZoomPointDateTime.Value, 4);
                            break;
                        default:
                            break;
                    }

                    // Refreshed even for an unknown level, since the field may have changed
                    // without its own notification.
                    RefreshProperty(nameof(SelectedDateRangeOption));

                    // Unknown levels give no range, so the axis and data stay as they are.
                    if (optedRange != null)
                    {
                        MinTickValue = optedRange.Item1.Ticks / MINNUTE_TICKS;
                        MaxTickValue = optedRange.Item2.Ticks / MINNUTE_TICKS;
                        HandleRangeChanged(MinDateTime, MaxDateTime);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Maps a range type to its zoom level; an unknown type leaves ZoomLevel unchanged.
        /// </summary>
        void SetZoomLevel()
        {
            if (selectedDateRangeOption != null)
            {
                switch (selectedDateRangeOption.DateRangeType)
                {
                    case DateRangeType.FourHours:
                        ZoomLevel = 1;
                        break;
                    case DateRangeType.OneDay:
                        ZoomLevel = 0;
                        break;
                    case DateRangeType.ThreeDays:
                        ZoomLevel = -1;
                        break;
                    case DateRangeType.SevenDays:
                        ZoomLevel = -2;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Builds a window of rangeDays whole days around baseDate, or one ending just after now if
        /// the window would reach today.
        /// </summary>
        private Tuple<System.DateTime, System.DateTime> GetDateRange(DateTime baseDate, int rangeDays)
        {
            double daysDiffLeft, daysDiffRight;

            // An odd count centres the window: 7 gives three days on each side and 1 gives
            // baseDate's own day. An even count puts one more day on the left: 4 gives two before
            // and one after.
            if (rangeDays % 2 == 1) daysDiffLeft = daysDiffRight = (rangeDays - 1) / 2;
            else
            {
                daysDiffLeft = daysDiffRight = rangeDays / 2;
                daysDiffRight--;
            }

            var minTime = DateTime.Now;
            DateTime startTime;
            DateTime endTime;

            // Last tick of the window's final day, used to test whether the window would reach
            // today.
            var sev_da = baseDate.Date.AddDays(daysDiffRight + 1).AddTicks(-1);

            // Reaching today pins the window to end 30 minutes after now: three days gives
            // midnight two days ago up to now plus 30 minutes.
            if (sev_da >= minTime.Date)
            {
                startTime = minTime.Date.AddDays(-(rangeDays - 1));
                endTime = minTime.AddMinutes(30);
            }
            else
            {
                // Otherwise the window runs from midnight of the first day to the last tick of the
                // final day; three days around day D gives D-1 at midnight to the end of D+1.
                startTime = baseDate.AddDays(-daysDiffLeft).Date;
                endTime = baseDate.Date.AddDays(daysDiffRight + 1).AddTicks(-1);
            }

            return new Tuple<DateTime, DateTime>(startTime, endTime);
        }

        /// <summary>
        /// Like GetDateRange but in hours and without rounding to midnight; four hours gives two
        /// hours before baseDate and one hour plus the base hour after it.
        /// </summary>
        private Tuple<DateTime, DateTime> GetHoursRange(DateTime baseDate, int rangeHours)
        {
            double hoursDiffLeft, hoursDiffRight;

            if (rangeHours % 2 == 1) hoursDiffLeft = hoursDiffRight = (rangeHours - 1) / 2;
            else
            {
                hoursDiffLeft = hoursDiffRight = rangeHours / 2;
                hoursDiffRight--;
            }

            var minTime = DateTime.Now;
            DateTime startTime;
            DateTime endTime;

            var baa = baseDate.AddHours(hoursDiffRight + 1).AddTicks(-1);
            // For four hours the test value is baseDate plus two hours less one tick; if that is
            // at or past now, the window becomes the four hours before now plus 30 minutes.
            if (baa >= minTime)
            {
                startTime = minTime.AddHours(-rangeHours);
                endTime = minTime.AddMinutes(30);
            }
            else
            {
                // Otherwise, for four hours around 12:00, the window runs from 10:00 to one tick
                // before 14:00.
                startTime = baseDate.AddHours(-hoursDiffLeft);
                endTime = baseDate.AddHours(hoursDiffRight + 1).AddTicks(-1);
            }

            return new Tuple<DateTime, DateTime>(startTime, endTime);
        }

        #endregion

        #region IDisposable
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The subscription holds a strong reference, so without this the aggregator would
                // keep the timeline alive and keep sending it sessions.
                SoapApplication.EventAggregator.GetEvent<ProjectSessionReceivedEvent>().Unsubscribe(OnSignalRDataReceived);
            }

            base.Dispose(disposing);
        }
        #endregion
    }
}
