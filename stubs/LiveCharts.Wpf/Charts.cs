// Stand-in for LiveCharts.Wpf 0.9: the chart control (LiveCharts.Wpf.Charts.Base.Chart) and the
// cartesian chart. A chart lays its series out on a draw-margin canvas, with the legend beside it,
// and redraws when its size, series, values, axis ranges or sections change. A click on a point's
// shape runs DataClickCommand with that point.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using LiveCharts.Charts;
using LiveCharts.Definitions.Charts;
using LiveCharts.Definitions.Series;
using LiveCharts.Helpers;

namespace LiveCharts.Wpf.Charts.Base
{
    public abstract class Chart : UserControl, IChartView
    {
        public static readonly DependencyProperty SeriesProperty = DependencyProperty.Register(
            nameof(Series), typeof(SeriesCollection), typeof(Chart), new PropertyMetadata(null, OnSeriesChanged));
        public static readonly DependencyProperty AxisXProperty = DependencyProperty.Register(
            nameof(AxisX), typeof(AxesCollection), typeof(Chart), new PropertyMetadata(null, OnAxesChanged));
        public static readonly DependencyProperty AxisYProperty = DependencyProperty.Register(
            nameof(AxisY), typeof(AxesCollection), typeof(Chart), new PropertyMetadata(null, OnAxesChanged));
        public static readonly DependencyProperty ChartLegendProperty = DependencyProperty.Register(
            nameof(ChartLegend), typeof(UserControl), typeof(Chart), new PropertyMetadata(null, OnLegendChanged));
        public static readonly DependencyProperty DisableAnimationsProperty = DependencyProperty.Register(
            nameof(DisableAnimations), typeof(bool), typeof(Chart), new PropertyMetadata(false));
        public static readonly DependencyProperty AnimationsSpeedProperty = DependencyProperty.Register(
            nameof(AnimationsSpeed), typeof(TimeSpan), typeof(Chart), new PropertyMetadata(TimeSpan.FromMilliseconds(300)));
        public static readonly DependencyProperty DataClickCommandProperty = DependencyProperty.Register(
            nameof(DataClickCommand), typeof(ICommand), typeof(Chart), new PropertyMetadata(null));

        /// <summary>Room, in pixels, between the chart's edges and the draw margin.</summary>
        private const double DrawMarginPadding = 10;

        private readonly DockPanel _root = new DockPanel();
        private readonly Canvas _drawMargin = new Canvas { ClipToBounds = true };
        private readonly List<Rectangle> _sectionShapes = new List<Rectangle>();
        private readonly List<Series> _drawnSeries = new List<Series>();
        private bool _updatePending;

        /// <summary>Colours given, in turn, to series that have no Fill or Stroke of their own.</summary>
        private static readonly Color[] Palette =
        {
            Color.FromRgb(33, 149, 242), Color.FromRgb(243, 67, 54), Color.FromRgb(254, 192, 7), Color.FromRgb(96, 125, 138)
        };

        protected Chart()
        {
            Model = new ChartCore(this);
            var host = new Canvas();
            host.Children.Add(_drawMargin);
            host.SizeChanged += (s, e) =>
            {
                Canvas.SetLeft(_drawMargin, DrawMarginPadding);
                Canvas.SetTop(_drawMargin, DrawMarginPadding);
                _drawMargin.Width = Math.Max(0, e.NewSize.Width - 2 * DrawMarginPadding);
                _drawMargin.Height = Math.Max(0, e.NewSize.Height - 2 * DrawMarginPadding);
                RequestUpdate();
            };
            _root.LastChildFill = true;
            _root.Children.Add(host);
            Content = _root;
            SetCurrentValue(SeriesProperty, new SeriesCollection());
            SetCurrentValue(AxisXProperty, new AxesCollection());
            SetCurrentValue(AxisYProperty, new AxesCollection());
            SetCurrentValue(ChartLegendProperty, new ChartLegendView());
        }

        public ChartCore Model { get; }

        public SeriesCollection Series
        {
            get => (SeriesCollection)GetValue(SeriesProperty);
            set => SetValue(SeriesProperty, value);
        }

        public AxesCollection AxisX
        {
            get => (AxesCollection)GetValue(AxisXProperty);
            set => SetValue(AxisXProperty, value);
        }

        public AxesCollection AxisY
        {
            get => (AxesCollection)GetValue(AxisYProperty);
            set => SetValue(AxisYProperty, value);
        }

        /// <summary>The legend shown beside the draw margin; an IChartLegend gets the series list.</summary>
        public UserControl ChartLegend
        {
            get => (UserControl)GetValue(ChartLegendProperty);
            set => SetValue(ChartLegendProperty, value);
        }

