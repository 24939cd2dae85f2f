/*
 * Chooses between two data templates for ComboBox items. One is for the closed selection box and
 * one is for entries in the drop-down list. A markup extension lets XAML create the selector
 * inline.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace Soap.CustomControls
{
    public class ComboboxItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SelectedItemTemplate { get; set; }

        public DataTemplate DropdownItemTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DependencyObject parent = container;
            // The walk stops at whichever it meets first, a ComboBoxItem or a ComboBox. Failing
            // that, it stops at the top of the visual tree, where GetParent returns null.
            while (parent != null && !(parent is ComboBoxItem) && !(parent is ComboBox))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            // Content inside a drop-down entry reaches a ComboBoxItem first and gets
            // DropdownItemTemplate. Content in the closed selection box reaches the ComboBox
            // itself, or null, and gets SelectedItemTemplate.
            return !(parent is ComboBoxItem) ? SelectedItemTemplate : DropdownItemTemplate;
        }
    }

    public class ComboboxItemTemplateSelectorMarkupExtension : MarkupExtension
    {
        public DataTemplate SelectedItemTemplate { get; set; }

        public DataTemplate DropdownItemTemplate { get; set; }

        /// <summary>
        /// Each call to ProvideValue builds a new selector that copies the two templates set on the
        /// extension.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider) => new ComboboxItemTemplateSelector {DropdownItemTemplate = DropdownItemTemplate, SelectedItemTemplate = SelectedItemTemplate};
    }
}
