// Stand-in for LiveCharts 0.9 (core): axis windows, range events (LiveCharts.Events) and the
// nearest-point lookup on a series.
using System;
using System.Linq;
using LiveCharts.Definitions.Series;

namespace LiveCharts
{
    /// <summary>
    /// One way of labelling an axis: a window axis asks its windows which values are separators
    /// and headers and how to format them.
    /// </summary>
    public abstract class AxisWindow
    {
        /// <summary>The narrowest gap, in pixels, this window accepts between two separators.</summary>
        public abstract double MinimumSeparatorWidth { get; }

        /// <summary>Whether the label at x opens a new group (a new day, say); none does unless a
        /// window says so.</summary>
        public virtual bool IsHeader(double x) => false;

        public abstract string FormatAxisLabel(double x);
    }

    public static class Extentions
    {
        /// <summary>The point of the series nearest to value along the given axis, or null.</summary>
        public static ChartPoint ClosestPointTo(this ISeriesView series, double value, AxisOrientation orientation)
        {
            if (series?.Values == null) return null;
            return series.Values.GetPoints(series)
                .Where(p => !double.IsNaN(orientation == AxisOrientation.X ? p.X : p.Y))
                .OrderBy(p => Math.Abs((orientation == AxisOrientation.X ? p.X : p.Y) - value))
                .FirstOrDefault();
        }
    }
}

namespace LiveCharts.Events
{
    public class RangeChangedEventArgs : EventArgs
    {
        public double Range { get; set; }
        public object Axis { get; set; }
    }

    public class PreviewRangeChangedEventArgs : RangeChangedEventArgs
    {
        public double PreviewMinValue { get; set; }
        public double PreviewMaxValue { get; set; }
        /// <summary>Set to true to keep the axis at its current range.</summary>
        public bool Cancel { get; set; }
    }

    public delegate void RangeChangedHandler(RangeChangedEventArgs eventArgs);

    public delegate void PreviewRangeChangedHandler(PreviewRangeChangedEventArgs eventArgs);
}
