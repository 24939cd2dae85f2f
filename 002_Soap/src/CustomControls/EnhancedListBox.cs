/*
 * Extends a ListBox with a bindable SelectedItemsList that mirrors the selection in both
 * directions. Typing a letter or digit jumps to the first item whose search caption starts with
 * it. An UnvirtualizedContentSizeChanged event is raised whenever the item source is replaced or
 * reports a collection change. The private NotifySelectionChange flag ties the two sync directions
 * together: it is cleared while an incoming list is applied, so the selection change that results
 * is not written back into the property.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Soap.Utils;

namespace Soap.CustomControls
{
    public class EnhancedListBox : ListBox
    {
        /// <summary>
        /// True lets a click toggle an item's selection, as a checkbox list does.
        /// </summary>
        public static readonly DependencyProperty AllowCheckboxMultiSelectProperty =
            DependencyProperty.Register(nameof(AllowCheckboxMultiSelect), typeof(bool), typeof(EnhancedListBox),
                new PropertyMetadata(false, (d, e) => { if ((bool)e.NewValue) ((EnhancedListBox)d).SelectionMode = SelectionMode.Multiple; }));

        /// <summary>
        /// Setting this true switches SelectionMode to Multiple through the metadata callback;
        /// setting it back to false leaves SelectionMode as it is.
        /// </summary>
        public bool AllowCheckboxMultiSelect
        {
            get => (bool)GetValue(AllowCheckboxMultiSelectProperty);
            set => SetValue(AllowCheckboxMultiSelectProperty, value);
        }

        /// <summary>
        /// Changes from either side pass through SourceSelectedItemChanged, which selects the
        /// matching items in the list.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsListProperty =
            DependencyProperty.Register(nameof(SelectedItemsList), typeof(IList), typeof(EnhancedListBox), new PropertyMetadata(null, SourceSelectedItemChanged));

        public static readonly DependencyProperty LoadIndicatorVisibilityProperty =
            DependencyProperty.Register(nameof(LoadIndicatorVisibility), typeof(Visibility), typeof(EnhancedListBox), new PropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register(nameof(Message), typeof(string), typeof(EnhancedListBox), new PropertyMetadata(null));

        public static readonly DependencyProperty NoItemMessageProperty =
            DependencyProperty.Register(nameof(NoItemMessage), typeof(string), typeof(EnhancedListBox), new PropertyMetadata(null));

        public static readonly DependencyProperty ShowLoadIndicatorProperty =
            DependencyProperty.Register(nameof(ShowLoadIndicator), typeof(bool), typeof(EnhancedListBox), new PropertyMetadata(false));

        public static readonly DependencyProperty LoadIndicatorBackgroundProperty =
            DependencyProperty.Register(nameof(LoadIndicatorBackground), typeof(Brush), typeof(EnhancedListBox), new PropertyMetadata(Brushes.White));

        /// <summary>
        /// False only while SourceSelectedItemChanged applies an outside list; the try/finally
        /// there restores it even if applying fails.
        /// </summary>
        private bool NotifySelectionChange { get; set; } = true;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // While the flag is off, both the write-back and the SelectionChanged event are
            // skipped, so handlers don't see selections that came from the bound list.
            if (this.NotifySelectionChange)
            {
                InvalidateProperty(SelectedItemsListProperty);
                // The value written is the ListBox's own SelectedItems collection object, so a
                // binding source receives that collection itself, not a copy.
                SetCurrentValue(SelectedItemsListProperty, SelectedItems);
                base.OnSelectionChanged(e);
            }
        }

        public IList SelectedItemsList
        {
            get => (IList)GetValue(SelectedItemsListProperty);
            set => SetValue(SelectedItemsListProperty, value);
        }

        public delegate void UnvirtualizedContentSizeChangedHandler(object sender);

        public event UnvirtualizedContentSizeChangedHandler UnvirtualizedContentSizeChanged;

        /// <summary>
        /// The old source is unhooked first, so a replaced collection stops raising the event. A
        /// source that does not implement INotifyCollectionChanged raises the event only when it is
        /// replaced.
        /// </summary>
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            var oldNotify = oldValue as INotifyCollectionChanged;
            if (oldNotify != null)
            {
                oldNotify.CollectionChanged -= Observable_CollectionChanged;
            }

            var newNotify = newValue as INotifyCollectionChanged;
            if (newNotify != null)
            {
                newNotify.CollectionChanged += Observable_CollectionChanged;
            }

            base.OnItemsSourceChanged(oldValue, newValue);

            UnvirtualizedContentSizeChanged?.Invoke(this);
        }

        private void Observable_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UnvirtualizedContentSizeChanged?.Invoke(this);
        }

        /// <summary>
        /// Key names are cut to their last character: "D5" and "NumPad5" both give "5", and "A"
        /// stays "A". A match is marked handled so base navigation doesn't also run. Keys with no
        /// match fall through to base.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            var isDigit = e.Key >= Key.D0 && e.Key <= Key.D9;
            var isNumPad = e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9;
            var isAlphabet = e.Key >= Key.A && e.Key <= Key.Z;

            if (isDigit || isNumPad || isAlphabet)
            {
                var keyString = e.Key.ToString();
                if (keyString.Length > 1)
                {
                    keyString = keyString.Substring(keyString.Length - 1);
                }

                // The search always returns the first match in item order, so pressing the same
                // key again selects the same item rather than the next one.
                var startWith = SearchModelStartingWith(keyString);
                if (startWith != null)
                {
                    // Selection goes through SelectedItemsList, so it only takes effect for items
                    // found in ItemsSource; the scroll and the handled key still happen either
                    // way.
                    SetCurrentValue(SelectedItemsListProperty, new List<object> { startWith });
                    ScrollIntoView(startWith);
                    e.Handled = true;
                }
            }

            if (!e.Handled)
            {
                base.OnKeyDown(e);
            }
        }

        private IEnhancedListBoxItem SearchModelStartingWith(string key)
        {
            foreach (var itemObj in Items)
            {
                // Items that don't implement the interface give a null item and a null caption
                // here.
                var item = itemObj as IEnhancedListBoxItem;
                if (StringUtils.StringStartsWith(item?.SearchCaption, key, true))
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Keeps the entries of the new list that occur in ItemsSource, in the new list's order.
        /// Example: new list [b, x] with ItemsSource [a, b, c] selects only b. A null value changes
        /// nothing, and a null ItemsSource selects nothing. The nested scan costs one pass over
        /// ItemsSource per entry.
        /// </summary>
        private static void SourceSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var listBox = d as EnhancedListBox;
            if (listBox != null)
            {
                if (e.NewValue is IList)
                {
                    try
                    {
                        listBox.NotifySelectionChange = false;

                        var listBoxItems = listBox.ItemsSource;
                        var selectedObjects = new List<object>();

                        var source = e.NewValue as IList;
                        if (listBoxItems != null && source != null)
                        {
                            foreach (var selectedItem in source)
                            {
                                foreach (var listBoxItem in listBoxItems)
                                {
                                    // == on object values compares references, so an equal but
                                    // separate instance is not matched.
                                    if (selectedItem == listBoxItem)
                                    {
                                        selectedObjects.Add(selectedItem);
                                        break;
                                    }
                                }
                            }

                            listBox.SetSelectedItems(selectedObjects);
                        }
                    }
                    finally
                    {
                        listBox.NotifySelectionChange = true;
                    }
                }
            }
        }

        public Visibility LoadIndicatorVisibility
        {
            get => (Visibility)GetValue(LoadIndicatorVisibilityProperty);
            set => SetValue(LoadIndicatorVisibilityProperty, value);
        }

        public string Message
        {
            get => (string)GetValue(MessageProperty);
            set => SetValue(MessageProperty, value);
        }

        public string NoItemMessage
        {
            get => (string)GetValue(NoItemMessageProperty);
            set => SetValue(NoItemMessageProperty, value);
        }

        public bool ShowLoadIndicator
        {
            get => (bool)GetValue(ShowLoadIndicatorProperty);
            set => SetValue(ShowLoadIndicatorProperty, value);
        }

        public Brush LoadIndicatorBackground
        {
            get => (Brush)GetValue(LoadIndicatorBackgroundProperty);
            set => SetValue(LoadIndicatorBackgroundProperty, value);
        }

        /// <summary>
        /// SetCurrentValue changes the value without replacing a binding set on SelectedItemsList,
        /// and it runs the same change callback as assigning the property.
        /// </summary>
        internal void SetSelectedHistoryItems(IList selectedHistoryItems)
        {
            SetCurrentValue(SelectedItemsListProperty, selectedHistoryItems);
        }
    }
}
