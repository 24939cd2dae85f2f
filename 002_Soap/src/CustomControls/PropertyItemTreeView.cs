/*
 * Defines a TreeView subclass that exposes header, tooltip, column, empty-message and row-height
 * settings as dependency properties, plus two typed subclasses of a generic variant. The helpers
 * work on item containers: one flattens the realized containers depth-first, another cuts a
 * contiguous range out of that list between two containers, and another expands the tree level by
 * level until it finds the container bound to a given data object. A sibling search matches the
 * selected item's siblings by caption prefix. The mouse wheel is turned into single line-up or
 * line-down scroll commands.
 */
using Soap.Utils;
using Soap.VisualHierarchy;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Soap.CustomControls
{
    /// <summary>
    /// Binds the generic multi-selector to PropertyHierarchyItem and adds no members of its own.
    /// </summary>
    public class PropertyItemTreeView : TreeViewMultiSelector<PropertyHierarchyItem>
    {
        public PropertyItemTreeView()
            : base()
        {
        }
    }

    /// <summary>
    /// Same as above, with GenericHierarchyItem as the item type.
    /// </summary>
    public class GenericItemTreeView : TreeViewMultiSelector<GenericHierarchyItem>
    {
        public GenericItemTreeView()
            : base()
        {
        }
    }

    public class TreeViewMultiSelector : TreeView
    {
        public static readonly DependencyProperty HeaderTextProperty =
            DependencyProperty.Register("HeaderText", typeof(string), typeof(TreeViewMultiSelector));

        /// <summary>
        /// Grid lines and the tooltip start collapsed and the header starts visible, unless a value
        /// is set.
        /// </summary>
        public static readonly DependencyProperty GridLineVisibilityProperty =
            DependencyProperty.Register("GridLineVisibility", typeof(Visibility), typeof(TreeViewMultiSelector),
                new PropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty HeaderVisibilityProperty =
            DependencyProperty.Register("HeaderVisibility", typeof(Visibility), typeof(TreeViewMultiSelector),
                new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty CheckAllItemsCommandProperty =
            DependencyProperty.Register("CheckAllItemsCommand", typeof(ICommand), typeof(TreeViewMultiSelector),
                                        new PropertyMetadata(null));

        /// <summary>
        /// Registered under the name IsHeaderExpanded, not IsExpanded, so XAML and bindings must
        /// use IsHeaderExpanded, as the wrapper property below does.
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register("IsHeaderExpanded", typeof(bool), typeof(TreeViewMultiSelector),
                new PropertyMetadata(false));

        public static readonly DependencyProperty ToolTipVisibilityProperty =
            DependencyProperty.Register("ToolTipVisibility", typeof(Visibility), typeof(TreeViewMultiSelector),
                new PropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty ToolTipContentProperty =
            DependencyProperty.Register("ToolTipContent", typeof(object), typeof(TreeViewMultiSelector), new PropertyMetadata(null));

        public static readonly DependencyProperty ToolTipIconProperty =
            DependencyProperty.Register("ToolTipIcon", typeof(ImageSource), typeof(TreeViewMultiSelector), new PropertyMetadata(null));

        public static readonly DependencyProperty CheckNoItemsCommandProperty =
            DependencyProperty.Register("CheckNoItemsCommand", typeof(ICommand), typeof(TreeViewMultiSelector), new PropertyMetadata(null));

        /// <summary>
        /// A metadata default must match the registered type exactly: default(double) gives 0.0,
        /// whereas a bare 0 literal is an int and would make registration throw when the type is
        /// first loaded.
        /// </summary>
        public static readonly DependencyProperty Column1WidthProperty =
            DependencyProperty.Register("Column1Width", typeof(double), typeof(TreeViewMultiSelector), new PropertyMetadata(default(double)));

        public static readonly DependencyProperty Column2WidthProperty =
            DependencyProperty.Register("Column2Width", typeof(double), typeof(TreeViewMultiSelector), new PropertyMetadata(default(double)));

        public static readonly DependencyProperty Column3WidthProperty =
            DependencyProperty.Register("Column3Width", typeof(double), typeof(TreeViewMultiSelector), new PropertyMetadata(default(double)));

        public static readonly DependencyProperty Column4WidthProperty =
            DependencyProperty.Register("Column4Width", typeof(double), typeof(TreeViewMultiSelector), new PropertyMetadata(default(double)));

        public static readonly DependencyProperty Column5WidthProperty =
            DependencyProperty.Register("Column5Width", typeof(double), typeof(TreeViewMultiSelector), new PropertyMetadata(default(double)));

        public static readonly DependencyProperty Column1HeaderProperty =
            DependencyProperty.Register("Column1Header", typeof(string), typeof(TreeViewMultiSelector), new PropertyMetadata(null));

        public static readonly DependencyProperty Column2HeaderProperty =
            DependencyProperty.Register("Column2Header", typeof(string), typeof(TreeViewMultiSelector), new PropertyMetadata(null));

        public static readonly DependencyProperty Column3HeaderProperty =
            DependencyProperty.Register("Column3Header", typeof(string), typeof(TreeViewMultiSelector), new PropertyMetadata(null));

        public static readonly DependencyProperty Column4HeaderProperty =
            DependencyProperty.Register("Column4Header", typeof(string), typeof(TreeViewMultiSelector), new PropertyMetadata(null));

        public static readonly DependencyProperty Column5HeaderProperty =
            DependencyProperty.Register("Column5Header", typeof(string), typeof(TreeViewMultiSelector), new PropertyMetadata(null));

        /// <summary>
        /// The main column and all five numbered columns centre their text unless told otherwise.
        /// </summary>
        public static readonly DependencyProperty MainColumnTextAlignmentProperty =
            DependencyProperty.Register("MainColumnTextAlignment", typeof(TextAlignment), typeof(TreeViewMultiSelector),
                new PropertyMetadata(TextAlignment.Center));

        public static readonly DependencyProperty Column1TextAlignmentProperty =
            DependencyProperty.Register("Column1TextAlignment", typeof(TextAlignment), typeof(TreeViewMultiSelector),
                new PropertyMetadata(TextAlignment.Center));

        public static readonly DependencyProperty Column2TextAlignmentProperty =
            DependencyProperty.Register("Column2TextAlignment", typeof(TextAlignment), typeof(TreeViewMultiSelector),
                new PropertyMetadata(TextAlignment.Center));

        public static readonly DependencyProperty Column3TextAlignmentProperty =
            DependencyProperty.Register("Column3TextAlignment", typeof(TextAlignment), typeof(TreeViewMultiSelector),
                new PropertyMetadata(TextAlignment.Center));

        public static readonly DependencyProperty Column4TextAlignmentProperty =
            DependencyProperty.Register("Column4TextAlignment", typeof(TextAlignment), typeof(TreeViewMultiSelector),
                new PropertyMetadata(TextAlignment.Center));

        public static readonly DependencyProperty Column5TextAlignmentProperty =
            DependencyProperty.Register("Column5TextAlignment", typeof(TextAlignment), typeof(TreeViewMultiSelector),
                new PropertyMetadata(TextAlignment.Center));

        public static readonly DependencyProperty NoItemMessageProperty =
            DependencyProperty.Register("NoItemMessage", typeof(string), typeof(TreeViewMultiSelector),
                new PropertyMetadata(null));

        /// <summary>
        /// Registered as int with default 0, so any value assigned must be a whole number.
        /// </summary>
        public static readonly DependencyProperty ItemHeightProperty = DependencyProperty.Register("ItemHeight", typeof(int), typeof(TreeViewMultiSelector), new PropertyMetadata(0));

        public TreeViewMultiSelector()
            : base()
        {
        }

        public string HeaderText
        {
            get => (string)GetValue(HeaderTextProperty);
            set => SetValue(HeaderTextProperty, value);
        }

        public Visibility GridLineVisibility
        {
            get => (Visibility)GetValue(GridLineVisibilityProperty);
            set => SetValue(GridLineVisibilityProperty, value);
        }

        public Visibility HeaderVisibility
        {
            get => (Visibility)GetValue(HeaderVisibilityProperty);
            set => SetValue(HeaderVisibilityProperty, value);
        }

        public ICommand CheckAllItemsCommand
        {
            get => (ICommand)GetValue(CheckAllItemsCommandProperty);
            set => SetValue(CheckAllItemsCommandProperty, value);
        }

        public bool IsHeaderExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        public Visibility ToolTipVisibility
        {
            get => (Visibility)GetValue(ToolTipVisibilityProperty);
            set => SetValue(ToolTipVisibilityProperty, value);
        }

        public object ToolTipContent
        {
            get => GetValue(ToolTipContentProperty);
            set => SetValue(ToolTipContentProperty, value);
        }

        public ImageSource ToolTipIcon
        {
            get => (ImageSource)GetValue(ToolTipIconProperty);
            set => SetValue(ToolTipIconProperty, value);
        }

        public ICommand CheckNoItemsCommand
        {
            get => (ICommand)GetValue(CheckNoItemsCommandProperty);
            set => SetValue(CheckNoItemsCommandProperty, value);
        }

        public double Column1Width
        {
            get => (double)GetValue(Column1WidthProperty);
            set => SetValue(Column1WidthProperty, value);
        }

        public double Column2Width
        {
            get => (double)GetValue(Column2WidthProperty);
            set => SetValue(Column2WidthProperty, value);
        }

        public double Column3Width
        {
            get => (double)GetValue(Column3WidthProperty);
            set => SetValue(Column3WidthProperty, value);
        }

        public double Column4Width
        {
            get => (double)GetValue(Column4WidthProperty);
            set => SetValue(Column4WidthProperty, value);
        }

        public double Column5Width
        {
            get => (double)GetValue(Column5WidthProperty);
            set => SetValue(Column5WidthProperty, value);
        }

        public string Column1Header
        {
            get => (string)GetValue(Column1HeaderProperty);
            set => SetValue(Column1HeaderProperty, value);
        }

        public string Column2Header
        {
            get => (string)GetValue(Column2HeaderProperty);
            set => SetValue(Column2HeaderProperty, value);
        }

        public string Column3Header
        {
            get => (string)GetValue(Column3HeaderProperty);
            set => SetValue(Column3HeaderProperty, value);
        }

        public string Column4Header
        {
            get => (string)GetValue(Column4HeaderProperty);
            set => SetValue(Column4HeaderProperty, value);
        }

        public string Column5Header
        {
            get => (string)GetValue(Column5HeaderProperty);
            set => SetValue(Column5HeaderProperty, value);
        }

        public TextAlignment MainColumnTextAlignment
        {
            get => (TextAlignment)GetValue(MainColumnTextAlignmentProperty);
            set => SetValue(MainColumnTextAlignmentProperty, value);
        }

        public TextAlignment Column1TextAlignment
        {
            get => (TextAlignment)GetValue(Column1TextAlignmentProperty);
            set => SetValue(Column1TextAlignmentProperty, value);
        }

        public TextAlignment Column2TextAlignment
        {
            get => (TextAlignment)GetValue(Column2TextAlignmentProperty);
            set => SetValue(Column2TextAlignmentProperty, value);
        }

        public TextAlignment Column3TextAlignment
        {
            get => (TextAlignment)GetValue(Column3TextAlignmentProperty);
            set => SetValue(Column3TextAlignmentProperty, value);
        }

        public TextAlignment Column4TextAlignment
        {
            get => (TextAlignment)GetValue(Column4TextAlignmentProperty);
            set => SetValue(Column4TextAlignmentProperty, value);
        }

        public TextAlignment Column5TextAlignment
        {
            get => (TextAlignment)GetValue(Column5TextAlignmentProperty);
            set => SetValue(Column5TextAlignmentProperty, value);
        }

        public string NoItemMessage
        {
            get => (string)GetValue(NoItemMessageProperty);
            set => SetValue(NoItemMessageProperty, value);
        }

        public int ItemHeight
        {
            get => (int)GetValue(ItemHeightProperty);
            set => SetValue(ItemHeightProperty, value);
        }

        /// <summary>
        /// Searches only the siblings of the current selection, returning the first one whose
        /// caption starts with key and whose IsItemVisible is true.
        /// </summary>
        private PropertyHierarchyItem SearchPropertyItem(string key)
        {
            // If nothing is selected, the selection is not a PropertyHierarchyItem, or it has no
            // Parent or Children, the null-conditional chain yields null and so does the method.
            var propertyItem = SelectedItem as PropertyHierarchyItem;
            var matchedItem = propertyItem
                ?.Parent
                ?.Children
                     ?.FirstOrDefault(x =>
                          StringUtils.StringStartsWith(x?.Payload?.Caption, key, true) &&
                          x?.IsItemVisible == true);

            return matchedItem != null
                ? matchedItem
                : null;
        }

        /// <summary>
        /// Data items that do not implement ITreeViewMultiSelectorItem count as visible. Only
        /// implementers can report themselves hidden.
        /// </summary>
        private static bool IsTreeViewDataItemVisible(object dataItem)
        {
            if (dataItem is ITreeViewMultiSelectorItem treeViewItem)
                return treeViewItem.IsTreeViewItemVisible;
            else
                return true;
        }

        /// <summary>
        /// Walks depth-first in pre-order and appends to one shared list passed down the recursion,
        /// so parents come before their children, in display order.
        /// </summary>
        private static List<TreeViewItem> GetTreeViewItems(ItemsControl parentItem, bool includeCollapsedItems, List<TreeViewItem> itemList = null)
        {
            if (itemList is null)
                itemList = new List<TreeViewItem>();

            for (int i = 0; i < parentItem.Items.Count; i++)
            {
                // ContainerFromIndex gives null for items whose container has not been generated,
                // such as ones virtualized out of view, so those items and their subtrees are left
                // out.
                var treeViewItem = parentItem.ItemContainerGenerator.ContainerFromIndex(i) as TreeViewItem;

                if (treeViewItem != null)
                {
                    itemList.Add(treeViewItem);

                    //Non-virtualized children must be searched recursively.
                    if (includeCollapsedItems || treeViewItem.IsExpanded)
                        GetTreeViewItems(treeViewItem, includeCollapsedItems, itemList);
                }
            }
            return itemList;
        }

        /// <summary>
        /// Gets a list of TreeViewItems in a range between two TreeViewItem objects.
        /// </summary>
        private List<TreeViewItem> GetTreeViewItemRange(TreeViewItem start, TreeViewItem end)
        {
            // Only expanded branches are flattened, so the list matches the rows the user sees top
            // to bottom, and children of collapsed nodes never fall inside a range.
            List<TreeViewItem> items = GetTreeViewItems(this, false, null);
            int startIndex = items.IndexOf(start);
            int endIndex = items.IndexOf(end);
            // The range starts at the lower index, or at whichever endpoint was found if the other
            // is missing. Example: start at 5 and end at 2 gives top 2.
            int top = ((startIndex > endIndex && endIndex != -1) || startIndex == -1) ? endIndex : startIndex;

            // Count is inclusive of both ends: with indexes 5 and 2 this gives 5 - 2 + 1 = 4, so
            // the result is items 2 through 5.
            int differenceCount = (startIndex > endIndex) ? startIndex - endIndex + 1 : endIndex - startIndex + 1;
            // If both endpoints are missing the result is empty. If only one is found, the result
            // is just that one item.
            if (startIndex == -1 && endIndex == -1)
            {
                differenceCount = 0;
            }
            else if (startIndex == -1 || endIndex == -1)
            {
                differenceCount = 1;
            }

            if (differenceCount <= 0)
            {
                return new List<TreeViewItem>();
            }

            return items.GetRange(top, differenceCount);
        }

        /// <summary>
        /// Returns the TreeViewItem that contains the specified item.  This method
        /// can zoom through all levels of the tree, when needed, generating children
        /// and firing events along the way as the tree expands to find the item.
        /// </summary>
        public TreeViewItem GetTreeViewItem(ItemsControl container, object item)
        {
            if (container != null)
            {
                // The == here compares object references, so item must be the very instance bound
                // as the container's DataContext, not an equal copy.
                if (container.DataContext == item)
                    return container as TreeViewItem;

                //Auto-expand
                if (container is TreeViewItem && !((TreeViewItem)container).IsExpanded)
                    container.SetValue(TreeViewItem.IsExpandedProperty, true);

                //Search all visible
                container.ApplyTemplate();
                // Looks for the presenter by its template part name first. If the template has no
                // such part, it searches the visual tree, and if that finds nothing it forces a
                // layout pass so the presenter exists, then searches again.
                var itemsPresenter = (ItemsPresenter)container.Template.FindName("ItemsHost", container);

                if (itemsPresenter != null)
                {
                    itemsPresenter.ApplyTemplate();
                }
                else
                {
                    itemsPresenter = container.FindVisualChild<ItemsPresenter>();

                    if (itemsPresenter == null)
                    {
                        container.UpdateLayout();
                        itemsPresenter = container.FindVisualChild<ItemsPresenter>();
                    }
                }

                // The presenter's first visual child is the panel hosting the child containers.
                // Whether it is the virtualizing panel decides below how each child is brought
                // into view and realized.
                var itemsHostPanel = (Panel)VisualTreeHelper.GetChild(itemsPresenter, 0);

                var virtualizingPanel = itemsHostPanel as TreeViewVirtualizingStackPanel;

                // Children are searched depth-first in index order, and the first subtree that
                // returns a container ends the whole search. Every searched subtree that did not
                // contain the item is collapsed again, so only the path to the result stays
                // expanded.
                for (int i = 0, count = container.Items.Count; i < count; i++)
                {
                    TreeViewItem subContainer;

                    if (virtualizingPanel != null)
                    {
                        // This will bring the item in the viewport and ensures it has a container created for it
                        virtualizingPanel.BringIntoView(i);

                        subContainer = (TreeViewItem)(container.ItemContainerGenerator.ContainerFromIndex(i));

                    }
                    else
                    {
                        // Without the virtualizing panel, a child's container is only found if it
                        // has already been generated. A found one is scrolled into view, and a
                        // null one is skipped.
                        subContainer = (TreeViewItem)container.ItemContainerGenerator.ContainerFromIndex(i);

                        subContainer?.BringIntoView();

                    }

                    if (subContainer != null)
                    {
                        // Search the next level for the object.
                        TreeViewItem resultContainer = GetTreeViewItem(subContainer, item);
                        if (resultContainer != null)
                        {
                            return resultContainer;
                        }
                        else
                        {
                            // It's in this subtree but not in this subcontainer
                            // so we'll collapse it (to save memory).
                            subContainer.IsExpanded = false;
                        }
                    }
                }
            }
            // Not found and not expanded, so signal this
            return null;
        }

        /// <summary>
        /// Returns the first TreeViewVirtualizingStackPanel below searchContainer in the visual
        /// tree, found by the FindVisualChild extension.
        /// </summary>
        private TreeViewVirtualizingStackPanel GetTreeViewVirtualizingStackPanel(ItemsControl searchContainer)
        {
            return searchContainer.FindVisualChild<TreeViewVirtualizingStackPanel>();
        }

        /// <summary>
        /// This is a plain delegate property rather than a C# event, so assigning it replaces any
        /// earlier handler instead of adding another.
        /// </summary>
        public SelectionOccuredEventHandler SelectionOccuredEvent { get; set; }

        public delegate void SelectionOccuredEventHandler(object sender, SelectionOccuredEventArgs args);

        /// <summary>
        /// Raises TreeView's SelectedItemChanged routed event from this control. The NewValue is
        /// the TreeViewItem container rather than its data item, and the OldValue is null, so
        /// handlers must expect a container here.
        /// </summary>
        public void RaiseSelectedItemChangedEvent(TreeViewItem item)
        {
            RoutedEvent routedEvent = TreeView.SelectedItemChangedEvent;
            RoutedPropertyChangedEventArgs<object> arg = new RoutedPropertyChangedEventArgs<object>(item, null, routedEvent);
            RaiseEvent(arg);
        }

        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            base.OnPreviewMouseWheel(e);

            if (e.Delta > 0)
            {
                // The command is executed on the element under the pointer and routes upward until
                // an enclosing ScrollViewer handles it and scrolls one line.
                ScrollBar.LineUpCommand.Execute(null, e.OriginalSource as IInputElement);
            }
            else if (e.Delta < 0)
            {
                ScrollBar.LineDownCommand.Execute(null, e.OriginalSource as IInputElement);
            }

            // Marking the preview event handled keeps the bubbling MouseWheel from reaching the
            // ScrollViewer's own handler, so each wheel event scrolls exactly one line whatever
            // the size of Delta. A Delta of 0 scrolls nothing but is still swallowed.
            e.Handled = true;
        }
    }
}
