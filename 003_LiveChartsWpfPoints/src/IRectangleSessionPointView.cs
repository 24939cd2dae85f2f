using System;
using System.Collections.Generic;

namespace LiveCharts.Definitions.Points
{
    /// <summary>
    /// A session row's point view as the session algorithm sees it: besides the bar rectangle it
    /// takes the event and slot markers, already converted to draw-margin pixels, and the tooltip
    /// texts of the start dot, the end dot and the length.
    /// </summary>
    public interface IRectangleSessionPointView : IRectanglePointView
    {
        /// <summary>(x, text) of each session event.</summary>
        List<Tuple<double, string>> XSessionEventMarkers { get; set; }
        /// <summary>(startX, endX, text) of each active slot.</summary>
        List<Tuple<double, double, string>> ActiveSlotMarkers { get; set; }
        /// <summary>(startX, endX, text) of each inactive slot.</summary>
        List<Tuple<double, double, string>> InactiveSlotMarkers { get; set; }
        string XStartTooltip { get; set; }
        string XTooltip { get; set; }
        string LengthTooltip { get; set; }
    }
}
