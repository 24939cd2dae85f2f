using System.Windows;
using System.Windows.Media.Imaging;

namespace Soap.Utils
{
    /// <summary>
    /// The image on the clipboard, for pasting into the rich text editors.
    /// </summary>
    public static class ClipboardHelper
    {
        public static bool ContainsImage() => Clipboard.ContainsImage();

        public static BitmapSource GetImageSource() => Clipboard.GetImage();
    }
}