        public bool DisableAnimations
        {
            get => (bool)GetValue(DisableAnimationsProperty);
            set => SetValue(DisableAnimationsProperty, value);
        }

        public TimeSpan AnimationsSpeed
        {
            get => (TimeSpan)GetValue(AnimationsSpeedProperty);
            set => SetValue(AnimationsSpeedProperty, value);
        }

        /// <summary>Run with the ChartPoint whose shape is clicked.</summary>
        public ICommand DataClickCommand
        {
            get => (ICommand)GetValue(DataClickCommandProperty);
            set => SetValue(DataClickCommandProperty, value);
        }

        internal void OnDataClick(ChartPoint point)
        {
            if (DataClickCommand?.CanExecute(point) == true) DataClickCommand.Execute(point);
        }

        /// <summary>Converts a point relative to the chart into chart values.</summary>
        public Point ConvertToChartValues(Point screenPoint)
        {
            var inDrawMargin = TranslatePoint(screenPoint, _drawMargin);
            return new Point(ChartFunctions.FromDrawMargin(inDrawMargin.X, AxisOrientation.X, Model),
                ChartFunctions.FromDrawMargin(inDrawMargin.Y, AxisOrientation.Y, Model));
        }

        public void AddToDrawMargin(object element)
        {
            if (element is UIElement e && !_drawMargin.Children.Contains(e)) _drawMargin.Children.Add(e);
        }

        public void RemoveFromDrawMargin(object element)
        {
            if (element is UIElement e) _drawMargin.Children.Remove(e);
        }

        public void EnsureElementBelongsToCurrentDrawMargin(object element)
        {
            if (!(element is FrameworkElement e) || e.Parent == _drawMargin) return;
            (e.Parent as Panel)?.Children.Remove(e);
            _drawMargin.Children.Add(e);
        }

        /// <summary>Redraws once the dispatcher is free; several requests make one redraw.</summary>
        private void RequestUpdate()
        {
            if (_updatePending) return;
            _updatePending = true;
            Dispatcher.BeginInvoke(new Action(Update), DispatcherPriority.Background);
        }

        private void Update()
        {
            _updatePending = false;
            Model.DrawMargin.Left = 0;
            Model.DrawMargin.Top = 0;
            Model.DrawMargin.Width = _drawMargin.Width;
            Model.DrawMargin.Height = _drawMargin.Height;

            var series = Series?.OfType<Series>().ToList() ?? new List<Series>();
            foreach (var gone in _drawnSeries.Except(series).ToList())
            {
                gone.Changed -= RequestUpdate;
                gone.Erase(Model);
                _drawnSeries.Remove(gone);
            }

            var points = series.SelectMany(s => s.ActualPoints()).ToList();
            var pad = series.Any(s => s.PadsToUnit) ? 0.5 : 0;
            SetLimits(Model.AxisX[0], AxisX?.FirstOrDefault(), points.SelectMany(p => new[] { p.X, p.XStart }), pad);
            SetLimits(Model.AxisY[0], AxisY?.FirstOrDefault(), points.Select(p => p.Y), pad);

            DrawSections();
            foreach (var s in series)
            {
                if (!_drawnSeries.Contains(s))
                {
                    var color = Palette[series.IndexOf(s) % Palette.Length];
                    if (s.Fill == null) s.SetCurrentValue(Wpf.Series.FillProperty, new SolidColorBrush(color));
                    if (s.Stroke == null) s.SetCurrentValue(Wpf.Series.StrokeProperty, new SolidColorBrush(color));
                    s.Changed += RequestUpdate;
                    _drawnSeries.Add(s);
                }
                s.Model.Chart = Model;
                s.Model.Update();
            }

            if (ChartLegend is IChartLegend legend)
            {
                legend.Series = series.Select(s => new SeriesViewModel
                {
                    Title = s.Title,
                    Fill = s.Fill,
                    Stroke = s.Stroke,
                    StrokeThickness = s.StrokeThickness
                }).ToList();
            }
        }

        /// <summary>
        /// The axis' own MinValue/MaxValue where set, else the data range (with pad on each side);
        /// no data gives 0 to 1.
        /// </summary>
        private static void SetLimits(AxisCore core, Axis axis, IEnumerable<double> values, double pad)
        {
            var valid = values.Where(v => !double.IsNaN(v) && !double.IsInfinity(v)).ToList();
            double min = valid.Any() ? valid.Min() - pad : 0, max = valid.Any() ? valid.Max() + pad : 1;
            if (min == max) { min -= 0.5; max += 0.5; }
            core.BotLimit = axis != null && !double.IsNaN(axis.MinValue) ? axis.MinValue : min;
            core.TopLimit = axis != null && !double.IsNaN(axis.MaxValue) ? axis.MaxValue : max;
        }

