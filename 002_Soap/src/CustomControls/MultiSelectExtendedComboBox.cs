/*
 * A WPF combo box that shows, in a read-only HeaderText, a summary of which items in its
 * ItemsSource are flagged active, and caps the drop-down height to a number of rows. An item
 * counts as active when it has a public property named by ActiveMemberPath, found by reflection,
 * that holds true. The control subscribes to each item's PropertyChanged and to the source's
 * CollectionChanged so that flag changes, additions, removals and resets recompute the header.
 * These subscriptions are made on Loaded and on ItemsSource changes, and removed on Unloaded. Each
 * time the drop-down opens, the rows already generated are measured to size the scroll area.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Soap.CustomControls
{
    public class MultiSelectExtendedComboBox : ExtendedComboBox
    {
        /// <summary>
        /// Values of zero or less turn the height cap off, because ApplyMaxVisibleItemsHeight
        /// returns before measuring anything.
        /// </summary>
        public static readonly DependencyProperty MaxVisibleItemsProperty =
            DependencyProperty.Register(nameof(MaxVisibleItems), typeof(int), typeof(MultiSelectExtendedComboBox),
                new PropertyMetadata(6));

        /// <summary>
        /// A value that is non-blank after trimming switches the header from the active-item
        /// summary to the resource format showing active counts for the view and for its source.
        /// </summary>
        public static readonly DependencyProperty SearchTextProperty = DependencyProperty.Register(nameof(SearchText), typeof(string), typeof(MultiSelectExtendedComboBox), new PropertyMetadata(null, OnSearchTextChanged));
        /// <summary>
        /// The name is matched case-insensitively, both for the reflection lookup and for the
        /// PropertyChanged filter, so "isactive" also works; only a value that is a boolean true
        /// counts.
        /// </summary>
        public static readonly DependencyProperty ActiveMemberPathProperty = DependencyProperty.Register(nameof(ActiveMemberPath), typeof(string), typeof(MultiSelectExtendedComboBox), new PropertyMetadata("IsActive", OnConfigPropertyChanged));
        /// <summary>
        /// Read only when exactly one item is active; if the item has no such property, its
        /// ToString() is shown instead.
        /// </summary>
        public static readonly DependencyProperty DisplayMemberPathForActiveProperty = DependencyProperty.Register(nameof(DisplayMemberPathForActive), typeof(string), typeof(MultiSelectExtendedComboBox), new PropertyMetadata("DisplayText", OnConfigPropertyChanged));
        /// <summary>
        /// {0} receives the active count, so three active items give "3 Selected".
        /// </summary>
        public static readonly DependencyProperty MultipleSelectedFormatProperty = DependencyProperty.Register(nameof(MultipleSelectedFormat), typeof(string), typeof(MultiSelectExtendedComboBox), new PropertyMetadata("{0} Selected", OnConfigPropertyChanged));
        public static readonly DependencyProperty NoneSelectedTextProperty = DependencyProperty.Register(nameof(NoneSelectedText), typeof(string), typeof(MultiSelectExtendedComboBox), new PropertyMetadata("All", OnConfigPropertyChanged));
        /// <summary>
        /// Only RefreshHeader writes this, through the private key, so bindings can read the header
        /// but cannot set it.
        /// </summary>
        private static readonly DependencyPropertyKey HeaderTextPropertyKey = DependencyProperty.RegisterReadOnly(nameof(HeaderText), typeof(string), typeof(MultiSelectExtendedComboBox), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty HeaderTextProperty = HeaderTextPropertyKey.DependencyProperty;
        public static readonly DependencyProperty SelectAllCommandProperty = DependencyProperty.Register(nameof(SelectAllCommand), typeof(ICommand), typeof(MultiSelectExtendedComboBox), new PropertyMetadata(null));
        public static readonly DependencyProperty DeselectAllCommandProperty = DependencyProperty.Register(nameof(DeselectAllCommand), typeof(ICommand), typeof(MultiSelectExtendedComboBox), new PropertyMetadata(null));
        public static readonly DependencyProperty WatermarkTextProperty = DependencyProperty.Register(nameof(WatermarkText), typeof(string), typeof(MultiSelectExtendedComboBox), new PropertyMetadata(null));
        /// <summary>
        /// Overriding the default style key makes WPF look up a style keyed by this type instead of
        /// using the base class's style.
        /// </summary>
        static MultiSelectExtendedComboBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MultiSelectExtendedComboBox),
                new FrameworkPropertyMetadata(typeof(MultiSelectExtendedComboBox)));
        }
        /// <summary>
        /// Items whose PropertyChanged is hooked; kept so a Reset can unhook them after the
        /// collection no longer yields them.
        /// </summary>
        private readonly List<INotifyPropertyChanged> _trackedItems = new List<INotifyPropertyChanged>();
        /// <summary>
        /// Stored so the handler is removed from the same collection instance even after
        /// ItemsSource has moved on to another one.
        /// </summary>
        private INotifyCollectionChanged _currentCollectionNotifier;

        public MultiSelectExtendedComboBox()
        {
            // Loaded can fire again after Unloaded, and Unloaded removed every handler; detaching
            // before attaching leaves each item hooked once, even when no Unloaded came first.
            Loaded += (_, __) =>
            {
                CleanupOldItemsSource(ItemsSource);
                Attach(ItemsSource);
                SubscribeToCollectionChanges(ItemsSource);
                RefreshHeader();
            };
            Unloaded += OnUnloaded;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            Cleanup();
        }

        public int MaxVisibleItems
        {
            get => (int)GetValue(MaxVisibleItemsProperty);
            set => SetValue(MaxVisibleItemsProperty, value);
        }
        public string SearchText { get => (string)GetValue(SearchTextProperty); set => SetValue(SearchTextProperty, value); }
        private static void OnSearchTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { (d as MultiSelectExtendedComboBox)?.RefreshHeader(); }
        public string ActiveMemberPath { get => (string)GetValue(ActiveMemberPathProperty); set => SetValue(ActiveMemberPathProperty, value); }
        public string DisplayMemberPathForActive { get => (string)GetValue(DisplayMemberPathForActiveProperty); set => SetValue(DisplayMemberPathForActiveProperty, value); }
        public string MultipleSelectedFormat { get => (string)GetValue(MultipleSelectedFormatProperty); set => SetValue(MultipleSelectedFormatProperty, value); }
        public string NoneSelectedText { get => (string)GetValue(NoneSelectedTextProperty); set => SetValue(NoneSelectedTextProperty, value); }
        public string HeaderText { get => (string)GetValue(HeaderTextProperty); private set => SetValue(HeaderTextPropertyKey, value); }
        public ICommand SelectAllCommand { get => (ICommand)GetValue(SelectAllCommandProperty); set => SetValue(SelectAllCommandProperty, value); }
        public ICommand DeselectAllCommand { get => (ICommand)GetValue(DeselectAllCommandProperty); set => SetValue(DeselectAllCommandProperty, value); }
        public string WatermarkText { get => (string)GetValue(WatermarkTextProperty); set => SetValue(WatermarkTextProperty, value); }

        private static void OnConfigPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MultiSelectExtendedComboBox c)
            {
                c.RefreshHeader();
            }
        }


        /// <summary>
        /// The cap is recomputed on every opening because the item count and row sizes may have
        /// changed since the last one.
        /// </summary>
        protected override void OnDropDownOpened(EventArgs e)
        {
            base.OnDropDownOpened(e);
            // Delay to allow layout generation
            this.Dispatcher.InvokeAsync(ApplyMaxVisibleItemsHeight, DispatcherPriority.Loaded);
        }

        private void ApplyMaxVisibleItemsHeight()
        {
            // With no items there is nothing to measure, and a non-positive MaxVisibleItems means
            // no cap is wanted.
            if (Items.Count == 0 || MaxVisibleItems <= 0) return;

            double totalHeight = 0;
            int itemsCounted = 0;
            // Only the first rows are measured, for example the first 6 of 10 items when
            // MaxVisibleItems is 6.
            int itemsToMeasure = Math.Min(Items.Count, MaxVisibleItems);

            // Measure heights
            for (int i = 0; i < itemsToMeasure; i++)
            {
                // Containers that are not generated yet, such as virtualized rows, come back null
                // and are skipped, so itemsCounted can be lower than itemsToMeasure.
                if (ItemContainerGenerator.ContainerFromIndex(i) is FrameworkElement container)
                {
                    container.UpdateLayout(); 
                    totalHeight += container.ActualHeight;
                    itemsCounted++;
                }
            }
            
            if (itemsCounted == 0) return;

            // The average measured row stands in for the rows that could not be measured: 4 rows
            // totalling 80 px with MaxVisibleItems 6 give 20 × 6 = 120 px.
            if (itemsCounted < MaxVisibleItems)
            {
                 // Estimate missing items
                 totalHeight = (totalHeight / itemsCounted) * MaxVisibleItems;
            }

            // Apply to ScrollViewer
            var scrollViewer = FindDropDownScrollViewer();
            if (scrollViewer != null)
            {
                // A cap is set only when there are more items than visible rows; the 120 px
                // estimate becomes a MaxHeight of 122.
                if (Items.Count > MaxVisibleItems)
                {
                    // Add 2px buffer
                    scrollViewer.MaxHeight = totalHeight + 2;
                    scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                }
                else
                {
                    // Removes any cap left by an earlier opening when the list has since shrunk to
                    // fit.
                    scrollViewer.MaxHeight = double.PositiveInfinity;
                }
            }
            else
            {
                 // Fallback
                 if (Items.Count > MaxVisibleItems)
                    MaxDropDownHeight = totalHeight + 2;
                 else
                    MaxDropDownHeight = double.PositiveInfinity;
            }
        }

        /// <summary>
        /// The name has to match a named part in the control template; when no such part exists
        /// this returns null and the caller sets MaxDropDownHeight instead.
        /// </summary>
        private ScrollViewer FindDropDownScrollViewer()
        {
            return GetTemplateChild("DropDownScrollViewer") as ScrollViewer;
        }

        /// <summary>
        /// The old source is unhooked before the base class processes the change, and the new one
        /// is hooked afterwards, so no handler from the old collection survives the swap.
        /// </summary>
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            CleanupOldItemsSource(oldValue);
            base.OnItemsSourceChanged(oldValue, newValue);
            Attach(newValue);
            SubscribeToCollectionChanges(newValue);
            RefreshHeader();
        }

        /// <summary>
        /// Besides unhooking the given items, this also drops the collection subscription,
        /// whichever collection it was made on.
        /// </summary>
        private void CleanupOldItemsSource(IEnumerable oldValue)
        {
            if (oldValue != null)
            {
                Detach(oldValue);
            }
            if (_currentCollectionNotifier != null)
            {
                _currentCollectionNotifier.CollectionChanged -= OnItemsCollectionChanged;
                _currentCollectionNotifier = null;
            }
        }

        /// <summary>
        /// Items that do not implement INotifyPropertyChanged are not watched, so their flag
        /// changes show up only when something else triggers a refresh.
        /// </summary>
        private void Attach(IEnumerable items)
        {
            if (items == null) return;
            foreach (var obj in items)
            {
                if (obj is INotifyPropertyChanged npc)
                {
                    npc.PropertyChanged += Item_PropertyChanged;
                    _trackedItems.Add(npc);
                }
            }
        }

        /// <summary>
        /// The tracked list is cleared as a whole, not just of the items passed in.
        /// </summary>
        private void Detach(IEnumerable items)
        {
            if (items == null) return;
            foreach (var obj in items)
            {
                if (obj is INotifyPropertyChanged npc)
                {
                    npc.PropertyChanged -= Item_PropertyChanged;
                }
            }
            _trackedItems.Clear();
        }

        /// <summary>
        /// Plain lists and arrays raise no collection events, so adding to or removing from them
        /// does not refresh the header.
        /// </summary>
        private void SubscribeToCollectionChanges(IEnumerable newValue)
        {
            if (newValue is INotifyCollectionChanged incc)
            {
                _currentCollectionNotifier = incc;
                _currentCollectionNotifier.CollectionChanged += OnItemsCollectionChanged;
            }
        }

        /// <summary>
        /// A Replace passes through both of the first two branches: the new items are hooked and
        /// the old ones are unhooked.
        /// </summary>
        private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if ((e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace) && e.NewItems != null)
            {
                foreach (var obj in e.NewItems)
                {
                    if (obj is INotifyPropertyChanged npc)
                    {
                        npc.PropertyChanged += Item_PropertyChanged;
                        _trackedItems.Add(npc);
                    }
                }
            }
            if ((e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace) && e.OldItems != null)
            {
                foreach (var obj in e.OldItems)
                {
                    if (obj is INotifyPropertyChanged npc)
                    {
                        npc.PropertyChanged -= Item_PropertyChanged;
                        _trackedItems.Remove(npc);
                    }
                }
            }
            // A Reset carries no OldItems, so the tracked list is used to unhook everything;
            // ToList takes a snapshot before _trackedItems is cleared, and then the current
            // contents are hooked again.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (var npc in _trackedItems.ToList())
                {
                    npc.PropertyChanged -= Item_PropertyChanged;
                }
                _trackedItems.Clear();
                if (ItemsSource != null)
                {
                    Attach(ItemsSource);
                }
            }
            RefreshHeader();
        }

        /// <summary>
        /// Changes to any other property are ignored, so that only the configured flag causes a
        /// refresh.
        /// </summary>
        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.Equals(e.PropertyName, ActiveMemberPath, StringComparison.OrdinalIgnoreCase))
            {
                RefreshHeader();
            }
        }

        /// <summary>
        /// Every failure, such as a format string with a bad placeholder or a property getter that
        /// throws, leaves an empty header and is not passed on to the caller.
        /// </summary>
        private void RefreshHeader()
        {
            try
            {
                // If NO search is applied, show current behavior
                if (string.IsNullOrEmpty(SearchText?.Trim()))
                {
                    // Zero active items show NoneSelectedText, one shows that item's display text,
                    // and more show the count through MultipleSelectedFormat.
                    var activeItems = GetActiveItems().ToList();
                    if (activeItems.Count == 0)
                        HeaderText = NoneSelectedText ?? string.Empty;
                    else if (activeItems.Count == 1)
                        HeaderText = GetDisplay(activeItems[0]) ?? string.Empty;
                    else
                        HeaderText = string.Format(MultipleSelectedFormat ?? "{0} Selected", activeItems.Count);
                    return;
                }

                // ---- Search IS applied → new text ----
                var activeItemsNow = GetActiveItems().ToList();
                // This counts active items in the underlying collection and ignores the view's
                // filter; a view showing 2 active items over a source with 4 active ones formats
                // the header with {0} = 2 and {1} = 4.
                var allItems = GetActiveItemsFromOriginalSource().ToList();
                HeaderText = string.Format(Soap.Properties.Resources.MultiSelectExtendedComboBoxHeaderText, activeItemsNow.Count, allItems.Count);
            }
            catch
            {
                HeaderText = string.Empty;
            }
        }


        /// <summary>
        /// Enumerating a filtered ICollectionView yields only the items that pass its filter, so
        /// this count follows what the list currently shows.
        /// </summary>
        private IEnumerable<object> GetActiveItems()
        {
            if (ItemsSource == null) yield break;
            foreach (var item in ItemsSource)
            {
                if (item == null) continue;
                // The property is looked up per item so that mixed item types work; an item
                // without it, or with a null or non-bool value, is skipped instead of failing.
                var p = item.GetType().GetProperty(ActiveMemberPath, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (p == null) continue;
                var v = p.GetValue(item);
                if (v is bool b && b) yield return item;
            }
        }

        private IEnumerable<object> GetActiveItemsFromOriginalSource()
        {
            var src = GetOriginalItemsSource();
            if (src == null) yield break;
        
            foreach (var item in src)
            {
                if (item == null) continue;
                var p = item.GetType().GetProperty(ActiveMemberPath, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (p == null) continue;
                var v = p.GetValue(item);
                if (v is bool b && b) yield return item;
            }
        }
        /// <summary>
        /// Gives the unfiltered collection behind a view so that RefreshHeader can compare against
        /// all items; any other source is returned unchanged.
        /// </summary>
        private IEnumerable GetOriginalItemsSource()
        {
            if (ItemsSource == null)
                return null;
           

            // If the bound collection is a CollectionView (filtered)
            // return its *SourceCollection*, which is the real underlying list.
            if (ItemsSource is ICollectionView view)
                return view.SourceCollection;

            return ItemsSource;
        }



        /// <summary>
        /// A property that exists but holds null yields null here, and RefreshHeader turns that
        /// into an empty header.
        /// </summary>
        private string GetDisplay(object item)
        {
            if (item == null) return null;
            var p = item.GetType().GetProperty(DisplayMemberPathForActive, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (p == null) return item.ToString();
            return p.GetValue(item)?.ToString();
        }

        private void Cleanup()
        {
            if (_currentCollectionNotifier != null)
            {
                _currentCollectionNotifier.CollectionChanged -= OnItemsCollectionChanged;
                _currentCollectionNotifier = null;
            }
            // Unhooks both the collection and its items on unload; the Loaded handler hooks them
            // again and refreshes the header.
            Detach(ItemsSource);
        }
    }

}
