// Stand-in for LiveCharts 0.9 (core): the enums that 002 and 003 use.
namespace LiveCharts
{
    /// <summary>Which axes a mapper configuration applies to.</summary>
    public enum SeriesOrientation
    {
        Horizontal,
        Vertical,
        All
    }

    public enum AxisOrientation
    {
        X,
        Y
    }

    /// <summary>Which points a data tooltip shows.</summary>
    public enum TooltipSelectionMode
    {
        Auto,
        OnlySender,
        SharedXValues,
        SharedYValues
    }

    /// <summary>Where a bar's data label sits. Top puts it beside the bar end.</summary>
    public enum BarLabelPosition
    {
        Top,
        Middle,
        Parallel,
        Rotated90
    }
}
