/*
 * Routed event data for a change of sort direction. It carries the previous and new
 * CustomSortDirection and the sort descriptions that apply. All three values are set only in the
 * constructors and are read-only afterwards.
 */
using System.ComponentModel;
using System.Windows;

namespace Soap.CustomControls.TreeListView
{
    public class SortDirectionChangedEventArgs : RoutedEventArgs
    {
        private CustomSortDirection oldValue;
        private CustomSortDirection newValue;
        private SortDescriptionCollection _sortDescriptions;

        /// <summary>
        /// Leaves RoutedEvent unset, so the code that raises the event must assign it before
        /// raising it.
        /// </summary>
        public SortDirectionChangedEventArgs(
            CustomSortDirection oldValue,
            CustomSortDirection newValue,
            SortDescriptionCollection sortDescriptions)
        {
            this.oldValue = oldValue;
            this.newValue = newValue;
            _sortDescriptions = sortDescriptions;
        }

        /// <summary>
        /// Runs the three-argument constructor first, then sets the routed event on the base class.
        /// </summary>
        public SortDirectionChangedEventArgs(
            CustomSortDirection oldValue,
            CustomSortDirection newValue,
            SortDescriptionCollection sortDescriptions,
            RoutedEvent routedEvent)
            : this(oldValue, newValue, sortDescriptions)
        {
            base.RoutedEvent = routedEvent;
        }

        public CustomSortDirection OldValue { get { return oldValue; } }
        public CustomSortDirection NewValue { get { return newValue; } }
        public SortDescriptionCollection SortDescriptions { get { return _sortDescriptions; } }
    }
}
