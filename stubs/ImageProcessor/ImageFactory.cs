// Stand-in for ImageProcessor's ImageFactory (the ImageProcessor library is not served here):
// load an image, resize it, set the encoder quality and save it, with System.Drawing.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace ImageProcessor
{
    public class ImageFactory : IDisposable
    {
        private readonly bool _preserveExifData;
        private Image _image;
        private ImageFormat _format;
        private int _quality = 90;

        public ImageFactory(bool preserveExifData = false)
        {
            _preserveExifData = preserveExifData;
        }

        public ImageFactory Load(Stream stream)
        {
            using (var source = Image.FromStream(stream))
            {
                _format = source.RawFormat;
                _image?.Dispose();
                _image = new Bitmap(source);
                if (_preserveExifData)
                    foreach (var item in source.PropertyItems) _image.SetPropertyItem(item);
            }
            return this;
        }

        public ImageFactory Load(byte[] bytes) => Load(new MemoryStream(bytes));

        /// <summary>
        /// Scales the image to fit inside size, keeping its proportions, and centres it on a canvas
        /// of exactly that size: transparent, or white for formats without transparency (JPEG).
        /// </summary>
        public ImageFactory Resize(Size size)
        {
            var scale = Math.Min((double)size.Width / _image.Width, (double)size.Height / _image.Height);
            var width = (int)Math.Round(_image.Width * scale);
            var height = (int)Math.Round(_image.Height * scale);
            var resized = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
            using (var g = Graphics.FromImage(resized))
            {
                g.Clear(_format.Guid == ImageFormat.Jpeg.Guid ? Color.White : Color.Transparent);
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(_image, (size.Width - width) / 2, (size.Height - height) / 2, width, height);
            }
            _image.Dispose();
            _image = resized;
            return this;
        }

        /// <summary>Encoder quality, 0 to 100 (used by lossy formats).</summary>
        public ImageFactory Quality(int percentage)
        {
            _quality = Math.Max(0, Math.Min(100, percentage));
            return this;
        }

        /// <summary>Writes the image to stream in the format it was loaded in.</summary>
        public ImageFactory Save(Stream stream)
        {
            var codec = ImageCodecInfo.GetImageEncoders().FirstOrDefault(c => c.FormatID == _format.Guid)
                ?? ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Png.Guid);
            using (var parameters = new EncoderParameters(1))
            {
                parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)_quality);
                _image.Save(stream, codec, parameters);
            }
            return this;
        }

        public void Dispose()
        {
            _image?.Dispose();
            _image = null;
        }
    }
}
