/*
 * Turns a WPF bitmap bound in XAML into an 8-bit grayscale view of it, and gives null for any
 * value that is not a BitmapSource. The class is its own markup extension, so ProvideValue returns
 * this same instance, and ConvertBack always returns null, so only the source-to-target direction
 * yields a result.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows;

namespace Soap.MVVM.Converters
{
    public class BitmapSourceToGrayscaleConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is BitmapSource bitmapImageSource) return GetGrayscaleBitmapSource(bitmapImageSource);

            return null;
        }

        public static object GetGrayscaleBitmapSource(BitmapSource bitmapImageSource)
        {
            FormatConvertedBitmap grayBitmapSource = new FormatConvertedBitmap();

            // BeginInit and EndInit bracket the Source and DestinationFormat settings, so the
            // format conversion is set up once, with both settings in place.
            grayBitmapSource.BeginInit();
            grayBitmapSource.Source = bitmapImageSource;
            grayBitmapSource.DestinationFormat = PixelFormats.Gray8;
            grayBitmapSource.EndInit();

            return grayBitmapSource;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
