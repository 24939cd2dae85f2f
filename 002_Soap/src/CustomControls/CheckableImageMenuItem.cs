/*
 * A menu item that carries two extra image sources, one for the unchecked state and one for the
 * checked state. Its static constructor registers both properties and redirects the default style
 * lookup to this type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Soap.CustomControls
{
    public class CheckableImageMenuItem : MenuItem
    {
        public static readonly DependencyProperty UncheckedImageSourceProperty;
        public static readonly DependencyProperty CheckedImageSourceProperty;

        /// <summary>
        /// Registration is done in the static constructor, so both fields are assigned before any
        /// instance or XAML can use them.
        /// </summary>
        static CheckableImageMenuItem()
        {
            // The null defaults mean no image until one is set.
            UncheckedImageSourceProperty = DependencyProperty.Register("UncheckedImageSource", typeof(ImageSource),
                typeof(CheckableImageMenuItem), new FrameworkPropertyMetadata(null));
            CheckedImageSourceProperty = DependencyProperty.Register("CheckedImageSource", typeof(ImageSource),
                typeof(CheckableImageMenuItem), new FrameworkPropertyMetadata(null));

            // Overriding DefaultStyleKey makes WPF look for a theme style keyed to
            // CheckableImageMenuItem instead of inheriting the MenuItem style. Without a matching
            // style the control has no template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CheckableImageMenuItem),
                new FrameworkPropertyMetadata(typeof(CheckableImageMenuItem)));
        }

        public ImageSource UncheckedImageSource
        {
            get => (ImageSource) GetValue(UncheckedImageSourceProperty);
            set => SetValue(UncheckedImageSourceProperty, value);
        }

        public ImageSource CheckedImageSource
        {
            get => (ImageSource) GetValue(CheckedImageSourceProperty);
            set => SetValue(CheckedImageSourceProperty, value);
        }
    }
}
