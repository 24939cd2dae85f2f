/*
 * Extends the WPF TabControl with an overflow list that its tab panel fills during layout and that
 * a command can pick from. The panel calls SetOverflowItems after each arrange pass. The control
 * keeps those containers in OverflowItems for binding and records a key per tab, the data item
 * where one can be found, so IsTabInOverflow still answers when containers are regenerated.
 * Picking an overflowed tab moves its item to the slot just before the first overflowed one and
 * selects it by index. It then queues a layout refresh so the panel recomputes which tabs fit.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Soap.MVVM;
using Soap.Utils;

namespace Soap.CustomControls
{
    public class ExtendedTabControl : TabControl
    {
        /// <summary>
        /// Registered without a default value, so the default is null; the constructor gives each
        /// instance its own collection, so controls never share one list.
        /// </summary>
        public static readonly DependencyProperty OverflowItemsProperty =
            DependencyProperty.Register(
                nameof(OverflowItems),
                typeof(ObservableCollection<TabItem>),
                typeof(ExtendedTabControl));

        /// <summary>
        /// Set by SetOverflowItems to whether any tab was cut; ExtendedTabPanel reads it on its
        /// next arrange to decide whether to hold back OverflowReserveWidth.
        /// </summary>
        public static readonly DependencyProperty HasOverflowProperty =
            DependencyProperty.Register(
                nameof(HasOverflow),
                typeof(bool),
                typeof(ExtendedTabControl),
                new PropertyMetadata(false));

        /// <summary>
        /// Width held back at the right edge for the overflow button. The panel subtracts it from
        /// the tab area only while HasOverflow is true. Defaults to 30 device-independent units.
        /// </summary>
        public static readonly DependencyProperty OverflowReserveWidthProperty =
            DependencyProperty.Register(
                nameof(OverflowReserveWidth),
                typeof(double),
                typeof(ExtendedTabControl),
                new PropertyMetadata(30.0));

        /// <summary>
        /// The constructor sets this to a command that routes its parameter through
        /// ResolveToTabItem and SelectOverflowItem, so overflow menu entries in a template can bind
        /// to it.
        /// </summary>
        public static readonly DependencyProperty SelectOverflowItemCommandProperty =
            DependencyProperty.Register(
                nameof(SelectOverflowItemCommand),
                typeof(ActionRelayParameterCommand),
                typeof(ExtendedTabControl));

        /// <summary>
        /// Stored only for the template to bind to; this class never executes it.
        /// </summary>
        public static readonly DependencyProperty AddTabCommandProperty =
            DependencyProperty.Register(
                nameof(AddTabCommand),
                typeof(ICommand),
                typeof(ExtendedTabControl));

        public static readonly DependencyProperty AddTabButtonToolTipProperty =
            DependencyProperty.Register(
                nameof(AddTabButtonToolTip),
                typeof(string),
                typeof(ExtendedTabControl));

        public System.Collections.ObjectModel.ObservableCollection<TabItem> OverflowItems
        {
            get { return (System.Collections.ObjectModel.ObservableCollection<TabItem>)GetValue(OverflowItemsProperty); }
            set { SetValue(OverflowItemsProperty, value); }
        }

        public bool HasOverflow
        {
            get { return (bool)GetValue(HasOverflowProperty); }
            set { SetValue(HasOverflowProperty, value); }
        }

        public double OverflowReserveWidth
        {
            get { return (double)GetValue(OverflowReserveWidthProperty); }
            set { SetValue(OverflowReserveWidthProperty, value); }
        }

        public ActionRelayParameterCommand SelectOverflowItemCommand
        {
            get { return (ActionRelayParameterCommand)GetValue(SelectOverflowItemCommandProperty); }
            set { SetValue(SelectOverflowItemCommandProperty, value); }
        }

        public ICommand AddTabCommand
        {
            get { return (ICommand)GetValue(AddTabCommandProperty); }
            set { SetValue(AddTabCommandProperty, value); }
        }

        public string AddTabButtonToolTip
        {
            get { return (string)GetValue(AddTabButtonToolTipProperty); }
            set { SetValue(AddTabButtonToolTipProperty, value); }
        }

        /// <summary>
        /// Makes the control look up its default style keyed by ExtendedTabControl instead of using
        /// TabControl's.
        /// </summary>
        static ExtendedTabControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ExtendedTabControl),
                new FrameworkPropertyMetadata(typeof(ExtendedTabControl)));
        }

        // Cache by ITEM (ViewModel object), not by container identity.
        private readonly HashSet<object> _overflowItemKeys = new HashSet<object>();

        public ExtendedTabControl()
        {
            OverflowItems = new ObservableCollection<TabItem>();
            SelectOverflowItemCommand = new ActionRelayParameterCommand(ExecuteSelectOverflowItem);
        }

        /// <summary>
        /// A parameter that resolves to nothing gives a null TabItem, which SelectOverflowItem
        /// ignores.
        /// </summary>
        private void ExecuteSelectOverflowItem(object parameter)
        {
            var item = ResolveToTabItem(parameter);
            SelectOverflowItem(item);
        }

        // Accepts anything your binding might pass:
        // - TabItem container
        // - ViewModel item (find container by item)
        // - DataContext of a button
        private TabItem ResolveToTabItem(object parameter)
        {
            if (parameter == null)
                return null;

            // 1) Already a container
            if (parameter is TabItem ti)
            {
                // Prefer re-resolving container from underlying item to avoid stale generation issues
                var underlyingItem = ItemContainerGenerator.ItemFromContainer(ti);
                // ItemFromContainer returns UnsetValue when the generator doesn't know this
                // container, and only then is the passed TabItem kept as is. Otherwise the current
                // container for its item is returned, which covers a container that has been
                // replaced.
                if (!Equals(underlyingItem, DependencyProperty.UnsetValue))
                {
                    var container = ItemContainerGenerator.ContainerFromItem(underlyingItem) as TabItem;
                    if (container != null)
                        return container;
                }
                return ti;
            }

            // If it's the ViewModel item, find its container
            var cn = ItemContainerGenerator.ContainerFromItem(parameter) as TabItem;
            // The parameter is tried as a data item before it is treated as an element, so an
            // object that could be either is resolved as an item.
            if (cn != null)
                return cn;

            // If it is a FrameworkElement (e.g., a Button), use its DataContext
            if (parameter is FrameworkElement fe && fe.DataContext != null)
            {
                var dcContainer = ItemContainerGenerator.ContainerFromItem(fe.DataContext) as TabItem;
                if (dcContainer != null)
                    return dcContainer;
            }

            // Returning null makes the command do nothing.
            return null;
        }

        /// <summary>
        /// Maps a container or element to the key used in the overflow cache. It prefers the
        /// generator's item, then the DataContext, then the object itself. A non-element candidate
        /// is its own key, so keys taken from a container and from its data item compare equal.
        /// </summary>
        private object GetStableItemKey(object candidate)
        {
            // If candidate is a container, get its backing item first (ViewModel / ITaggable)
            if (candidate is TabItem container)
            {
                var item = ItemContainerGenerator.ItemFromContainer(container);
                // A TabItem the generator doesn't track yields UnsetValue here and falls through
                // to its DataContext.
                if (!Equals(item, DependencyProperty.UnsetValue) && item != null)
                    return item;

                // Fallback: some setups might have DataContext already set (MVVM)
                if (container.DataContext != null)
                    return container.DataContext;

                // Last resort: hash container (less stable, but may help in edge cases)
                return container;
            }

            // If candidate is some element wrapping the item
            if (candidate is FrameworkElement fe && fe.DataContext != null)
                return fe.DataContext;

            return candidate;
        }

        /// <summary>
        /// Called by ExtendedTabPanel at the end of each arrange pass. It replaces the list and the
        /// key cache wholesale rather than diffing them, so any tab missing from items stops
        /// counting as overflow. An empty list clears both and sets HasOverflow to false.
        /// </summary>
        public void SetOverflowItems(IList<TabItem> items)
        {
            OverflowItems.Clear();
            _overflowItemKeys.Clear();

            var tabItems = new List<TabItem>();
            for (int i = 0; i < items.Count; i++)
            {
                var ti = items[i];
                tabItems.Add(ti);

                // Two containers that map to the same key are stored once in the set, but both
                // stay in OverflowItems.
                var key = GetStableItemKey(ti);
                if (key != null)
                    _overflowItemKeys.Add(key);
            }

            OverflowItems.AddRange(tabItems);
            // The panel reads this on its next arrange, so the reserve width takes effect from the
            // following pass on.
            HasOverflow = OverflowItems.Count > 0;
        }

        public void SelectOverflowItem(TabItem tabItem)
        {
            if (tabItem == null)
                return;

            // Resolve actual item & index (since ViewModel list and containers may differ)
            var itemObj = ItemContainerGenerator.ItemFromContainer(tabItem);
            // When the generator doesn't know the container, the container itself is looked up in
            // Items. If it isn't there either, the method returns without selecting anything.
            if (Equals(itemObj, DependencyProperty.UnsetValue) || itemObj == null)
                itemObj = tabItem; // fallback

            int tabIndex = Items.IndexOf(itemObj);
            if (tabIndex < 0)
                return;

            // If from overflow: move it to the last visible slot before overflow
            if (IsTabInOverflow(tabItem))
            {
                // Example: with six tabs where indices 4 and 5 overflow, firstOverflowIdx is 4 and
                // targetIdx is 3. Choosing tab 5 moves it to index 3, the tab formerly at 3 shifts
                // to 4, and the next arrange decides which tabs still fit.
                int firstOverflowIdx = GetFirstOverflowIndex();
                // No overflowed container was found by index, so the target becomes the last item.
                if (firstOverflowIdx < 0)
                    firstOverflowIdx = Items.Count; // if all become visible

                // Math.Max keeps the target at 0 when the first item itself has overflowed.
                int targetIdx = Math.Max(0, firstOverflowIdx - 1);

                if (tabIndex != targetIdx)
                {
                    // If the move fails, because the source is read-only or fixed-size or an
                    // exception is thrown, the tab is selected at its old index. Selection then
                    // goes through SelectedIndex, and a Loaded-priority dispatch re-runs layout
                    // afterwards.
                    if (TryMoveItemToIndex(itemObj, tabIndex, targetIdx))
                        tabIndex = targetIdx;
                }
            }

            // IMPORTANT: with ItemsSource, SelectedIndex is still the right way to drive selection in WPF.
            SelectedIndex = tabIndex;

            // Refresh after routed selection
            Dispatcher.BeginInvoke(new Action(RefreshOverflow), System.Windows.Threading.DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Runs the same move-and-select as SelectOverflowItem, then puts back the previously
        /// selected item, so the tab is only moved into the visible strip. With no previous
        /// selection (index -1) the new selection is kept. The restore goes by item, so the moved
        /// tab keeps its new position.
        /// </summary>
        public void BringTabIntoView(TabItem tabItem)
        {
            if (tabItem == null)
                return;

            int prevSelected = SelectedIndex;
            object prevItem = SelectedItem;

            SelectOverflowItem(tabItem);

            // Restore previous selection if this was just "bring into view"
            if (prevSelected >= 0 && !Equals(prevItem, SelectedItem))
                SelectedItem = prevItem;
        }

        /// <summary>
        /// Answers from the cache filled by the last SetOverflowItems call, so it reflects the most
        /// recent arrange pass and not the current size.
        /// </summary>
        public bool IsTabInOverflow(TabItem tabItem)
        {
            if (tabItem == null)
                return false;

            var key = GetStableItemKey(tabItem);
            return key != null && _overflowItemKeys.Contains(key);
        }

        public IEnumerable<TabItem> GetVisibleTabs()
        {
            // Pairs each item index with its container and drops items that have no generated
            // container. ToList fixes the container list at call time, but the overflow filter
            // runs lazily each time the result is enumerated.
            return Items.Cast<object>()
                .Select((item, index) => ItemContainerGenerator.ContainerFromIndex(index) as TabItem)
                .Where(tab => tab != null)
                .ToList()
                .Where(tab => !IsTabInOverflow(tab));
        }

        /// <summary>
        /// Only invalidates layout; the panel recomputes overflow and calls SetOverflowItems during
        /// the next arrange.
        /// </summary>
        public void RefreshOverflow()
        {
            InvalidateMeasure();
            InvalidateArrange();
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            if (SelectedItem != null)
            {
                // SelectedItem is an ITEM (ViewModel) because of ItemsSource
                var selectedContainer = ItemContainerGenerator.ContainerFromItem(SelectedItem) as TabItem;
                // A selected tab that still counts as overflow triggers a new layout. The panel
                // always keeps the selected tab visible, so the following arrange takes it out of
                // the overflow list.
                if (selectedContainer != null && IsTabInOverflow(selectedContainer))
                {
                    RefreshOverflow();
                }
            }
        }

        /// <summary>
        /// Scans in Items order and returns the lowest index whose container has overflowed. It
        /// returns -1 when none has or when containers aren't generated. Because the panel keeps
        /// the selected tab visible, overflowed tabs need not be contiguous.
        /// </summary>
        private int GetFirstOverflowIndex()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (ItemContainerGenerator.ContainerFromIndex(i) is TabItem tab && IsTabInOverflow(tab))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Moves an item within Items when the control has no ItemsSource, otherwise within the
        /// bound list, and returns true only when a move happened. Equal indices return false, and
        /// targets out of range are clamped to 0..Count-1.
        /// </summary>
        private bool TryMoveItemToIndex(object item, int fromIndex, int toIndex)
        {
            if (fromIndex == toIndex)
                return false;

            if (toIndex < 0) toIndex = 0;
            if (toIndex >= Items.Count) toIndex = Items.Count - 1;

            try
            {
                if (ItemsSource == null)
                {
                    Items.RemoveAt(fromIndex);

                    // After the removal every later item shifts left by one, so a rightward target
                    // is decremented. Moving from 1 to 4 removes at 1, the item that was at 4 is
                    // now at 3, and inserting at 3 places the moved item just before it.
                    if (toIndex > fromIndex)
                        toIndex--;

                    Items.Insert(toIndex, item);
                    return true;
                }

                // This needs a writable, resizable IList such as an ObservableCollection. Arrays,
                // read-only lists and plain enumerables fall through without a move.
                if (ItemsSource is System.Collections.IList list && !list.IsReadOnly && !list.IsFixedSize)
                {
                    list.RemoveAt(fromIndex);

                    if (toIndex > fromIndex)
                        toIndex--;

                    list.Insert(toIndex, item);
                    return true;
                }
            }
            catch
            {
                // ignore
            }

            // Reached for sources that can't be edited and when the remove or insert throws, since
            // the catch swallows the exception.
            return false;
        }
    }
}
