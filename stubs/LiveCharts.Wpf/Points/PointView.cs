// Stand-in for LiveCharts.Wpf 0.9: PointView, the internal base of the WPF point views (the
// shapes that draw one ChartPoint).
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using LiveCharts.Charts;
using LiveCharts.Definitions.Points;

namespace LiveCharts.Wpf.Points
{
    /// <summary>
    /// A FrameworkElement (never shown itself) so that the views can name the element properties
    /// they animate on their shapes (HeightProperty, WidthProperty, OpacityProperty).
    /// </summary>
    internal abstract class PointView : FrameworkElement, IChartPointView
    {
        /// <summary>The transparent shape that takes the mouse for the point.</summary>
        public Shape HoverShape { get; set; }
        /// <summary>The point's data label; null when the series shows no labels.</summary>
        public ContentControl DataLabel { get; set; }
        /// <summary>True until the point has been drawn once.</summary>
        public bool IsNew { get; set; }

        public abstract void DrawOrMove(ChartPoint previousDrawn, ChartPoint current, int index, ChartCore chart);

        public virtual void RemoveFromView(ChartCore chart)
        {
            chart.View.RemoveFromDrawMargin(HoverShape);
            chart.View.RemoveFromDrawMargin(DataLabel);
        }

        public virtual void OnHover(ChartPoint point) { }

        public virtual void OnHoverLeave(ChartPoint point) { }

        /// <summary>The shapes that show the point's hover state.</summary>
        public virtual List<Shape> HoverableShapes() => new List<Shape>();
    }
}
