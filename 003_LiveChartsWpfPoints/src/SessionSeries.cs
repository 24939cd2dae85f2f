using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Windows.Shapes;
using LiveCharts.Charts;
using LiveCharts.Definitions.Points;
using LiveCharts.Helpers;
using LiveCharts.Wpf.Points;

namespace LiveCharts.Wpf
{
    /// <summary>
    /// A series of sessions, each drawn by a SessionPointView: a bar from the session start (XStart)
    /// to its end or last alive time (X), with start and end dots, slot lines and event markers. The
    /// chart has one session series per user (and one label per series): each point is drawn on the
    /// row of its Y, where the Y axis label of that index stands. Its
    /// points are mapped with Mappers.Session.
    /// </summary>
    public class SessionSeries : Series
    {
        /// <summary>The shapes whose mouse events already reach their point view and chart.</summary>
        private readonly ConditionalWeakTable<Shape, object> _hoverWired = new ConditionalWeakTable<Shape, object>();

        public SessionSeries()
        {
            Model = new SessionAlgorithm(this);
        }

        internal override bool PadsToUnit => true;

        /// <summary>
        /// The point's view: a new one for a new point, else the existing one with any new slot or
        /// event lines added. Either way its shapes are placed in the draw margin and styled from
        /// the series and the point. Entering or leaving any of its shapes (bar, dots, lines, hover
        /// shape) hovers or leaves the point; a click on one runs the chart's DataClickCommand with it.
        /// </summary>
        internal SessionPointView GetPointView(ChartPoint point)
        {
            var view = point.View as SessionPointView;
            if (view == null)
            {
                view = SessionPointView.Create(point);
                view.HoverShape = new Rectangle { Fill = Brushes.Transparent, StrokeThickness = 0, Opacity = 0 };
                view.AddShapeToDrawing(Model);
                point.View = view;
            }
            else
            {
                view.EnsureElements(point);
            }

            foreach (var shape in view.HoverableShapes().Append(view.HoverShape))
            {
                if (_hoverWired.TryGetValue(shape, out _)) continue;
                _hoverWired.Add(shape, null);
                shape.MouseEnter += (s, e) => view.OnHover(point);
                shape.MouseLeave += (s, e) => view.OnHoverLeave(point);
                shape.MouseDown += (s, e) => (Model.Chart?.View as Charts.Base.Chart)?.OnDataClick(point);
            }

            view.EnsureElementBelongsToCurrentDrawMargin(point);
            view.DecorateShape(this);
            view.DecorateShapeFromChartPoint(point);
            return view;
        }

        internal override void Erase(ChartCore chart) => ((SessionAlgorithm)Model).Erase(chart);

        private sealed class SessionAlgorithm : SeriesAlgorithm
        {
            private readonly SessionSeries _series;
            private List<ChartPoint> _drawn = new List<ChartPoint>();

            public SessionAlgorithm(SessionSeries series) : base(series)
            {
                _series = series;
            }

            public override void Update()
            {
                // Points without a start or a row (no data) are not drawn.
                var points = _series.ActualPoints().Where(p => !double.IsNaN(p.XStart) && !double.IsNaN(p.Y)).ToList();
                foreach (var gone in _drawn.Except(points)) Remove(gone, Chart);

                var zero = ChartFunctions.ToDrawMargin(
                    System.Math.Max(Chart.AxisX[0].BotLimit, System.Math.Min(0, Chart.AxisX[0].TopLimit)), AxisOrientation.X, Chart);
                ChartPoint previous = null;
                foreach (var point in points)
                {
                    var view = _series.GetPointView(point);
                    IRectangleSessionPointView session = view;

                    // A session that is still open and has no alive time yet is drawn as its
                    // start alone.
                    var left = ToX(point.XStart);
                    var right = double.IsNaN(point.X) ? left : ToX(point.X);
                    session.Data.Left = left;
                    session.Data.Width = System.Math.Max(0, right - left);
                    session.Data.Top = ChartFunctions.ToDrawMargin(point.Y, AxisOrientation.Y, Chart) - SessionPointView.HALF_DOT_SIZE;
                    session.Data.Height = SessionPointView.DOT_SIZE;
                    session.ZeroReference = zero;
                    session.XSessionEventMarkers = point.XSessionEvents?.Select(x => System.Tuple.Create(ToX(x.Item1), x.Item2)).ToList();
                    session.ActiveSlotMarkers = point.ActiveSlots?.Select(x => System.Tuple.Create(ToX(x.Item1), ToX(x.Item2), x.Item3)).ToList();
                    session.InactiveSlotMarkers = point.InactiveSlots?.Select(x => System.Tuple.Create(ToX(x.Item1), ToX(x.Item2), x.Item3)).ToList();
                    session.XStartTooltip = point.XStartTooltip;
                    session.XTooltip = point.XTooltip;
                    session.LengthTooltip = point.LengthTooltip;

                    view.DrawOrMove(previous, point, point.Key, Chart);
                    view.IsNew = false;
                    previous = point;
                }
                _drawn = points;
            }

            internal void Erase(ChartCore chart)
            {
                _drawn.ForEach(p => Remove(p, chart));
                _drawn.Clear();
            }

            private double ToX(double value) => ChartFunctions.ToDrawMargin(value, AxisOrientation.X, Chart);

            private static void Remove(ChartPoint point, ChartCore chart)
            {
                point.View?.RemoveFromView(chart);
                point.View = null;
            }
        }
    }
}
