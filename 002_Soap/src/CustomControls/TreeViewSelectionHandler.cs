using System.Collections.Generic;
using System.Linq;
using Soap.MVVM;
using Soap.Utils;

namespace Soap.CustomControls
{
    /// <summary>
    /// Keeps the multi-selection of a TreeViewMultiSelector on its data items: a click selects one
    /// item, Ctrl+click adds or removes one, Shift+click selects the visible items from the last
    /// selected one to the clicked one, and Ctrl+A selects every visible item.
    /// </summary>
    public class TreeViewSelectionHandler<T> : NotifyPropertyBase where T : class, IVisualHierarchyItem, ITreeTraversable<T>
    {
        private readonly TreeViewMultiSelector<T> tree;
        private IEnumerable<T> itemSource;
        private T _lastSelection;

        public TreeViewSelectionHandler(TreeViewMultiSelector<T> tree)
        {
            this.tree = tree;
        }

        public RangeObservableCollection<T> SelectedList { get; } = new RangeObservableCollection<T>();

        public int? SelectedListCount => SelectedList?.Count;

        public bool HasSelection => SelectedList.Count > 0;

        public T LastSelection
        {
            get => _lastSelection;
            private set
            {
                if (_lastSelection != null) _lastSelection.IsLastSelectedItem = false;
                _lastSelection = value;
                if (_lastSelection != null) _lastSelection.IsLastSelectedItem = true;
                RefreshProperty(nameof(LastSelection));
            }
        }

        /// <summary>
        /// A new source drops the selection of the old one.
        /// </summary>
        public void SetItemSource(IEnumerable<T> source)
        {
            UnselectAll();
            itemSource = source;
        }

        public void Tree_SelectionOccured(object sender, SelectionOccuredEventArgs args)
        {
            if (args == null) return;

            if (args.IsSelectAll)
            {
                Select(GetVisibleItems(), clearFirst: true);
                return;
            }

            if (!(args.DataItem is T item)) return;

            if (args.IsShiftPressed && LastSelection != null)
            {
                var visibleItems = GetVisibleItems();
                int from = visibleItems.IndexOf(LastSelection), to = visibleItems.IndexOf(item);
                if (from >= 0 && to >= 0)
                {
                    var anchor = LastSelection;
                    Select(visibleItems.Skip(System.Math.Min(from, to)).Take(System.Math.Abs(to - from) + 1), clearFirst: !args.IsControlPressed);
                    LastSelection = anchor;
                    return;
                }
            }

            if (args.IsControlPressed)
            {
                if (SelectedList.Contains(item))
                {
                    item.IsSelected = false;
                    SelectedList.Remove(item);
                    LastSelection = SelectedList.LastOrDefault();
                }
                else
                {
                    Select(new[] { item }, clearFirst: false);
                }
            }
            else
            {
                Select(new[] { item }, clearFirst: true);
            }

            RefreshCounts();
        }

        public void UnselectAll()
        {
            foreach (var item in SelectedList)
            {
                item.IsSelected = false;
            }

            SelectedList.Clear();
            LastSelection = null;
            RefreshCounts();
        }

        private void Select(IEnumerable<T> items, bool clearFirst)
        {
            var itemList = items.ToList();
            if (clearFirst)
            {
                foreach (var selected in SelectedList.Where(x => !itemList.Contains(x)))
                {
                    selected.IsSelected = false;
                }

                SelectedList.Clear();
            }

            foreach (var item in itemList)
            {
                item.IsSelected = true;
            }

            SelectedList.AddRange(itemList.Where(x => !SelectedList.Contains(x)).ToList());
            LastSelection = itemList.LastOrDefault();
            RefreshCounts();
        }

        /// <summary>
        /// The items a user can see, in the order shown: the roots, and the children of expanded
        /// items as their views sort and filter them.
        /// </summary>
        private List<T> GetVisibleItems()
        {
            var roots = tree?.Items.OfType<T>() ?? itemSource ?? Enumerable.Empty<T>();
            var visibleItems = new List<T>();
            AddVisible(roots, visibleItems);
            return visibleItems;
        }

        private static void AddVisible(IEnumerable<T> items, List<T> visibleItems)
        {
            foreach (var item in items)
            {
                if (item == null || !item.IsItemVisible) continue;

                visibleItems.Add(item);
                if (item.IsExpanded)
                {
                    AddVisible(item.ChildrenCollectionView?.OfType<T>() ?? item.TreeChildren ?? Enumerable.Empty<T>(), visibleItems);
                }
            }
        }

        private void RefreshCounts()
        {
            RefreshProperty(nameof(SelectedListCount));
            RefreshProperty(nameof(HasSelection));
        }
    }
}
