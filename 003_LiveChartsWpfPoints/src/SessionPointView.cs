/*
 * Draws one chart point as a horizontal session bar in WPF. The bar is a fixed-height Rectangle
 * with a start dot, plus an end dot when the point has an end, dotted vertical lines for session
 * events, and horizontal lines for active and inactive slots. The factory methods build the shapes
 * from a ChartPoint, and EnsureElements adds shapes for slots or events that appear later.
 * AddShapeToDrawing or EnsureElementBelongsToCurrentDrawMargin then hand the shapes to the chart
 * view. DecorateShape and DecorateShapeFromChartPoint set brushes and stacking order, and
 * DrawOrMove places everything from Data and the marker lists, either directly or by animation.
 * Hover handling shares three flags with a background delay, so a brief pointer exit does not hide
 * the hover shape.
 */
using LiveCharts.Charts;
using LiveCharts.Definitions.Points;
using LiveCharts.Dtos;
using LiveCharts.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace LiveCharts.Wpf.Points
{
    /// <summary>
    /// Holds the shapes of one session point. The line lists and the three marker lists are matched
    /// by index, and a line list is only laid out when its marker list has the same count.
    /// </summary>
    internal class   SessionPointView : PointView, IRectanglePointView, IRectangleSessionPointView
    {
        /// <summary>
        /// Height of the bar and diameter of both dots, in pixels. The hover shape uses it as its
        /// height and as extra width.
        /// </summary>
        internal static double DOT_SIZE = 12;
        /// <summary>
        /// Computed once when the type initializes, so assigning DOT_SIZE later leaves this at 6
        /// unless it is assigned as well.
        /// </summary>
        internal static double HALF_DOT_SIZE = DOT_SIZE / 2;
        /// <summary>
        /// Height of the session event lines. With both sizes at 12, an event line runs from
        /// Data.Top to Data.Top + 12, the same span as the dots.
        /// </summary>
        internal static double SYNC_SIZE = 12;

        public Rectangle Rectangle { get; set; }
        /// <summary>
        /// Layout box whose Left, Top and Width drive every coord_ property. The drawn height comes
        /// from DOT_SIZE, and Data.Height is only used to place the data label.
        /// </summary>
        public CoreRectangle Data { get; set; }
        /// <summary>
        /// Compared with Data.Left to choose which side of the bar the label goes on. It is also
        /// the first Left value of a label that has none yet.
        /// </summary>
        public double ZeroReference { get; set; }
        public BarLabelPosition LabelPosition { get; set; }
        /// <summary>
        /// Created for the first rotated label and reused on later draws.
        /// </summary>
        private RotateTransform Transform { get; set; }
        public Ellipse StartPoint { get; set; }
        public Ellipse EndPoint { get; set; }
        public List<Line> ActiveLines { get; set; }
        public List<Line> InactiveLines { get; set; }
        public List<Line> SessionLines { get; set; }
        /// <summary>
        /// X position and tooltip text for each session event. Item1 of entry i becomes both X1 and
        /// X2 of SessionLines[i].
        /// </summary>
        public List<Tuple<double, string>> XSessionEventMarkers { get; set; }
        /// <summary>
        /// Item1 and Item2 of entry i become X1 and X2 of ActiveLines[i].
        /// </summary>
        public List<Tuple<double, double, string>> ActiveSlotMarkers { get; set; }
        /// <summary>
        /// Item1 and Item2 of entry i become X1 and X2 of InactiveLines[i].
        /// </summary>
        public List<Tuple<double, double, string>> InactiveSlotMarkers { get; set; }
        /// <summary>
        /// Tooltip of the start dot, reapplied by SetTooltips on every DrawOrMove.
        /// </summary>
        public string XStartTooltip { get; set; }
        /// <summary>
        /// Tooltip of the end dot, applied only when the end dot exists.
        /// </summary>
        public string XTooltip { get; set; }
        public string LengthTooltip { get; set; }

        /// <summary>
        /// Collects the shapes that react to the pointer. The start dot and bar are always
        /// included, the end dot when present, then every session, active and inactive line. Null
        /// line lists are skipped.
        /// </summary>
        public override List<Shape> HoverableShapes()
        {
            var itemList = new List<Shape>() { StartPoint, Rectangle};
            
            if (EndPoint != null) {
                itemList.Add(EndPoint);
            }
            SessionLines?.ForEach(x => itemList.Add(x));
            ActiveLines?.ForEach(x => itemList.Add(x));
            InactiveLines?.ForEach(x => itemList.Add(x));
            return itemList;
        }

        /// <summary>
        /// Chooses the builder from point.HasEnd. A point with an end gets the extra end dot;
        /// otherwise the view has only the start dot.
        /// </summary>
        public static SessionPointView Create(ChartPoint point)
        {
            if (point.HasEnd)
            {
                return CreateFull(point.ActiveSlots, point.InactiveSlots, point.XSessionEvents);
            }
            else
            {
                return CreateIncompleteSession(point.ActiveSlots, point.InactiveSlots, point.XSessionEvents);
            }
        }

        /// <summary>
        /// Builds the same shapes as an incomplete session and adds an empty end dot. Its size,
        /// position and style are set later by DecorateShape and DrawOrMove.
        /// </summary>
        public static SessionPointView CreateFull(List<Tuple<double, double, string>> activeSlots, List<Tuple<double, double, string>> inactiveSlots, List<Tuple<double, string>> xSessionEvents)
        {
            var completeSession = CreateIncompleteSession(activeSlots, inactiveSlots, xSessionEvents);
            completeSession.EndPoint = new Ellipse();

            return completeSession;
        }
        /// <summary>
        /// Builds a new view with IsNew set, so the first DrawOrMove runs the initial placement.
        /// The bar starts fully transparent.
        /// </summary>
        public static SessionPointView CreateIncompleteSession(List<Tuple<double, double, string>> activeSlots, List<Tuple<double, double, string>> inactiveSlots, List<Tuple<double, string>> xSessionEvents)
        {
            //Initializing or updating of additional shapes	
            var result = new SessionPointView
            {
                IsNew = true,
                Rectangle = new Rectangle { Opacity = 0 },
                Data = new CoreRectangle(),
                StartPoint = new Ellipse()
            };
            // Each line list stays null when its input is null or empty, which is why every later
            // use checks with ?. or a null test.
            if (xSessionEvents != null && xSessionEvents.Any()) {
                // Session lines are black, 2 px and dotted (1 on, 1 off). Their tooltip text also
                // serves as their identity in EnsureElements.
                result.SessionLines = xSessionEvents.Select(x => new Line{ ToolTip = x.Item2, Stroke = Brushes.Black, StrokeThickness = 2, StrokeDashArray = new DoubleCollection { 1, 1 }}).ToList();
            }
            if (activeSlots != null && activeSlots.Any()) {
                // The slot start (Item1) is stored in Tag so EnsureElements can tell which slots
                // already have a line.
                result.ActiveLines = activeSlots.Select(x => new Line { ToolTip = x.Item3, Tag = x.Item1}).ToList();
            }
            if (inactiveSlots != null &&  inactiveSlots.Any()) {
                // Inactive slot lines differ here only by a 5 on, 5 off dash pattern; thickness
                // and brush are set later.
                result.InactiveLines = inactiveSlots.Select(x => new Line { ToolTip = x.Item3, StrokeDashArray = new DoubleCollection { 5, 5 }, Tag = x.Item1}).ToList();
            }
            

            return result;
        }

        /// <summary>
        /// Hands the bar, the dots and every line to the chart's draw margin, skipping null lists.
        /// The hover shape and data label are not added here.
        /// </summary>
        public void AddShapeToDrawing(SeriesAlgorithm model)
        {
            model.Chart.View.AddToDrawMargin(Rectangle);
            model.Chart.View.AddToDrawMargin(StartPoint);
            if (EndPoint != null)
            {
                model.Chart.View.AddToDrawMargin(EndPoint);
            }
            SessionLines?.ForEach(x => model.Chart.View.AddToDrawMargin(x));
            ActiveLines?.ForEach(x => model.Chart.View.AddToDrawMargin(x));
            InactiveLines?.ForEach(x => model.Chart.View.AddToDrawMargin(x));
        }

        /// <summary>
        /// Brings an existing view in line with a point that may have gained an end, events or
        /// slots since the view was created. It only adds: shapes whose events or slots are no
        /// longer in the point stay in the lists. Example: if ActiveLines holds lines tagged 10 and
        /// 20 and the point now has slots starting at 10, 20 and 30, one line tagged 30 is
        /// appended. Lines created here are only objects until they are passed to the chart view.
        /// </summary>
        public void EnsureElements(ChartPoint point)
        {
            if (point.HasEnd && EndPoint == null) {
                EndPoint = new Ellipse();
            }
            if (point.XSessionEvents != null && point.XSessionEvents.Any()) {
                if (SessionLines == null) {
                    SessionLines = new List<Line>();
                }
                foreach (var xSE in point.XSessionEvents)	{
                    // Events are matched by tooltip text, so two events with the same text share
                    // one line.
                    if (SessionLines.FirstOrDefault(x => x.ToolTip?.ToString() == xSE.Item2 ) == null) { 
                        SessionLines.Add(new Line{ ToolTip = xSE.Item2, Stroke = Brushes.Black, StrokeThickness = 2, StrokeDashArray = new DoubleCollection { 1, 1 }});
                    }
                }
            }
            if (point.ActiveSlots != null && point.ActiveSlots.Any()) {
                if (ActiveLines == null) {
                    ActiveLines = new List<Line>();
                }
                foreach (var aS in point.ActiveSlots) {
                    // Tag and Item1 are compared as strings, so a slot whose start formats like an
                    // existing tag counts as already present.
                    if (ActiveLines.FirstOrDefault(x => x.Tag?.ToString() == aS.Item1.ToString()) == null) {
                        ActiveLines.Add(new Line { ToolTip = aS.Item3, Tag = aS.Item1});
                    }
                }
            }   
            if (point.InactiveSlots != null && point.InactiveSlots.Any()) {
                if (InactiveLines == null) {
                    InactiveLines = new List<Line>();
                }
                foreach (var iS in point.InactiveSlots) {
                    if (InactiveLines.FirstOrDefault(x => x.Tag?.ToString() == iS.Item1.ToString()) == null) {
                        InactiveLines.Add(new Line { ToolTip = iS.Item3, StrokeDashArray = new DoubleCollection { 5, 5 }, Tag = iS.Item1});
                    }
                }
            }         
        }

        /// <summary>
        /// Makes sure the hover shape, bar, dots, data label and every line belong to the chart's
        /// current draw margin.
        /// </summary>
        public void EnsureElementBelongsToCurrentDrawMargin(ChartPoint point)
        {
            // Turns off the hover shape's own tooltip; the dots carry their tooltips from
            // SetTooltips.
            ToolTipService.SetIsEnabled(HoverShape, false);

            point.SeriesView.Model.Chart.View.EnsureElementBelongsToCurrentDrawMargin(HoverShape);
            point.SeriesView.Model.Chart.View.EnsureElementBelongsToCurrentDrawMargin(Rectangle);
            point.SeriesView.Model.Chart.View.EnsureElementBelongsToCurrentDrawMargin(StartPoint);
            if (EndPoint != null)
            {
                point.SeriesView.Model.Chart.View.EnsureElementBelongsToCurrentDrawMargin(EndPoint);
            }
            point.SeriesView.Model.Chart.View.EnsureElementBelongsToCurrentDrawMargin(DataLabel);
            SessionLines?.ForEach(x => point.SeriesView.Model.Chart.View.EnsureElementBelongsToCurrentDrawMargin(x));
            ActiveLines?.ForEach(x => point.SeriesView.Model.Chart.View.EnsureElementBelongsToCurrentDrawMargin(x));
            InactiveLines?.ForEach(x => point.SeriesView.Model.Chart.View.EnsureElementBelongsToCurrentDrawMargin(x));
        }

        /// <summary>
        /// Copies the series look onto the bar, dots and slot lines, and sets the stacking order.
        /// The bar sits at the series Z index, slot lines one above, dots two above and session
        /// lines three above. As a result, the dots cover the line ends and event lines sit on top
        /// of everything.
        /// </summary>
        public void DecorateShape(SessionSeries series)
        {
            StartPoint.Fill = Rectangle.Fill = series.Fill;
            StartPoint.Stroke = Rectangle.Stroke = series.Stroke;
            StartPoint.StrokeThickness = Rectangle.StrokeThickness = series.StrokeThickness;
            StartPoint.StrokeDashArray = Rectangle.StrokeDashArray = series.StrokeDashArray;
            StartPoint.Visibility = Rectangle.Visibility = series.Visibility;

            Panel.SetZIndex(Rectangle, Panel.GetZIndex(series));
            Panel.SetZIndex(StartPoint, Panel.GetZIndex(series) + 2);
            ActiveLines?.ForEach(x =>
            {
                x.Fill = series.Fill;
                x.Stroke = series.Stroke;
                // Active slot lines are drawn 3 px thick and inactive ones 1 px, whatever the
                // series thickness.
                x.StrokeThickness = 3;
                x.Visibility = series.Visibility;
                Panel.SetZIndex(x, Panel.GetZIndex(series) + 1);
            });
            InactiveLines?.ForEach(x =>
            {
                x.Fill = series.Fill;
                x.Stroke = series.Stroke;
                x.StrokeThickness = 1;
                x.Visibility = series.Visibility;
                Panel.SetZIndex(x, Panel.GetZIndex(series) + 1);
            });

            // The end dot gets the same look as the start dot and shares its stacking level.
            if (EndPoint != null)
            {
                EndPoint.Fill = series.Fill;
                EndPoint.Stroke = series.Stroke;
                EndPoint.StrokeThickness = series.StrokeThickness;
                EndPoint.StrokeDashArray = series.StrokeDashArray;
                EndPoint.Visibility = series.Visibility;
                Panel.SetZIndex(EndPoint, Panel.GetZIndex(series) + 2);
            }
            // Session lines keep the black dotted look from their creation; only their stacking
            // changes here.
            SessionLines?.ForEach(x => 
            {
                Panel.SetZIndex(x, Panel.GetZIndex(series) + 3);
            });
        }

        /// <summary>
        /// The dots, rectangle and slot lines keep the series brushes when the point has none.
        /// </summary>
        public void DecorateShapeFromChartPoint(ChartPoint point)
        {

            // This sets the same brushes as DecorateShape, so whichever runs later wins. Session
            // lines are not recolored.
            if (point.Fill != null) StartPoint.Fill = Rectangle.Fill = (Brush)point.Fill;
            if (point.Stroke != null) StartPoint.Stroke = Rectangle.Stroke = (Brush)point.Stroke;

            ActiveLines?.ForEach(x =>
            {
                if (point.Fill != null) x.Fill = (Brush)point.Fill;
                if (point.Stroke != null) x.Stroke = (Brush)point.Stroke;
            });
            InactiveLines?.ForEach(x =>
            {
                if (point.Fill != null) x.Fill = (Brush)point.Fill;
                if (point.Stroke != null) x.Stroke = (Brush)point.Stroke;
            });

            if (EndPoint != null)
            {
                if (point.Fill != null) EndPoint.Fill = (Brush)point.Fill;
                if (point.Stroke != null) EndPoint.Stroke = (Brush)point.Stroke;
            }
        }

        /// <summary>
        /// Layout values for each shape, all derived from Data and the size constants. Example:
        /// with Data.Left 100, Data.Top 20 and Data.Width 50, the start dot's left is 94, the end
        /// dot's left is 144, and the hover shape spans 94 to 156.
        /// </summary>
        private double coord_rectangeTop
        {
            get { return Data.Top; }
        }

        private double coord_rectangeLeft
        {
            get { return Data.Left; }
        }

        /// <summary>
        /// A new bar starts at zero width so it can grow to Data.Width.
        /// </summary>
        private double coord_rectangeWidth_intial
        {
            get { return 0; }
        }

        private double coord_rectangeWidth
        {
            get { return Data.Width; }
        }

        private double coord_rectangeHeight
        {
            get { return DOT_SIZE; }
        }

        private double coord_hoverShapeTop
        {
            get { return Data.Top; }
        }

        /// <summary>
        /// The hover shape reaches half a dot past each end of the bar, so it covers both dots.
        /// </summary>
        private double coord_hoverShapeLeft
        {
            get { return Data.Left - HALF_DOT_SIZE;}
        }

        private double coord_hoverShapeWidth
        {
            get { return Data.Width + DOT_SIZE; }
        }

        private double coord_hoverShapeHeight
        {
            get { return DOT_SIZE; }
        }

        private double coord_startPointTop
        {
            get { return Data.Top; }
        }

        private double coord_startPointLeft
        {
            get { return Data.Left - HALF_DOT_SIZE; }
        }

        private double coord_startPointWidth
        {
            get { return DOT_SIZE; }
        }

        private double coord_startPointHeight
        {
            get { return DOT_SIZE; }
        }

        private double coord_endPointTop
        {
            get { return Data.Top; }
        }

        /// <summary>
        /// A new end dot starts at the bar's left edge and moves out to the end.
        /// </summary>
        private double coord_endPointLeft_initial
        {
            get { return Data.Left; }
        }

        /// <summary>
        /// Centres the end dot on the bar's right edge: 100 + 50 - 6 = 144 in the example above.
        /// </summary>
        private double coord_endPointLeft
        {
            get { return Data.Left + Data.Width - HALF_DOT_SIZE; }
        }

        private double coord_endPointWidth
        {
            get { return DOT_SIZE; }
        }

        private double coord_endPointHeight
        {
            get { return DOT_SIZE; }
        }

        public double coord_FulllineX1
        {
            get { return Data.Left; }
        }
        
        /// <summary>
        /// Slot lines run through the vertical middle of the dots; Data.Top 20 gives a Y of 26.
        /// </summary>
        public double coord_lineY1
        {
            get { return Data.Top + HALF_DOT_SIZE; }
        }

        /// <summary>
        /// Example with Data.Width 50: 50 without an end dot, 44 with one.
        /// </summary>
        public double coord_lineX2_initial
        {
            get { return EndPoint == null ? Data.Width : Data.Width - HALF_DOT_SIZE; }
        }

        public double coord_lineX2
        {
            get { return Data.Left + Data.Width; }
        }

        public double coord_lineY2
        {
            get { return Data.Top + HALF_DOT_SIZE; }
        }

        /// <summary>
        /// Centres an event line of height SYNC_SIZE on the dot row; with both sizes at 12 the
        /// offset is 0.
        /// </summary>
        private double coord_sessionLineY1
        {
            get { return Data.Top - (SYNC_SIZE - DOT_SIZE)/2; }
        }

        private double coord_sessionLineY2
        {
            get { return Data.Top + SYNC_SIZE; }
        }

        /// <summary>
        /// Places a new point's shapes at their start positions with dots and lines hidden, so the
        /// first draw can fade them in. Each line list is only placed when its marker list has the
        /// same count; otherwise its lines keep their current coordinates.
        /// </summary>
        private void SetInitShapePosition()
        {
            Canvas.SetTop(Rectangle, coord_rectangeTop);
            Canvas.SetLeft(Rectangle, coord_rectangeLeft);
            Canvas.SetTop(StartPoint, coord_startPointTop);
            Canvas.SetLeft(StartPoint, coord_startPointLeft);
            // Hidden until SetShapeDims or the animated path brings opacity to 1.
            StartPoint.Opacity = 0;

            if (EndPoint != null)
            {
                Canvas.SetTop(EndPoint, coord_endPointTop);
                Canvas.SetLeft(EndPoint, coord_endPointLeft_initial);
                EndPoint.Opacity = 0;
            }

            // A null marker list gives a null count, which never equals the count of an existing
            // list, so the lines are skipped.
            if (SessionLines != null && SessionLines.Any() && XSessionEventMarkers?.Count == SessionLines?.Count) 
            {
                for (int i = 0; i < SessionLines.Count; i++)
                {
                    var line = SessionLines[i];
                    line.X1 = XSessionEventMarkers[i].Item1;
                    line.Y1 = coord_sessionLineY1;
                    line.Opacity = 0;
                    // Event lines are vertical, so X2 repeats X1.
                    line.X2 = line.X1;
                    line.Y2 = coord_sessionLineY2;
                }
            } 

            if (ActiveLines != null && ActiveLines.Any() && ActiveSlotMarkers?.Count == ActiveLines?.Count)
            {
                for (int i = 0; i < ActiveLines.Count; i++)
                {
                    var line = ActiveLines[i];
                    line.X1 = ActiveSlotMarkers[i].Item1;
                    line.Y1 = coord_lineY1;
                    line.Opacity = 0;
                    line.X2 = ActiveSlotMarkers[i].Item2;
                    line.Y2 = coord_lineY2;
                }
            } 

            if (InactiveLines != null && InactiveLines.Any() && InactiveSlotMarkers?.Count == InactiveLines?.Count)
            {
                for (int i = 0; i < InactiveLines.Count; i++)
                {
                    var line = InactiveLines[i];
                    line.X1 = InactiveSlotMarkers[i].Item1;
                    line.Y1 = coord_lineY1;
                    line.Opacity = 0;
                    line.X2 = InactiveSlotMarkers[i].Item2;
                    line.Y2 = coord_lineY2;
                }
            } 
        }

        /// <summary>
        /// Sets the starting sizes: a zero-width bar and full-size dots.
        /// </summary>
        private void SetInitShapeDims()
        {
            Rectangle.Width = coord_rectangeWidth_intial;
            Rectangle.Height = coord_rectangeHeight;
            StartPoint.Width = coord_startPointWidth;
            StartPoint.Height = coord_startPointHeight;
            if (EndPoint != null)
            {
                EndPoint.Width = coord_endPointWidth;
                EndPoint.Height = coord_endPointHeight;
            }
            // Uses the same thicknesses DecorateShape gives each slot kind.
            ActiveLines?.ForEach(x => x.StrokeThickness = 3);
            InactiveLines?.ForEach(x => x.StrokeThickness = 1);
        }

        /// <summary>
        /// Moves shapes to their final Canvas positions. Lines are only moved here when animations
        /// are off, because the animated path moves them through animations instead.
        /// </summary>
        private void SetShapePosition(ChartCore chart)
        {
            Canvas.SetTop(Rectangle, coord_rectangeTop);
            Canvas.SetLeft(Rectangle, coord_rectangeLeft);
            Canvas.SetTop(StartPoint, coord_startPointTop);
            Canvas.SetLeft(StartPoint, coord_startPointLeft);
            if (EndPoint != null)
            {
                Canvas.SetTop(EndPoint, coord_endPointTop);
                // This places the end dot at the session end.
                Canvas.SetLeft(EndPoint, coord_endPointLeft);
            }
            if (HoverShape != null)
            {
                Canvas.SetTop(HoverShape, coord_hoverShapeTop);
                Canvas.SetLeft(HoverShape, coord_hoverShapeLeft);
            }
            if (chart.View.DisableAnimations)
            {
                if (SessionLines != null && SessionLines.Any() && XSessionEventMarkers?.Count == SessionLines?.Count) 
                {
                    for (int i = 0; i < SessionLines.Count; i++)
                    {
                        var line = SessionLines[i];
                        line.X1 = XSessionEventMarkers[i].Item1;
                        line.Y1 = coord_sessionLineY1;
                        line.X2 = line.X1;
                        line.Y2 = coord_sessionLineY2;
                    }
                } 

                if (ActiveLines != null && ActiveLines.Any() && ActiveSlotMarkers?.Count == ActiveLines?.Count)
                {
                    for (int i = 0; i < ActiveLines.Count; i++)
                    {
                        var line = ActiveLines[i];
                        line.X1 = ActiveSlotMarkers[i].Item1;
                        line.Y1 = coord_lineY1;
                        line.X2 = ActiveSlotMarkers[i].Item2;
                        line.Y2 = coord_lineY2;
                    }
                }

                if (InactiveLines != null && InactiveLines.Any() && InactiveSlotMarkers?.Count == InactiveLines?.Count)
                {
                    for (int i = 0; i < InactiveLines.Count; i++)
                    {
                        var line = InactiveLines[i];
                        line.X1 = InactiveSlotMarkers[i].Item1;
                        line.Y1 = coord_lineY1;
                        line.X2 = InactiveSlotMarkers[i].Item2;
                        line.Y2 = coord_lineY2;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the final sizes and makes every shape fully opaque at once.
        /// </summary>
        private void SetShapeDims()
        { 
            Rectangle.Width = coord_rectangeWidth;
            Rectangle.Height = coord_rectangeHeight;
            // The bar was created with opacity 0, so this is where it becomes visible when
            // animations are off.
            Rectangle.Opacity = 1;
            StartPoint.Width = coord_startPointWidth;
            StartPoint.Height = coord_startPointHeight;
            StartPoint.Opacity = 1;
            if (EndPoint != null)
            {
                EndPoint.Width = coord_endPointWidth;
                EndPoint.Height = coord_endPointHeight;
                EndPoint.Opacity = 1;
            }

            ActiveLines?.ForEach(x => {
                x.StrokeThickness = 3;
                // Slot line ends are first set from coord_lineX2_initial. In DrawOrMove,
                // SetShapePosition runs right after and overwrites X1 and X2 from the markers when
                // the counts match.
                x.X2 = coord_lineX2_initial;
                x.Y2 = coord_lineY2;
                x.Opacity = 1;
            });

            InactiveLines?.ForEach(x =>
            {
                x.StrokeThickness = 3;
                x.X2 = coord_lineX2_initial;
                x.Y2 = coord_lineY2;
                x.Opacity = 1;
            });

            if (HoverShape != null)
            {
                HoverShape.Height = coord_hoverShapeHeight;
                HoverShape.Width = coord_hoverShapeWidth;
            }

            if (SessionLines != null && SessionLines.Any() && XSessionEventMarkers?.Count == SessionLines?.Count) 
            {
                for (int i = 0; i < SessionLines.Count; i++)
                {
                    var line = SessionLines[i];
                    
                    // Keeps each event line vertical at its current X1 while setting its full
                    // height.
                    line.X2 = line.X1;
                    line.Y2 = coord_sessionLineY2;
                    line.Opacity = 1;
                }
            }    
        }

        /// <summary>
        /// Reapplied on every draw, so changes to XStartTooltip or XTooltip show after the next
        /// DrawOrMove.
        /// </summary>
        private void SetTooltips()
        {
            StartPoint.ToolTip = XStartTooltip;

            if (EndPoint != null)
                EndPoint.ToolTip = XTooltip;
        }

        /// <summary>
        /// Animates the bar from its current values to Data, including width and opacity, and
        /// slides both dots. Lines move to their marker positions over the same duration.
        /// </summary>
        private void AnimateShapePositionAndDims(TimeSpan animSpeed, ChartCore chart)
        {
            Rectangle.BeginAnimation(Canvas.TopProperty, new DoubleAnimation(coord_rectangeTop, animSpeed));
            Rectangle.BeginAnimation(Canvas.LeftProperty, new DoubleAnimation(coord_rectangeLeft, animSpeed));
            Rectangle.BeginAnimation(HeightProperty, new DoubleAnimation(coord_rectangeHeight, animSpeed));
            // On a new point the width grows from 0, so the bar extends outward from its start
            // dot.
            Rectangle.BeginAnimation(WidthProperty, new DoubleAnimation(coord_rectangeWidth, animSpeed));
            Rectangle.BeginAnimation(OpacityProperty, new DoubleAnimation(1, animSpeed));
            StartPoint.BeginAnimation(Canvas.TopProperty, new DoubleAnimation(coord_startPointTop, animSpeed));
            StartPoint.BeginAnimation(Canvas.LeftProperty, new DoubleAnimation(coord_startPointLeft, animSpeed));
            StartPoint.BeginAnimation(OpacityProperty, new DoubleAnimation(1, animSpeed));

            if (EndPoint != null)
            {
                EndPoint.BeginAnimation(Canvas.TopProperty, new DoubleAnimation(coord_endPointTop, animSpeed));
                EndPoint.BeginAnimation(Canvas.LeftProperty, new DoubleAnimation(coord_endPointLeft, animSpeed));
                EndPoint.BeginAnimation(OpacityProperty, new DoubleAnimation(1, animSpeed));
            }
            
            // With animations on, this only sets local Canvas values for the bar, dots and hover
            // shape. In WPF, running animations take precedence over local values, and no lines
            // are touched here.
            this.SetShapePosition(chart);  
            if (HoverShape != null)
            {
                Canvas.SetTop(HoverShape, coord_hoverShapeTop);
                Canvas.SetLeft(HoverShape, coord_hoverShapeLeft);
                HoverShape.Height = coord_hoverShapeHeight;
                HoverShape.Width = coord_hoverShapeWidth;
            }
            

            if (SessionLines != null && SessionLines.Any() && XSessionEventMarkers?.Count == SessionLines?.Count) 
            {
                for (int i = 0; i < SessionLines.Count; i++)
                {
                    var line = SessionLines[i];
                    
                    // X1 and X2 get the same target, so event lines stay vertical while they move.
                    line.BeginAnimation(Line.X1Property, new DoubleAnimation(XSessionEventMarkers[i].Item1, animSpeed));
                    line.BeginAnimation(Line.Y1Property, new DoubleAnimation(coord_sessionLineY1, animSpeed));
                    line.BeginAnimation(Line.X2Property, new DoubleAnimation(XSessionEventMarkers[i].Item1, animSpeed));
                    line.BeginAnimation(Line.Y2Property, new DoubleAnimation(coord_sessionLineY2, animSpeed));
                }
            }     
            if (ActiveLines != null && ActiveLines.Any() && ActiveSlotMarkers?.Count == ActiveLines?.Count)
            {
                for (int i = 0; i < ActiveLines.Count; i++)
                {
                    var line = ActiveLines[i];
                    
                    line.BeginAnimation(Line.X1Property, new DoubleAnimation(ActiveSlotMarkers[i].Item1, animSpeed));
                    line.BeginAnimation(Line.Y1Property, new DoubleAnimation(coord_lineY1, animSpeed));
                    line.BeginAnimation(Line.X2Property, new DoubleAnimation(ActiveSlotMarkers[i].Item2, animSpeed));
                    line.BeginAnimation(Line.Y2Property, new DoubleAnimation(coord_lineY2, animSpeed));
                }
            }

            if (InactiveLines != null && InactiveLines.Any() && InactiveSlotMarkers?.Count == InactiveLines?.Count)
            {
                for (int i = 0; i < InactiveLines.Count; i++)
                {
                    var line = InactiveLines[i];
                    
                    line.BeginAnimation(Line.X1Property, new DoubleAnimation(InactiveSlotMarkers[i].Item1, animSpeed));
                    line.BeginAnimation(Line.Y1Property, new DoubleAnimation(coord_lineY1, animSpeed));
                    line.BeginAnimation(Line.X2Property, new DoubleAnimation(InactiveSlotMarkers[i].Item2, animSpeed));
                    line.BeginAnimation(Line.Y2Property, new DoubleAnimation(coord_lineY2, animSpeed));
                }
            }
            // Captured on the calling UI thread; inside the background task, CurrentDispatcher
            // would belong to another thread.
            Dispatcher uiDispatcher = Dispatcher.CurrentDispatcher;
            Action AnimateSyncLinesAction = delegate 
            {
                SessionLines?.ForEach(x => x.BeginAnimation(Line.OpacityProperty, new DoubleAnimation(1, animSpeed)));
                ActiveLines?.ForEach(x => x.BeginAnimation(Line.OpacityProperty, new DoubleAnimation(1, animSpeed)));
                InactiveLines?.ForEach(x => x.BeginAnimation(Line.OpacityProperty, new DoubleAnimation(1, animSpeed)));
            };

            // Waits one animation length off the UI thread, then fades the lines in on the UI
            // thread, so they appear once the bar has arrived. Example: with a 500 ms animation
            // speed, the bar moves for 500 ms and the lines then fade in over another 500 ms.
            Task.Factory.StartNew(() => {
                System.Threading.Thread.Sleep(animSpeed);
                uiDispatcher.Invoke(AnimateSyncLinesAction);
            });
        }

        /// <summary>
        /// Draws a point in its new layout. New points first get their start positions and sizes.
        /// With animations off, final sizes and positions are then set directly; otherwise the
        /// label, bar, dots and lines are animated. Tooltips are set on both paths.
        /// </summary>
        public override void DrawOrMove(ChartPoint previousDrawn, ChartPoint current, int index, ChartCore chart)
        {
            if (IsNew)
            {
                SetInitShapePosition();
                SetInitShapeDims();
            }
            
            // A label with no Left yet reports NaN. It is parked at the bar's top and at
            // ZeroReference so its animation starts from a defined point.
            if (DataLabel != null && double.IsNaN(Canvas.GetLeft(DataLabel)))
            {
                Canvas.SetTop(DataLabel, Data.Top);
                Canvas.SetLeft(DataLabel, ZeroReference);
            }

            // Top of the data label, centred on the bar and kept inside the draw margin. Example:
            // Top 90, Height 12, label height 20 and margin height 100 give 86. Its bottom at 106
            // overflows, so it moves up by 8 to 78.
            Func<double> t = () =>
            {
                if (LabelPosition == BarLabelPosition.Rotated90)
                {
                    if (Transform == null) Transform = new RotateTransform(270);
                    DataLabel.RenderTransform = Transform;
                    // A 270 degree rotation makes the label extend upward from its anchor by its
                    // unrotated width. Anchoring half that width below the bar's centre therefore
                    // centres it vertically.
                    return Data.Top + Data.Height / 2 + DataLabel.ActualWidth * 0.5;
                }

                var y = Data.Top + Data.Height / 2 - DataLabel.ActualHeight / 2;

                // A label that would start above the draw margin is pinned 2 px from the top.
                if (y < 0) y = 2;
                if (y + DataLabel.ActualHeight > chart.DrawMargin.Height)
                    y -= y + DataLabel.ActualHeight - chart.DrawMargin.Height + 2;

                return y;
            };

            // Left of the data label. Middle and Parallel centre it on the bar, and Rotated90
            // centres its rotated width, which is its ActualHeight. Otherwise it goes outside the
            // bar, on the side away from ZeroReference.
            Func<double> l = () =>
            {
                double x;

                if (LabelPosition == BarLabelPosition.Middle || LabelPosition == BarLabelPosition.Parallel)
                {
                    x = Data.Left + (Data.Width) / 2 - DataLabel.ActualWidth / 2;
                }
                else if (LabelPosition == BarLabelPosition.Rotated90)
                {
                    x = Data.Left + (Data.Width) / 2 - DataLabel.ActualHeight / 2;
                }
                else if (Data.Left < ZeroReference) //left side
                {
                    // Placed 5 px left of the bar; if that falls off the chart, it moves to 5 px
                    // inside the bar's left edge instead.
                    x = Data.Left - DataLabel.ActualWidth - 5;
                    if (x < 0)
                        x = Data.Left + 5;
                }
                else //right side
                {
                    // Placed 5 px right of the bar; if it would pass the margin's right edge, it
                    // moves back by its width plus 10. Example: Left 100, Width 50, label width 30
                    // and margin width 170 give 155, then 115, so the label ends 5 px inside the
                    // bar.
                    x = Data.Left + Data.Width + 5;
                    if (x + DataLabel.ActualWidth > chart.DrawMargin.Width)
                        x -= DataLabel.ActualWidth + 10;
                }

                return x;
            };

            // Without animations everything is set directly and the method returns early. Dims run
            // before position, so the marker coordinates set by SetShapePosition are the last ones
            // written.
            if (chart.View.DisableAnimations)
            {
                this.SetShapeDims();
                this.SetShapePosition(chart);  
                if (DataLabel != null)
                {
                    // Forces a layout pass so the ActualWidth and ActualHeight read by t and l are
                    // current.
                    DataLabel.UpdateLayout();

                    Canvas.SetTop(DataLabel, t());
                    Canvas.SetLeft(DataLabel, l());

                }

                SetTooltips();
                return;   
            }

            // The same duration drives the label, bar, dots, lines and the delayed line fade.
            var animSpeed = chart.View.AnimationsSpeed;

            if (DataLabel != null)
            {
                DataLabel.UpdateLayout();

                DataLabel.BeginAnimation(Canvas.LeftProperty, new DoubleAnimation(l(), animSpeed));
                DataLabel.BeginAnimation(Canvas.TopProperty, new DoubleAnimation(t(), animSpeed));

            }

            AnimateShapePositionAndDims(animSpeed, chart);
            SetTooltips();
        }

        /// <summary>
        /// Removes every shape this view placed in the draw margin, skipping null entries in the
        /// line lists.
        /// </summary>
        public override void RemoveFromView(ChartCore chart)
        {
            chart.View.RemoveFromDrawMargin(HoverShape);
            chart.View.RemoveFromDrawMargin(Rectangle);
            chart.View.RemoveFromDrawMargin(StartPoint);
            chart.View.RemoveFromDrawMargin(DataLabel);
            if (EndPoint != null)
            {
                chart.View.RemoveFromDrawMargin(EndPoint);
            }

            SessionLines?.Where(x => x != null).ToList()?.ForEach(x => chart.View.RemoveFromDrawMargin(x));
            ActiveLines?.Where(x => x != null).ToList()?.ForEach(x => chart.View.RemoveFromDrawMargin(x));
            InactiveLines?.Where(x => x != null).ToList()?.ForEach(x => chart.View.RemoveFromDrawMargin(x));
        }

        /// <summary>
        /// Set when the pointer leaves and cleared by a new hover, which cancels the pending hide.
        /// </summary>
        private bool leaveHoverState { get; set; }
        /// <summary>
        /// Makes the hide run only once per leave.
        /// </summary>
        private bool leftHoverState { get; set; }
        /// <summary>
        /// True while the hover shape is shown, so repeated hover calls do not restart its
        /// animation.
        /// </summary>
        private bool isHoverOpen { get; set; }
        /// <summary>
        /// Shows the hover shape: it fades to half opacity in 10 ms, takes the point's brush or
        /// else the series fill, and widens from one dot to the full bar plus a dot in half the
        /// animation time. Calling it again while the shape is open only cancels a pending hide.
        /// </summary>
        public override void OnHover(ChartPoint point)
        {
            this.leaveHoverState = false;
            this.leftHoverState = false;
            if (!isHoverOpen   ) {
                this.isHoverOpen = true;
                // The open flag is set even without a hover shape, so later calls also return
                // early.
                if (HoverShape == null)
                    return;

                HoverShape.BeginAnimation(OpacityProperty, new DoubleAnimation(0.5, TimeSpan.FromMilliseconds(10)));
                HoverShape.Fill = (Brush)point.Fill ?? ((Series)point.SeriesView).Fill;

                var animSpeed = point.ChartView.Model.View.AnimationsSpeed;
                // Example: a 500 ms animation speed gives a 250 ms widen.
                var halfAnimSpeed = new TimeSpan(animSpeed.Ticks / 2);
                HoverShape.BeginAnimation(WidthProperty, new DoubleAnimation(DOT_SIZE, coord_hoverShapeWidth, halfAnimSpeed));
            }
        }

        /// <summary>
        /// Starts the delayed hide and marks the leave. A hover that arrives during the 200 ms wait
        /// clears the flag and keeps the shape shown.
        /// </summary>
        public override void OnHoverLeave(ChartPoint point)
        {
            // Taken on the UI thread so the hide can be marshalled back to it.
            var uiDispatcher = Dispatcher.CurrentDispatcher;
            this.LeaveHoverAfterDelay(point, uiDispatcher);
            this.leaveHoverState = true;
        }

        private void LeaveHoverAfterDelay(ChartPoint point, Dispatcher dispatcher)
        {
            // Waits off the UI thread, then hides only if no hover cleared leaveHoverState during
            // the wait.
            Task.Factory.StartNew(() => {
                System.Threading.Thread.Sleep(200);
                if (leaveHoverState)
                    LeaveHover(point,dispatcher);
            });
        }

        /// <summary>
        /// Fades the hover shape out over the animation time on the UI thread and clears all three
        /// flags, so the next hover starts fresh. leftHoverState stops a second call from starting
        /// another fade.
        /// </summary>
        public void LeaveHover(ChartPoint point, Dispatcher dispatcher) {
            if (!leftHoverState) {
                leftHoverState = true;
                dispatcher.Invoke( () => {
                    var animSpeed = point.ChartView.Model.View.AnimationsSpeed;
                    HoverShape.BeginAnimation(OpacityProperty, new DoubleAnimation(0, animSpeed));
                    ResetFlags();   
                });
            }
        }

        /// <summary>
        /// Returns the hover state to closed so OnHover shows the shape again.
        /// </summary>
        private void ResetFlags() {
            this.leftHoverState = false;
            this.leaveHoverState = false;
            this.isHoverOpen = false;
        }
    }
}
