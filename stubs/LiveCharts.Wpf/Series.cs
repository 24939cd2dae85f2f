// Stand-in for LiveCharts.Wpf 0.9: the WPF series base and the line and column series.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using LiveCharts.Charts;
using LiveCharts.Definitions.Series;
using LiveCharts.Helpers;

namespace LiveCharts.Wpf
{
    public abstract class Series : FrameworkElement, ISeriesView
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            nameof(Title), typeof(string), typeof(Series), new PropertyMetadata(null, OnChanged));
        public static readonly DependencyProperty ValuesProperty = DependencyProperty.Register(
            nameof(Values), typeof(IChartValues), typeof(Series), new PropertyMetadata(null, OnValuesChanged));
        public static readonly DependencyProperty FillProperty = DependencyProperty.Register(
            nameof(Fill), typeof(Brush), typeof(Series), new PropertyMetadata(null, OnChanged));
        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register(
            nameof(Stroke), typeof(Brush), typeof(Series), new PropertyMetadata(null, OnChanged));
        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register(
            nameof(StrokeThickness), typeof(double), typeof(Series), new PropertyMetadata(2d, OnChanged));
        public static readonly DependencyProperty StrokeDashArrayProperty = DependencyProperty.Register(
            nameof(StrokeDashArray), typeof(DoubleCollection), typeof(Series), new PropertyMetadata(null, OnChanged));

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public IChartValues Values { get => (IChartValues)GetValue(ValuesProperty); set => SetValue(ValuesProperty, value); }
        public Brush Fill { get => (Brush)GetValue(FillProperty); set => SetValue(FillProperty, value); }
        public Brush Stroke { get => (Brush)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
        public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty); set => SetValue(StrokeThicknessProperty, value); }
        public DoubleCollection StrokeDashArray { get => (DoubleCollection)GetValue(StrokeDashArrayProperty); set => SetValue(StrokeDashArrayProperty, value); }

        /// <summary>The mapper for this series; null uses the one registered with Charting.For.</summary>
        public object Configuration { get; set; }
        /// <summary>Formats a point for labels and tooltips; by default its Y value.</summary>
        public Func<ChartPoint, string> LabelPoint { get; set; } = p => p.Y.ToString();
        public SeriesAlgorithm Model { get; protected set; }

        /// <summary>Whether data-derived axis limits get half a unit of room on each side, so that
        /// bars and rows at the ends are drawn whole.</summary>
        internal virtual bool PadsToUnit => false;

        /// <summary>Raised when the series or its values change, so the chart redraws.</summary>
        internal event Action Changed;

        /// <summary>Removes every shape of the series from the chart.</summary>
        internal abstract void Erase(ChartCore chart);

        internal IEnumerable<ChartPoint> ActualPoints() => Values?.GetPoints(this) ?? Enumerable.Empty<ChartPoint>();

        private static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((Series)d).Changed?.Invoke();

        private static void OnValuesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var series = (Series)d;
            if (e.OldValue is IChartValues oldValues) oldValues.Changed -= series.RaiseChanged;
            if (e.NewValue is IChartValues newValues) newValues.Changed += series.RaiseChanged;
            series.RaiseChanged();
        }

        private void RaiseChanged() => Changed?.Invoke();
    }

    /// <summary>A polyline through the points, in value order.</summary>
    public class LineSeries : Series
    {
        private readonly Polyline _line = new Polyline();

        public LineSeries()
        {
            Model = new LineAlgorithm(this);
        }

        /// <summary>0 draws straight segments (the only kind this stand-in draws).</summary>
        public double LineSmoothness { get; set; } = .7;

        /// <summary>The shape drawn at each point; null draws none.</summary>
        public System.Windows.Media.Geometry PointGeometry { get; set; }

        internal override void Erase(ChartCore chart) => chart.View.RemoveFromDrawMargin(_line);

        private sealed class LineAlgorithm : SeriesAlgorithm
        {
            private readonly LineSeries _series;

            public LineAlgorithm(LineSeries series) : base(series)
            {
                _series = series;
            }

            public override void Update()
            {
                var line = _series._line;
                line.Stroke = _series.Stroke;
                line.StrokeThickness = _series.StrokeThickness;
                line.StrokeDashArray = _series.StrokeDashArray;
                line.Visibility = _series.Visibility;
                Panel.SetZIndex(line, Panel.GetZIndex(_series));
                line.Points = new PointCollection(_series.ActualPoints()
                    .Where(p => !double.IsNaN(p.X) && !double.IsNaN(p.Y))
                    .Select(p => new Point(ChartFunctions.ToDrawMargin(p.X, AxisOrientation.X, Chart),
                        ChartFunctions.ToDrawMargin(p.Y, AxisOrientation.Y, Chart))));
                Chart.View.EnsureElementBelongsToCurrentDrawMargin(line);
            }
        }
    }

    /// <summary>One bar per point, from zero (or the axis bottom) up to the point's Y.</summary>
    public class ColumnSeries : Series
    {
        private readonly List<Rectangle> _bars = new List<Rectangle>();

        public ColumnSeries()
        {
            Model = new ColumnAlgorithm(this);
        }

        internal override bool PadsToUnit => true;

        internal override void Erase(ChartCore chart)
        {
            _bars.ForEach(chart.View.RemoveFromDrawMargin);
            _bars.Clear();
        }

        private sealed class ColumnAlgorithm : SeriesAlgorithm
        {
            private readonly ColumnSeries _series;

            public ColumnAlgorithm(ColumnSeries series) : base(series)
            {
                _series = series;
            }

            public override void Update()
            {
                _series.Erase(Chart);
                var axisX = Chart.AxisX[0];
                var axisY = Chart.AxisY[0];
                var unitWidth = Chart.DrawMargin.Width / Math.Max(1, axisX.TopLimit - axisX.BotLimit);
                var baseline = ChartFunctions.ToDrawMargin(Math.Max(axisY.BotLimit, Math.Min(0, axisY.TopLimit)), AxisOrientation.Y, Chart);
                foreach (var p in _series.ActualPoints().Where(p => !double.IsNaN(p.X) && !double.IsNaN(p.Y)))
                {
                    var x = ChartFunctions.ToDrawMargin(p.X, AxisOrientation.X, Chart);
                    var y = ChartFunctions.ToDrawMargin(p.Y, AxisOrientation.Y, Chart);
                    var bar = new Rectangle
                    {
                        Width = unitWidth * 0.8,
                        Height = Math.Abs(baseline - y),
                        Fill = p.Fill as Brush ?? _series.Fill,
                        Stroke = p.Stroke as Brush ?? _series.Stroke,
                        StrokeThickness = _series.StrokeThickness,
                        Visibility = _series.Visibility,
                        ToolTip = _series.LabelPoint?.Invoke(p)
                    };
                    Canvas.SetLeft(bar, x - unitWidth * 0.4);
                    Canvas.SetTop(bar, Math.Min(baseline, y));
                    Panel.SetZIndex(bar, Panel.GetZIndex(_series));
                    _series._bars.Add(bar);
                    Chart.View.AddToDrawMargin(bar);
                }
            }
        }
    }
}
