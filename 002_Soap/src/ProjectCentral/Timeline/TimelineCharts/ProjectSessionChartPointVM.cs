/*
 * Wraps a ProjectSession so LiveCharts can plot it, and exposes its times both as DateTimes with
 * display strings and as axis positions. Those positions are ticks divided by MINUTE_TICKS, the
 * scale CustomDateAxisWindow multiplies back. GetActiveOrInactiveSlots splits the session into
 * range tuples with labels for drawing. Instances come only from the two factories, because the
 * constructor is private. Create refuses sessions without an opened time, which is what the
 * properties rely on when reading StartTime.
 */
using LiveCharts;
using Soap.Models;
using Soap.ProjectCentral.DataManipulation;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.ProjectCentral.Timeline.TimelineCharts
{
    /// <summary>
    /// Wrapper class to accomadate the use of ProjectSession
    /// for Livecharts.  Implements IObservableChartPoint and
    /// uses PointChanged from the interface.
    ///
    /// In addition, exposes a set of fields from ProjectSession
    /// together with their friendly values.
    /// </summary>
    public class ProjectSessionChartPointVM : IObservableChartPoint
    {
        /// <summary>
        /// Changing ProjectSession raises nothing by itself, so code that mutates the session must
        /// call RaisePointChangedEvent for the chart to redraw this point.
        /// </summary>
        public event Action PointChanged;

        public static readonly long MINUTE_TICKS = ChartDataHelper.MINUTE_TICKS;

        public ProjectSession ProjectSession { get; set; }

        /// <summary>The chart row of the session's user: the index of its series and label.</summary>
        public int Row { get; set; }

        internal void RaisePointChangedEvent()
        {
            PointChanged?.Invoke();
        }

        /// <summary>
        /// Reads .Value on the session's OpenedTimeLocal. Create only builds instances whose
        /// session has that value, and a CreateNoData instance has no session, so the result is
        /// null.
        /// </summary>
        public DateTime? StartTime => ProjectSession?.OpenedTimeLocal.Value;

        public string StartTime_friendly
        {
            get
            {
                if (StartTime.HasValue)
                {
                    return DateTimeUtilsLocale.GetUserFriendlyShortDateAndTime(StartTime.Value, false);
                }
                return string.Empty;
            }
        }

        public DateTime? EndTime => ProjectSession?.ClosedTimeLocal;

        public string EndTime_friendly
        {
            get
            {
                if (EndTime.HasValue)
                {
                    return DateTimeUtilsLocale.GetUserFriendlyShortDateAndTime(EndTime.Value, false);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Measured up to TimeTillAliveLocal, not EndTime. A start of 09:00 and alive-until 10:30
        /// give 1:30 even if the session is still open.
        /// </summary>
        public TimeSpan? SessionDuration
        {
            get
            {
                if (TimeTillAliveLocal.HasValue)
                {
                    return TimeTillAliveLocal.Value - StartTime.Value;
                }
                return null;
            }
        }

        public string SessionDuration_friendly
        {
            get
            {
                if (SessionDuration.HasValue)
                {
                    var friendlyDuration = DateTimeUtilsLocale.GetUserFriendlyTimeSpan(SessionDuration.Value);
                    // No closed time means the session is still running, so a "+" is appended to
                    // mark the duration as a lower bound.
                    if (!EndTime.HasValue)
                    {
                        return friendlyDuration + "+";
                    }
                    return friendlyDuration;
                }
                return null;
            }
        }

        public DateTime? TimeTillAliveLocal => ProjectSession?.TimeTillAliveLocal;

        /// <summary>
        /// Example: a stored Value of 4500 gives 4.5. A missing session gives 0.
        /// </summary>
        public double Value => (ProjectSession?.Value ?? 0) / 1000d;

        /// <summary>
        /// The division happens in long before the conversion to double, so a time of 2.5 units
        /// lands on 2. A missing time gives NaN instead of a position.
        /// </summary>
        public double StartTimeTick => (StartTime?.Ticks / MINUTE_TICKS) ?? double.NaN;

        public double EndTimeTick => (EndTime?.Ticks / MINUTE_TICKS) ?? double.NaN;

        public double TimeTillAliveTick => (TimeTillAliveLocal?.Ticks / MINUTE_TICKS) ?? double.NaN;

        /// <summary>
        /// Walks the inactive slots that have both times, in their stored order. Each slot yields
        /// an active range from the previous end to the slot's start, plus the inactive slot
        /// itself. Each tuple holds the start and end in axis units and a label. Example: start
        /// 09:00, inactive 09:20–09:30, alive until 10:00 gives active [09:00–09:20] and
        /// [09:30–10:00], or inactive [09:20–09:30].
        /// </summary>
        public List<Tuple<double, double, string>> GetActiveOrInactiveSlots(bool getActiveSlots)
        {
            var lst_activeSlots = new List<Tuple<double, double, string>>();
            if (ProjectSession != null)
            {
                // The Where query is lazy, so both Any and foreach re-run the filter over
                // InactiveSlots.
                var inactiveSlots = ProjectSession
                    .InactiveSlots?.Where(x => x.StartTimeLocal.HasValue && x.EndTimeLocal.HasValue);

                if (inactiveSlots != null && inactiveSlots.Any())
                {
                    var previous_EndDateTime = StartTime;
                    foreach (var item in inactiveSlots)
                    {
                        var activeSlot_Duration = item.StartTimeLocal.Value - previous_EndDateTime.Value;
                        var activeSlot = new Tuple<double, double, string>(
                            previous_EndDateTime.Value.Ticks / MINUTE_TICKS,
                            item.StartTimeLocal.Value.Ticks / MINUTE_TICKS,
                            "Active " + DateTimeUtilsLocale.GetUserFriendlyTimeSpan(activeSlot_Duration) + " of " + SessionDuration_friendly);

                        var inactiveSlot_Duration = item.EndTimeLocal.Value - item.StartTimeLocal.Value;
                        var inactiveSlot = new Tuple<double, double, string>(
                            item.StartTimeLocal.Value.Ticks / MINUTE_TICKS,
                            item.EndTimeLocal.Value.Ticks / MINUTE_TICKS,
                            "Inactive " + DateTimeUtilsLocale.GetUserFriendlyTimeSpan(inactiveSlot_Duration) + " of " + SessionDuration_friendly);

                        // The next active range starts where this inactive slot ended.
                        previous_EndDateTime = item.EndTimeLocal;

                        if (getActiveSlots)
                        {
                            lst_activeSlots.Add(activeSlot);
                        }
                        else
                        {
                            lst_activeSlots.Add(inactiveSlot);
                        }
                    }
                    if (getActiveSlots && previous_EndDateTime.HasValue)
                    {
                        // If TimeTillAliveLocal is null, this lifted comparison is false, so no
                        // trailing active range is added.
                        if (TimeTillAliveLocal > previous_EndDateTime.Value)
                        {
                            var final_activeSlot_Duration = TimeTillAliveLocal.Value - previous_EndDateTime.Value;
                            var final_activeSlot = new Tuple<double, double, string>(
                                previous_EndDateTime.Value.Ticks / MINUTE_TICKS,
                                TimeTillAliveLocal.Value.Ticks / MINUTE_TICKS,
                                $"active {DateTimeUtilsLocale.GetUserFriendlyTimeSpan(final_activeSlot_Duration)} of {SessionDuration_friendly} session");
                            lst_activeSlots.Add(final_activeSlot);
                        }
                    }
                }
                else
                {
                    // With no usable inactive slots, the whole session is one active range from
                    // start to alive-until. Asking for inactive slots returns an empty list.
                    if(getActiveSlots)
                    {
                        lst_activeSlots.Add(new Tuple<double, double, string>(this.StartTimeTick, this.TimeTillAliveTick, SessionDuration_friendly));
                    }
                }
            }
            return lst_activeSlots;
        }
        private ProjectSessionChartPointVM()
        {
        }
        /// <summary>
        /// An empty point: all times are null, tick positions are NaN and Value is 0.
        /// </summary>
        public static ProjectSessionChartPointVM CreateNoData()
        {
            return new ProjectSessionChartPointVM();
        }

        /// <summary>
        /// Returns null, not a no-data point, when the session or its opened time is missing, so
        /// callers must check for null before adding the result to a series.
        /// </summary>
        public static ProjectSessionChartPointVM Create(ProjectSession projectSession)
        {
            return projectSession is null || !projectSession.OpenedTimeLocal.HasValue ? null : new ProjectSessionChartPointVM { ProjectSession = projectSession };
        }
    }
}
