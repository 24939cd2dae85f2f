/*
 * Chooses the details template from the attached ReferredDocumentType value on the container's
 * visual parent, not from the item itself. The user-event type maps to CommandDataTemplate and the
 * warning type to WarningDataTemplate. Any other value, including the default 0, returns null.
 */
using Soap.Models;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Soap.ProjectCentral.ActivityFeed
{
    public class ActivityFeedDetailsDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CommandDataTemplate { get; set; }
        public DataTemplate WarningDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate dataTemplate = null;

            // The value is read from the visual parent, so the attached property has to be set on
            // the element that directly holds the container.
            var resultObj = VisualTreeHelper.GetParent(container).GetValue(ActivityFeedDetailsDataTemplateParameters.ReferredDocumentTypeProperty);
            if (resultObj is int)
            {
                switch ((int)resultObj)
                {
                    case (int)ReferredDocumentType.UserEvent:
                    {
                        dataTemplate = CommandDataTemplate;
                        break;
                    }
                    case (int)ReferredDocumentType.Warning:
                    {
                        dataTemplate = WarningDataTemplate;
                        break;
                    }
                }
            }
            return dataTemplate;
        }
    }
}
