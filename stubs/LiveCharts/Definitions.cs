// Stand-in for LiveCharts 0.9 (core): the view contracts (LiveCharts.Definitions.*) that the WPF
// part implements, and the rectangle of a point (LiveCharts.Dtos).
using System;
using LiveCharts.Charts;

namespace LiveCharts.Dtos
{
    public class CoreRectangle
    {
        public double Left { get; set; }
        public double Top { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }
}

namespace LiveCharts.Definitions.Charts
{
    public interface IChartView
    {
        ChartCore Model { get; }
        bool DisableAnimations { get; }
        TimeSpan AnimationsSpeed { get; }
        void AddToDrawMargin(object element);
        void RemoveFromDrawMargin(object element);
        void EnsureElementBelongsToCurrentDrawMargin(object element);
    }
}

namespace LiveCharts.Definitions.Series
{
    public interface ISeriesView
    {
        string Title { get; }
        IChartValues Values { get; }
        SeriesAlgorithm Model { get; }
        /// <summary>The mapper for this series; null uses the one registered with Charting.For.</summary>
        object Configuration { get; }
        Func<ChartPoint, string> LabelPoint { get; }
    }
}

namespace LiveCharts.Definitions.Points
{
    public interface IChartPointView
    {
        bool IsNew { get; }
        void DrawOrMove(ChartPoint previousDrawn, ChartPoint current, int index, ChartCore chart);
        void RemoveFromView(ChartCore chart);
        void OnHover(ChartPoint point);
        void OnHoverLeave(ChartPoint point);
    }

    public interface IRectanglePointView : IChartPointView
    {
        LiveCharts.Dtos.CoreRectangle Data { get; }
        double ZeroReference { get; set; }
    }
}
