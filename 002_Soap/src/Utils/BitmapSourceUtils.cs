/*
 * Produces WPF bitmap images, either from an image stored as a component resource of this assembly
 * or by converting a System.Drawing bitmap through an in-memory BMP.
 */
using System.IO;
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Reflection;
using Autodesk.Revit.UI;
using Autodesk.Windows;
using System.Windows.Interop;
using System.Drawing.Imaging;
using RibbonButton = Autodesk.Windows.RibbonButton;
using Soap.Properties;

namespace Soap.Utils
{
    public class BitmapSourceUtils
    {
        /// <summary>   
        /// Create an imagesource from a path to a resource.
        /// </summary>
        public static BitmapImage CreateFromResource(String resourceName)
        {
            string shortAssemblyName = typeof(BitmapSourceUtils).Assembly.GetName(true).Name;
            // The pack URI names this assembly's short name and the Resources folder, so
            // resourceName is a file name relative to that folder.
            Uri resourcePath = new Uri($"pack://application:,,,/{shortAssemblyName};component/Resources/{resourceName}", UriKind.Absolute);

            // Bitmapdecoders may throw exceptions  
            try
            {
                return new BitmapImage(resourcePath);

            }
            catch
            {
                // Any decoder or lookup failure yields null, so callers must handle a missing
                // image.
                return null;
            }


        }
        public static BitmapImage Convert(System.Drawing.Bitmap src)
        {
            MemoryStream ms = new MemoryStream();
            src.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            // Save leaves the stream positioned at its end, so it is rewound before the image
            // reads from it.
            ms.Seek(0, System.IO.SeekOrigin.Begin);
            image.StreamSource = ms;
            image.EndInit();
            return image;
        }
    }
}
