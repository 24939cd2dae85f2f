/*
 * Chooses the panel's data template for each item: a FilterDescriptionViewModel whose IsCheckable
 * is false gets NonCheckableTemplate, and any other item, including null or another type, gets
 * CheckableTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using Soap.CustomControls.TreeListView.FilterControl;

namespace Soap.CompanySettings.ProjectsFeed.Filter
{
    public class FilterPanelTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CheckableTemplate { get; set; }
        public DataTemplate NonCheckableTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is FilterDescriptionViewModel viewModel && !viewModel.IsCheckable)
            {
                return NonCheckableTemplate;
            }
            return CheckableTemplate;
        }
    }
}
