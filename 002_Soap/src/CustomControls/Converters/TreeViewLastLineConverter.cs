/*
 * Reports whether a TreeViewItem should be drawn as the last line of its branch. It is last either
 * as the final container in its parent, or when its data is the last visible PropertyHierarchyItem
 * among the parent's items. Any exception, such as a non-TreeViewItem value or a null parent, is
 * swallowed and yields false.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using Soap.VisualHierarchy;

namespace Soap.CustomControls.Converters
{
    public class TreeViewLastLineConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value,
               System.Type targetType, object parameter,
               System.Globalization.CultureInfo culture)
        {

            try
            {
                TreeViewItem item = (TreeViewItem)value;
                ItemsControl parentItemsControl =
                        ItemsControl.ItemsControlFromItemContainer(item);

                if (parentItemsControl.ItemContainerGenerator.IndexFromContainer(item) == parentItemsControl.Items.Count - 1)
                    return true;
                // Items of other types are skipped, as are PropertyHierarchyItems whose Visible or
                // IsItemVisible is false. An item followed only by such items still counts as
                // last.
                var propertyItems = parentItemsControl
                .ItemContainerGenerator
                .Items.Where(i => i is PropertyHierarchyItem).Cast<PropertyHierarchyItem>().Where(i=>i.Visible && i.IsItemVisible);
                var last = propertyItems.LastOrDefault();
                // The cast to object makes this a reference comparison against the item's
                // DataContext.
                if ((object)last == item.DataContext)
                    return true;
            }
            catch 
            {

            }
            return false;
        }
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return false;
        }

        public override object ProvideValue(System.IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
