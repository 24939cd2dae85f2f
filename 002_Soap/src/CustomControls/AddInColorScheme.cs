using System.Windows;
using System.Windows.Media;

namespace Soap.CustomControls
{
    /// <summary>
    /// Colours that a view sets once on a container and that the add-in's controls inside it take
    /// up: the accordion's header background.
    /// </summary>
    public static class AddInColorScheme
    {
        public static readonly DependencyProperty AccordionHeaderBackgroundColorProperty =
            DependencyProperty.RegisterAttached("AccordionHeaderBackgroundColor", typeof(Color), typeof(AddInColorScheme),
                new FrameworkPropertyMetadata(Colors.Transparent, FrameworkPropertyMetadataOptions.Inherits));

        public static Color GetAccordionHeaderBackgroundColor(DependencyObject element)
        {
            return (Color)element.GetValue(AccordionHeaderBackgroundColorProperty);
        }

        public static void SetAccordionHeaderBackgroundColor(DependencyObject element, Color value)
        {
            element.SetValue(AccordionHeaderBackgroundColorProperty, value);
        }
    }
}
