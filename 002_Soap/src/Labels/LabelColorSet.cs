/*
 * Builds three brushes for a label from one base colour: the colour itself, plus a background and
 * a border that are lighter tints made by mixing the colour with white.
 */
using Soap.Labels;
using System.Windows.Media;

namespace Soap.Labels
{
    public class LabelColorSet
    {
        public SolidColorBrush LabelColor { get; set; }
        public SolidColorBrush LabelBackgroundColor { get; set; }
        public SolidColorBrush LabelBorderColor { get; set; }

        public static LabelColorSet Create(Color labelColor)
        {
            // Mixes the colour with white, with opacity as the colour's share; opacity must stay
            // within 0 to 1 so each channel stays within 0 to 255.
            static Color BlendWithWhite(Color color, double opacity)
            {
                double inverseOpacity = 1 - opacity;
                // For example, red 200 at opacity 0.1 gives 0.9 × 255 + 0.1 × 200 = 249.5, which
                // the byte cast truncates to 249.
                byte r = (byte)(inverseOpacity * 255 + opacity * color.R);
                byte g = (byte)(inverseOpacity * 255 + opacity * color.G);
                byte b = (byte)(inverseOpacity * 255 + opacity * color.B);
                return Color.FromRgb(r, g, b);
            }

            return new LabelColorSet
            {
                LabelColor = new SolidColorBrush(labelColor),
                LabelBackgroundColor = new SolidColorBrush(BlendWithWhite(labelColor, 0.1)),
                LabelBorderColor = new SolidColorBrush(BlendWithWhite(labelColor, 0.25))
            };
        }
    }
}
