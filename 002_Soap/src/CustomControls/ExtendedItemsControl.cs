/*
 * An ItemsControl that copies its SortDescriptions and Filter onto its Items view whenever
 * ItemsSource changes. It also watches the source collection and makes RecordsOverFlowView visible
 * once the item count exceeds MaxRecords. The static constructor registers the dependency
 * properties and points the default style key at this type, so a theme style keyed to it is picked
 * up. OverflowRecordsCount, RecordsOverFlowPosition and RecordsOverflowViewVisibility are only
 * stored here; none of the methods shown read or write them.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Soap.CustomControls
{
    public class ExtendedItemsControl : ItemsControl
    {
        private SortDescriptionCollection _sortDescriptions;
        private Predicate<object> filter;
        public static readonly DependencyProperty OverflowRecordsCountProperty;

        public static readonly DependencyProperty MaxRecordsProperty;

        public static readonly DependencyProperty RecordsOverFlowViewProperty;

        public static readonly DependencyProperty RecordsOverFlowPositionProperty;

        public static readonly DependencyProperty RecordsOverflowViewVisibilityProperty;


        static ExtendedItemsControl()
        {
            ExtendedItemsControl.OverflowRecordsCountProperty = DependencyProperty.Register("OverflowRecordsCount", typeof(Int32), typeof(ExtendedItemsControl), new PropertyMetadata(0));

            ExtendedItemsControl.MaxRecordsProperty = DependencyProperty.Register("MaxRecords",
            typeof(int?), typeof(ExtendedItemsControl),
            new PropertyMetadata(null));
            ExtendedItemsControl.RecordsOverFlowViewProperty = DependencyProperty.Register("RecordsOverFlowView", typeof(UserControl), typeof(ExtendedItemsControl),
            new PropertyMetadata(null));

            ExtendedItemsControl.RecordsOverFlowPositionProperty = DependencyProperty.Register("RecordsOverFlowPosition", typeof(Dock),
            typeof(ExtendedItemsControl),
            new PropertyMetadata(Dock.Bottom));
            ExtendedItemsControl.RecordsOverflowViewVisibilityProperty = DependencyProperty.Register("RecordsOverflowViewVisibility", typeof(Visibility),
                typeof(ExtendedItemsControl),
                new PropertyMetadata(Visibility.Collapsed));
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtendedItemsControl), new FrameworkPropertyMetadata(typeof(ExtendedItemsControl)));
        }

        public ExtendedItemsControl()
        {
        }

        public int? MaxRecords
        {
            get { return (int?)GetValue(MaxRecordsProperty); }
            set { SetValue(MaxRecordsProperty, value); }
        }

        public UserControl RecordsOverFlowView
        {
            get { return (UserControl)GetValue(RecordsOverFlowViewProperty); }
            set { SetValue(RecordsOverFlowViewProperty, value); }
        }

        public Dock RecordsOverFlowPosition
        {
            get { return (Dock)GetValue(RecordsOverFlowPositionProperty); }
            set { SetValue(RecordsOverFlowPositionProperty, value); }
        }

        public Visibility RecordsOverflowViewVisibility
        {
            get { return (Visibility)GetValue(RecordsOverflowViewVisibilityProperty); }
            set { SetValue(RecordsOverflowViewVisibilityProperty, value); }
        }


        public int OverflowRecordsCount
        {
            get { return (int) GetValue(OverflowRecordsCountProperty); }
            set { SetValue(OverflowRecordsCountProperty, value); }           
        }


        /// <summary>
        /// SortDescriptions and Filter are plain fields with no change notification. They are
        /// applied only in OnItemsSourceChanged, so setting them after ItemsSource has no effect
        /// until the source is replaced.
        /// </summary>
        public SortDescriptionCollection SortDescriptions
        {
            get { return _sortDescriptions; }
            set { _sortDescriptions = value; }
        }

        public Predicate<object> Filter
        {
            get { return filter; }
            set { filter = value; }
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            // Unhooking the old collection stops it from calling back into this control after it
            // has been replaced. A source that does not implement INotifyCollectionChanged is
            // never watched.
            if (oldValue is INotifyCollectionChanged oldCollection)
            {
                //Remove handler for oldValue.CollectionChanged
                oldCollection.CollectionChanged -= OnItemCollectionChanged;
            }
            //Add handler for newValue.CollectionChanged (if possible)
            if (newValue is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += OnItemCollectionChanged;
            }

            if (SortDescriptions != null)
            {
                // The view's existing sort descriptions are cleared first, so each new source gets
                // exactly this set rather than an accumulation. A null SortDescriptions leaves the
                // view's sorting untouched.
                Items.SortDescriptions.Clear();
                foreach (var sortDescription in SortDescriptions)
                {
                    Items.SortDescriptions.Add(sortDescription);
                }
            }

            // A null Filter does not clear a filter already set on Items, so the previous
            // predicate stays in force.
            if (Filter != null)
            {
                Items.Filter = Filter;
            }

        }

       
        private void OnItemCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (MaxRecords != null)
            {
                // Items.Count counts the view, so items removed by the filter do not count toward
                // the limit. If Items were null, count would be null and the lifted comparison
                // below would be false.
                var count = Items?.Count;
                // For example, with MaxRecords 5, adding a sixth item gives 6 > 5 and shows the
                // view; with exactly 5 items nothing happens. The handler only ever sets Visible
                // and runs only on collection changes, so the count at the moment ItemsSource is
                // assigned is not checked.
                if (count > MaxRecords)
                {
                    if (RecordsOverFlowView == null)
                    {
                        return;
                    }
                    RecordsOverFlowView.Visibility = Visibility.Visible;
                }
            }
        }
    }
}
