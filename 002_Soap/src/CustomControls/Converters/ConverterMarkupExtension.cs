/*
 * Base class for converters that can be written directly as XAML markup extensions. ProvideValue
 * lazily creates one shared T for each closed generic type and returns it on every use. Subclasses
 * supply Convert, and ConvertBack throws unless a subclass overrides it.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Soap.CustomControls.Converters
{
    public abstract class ConverterMarkupExtension<T> : MarkupExtension, IValueConverter where T : class, IValueConverter, new()
    {
        /// <summary>
        /// Being static in a generic class, each converter subclass gets its own shared instance.
        /// </summary>
        public static T _converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter == null)
                _converter = new T();

            return _converter;
        }

        public abstract object Convert(object o, Type type, object parameter, CultureInfo culture);
        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
