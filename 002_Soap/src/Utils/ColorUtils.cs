using Autodesk.Revit.DB;

namespace Soap.Utils
{
    /// <summary>
    /// Colours stored as one integer the way Revit stores a colour parameter: red in the low byte,
    /// then green, then blue.
    /// </summary>
    public static class ColorUtils
    {
        public static int ConvertRevitColorToValue(byte red, byte green, byte blue)
        {
            return red | (green << 8) | (blue << 16);
        }

        public static int ToColorValue(this Color color)
        {
            return ConvertRevitColorToValue(color.Red, color.Green, color.Blue);
        }

        public static Color GetRevitColor(int colorValue)
        {
            return new Color((byte)(colorValue & 0xFF), (byte)((colorValue >> 8) & 0xFF), (byte)((colorValue >> 16) & 0xFF));
        }

        public static Color AsRevitColor(int colorValue) => GetRevitColor(colorValue);

        /// <summary>
        /// The name Revit shows for a colour, e.g. "RGB 255-000-000".
        /// </summary>
        public static string GetColorName(int colorValue)
        {
            var color = GetRevitColor(colorValue);
            return $"RGB {color.Red:000}-{color.Green:000}-{color.Blue:000}";
        }

        public static string GetNameOfColor(int colorValue) => GetColorName(colorValue);
    }
}
