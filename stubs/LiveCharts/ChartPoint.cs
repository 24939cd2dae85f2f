// Stand-in for LiveCharts 0.9 (core): ChartPoint, one value of a series after mapping, with the
// session values (start, end flag, slots, events, tooltips) that the session mapper fills.
using System;
using System.Collections.Generic;
using LiveCharts.Definitions.Charts;
using LiveCharts.Definitions.Points;
using LiveCharts.Definitions.Series;

namespace LiveCharts
{
    public class ChartPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
        /// <summary>Index of the value in its series.</summary>
        public int Key { get; internal set; }
        /// <summary>The value this point was mapped from.</summary>
        public object Instance { get; internal set; }
        public ISeriesView SeriesView { get; internal set; }
        public IChartView ChartView => SeriesView?.Model?.Chart?.View;
        public IChartPointView View { get; set; }
        /// <summary>Point brushes (WPF brushes); null leaves the series brushes.</summary>
        public object Fill { get; set; }
        public object Stroke { get; set; }

        // Session values
        public double XStart { get; set; } = double.NaN;
        public double YStart { get; set; } = double.NaN;
        public bool HasEnd { get; set; }
        public List<Tuple<double, string>> XSessionEvents { get; set; }
        public List<Tuple<double, double, string>> ActiveSlots { get; set; }
        public List<Tuple<double, double, string>> InactiveSlots { get; set; }
        public string XStartTooltip { get; set; }
        public string XTooltip { get; set; }
        public string LengthTooltip { get; set; }
    }

    /// <summary>A value that tells its series when it has changed, so the chart redraws it.</summary>
    public interface IObservableChartPoint
    {
        event Action PointChanged;
    }
}
