// Stand-in for LiveCharts 0.9 (core): the chart model (LiveCharts.Charts) that series algorithms
// draw against, and the axis scaling helpers (LiveCharts.Helpers).
using System.Collections.Generic;
using LiveCharts.Charts;
using LiveCharts.Definitions.Charts;
using LiveCharts.Definitions.Series;
using LiveCharts.Dtos;

namespace LiveCharts.Charts
{
    /// <summary>The limits of one axis, in chart values.</summary>
    public class AxisCore
    {
        public double BotLimit { get; set; }
        public double TopLimit { get; set; }
    }

    public class ChartCore
    {
        public ChartCore(IChartView view)
        {
            View = view;
        }

        public IChartView View { get; }
        /// <summary>The plot area, in pixels, inside the chart's drawing canvas.</summary>
        public CoreRectangle DrawMargin { get; } = new CoreRectangle();
        public List<AxisCore> AxisX { get; } = new List<AxisCore> { new AxisCore() };
        public List<AxisCore> AxisY { get; } = new List<AxisCore> { new AxisCore() };
    }

    public abstract class SeriesAlgorithm
    {
        protected SeriesAlgorithm(ISeriesView view)
        {
            View = view;
        }

        public ISeriesView View { get; }
        /// <summary>The chart the series is drawn in; set by the chart before each update.</summary>
        public ChartCore Chart { get; set; }

        /// <summary>Places (draws or moves) the series' points inside Chart.DrawMargin.</summary>
        public abstract void Update();
    }
}

namespace LiveCharts.Helpers
{
    public static class ChartFunctions
    {
        /// <summary>
        /// Converts a chart value to pixels inside the draw margin. X grows to the right, Y grows
        /// upwards, so a Y value at the axis top limit lands on pixel 0.
        /// </summary>
        public static double ToDrawMargin(double value, AxisOrientation source, ChartCore chart)
        {
            var axis = source == AxisOrientation.X ? chart.AxisX[0] : chart.AxisY[0];
            var length = source == AxisOrientation.X ? chart.DrawMargin.Width : chart.DrawMargin.Height;
            var range = axis.TopLimit - axis.BotLimit;
            if (range == 0) return source == AxisOrientation.X ? 0 : length;
            var unit = (value - axis.BotLimit) / range * length;
            return source == AxisOrientation.X ? unit : length - unit;
        }

        /// <summary>The reverse of ToDrawMargin: a pixel inside the draw margin to a chart value.</summary>
        public static double FromDrawMargin(double pixel, AxisOrientation source, ChartCore chart)
        {
            var axis = source == AxisOrientation.X ? chart.AxisX[0] : chart.AxisY[0];
            var length = source == AxisOrientation.X ? chart.DrawMargin.Width : chart.DrawMargin.Height;
            if (length == 0) return axis.BotLimit;
            var unit = source == AxisOrientation.X ? pixel : length - pixel;
            return axis.BotLimit + unit / length * (axis.TopLimit - axis.BotLimit);
        }
    }
}
