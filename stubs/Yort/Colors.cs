// Stand-in for Yort.General.Colors of the outside Yort library (not served here): the palette colour
// that ProjectInsightView gives its accordion headers, a dark blue.
using System.Windows.Media;

namespace Yort.General
{
    public static class Colors
    {
        public static readonly Color CanvasBlue800 = Color.FromRgb(0x15, 0x65, 0xC0);
    }
}
