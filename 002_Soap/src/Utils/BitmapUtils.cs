/*
 * Loads WPF bitmaps from a URL or a byte array, decoding fully at load time and freezing the
 * result so it can be shared across threads. Any failure during loading is swallowed and the
 * method returns null instead.
 */
using Soap.GuardianPropertyContract;
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Soap.Utils
{
    public class BitmapUtils
    {
        /// <summary>
        /// Only the width is given, so the height is scaled to keep the aspect ratio: a 1088 by 816
        /// image decodes to 272 by 204.
        /// </summary>
        public static BitmapImage GetResizedBitmapImage(string url, int width = 272)
        {
            BitmapImage bitmap = null;

            try
            {
                BitmapImage bitmapToDecode = new BitmapImage();
                // OnLoad reads the whole image during EndInit, so errors are raised inside the try
                // and the source is not held open afterwards.
                bitmapToDecode.CacheOption = BitmapCacheOption.OnLoad;
                bitmapToDecode.BeginInit();
                bitmapToDecode.UriSource = new Uri(url);
                bitmapToDecode.DecodePixelWidth = width;
                bitmapToDecode.EndInit();

                // A frozen bitmap is read-only and can be used from threads other than the one
                // that created it.
                if (bitmapToDecode.CanFreeze)
                {
                    bitmapToDecode.Freeze();
                }

                bitmap = bitmapToDecode;
            }
            catch { }

            return bitmap;
        }

        /// <summary>
        /// Same as the resized loader but keeps the image's native size.
        /// </summary>
        public static ImageSource GetFreezableImageSource(string url)
        {
            ImageSource retImage = null;

            try
            {
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.UriSource = new Uri(url);
                bitmap.EndInit();

                if (bitmap.CanFreeze)
                {
                    bitmap.Freeze();
                }

                retImage = bitmap;
            }
            catch { }

            return retImage;
        }

        /// <summary>
        /// Gets an image source from the given data that can be safely frozen and reused.
        /// </summary>
        /// <param name="data">Image data.</param>
        public static ImageSource GetFreezableImageSource(byte[] data, int width = 0)
        {
            ImageSource retImage = null;

            try
            {
                // Null or empty data returns null without attempting a decode.
                if (data != null && data.Length > 0)
                {
                    BitmapImage bitmap = new BitmapImage();
                    using (var memoryStream = new MemoryStream(data))
                    {
                        memoryStream.Position = 0;

                        bitmap.BeginInit();
                        bitmap.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                        // OnLoad is required here because the memory stream is disposed as soon as
                        // EndInit returns.
                        bitmap.CacheOption = BitmapCacheOption.OnLoad;
                        bitmap.StreamSource = memoryStream;

                        // A width of zero or less leaves the image at its native size.
                        if (width > 0)
                            bitmap.DecodePixelWidth = width;

                        bitmap.EndInit();
                    }

                    if (bitmap.CanFreeze)
                    {
                        bitmap.Freeze();
                    }

                    retImage = bitmap;
                }
            }
            catch { }

            return retImage;
        }
    }
}
