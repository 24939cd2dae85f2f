/*
 * Event data for a resize of a CustomGridViewColumn, carrying its old and new widths. For example,
 * going from 100 to 80 gives a WidthChange of -20 and IsDecreased true. Equal widths make both
 * flags false.
 */
using System;

namespace Soap.CustomControls.TreeListView
{
    public class ColumnResizeEventArgs : EventArgs
    {
        public double OldWidth { get; }
        public double NewWidth { get; }
        public double WidthChange => NewWidth - OldWidth;
        public bool IsIncreased => WidthChange > 0;
        public bool IsDecreased => WidthChange < 0;
        public CustomGridViewColumn Column { get; }

        public ColumnResizeEventArgs(CustomGridViewColumn column, double oldWidth, double newWidth)
        {
            Column = column;
            OldWidth = oldWidth;
            NewWidth = newWidth;
        }
    }
}
