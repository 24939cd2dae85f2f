/*
 * Picks a data template per combobox item, so that the placeholder "create new" category is drawn
 * differently from real categories.
 */
using Soap.Models;
using System.Windows;
using System.Windows.Controls;

namespace Soap.Labels.UI;

public class LabelCategoryTemplateSelector : DataTemplateSelector
{
    public DataTemplate DefaultTemplate { get; set; }
    public DataTemplate CreateNewTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        // Anything that is not a placeholder LabelCategory, including null, gets DefaultTemplate.
        if (item is LabelCategory category && category.IsDummyCategoryForLabelViewSelectedCategoryCombobox)
        {
            return CreateNewTemplate;
        }

        return DefaultTemplate;
    }
}
