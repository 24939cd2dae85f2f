/*
 * Chooses a data template per item: a LabelCategory whose Name is exactly "All Categories" gets
 * NullTemplate, and every other item gets NonNullTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using Soap.Models;

namespace Soap.Labels.UI.CustomControls
{
    public class NullToTemplateSelector : DataTemplateSelector
    {
        public DataTemplate NullTemplate { get; set; }
        public DataTemplate NonNullTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var label = item as LabelCategory;
            // The comparison is ordinal and case-sensitive; a null item or a non-LabelCategory
            // item yields NonNullTemplate, not NullTemplate.
            return label != null && string.Equals(label.Name, "All Categories") ? NullTemplate : NonNullTemplate;
        }
    }
}
