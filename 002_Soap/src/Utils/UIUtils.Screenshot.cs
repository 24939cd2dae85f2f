using System;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using Autodesk.Revit.DB;
using Soap.Models;

namespace Soap.Utils
{
    /// <summary>
    /// Screenshots of the Revit window for messages and activity records, and offsets in the
    /// screen's pixels.
    /// </summary>
    public static partial class UIUtils
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct NativeRect { public int Left, Top, Right, Bottom; }

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out NativeRect rect);

        /// <summary>
        /// The Revit main window, which shows the document's active view, as PNG bytes; null when
        /// the document is gone or the window can't be found.
        /// </summary>
        public static byte[] TakeScreenshot(Document document)
        {
            if (document?.IsValidObject != true) return null;
            var handle = MVVM.RevitParentWindow.GetRevitMainWindowHandle();
            if (handle == IntPtr.Zero || !GetWindowRect(handle, out var rect)) return null;

            var width = rect.Right - rect.Left;
            var height = rect.Bottom - rect.Top;
            if (width <= 0 || height <= 0) return null;

            using (var bitmap = new System.Drawing.Bitmap(width, height))
            using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
            using (var stream = new MemoryStream())
            {
                graphics.CopyFromScreen(rect.Left, rect.Top, 0, 0, new System.Drawing.Size(width, height));
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// A screenshot only where the applicable settings allow screenshots.
        /// </summary>
        public static byte[] TakeScreenshotIfEnabled(Document document, UserInteractionSettings userInteractionSettings)
        {
            return userInteractionSettings?.AllowScreenshots == true ? TakeScreenshot(document) : null;
        }

        /// <summary>
        /// A length in device-independent units scaled by the DPI of the screen the window is on.
        /// </summary>
        public static double ConvertForScreenDPI(Window window, double value)
        {
            var source = window == null ? null : PresentationSource.FromVisual(window);
            return value * (source?.CompositionTarget?.TransformToDevice.M11 ?? 1.0);
        }
    }
}
