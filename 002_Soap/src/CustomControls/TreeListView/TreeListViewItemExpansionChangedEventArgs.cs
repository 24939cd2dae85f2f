/*
 * Routed event data reporting that a tree item was expanded or collapsed. It gives the hierarchy
 * item, its new expanded state and the TreeListViewItem container that holds it, all fixed at
 * construction.
 */
using System.Windows;
using Soap.VisualHierarchy;

namespace Soap.CustomControls.TreeListView
{
    public class TreeListViewItemExpansionChangedEventArgs : RoutedEventArgs
    {
        public GenericHierarchyItem Item { get; }
        public bool IsExpanded { get; }
        public TreeListViewItem Container { get; }

        /// <summary>
        /// Passes the routed event to the base class, so these arguments are ready to raise without
        /// further setup.
        /// </summary>
        public TreeListViewItemExpansionChangedEventArgs(
            GenericHierarchyItem item,
            bool isExpanded,
            TreeListViewItem container,
            RoutedEvent routedEvent
        ) : base(routedEvent)
        {
            Item = item;
            IsExpanded = isExpanded;
            Container = container;
        }
    }
}
