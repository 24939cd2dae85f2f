/*
 * A WPF tree view with multi-selection over items that are both hierarchy items and traversable
 * trees. A mouse click or key press sets TreeViewItem.IsSelected on a container, which fires
 * OnSelectedItemChanged. That raises SelectionOccuredEvent, forwards the event to the generic
 * selection handler and then focuses the data item's container. Keyboard input also collapses and
 * expands items, jumps to a sibling by first character and raises select-all on Ctrl+A. The
 * handler receives the new source collection each time ItemsSource changes.
 */
using Soap.Utils;
using Soap.VisualHierarchy;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Soap.CustomControls
{
    public class TreeViewMultiSelector<T> : TreeViewMultiSelector where T : class, IVisualHierarchyItem, ITreeTraversable<T>
    {
        public TreeViewMultiSelector()
            : base()
        {
            // Created in the constructor because OnItemsSourceChanged calls SetItemSource without
            // a null check.
            this.SelectionHandler = new TreeViewSelectionHandler<T>(this);
        }

        private static bool IsCtrlPressed
        {
            get { return Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl); }
        }

        private static bool IsShiftPressed
        {
            get { return Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift); }
        }

        private static bool IsAltPressed
        {
            get { return Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt); }
        }

        public TreeViewSelectionHandler<T> SelectionHandler { get; set; }

        public event EventHandler TreeviewItemSourceChanged;

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);

            // If the new value is not an ICollectionView, or its source collection is not
            // IEnumerable<T>, the handler is given null.
            var treeviewSelectionHandlerSource = (newValue as ICollectionView)?.SourceCollection as IEnumerable<T>;
            this.SelectionHandler.SetItemSource(treeviewSelectionHandlerSource);
            this.TreeviewItemSourceChanged?.Invoke(this, EventArgs.Empty);
        }

        private static TreeViewItem GetTreeViewItemClicked(DependencyObject sender)
        {
            // Walks up the visual tree from the hit element to its enclosing TreeViewItem, and
            // returns null if there is none.
            while (sender != null && !(sender is TreeViewItem))
                sender = VisualTreeHelper.GetParent(sender);
            return sender as TreeViewItem;
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // Right-clicks return before base handling, so they never change the selection.
            if (e.RightButton == MouseButtonState.Pressed)
                return;

            base.OnMouseDown(e);

            // Clicks whose original source is a Shape, Grid or Border leave the selection
            // untouched.
            if (e.OriginalSource is Shape || e.OriginalSource is Grid || e.OriginalSource is Border)
                return;

            var source = e.OriginalSource as FrameworkElement;
            TreeViewItem item = null;
            if (source != null)
            {
                item = GetTreeViewItemClicked(source);
                // Only PropertyHierarchyItem data contexts get click selection; other items fall
                // through with no change.
                var hierarchyItem = item?.DataContext as PropertyHierarchyItem;

                if (hierarchyItem != null)
                {
                    if (IsCtrlPressed)
                    {
                        // With Ctrl held, the container is first brought into line with the data
                        // item's state and then set to its inverse, so the click toggles the data
                        // item. For example, if the data item is selected but the container is
                        // not, the container is set to true and then to false.
                        if (item.IsSelected != hierarchyItem.IsSelected)
                            item.IsSelected = hierarchyItem.IsSelected;

                        item.IsSelected = !hierarchyItem.IsSelected;
                    }
                    else
                    {
                        // Without Shift, clicking a selected container clears it and selects it
                        // again, so the selected-item change fires anew. With Shift, setting true
                        // on a selected container changes nothing.
                        if (item.IsSelected && !IsShiftPressed)
                        {
                            item.IsSelected = false;
                        }

                        item.IsSelected = true;
                    }

                    // Focus moves only when the click left the item selected; a Ctrl toggle-off
                    // keeps focus where it was.
                    if (item.IsSelected)
                    {
                        item.Focus();
                    }
                }
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (!(e.OriginalSource is TreeViewItem))
                return;

            if (!(e.OriginalSource is TreeViewItem currentItem))
                return;

            if (currentItem?.DataContext == null)
                return;

            // dynamic lets any data object that has an IsExpanded property work. Reflection checks
            // that the property exists before it is read.
            dynamic dataObject = currentItem.DataContext;
            if (dataObject.GetType().GetProperty("IsExpanded") != null)
            {
                // Left marks the key handled only when it collapses an expanded item; otherwise
                // the key is left unhandled.
                if (e.Key == Key.Left)
                {
                    if (dataObject.IsExpanded)
                    {
                        dataObject.IsExpanded = false;
                        e.Handled = true;
                        return;
                    }
                }
                else if (e.Key == Key.Right)
                {
                    // Right expands a collapsed item; on an expanded item the key is left
                    // unhandled.
                    if (!dataObject.IsExpanded)
                    {
                        dataObject.IsExpanded = true;
                        e.Handled = true;
                    }
                }
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (!(e.OriginalSource is TreeViewItem))
                return;

            // Repeated key-down events are ignored, so holding a key makes no repeated jumps.
            if (e.IsRepeat)
                return;

            bool isDigit = (e.Key >= Key.D0 && e.Key <= Key.D9);
            bool isNumber = (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9);
            bool isLetter = (e.Key >= Key.A && e.Key <= Key.Z);

            bool isControl = IsCtrlPressed;
            if (!isControl && !IsShiftPressed && !IsAltPressed && (isDigit || isNumber || isLetter))
            {
                if (base.SelectedItem is IVisualHierarchyItem hierarchyItemPane)
                {
                    // Key names are trimmed to their last character: D5 gives "5", NumPad7 gives
                    // "7", and A stays "A".
                    string intendedMatchChar = e.Key.ToString();
                    if (intendedMatchChar.Length > 1)
                        intendedMatchChar = intendedMatchChar.Substring(intendedMatchChar.Length - 1);

                    // Siblings come from the selected item's visual parent; an item without one
                    // gives null, and then no match is found.
                    ICollectionView visualSiblings = hierarchyItemPane.VisualParent?.VisualChildrenCollectionView;
                    Tuple<IVisualHierarchyItem, int> nextMatch = this.GetItemAndIndexFromCollectionViewStartingWith(
                        visualSiblings,
                        intendedMatchChar,
                        hierarchyItemPane);

                    // Nothing matched after the current item, so the search wraps to the start of
                    // the siblings. This pass can return the current item itself.
                    if (nextMatch == null)
                        nextMatch = this.GetItemAndIndexFromCollectionViewStartingWith(visualSiblings, intendedMatchChar, null);

                    if (nextMatch != null)
                    {
                        // The index is the match's position among its siblings, so the panel
                        // holding the current item scrolls it into view first. This lets the
                        // container of a virtualized row exist before it is looked up.
                        Soap.Utils.UIUtils.FindParentOfType<TreeViewVirtualizingStackPanel>(e.OriginalSource as DependencyObject).BringIntoView(nextMatch.Item2);

                        TreeViewItem item = Soap.Utils.UIUtils.TreeViewItemContainerFromDataObject(this.ItemContainerGenerator, nextMatch.Item1);
                        item.IsSelected = true;
                        item.Focus();
                    }
                }
            }
            else if (isControl && e.Key == Key.A)
            {
                // Select-all carries no DataItem, so the SetFocus step that follows finds no
                // container to focus.
                this.RaiseSelectionOccuredEvent(new SelectionOccuredEventArgs() { DataItem = null, IsSelectAll = true, IsKeyDriven = true });
            }
        }

        /// <summary>
        /// Returns the first item after afterItem, or from the start when afterItem is null, whose
        /// Caption passes StringStartsWith. The index counts every item passed. For [Alpha, Beta,
        /// Apple] with afterItem Alpha and "A": Alpha sets the flag (index 1), Beta fails (index
        /// 2), and Apple is returned with 2.
        /// </summary>
        private Tuple<IVisualHierarchyItem, int> GetItemAndIndexFromCollectionViewStartingWith(ICollectionView collectionView, string startingWith, IVisualHierarchyItem afterItem)
        {
            if (collectionView != null)
            {
                int currentIndex = 0;
                bool isTargetItem = afterItem == null;
                foreach (IVisualHierarchyItem item in collectionView)
                {
                    if (isTargetItem)
                    {
                        if (!StringUtils.StringStartsWith(item?.Caption, startingWith, true))
                        {
                            ++currentIndex;
                            continue;
                        }
                        else
                        {
                            return new Tuple<IVisualHierarchyItem, int>(item, currentIndex);
                        }
                    }
                    else
                    {
                        if (item == afterItem)
                            isTargetItem = true;

                        ++currentIndex;
                    }
                }
            }

            return null;
        }

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            // Modifier keys are read when the selection changes, and the event is raised before
            // the base handler runs.
            this.RaiseSelectionOccuredEvent(new SelectionOccuredEventArgs()
            {
                DataItem = e.NewValue,
                IsControlPressed = IsCtrlPressed,
                IsKeyDriven = false,
                IsShiftPressed = IsShiftPressed
            });

            base.OnSelectedItemChanged(e);
        }

        public void UnselectTreeViewItems()
        {
            this.ClearSelection();
        }

        public void RaiseSelectionOccuredEvent(SelectionOccuredEventArgs args)
        {
            // External listeners run first, then the selection handler, then the data item's
            // container gets focus.
            this.SelectionOccuredEvent?.Invoke(this, args);
            this.SelectionHandler?.Tree_SelectionOccured(this, args);
            this.SetFocus(args?.DataItem);
        }

        private void SetFocus(object focusedItem)
        {
            TreeViewItem item = Utils.UIUtils.TreeViewItemContainerFromDataObject(this.ItemContainerGenerator, focusedItem);
            if (item != null)
            {
                item.Focus();
            }
        }

        public void ClearSelection()
        {
            // The handler's selection is cleared before the native TreeView selection; unselecting
            // the container then raises OnSelectedItemChanged with a null new value.
            this.SelectionHandler?.UnselectAll();
            if (base.SelectedItem != null)
            {
                TreeViewItem item = Soap.Utils.UIUtils.TreeViewItemContainerFromDataObject(ItemContainerGenerator, base.SelectedItem);
                if (item != null)
                    item.IsSelected = false;
            }
        }

        public void ScrollIntoViewLastSelectedItem()
        {
            // Acts only when a handler exists and it has a last selection.
            if (this.SelectionHandler != null && this.SelectionHandler.LastSelection != null)
            {
                GetTreeViewItem(this, this.SelectionHandler.LastSelection);
            }
        }
    }

    /// <summary>
    /// Describes one selection: the item, modifier state, whether a key drove it, and whether it is
    /// select-all.
    /// </summary>
    public class SelectionOccuredEventArgs
    {
        public bool IsControlPressed { get; set; }

        public bool IsShiftPressed { get; set; }

        public bool IsKeyDriven { get; set; }

        public bool IsSpecialCase
        {
            // Select-all is the only case counted as special.
            get { return this.IsSelectAll; }
        }

        public bool IsSelectAll { get; set; }

        public object DataItem { get; set; }
    }

    /// <summary>
    /// Makes the protected BringIndexIntoView public, so the tree can scroll a virtualized child
    /// index into view by position.
    /// </summary>
    public class TreeViewVirtualizingStackPanel : VirtualizingStackPanel
    {
        public void BringIntoView(int index)
        {
            this.BringIndexIntoView(index);
        }
    }
}
