using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using System;
using System.Drawing;
using System.Windows;

namespace Soap.MVVM.Converters;

public class BitmapToImageSourceConverter : MarkupExtension, IValueConverter
{
    /// <summary>
    /// Lazy creates the shared instance once, on first access of Instance, and by default guards
    /// that creation across threads.
    /// </summary>
    private static readonly Lazy<BitmapToImageSourceConverter> converterInstance = new Lazy<BitmapToImageSourceConverter>(() =>
        new BitmapToImageSourceConverter());

    // Property to get the singleton instance of the converter.
    public static BitmapToImageSourceConverter Instance => converterInstance.Value;


    // The Convert method is called to convert a Bitmap to a BitmapSource.
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Try to cast the value or parameter to a Bitmap object.
        System.Drawing.Bitmap bitmap = value as System.Drawing.Bitmap;
        // The parameter bitmap is only consulted when value is not a Bitmap; a Bitmap value always
        // takes precedence.
        if (bitmap == null)
            if (parameter is System.Drawing.Bitmap parameterBitmap)
                // Convert the Bitmap to a BitmapSource.
                return Soap.Utils.BitmapSourceUtils.Convert(parameterBitmap);

        // UnsetValue, rather than null, lets the binding use its FallbackValue.
        if (bitmap == null)
            return DependencyProperty.UnsetValue;

        return Soap.Utils.BitmapSourceUtils.Convert(bitmap);
    }


    // The ConvertBack method is not implemented as it's not needed for a one-way binding.
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }

    // Allows the converter to be used in XAML as a markup extension.
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }
}
