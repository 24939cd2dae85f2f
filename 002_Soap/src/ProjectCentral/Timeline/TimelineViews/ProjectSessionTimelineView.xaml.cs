/*
 * Code-behind for the project session chart. It turns axis range changes into DateTime bounds for
 * its ProjectSessionTimeline view model, refuses zooms below a minimum span, and maps mouse-wheel
 * movement to a zoom anchor and a bounded zoom level. The view model is read from DataContext on
 * each use, so the handlers leave it untouched when the context is missing or of another type.
 */
using System;
using System.Windows;
using System.Windows.Input;
using LiveCharts;
using LiveCharts.Defaults;
using LiveCharts.Events;
using LiveCharts.Wpf;
using LiveCharts.Wpf.Charts.Base;
using Soap.Properties;
using Soap.ProjectCentral.Timeline.TimelineCharts;
using Soap.Windows;

namespace Soap.ProjectCentral.Timeline.TimelineViews
{
    public partial class ProjectSessionTimelineView 
    {
        public ProjectSessionTimelineView()
        {
            InitializeComponent();
        }

        internal ProjectSessionTimeline VM => DataContext as ProjectSessionTimeline;

        #region Events
        private void winAxis_RangeChanged(RangeChangedEventArgs eventArgs)
        {
            // Axis values are counted in units of MINNUTE_TICKS, so multiplying by that constant
            // and truncating to long gives DateTime ticks for the visible start and end.
            VM?.HandleRangeChanged(new DateTime((long)(winAxis.MinValue * ProjectSessionTimeline.MINNUTE_TICKS)),new DateTime((long)(winAxis.MaxValue * ProjectSessionTimeline.MINNUTE_TICKS)));
        }

        private void winAxis_PreviewRangeChanged(PreviewRangeChangedEventArgs eventArgs)
        {
            var rangeLength = eventArgs.PreviewMaxValue - eventArgs.PreviewMinValue;
            // A range narrower than 7 axis units is refused. For example, a range from 100 to 105
            // spans 5, so that zoom is cancelled and the axis keeps its previous range.
            if (rangeLength < 7)
            {
                eventArgs.Cancel = true; //cancel the zoom
                return;
            }
        }

        private void chart_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var chart = sender as CartesianChart;
            if (chart == null) return;
            var point = e.GetPosition(chart);
            // Converts the pointer position to chart coordinates so the nearest point on the first
            // series along X can become the zoom anchor.
            var chartPoint = chart.ConvertToChartValues(point);

            if (chart.Series.Count > 0)
            {
                var closestPoint = chart.Series[0].ClosestPointTo(chartPoint.X, AxisOrientation.X);

                if (closestPoint != null && VM != null)
                    VM.ZoomPoint = closestPoint.X;
            }

            if (VM == null) return;

            // Wheel up adds one level up to a maximum of 1, and wheel down removes one down to a
            // minimum of -2. At level 1 a further wheel up leaves ZoomLevel unchanged.
            if (e.Delta > 0)
            {
                if (VM.ZoomLevel < 1)
                    VM.ZoomLevel = VM.ZoomLevel + 1;
            }
            else
            {
                if (VM.ZoomLevel > -2)
                    VM.ZoomLevel = VM.ZoomLevel - 1;
            }
        }
        #endregion
    }
}
