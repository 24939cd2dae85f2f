using System.Windows;
using System.Windows.Controls;

namespace Soap.CustomControls.TreeListView
{
    /// <summary>
    /// A row of an ExtendedTreeListView; its child rows are TreeListViewItems as well.
    /// </summary>
    public class TreeListViewItem : TreeViewItem
    {
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeListViewItem;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListViewItem();
        }
    }
}
