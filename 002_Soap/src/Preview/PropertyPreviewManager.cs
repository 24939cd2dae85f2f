using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading.Tasks;
using Soap.Models;
using PropertyType = MelreNix.Model.PropertyType;

namespace Soap.Preview
{
    /// <summary>
    /// Draws the preview images of properties from their cloud representation: the segments of a
    /// line pattern, the colour, weight and pattern of a line style and the grids of a fill
    /// pattern.
    /// </summary>
    public static class PropertyPreviewManager
    {
        /// <summary>
        /// Drawing scale: pixels per foot of pattern length (96 dpi at a 1:8 drafting scale).
        /// </summary>
        private const double PixelsPerFoot = 96 * 12 / 8.0;

        private const int DefaultWidth = 400;
        private const int DefaultHeight = 18;

        public static bool CanGeneratePreview(PropertyType? propertyType)
        {
            return propertyType == PropertyType.FillPattern || propertyType == PropertyType.LinePattern || propertyType == PropertyType.LineStyle;
        }

        public static Bitmap GenerateTransparentBitmap(int width, int height)
        {
            var bitmap = new Bitmap(Math.Max(width, 1), Math.Max(height, 1));
            bitmap.MakeTransparent();
            return bitmap;
        }

        /// <summary>
        /// A zero width or height takes the default size. Properties without drawable details get
        /// a transparent image.
        /// </summary>
        public static Task<Bitmap> GetPropertyPreviewImage(CloudProperty cloudProperty, int width, int height)
        {
            return Task.Run(() =>
            {
                width = width > 0 ? width : DefaultWidth;
                height = height > 0 ? height : DefaultHeight;
                var bitmap = GenerateTransparentBitmap(width, height);
                if (cloudProperty == null)
                {
                    return bitmap;
                }

                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    switch ((PropertyType?)cloudProperty.PropertyType)
                    {
                        case PropertyType.LinePattern:
                            DrawLine(graphics, width, height, Color.Black, 1, cloudProperty.LinePatternDetails?.PatternSegments);
                            break;
                        case PropertyType.LineStyle:
                            var details = cloudProperty.LineStyleDetails;
                            if (details != null)
                            {
                                DrawLine(graphics, width, height, Color.FromArgb(details.LineColorValue ?? -16777216), Math.Min(Math.Max(details.LineWeight ?? 1, 1), height), details.LinePattern?.PatternSegments);
                            }
                            break;
                        case PropertyType.FillPattern:
                            DrawFillPattern(graphics, width, height, cloudProperty.FillPatternDetails);
                            break;
                    }
                }

                return bitmap;
            });
        }

        /// <summary>
        /// A horizontal line through the middle; without segments the line is solid.
        /// </summary>
        private static void DrawLine(Graphics graphics, int width, int height, Color color, int weight, IList<LinePatternSegment> segments)
        {
            using (var pen = new Pen(color, weight))
            {
                float y = height / 2f;
                var dashes = ToDashes(segments?.Select(x => new Tuple<int?, double>(x?.SegmentType, x?.SegmentLength ?? 0)).ToList());
                DrawDashedLine(graphics, pen, new PointF(0, y), new PointF(width, y), dashes, 0);
            }
        }

        /// <summary>
        /// Each grid is a family of parallel lines at its angle and offset, shifted along the line
        /// by its shift and broken by its segments.
        /// </summary>
        private static void DrawFillPattern(Graphics graphics, int width, int height, FillPatternPropertyDetails details)
        {
            if (details == null)
            {
                return;
            }

            if (details.IsSolidFill == true)
            {
                graphics.FillRectangle(Brushes.Black, 0, 0, width, height);
                return;
            }

            using (var pen = new Pen(Color.Black, 1))
            {
                foreach (var grid in details.FillGrids ?? new List<FillGrid>())
                {
                    var offset = (grid.FillGridOffset ?? 0) * PixelsPerFoot;
                    if (offset < 1)
                    {
                        continue;
                    }

                    var angle = grid.FillGridAngle ?? 0;
                    var direction = new PointF((float)Math.Cos(angle), (float)-Math.Sin(angle));
                    var normal = new PointF(-direction.Y, direction.X);
                    var origin = new PointF((float)((grid.FillGridOrigin?.U ?? 0) * PixelsPerFoot), height - (float)((grid.FillGridOrigin?.V ?? 0) * PixelsPerFoot));
                    var dashes = ToDashes(grid.FillGridSegments?.Select((x, i) => new Tuple<int?, double>(i % 2, x ?? 0)).ToList());
                    var shift = (grid.FillGridShift ?? 0) * PixelsPerFoot;
                    var reach = Math.Sqrt(width * width + height * height) + Math.Abs(origin.X) + Math.Abs(origin.Y);
                    var lineCount = (int)Math.Ceiling(reach / offset);

                    for (int i = -lineCount; i <= lineCount; i++)
                    {
                        var basePoint = new PointF(origin.X + normal.X * (float)(i * offset), origin.Y + normal.Y * (float)(i * offset));
                        var start = new PointF(basePoint.X - direction.X * (float)reach, basePoint.Y - direction.Y * (float)reach);
                        var end = new PointF(basePoint.X + direction.X * (float)reach, basePoint.Y + direction.Y * (float)reach);
                        DrawDashedLine(graphics, pen, start, end, dashes, i * shift + reach);
                    }
                }
            }
        }

        /// <summary>
        /// Turns segments into alternating drawn/skipped pixel lengths. Dots get one pixel; a
        /// pattern with nothing to skip is returned as null (solid).
        /// </summary>
        private static List<Tuple<bool, double>> ToDashes(List<Tuple<int?, double>> segments)
        {
            if (segments == null || !segments.Any())
            {
                return null;
            }

            var dashes = segments.Select(x => x.Item1 == (int)Autodesk.Revit.DB.LinePatternSegmentType.Dot
                    ? new Tuple<bool, double>(true, 1)
                    : new Tuple<bool, double>(x.Item1 != (int)Autodesk.Revit.DB.LinePatternSegmentType.Space, Math.Max(x.Item2 * PixelsPerFoot, 1)))
                .ToList();
            return dashes.Any(x => !x.Item1) ? dashes : null;
        }

        /// <summary>
        /// Walks from start to end through the repeated dash list; phase moves the pattern's
        /// starting point along the line.
        /// </summary>
        private static void DrawDashedLine(Graphics graphics, Pen pen, PointF start, PointF end, List<Tuple<bool, double>> dashes, double phase)
        {
            if (dashes == null)
            {
                graphics.DrawLine(pen, start, end);
                return;
            }

            var length = Math.Sqrt(Math.Pow(end.X - start.X, 2) + Math.Pow(end.Y - start.Y, 2));
            if (length <= 0)
            {
                return;
            }

            var period = dashes.Sum(x => x.Item2);
            var dx = (end.X - start.X) / length;
            var dy = (end.Y - start.Y) / length;
            double position = -(phase % period + period) % period;
            int index = 0;
            while (position < length)
            {
                var dash = dashes[index % dashes.Count];
                var from = Math.Max(position, 0);
                var to = Math.Min(position + dash.Item2, length);
                if (dash.Item1 && to > from)
                {
                    graphics.DrawLine(pen, (float)(start.X + dx * from), (float)(start.Y + dy * from), (float)(start.X + dx * to), (float)(start.Y + dy * to));
                }

                position += dash.Item2;
                index++;
            }
        }
    }
}
