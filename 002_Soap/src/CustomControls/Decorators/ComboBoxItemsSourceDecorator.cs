/*
 * An attached property that sets a Selector's ItemsSource while its SelectedValue binding is
 * detached. The binding is taken off, the new items are assigned, and then the same binding is
 * reattached. While the items change, no binding is present, so the selection change is not
 * written to the bound source; reattaching then applies the source value to the new items.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Soap.CustomControls.Decorators
{
    public static class ComboBoxItemsSourceDecorator
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.RegisterAttached(
            "ItemsSource",
            typeof(global::System.Collections.IEnumerable),
            typeof(ComboBoxItemsSourceDecorator),
            new PropertyMetadata(null, ItemsSourcePropertyChanged));

        public static void SetItemsSource(UIElement element, global::System.Collections.IEnumerable value)
        {
            element.SetValue(ItemsSourceProperty, value);
        }
        public static global::System.Collections.IEnumerable GetItemsSource(UIElement element)
        {
            return (global::System.Collections.IEnumerable)element.GetValue(ItemsSourceProperty);
        }

        private static void ItemsSourcePropertyChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            // Any Selector works, such as a ComboBox or a ListBox; other elements are ignored.
            var comboBox = element as Selector;

            if (comboBox == null)
            {
                return;
            }

            // The binding must be read before it is cleared. It is null when SelectedValue has no
            // Binding, and then nothing is reattached.
            Binding binding = BindingOperations.GetBinding(comboBox, Selector.SelectedValueProperty);

            BindingOperations.ClearBinding(comboBox, Selector.SelectedValueProperty);

            comboBox.ItemsSource = e.NewValue as System.Collections.IEnumerable;

            if (binding != null)
            {
                // The same Binding object is reattached, so its path, source and mode are
                // unchanged.
                BindingOperations.SetBinding(comboBox, Selector.SelectedValueProperty, binding);
            }
        }
    }
}