        private void DrawSections()
        {
            _sectionShapes.ForEach(RemoveFromDrawMargin);
            _sectionShapes.Clear();
            void Draw(AxesCollection axes, AxisOrientation orientation)
            {
                foreach (var section in axes?.FirstOrDefault()?.Sections ?? Enumerable.Empty<AxisSection>())
                {
                    var from = ChartFunctions.ToDrawMargin(section.Value, orientation, Model);
                    var to = ChartFunctions.ToDrawMargin(section.Value + section.SectionWidth, orientation, Model);
                    var shape = new Rectangle { Fill = section.Fill, IsHitTestVisible = false };
                    if (orientation == AxisOrientation.X)
                    {
                        Canvas.SetLeft(shape, Math.Min(from, to));
                        shape.Width = Math.Abs(to - from);
                        shape.Height = Model.DrawMargin.Height;
                    }
                    else
                    {
                        Canvas.SetTop(shape, Math.Min(from, to));
                        shape.Height = Math.Abs(to - from);
                        shape.Width = Model.DrawMargin.Width;
                    }
                    Panel.SetZIndex(shape, -1);
                    _sectionShapes.Add(shape);
                    AddToDrawMargin(shape);
                }
            }
            Draw(AxisX, AxisOrientation.X);
            Draw(AxisY, AxisOrientation.Y);
        }

        private static void OnSeriesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var chart = (Chart)d;
            if (e.OldValue is SeriesCollection oldSeries) oldSeries.CollectionChanged -= chart.OnCollectionChanged;
            if (e.NewValue is SeriesCollection newSeries) newSeries.CollectionChanged += chart.OnCollectionChanged;
            chart.RequestUpdate();
        }

        private static void OnAxesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var chart = (Chart)d;
            if (e.OldValue is AxesCollection oldAxes)
            {
                oldAxes.CollectionChanged -= chart.OnAxesCollectionChanged;
                foreach (var axis in oldAxes) chart.Unhook(axis);
            }
            if (e.NewValue is AxesCollection newAxes)
            {
                newAxes.CollectionChanged += chart.OnAxesCollectionChanged;
                foreach (var axis in newAxes) chart.Hook(axis);
            }
            chart.RequestUpdate();
        }

        private void OnAxesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            e.OldItems?.OfType<Axis>().ToList().ForEach(Unhook);
            e.NewItems?.OfType<Axis>().ToList().ForEach(Hook);
            RequestUpdate();
        }

        private void Hook(Axis axis)
        {
            axis.Changed += OnAxisChanged;
            if (axis.Sections != null) axis.Sections.CollectionChanged += OnCollectionChanged;
        }

        private void Unhook(Axis axis)
        {
            axis.Changed -= OnAxisChanged;
            if (axis.Sections != null) axis.Sections.CollectionChanged -= OnCollectionChanged;
        }

        private void OnAxisChanged()
        {
            // Sections may have been replaced: hook the axis' current collection once.
            foreach (var axis in (AxisX ?? new AxesCollection()).Concat(AxisY ?? new AxesCollection()).Where(a => a.Sections != null))
            {
                axis.Sections.CollectionChanged -= OnCollectionChanged;
                axis.Sections.CollectionChanged += OnCollectionChanged;
            }
            RequestUpdate();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => RequestUpdate();

        private static void OnLegendChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var chart = (Chart)d;
            if (e.OldValue is UIElement oldLegend) chart._root.Children.Remove(oldLegend);
            if (e.NewValue is UIElement newLegend)
            {
                DockPanel.SetDock(newLegend, Dock.Right);
                chart._root.Children.Insert(0, newLegend);
            }
            chart.RequestUpdate();
        }
    }
}

namespace LiveCharts.Wpf
{
    public class CartesianChart : Charts.Base.Chart { }

    /// <summary>The default legend: the series titles, each beside a swatch of its colour.</summary>
    internal class ChartLegendView : UserControl, IChartLegend
    {
        private List<SeriesViewModel> _series;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public List<SeriesViewModel> Series
        {
            get => _series;
            set
            {
                _series = value;
                var panel = new StackPanel { Margin = new Thickness(5) };
                foreach (var s in value ?? new List<SeriesViewModel>())
                {
                    var row = new StackPanel { Orientation = Orientation.Horizontal };
                    row.Children.Add(new Rectangle { Width = 10, Height = 10, Fill = s.Fill, Stroke = s.Stroke, Margin = new Thickness(0, 0, 5, 0) });
                    row.Children.Add(new TextBlock { Text = s.Title });
                    panel.Children.Add(row);
                }
                Content = panel;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(Series)));
            }
        }
    }
}
