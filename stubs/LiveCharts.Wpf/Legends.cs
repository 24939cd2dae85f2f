// Stand-in for LiveCharts.Wpf 0.9: the legend and data tooltip contracts and the data they get.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;

namespace LiveCharts.Wpf
{
    /// <summary>What a legend shows of one series.</summary>
    public class SeriesViewModel
    {
        public string Title { get; set; }
        public Brush Fill { get; set; }
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; }
    }

    public interface IChartLegend : INotifyPropertyChanged
    {
        List<SeriesViewModel> Series { get; set; }
        double MaxHeight { get; set; }
        double MaxWidth { get; set; }
    }

    /// <summary>What a data tooltip shows: the hovered series and points.</summary>
    public class TooltipData
    {
        public List<ChartPoint> Points { get; set; }
    }

    public interface IChartTooltip : INotifyPropertyChanged
    {
        TooltipData Data { get; set; }
        TooltipSelectionMode? SelectionMode { get; set; }
    }
}
