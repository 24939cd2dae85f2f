/*
 * Attached properties that copy a FrameworkElement's ActualHeight and ActualWidth into the
 * attached Height and Width values, where bindings can read them. Setting CanObserve to true
 * subscribes to SizeChanged and copies the current size at once, and setting it to false
 * unsubscribes. The handler is one static method, so the same delegate is added and removed for
 * every element and holds no per-element state.
 */
using System.Windows;


namespace Soap.MVVM
{
    public static class SizeObserver
    {
        /// <summary>
        /// The metadata sets only the change callback and gives no default, so CanObserve defaults
        /// to false.
        /// </summary>
        public static readonly DependencyProperty CanObserveProperty = DependencyProperty
            .RegisterAttached(
                "CanObserve", 
                typeof (bool), 
                typeof (SizeObserver), 
                new FrameworkPropertyMetadata(OnCanObserveChanged));

        public static readonly DependencyProperty HeightProperty =
            DependencyProperty.RegisterAttached("Height", typeof (double), typeof (SizeObserver));

        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.RegisterAttached("Width", typeof (double), typeof (SizeObserver));

        public static bool GetCanObserve(DependencyObject obj)
        {
            return (bool)obj.GetValue(CanObserveProperty);
        }

        public static void SetCanObserve(DependencyObject obj, bool value)
        {
            obj.SetValue(CanObserveProperty, value);
        }

        public static double GetHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(HeightProperty);
        }

        public static void SetHeight(DependencyObject obj, double value)
        {
            obj.SetValue(HeightProperty, value);
        }

        public static double GetWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(WidthProperty);
        }

        public static void SetWidth(DependencyObject obj, double value)
        {
            obj.SetValue(WidthProperty, value);
        }

        private static void OnCanObserveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // This is a direct cast, so attaching CanObserve to an element that is not a
            // FrameworkElement throws InvalidCastException.
            var frameworkElement = (FrameworkElement)d;

            if ((bool)e.NewValue)
            {
                frameworkElement.SizeChanged += FrameworkElement_SizeChanged;

                // The size is copied at once, so the observed values are set before the first
                // SizeChanged event; on an element that has not been laid out yet, both values are
                // 0.
                UpdateObservedSizesForFrameworkElement(frameworkElement);
            }
            else
            {
                frameworkElement.SizeChanged -= FrameworkElement_SizeChanged;
            }
        }

        private static void FrameworkElement_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateObservedSizesForFrameworkElement((FrameworkElement)sender);
        }

        private static void UpdateObservedSizesForFrameworkElement(FrameworkElement frameworkElement)
        {
            // SetCurrentValue changes the value without replacing a binding set on the property,
            // so a binding on Height or Width keeps passing later sizes to its source.
            frameworkElement.SetCurrentValue(HeightProperty, frameworkElement.ActualHeight);
            frameworkElement.SetCurrentValue(WidthProperty, frameworkElement.ActualWidth);
        }
    }
}
