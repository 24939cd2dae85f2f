/*
 * Routed event data shared by sort changes and filter changes. Different constructor groups fill
 * different subsets of fields. Anything a constructor does not take stays null for the collections
 * or the enum default for the directions. Handlers therefore need to know which overload raised
 * the event before reading a property. Each group has a variant that also sets RoutedEvent.
 */
using System.ComponentModel;
using System.Windows;
using Soap.CustomControls.TreeListView.FilterControl;

namespace Soap.CustomControls.TreeListView
{
    public class SortOrFilterChangedEventArgs : RoutedEventArgs
    {
        private CustomSortDirection _oldSortDirectionValue;
        private CustomSortDirection _newSortDirectionValue;
        /// <summary>
        /// Separate from the old and new direction fields. Only the two constructors that take a
        /// single sort direction fill it.
        /// </summary>
        private CustomSortDirection _sortDirection;
        private SortDescriptionCollection _sortDescriptions;
        private FilterDescriptionCollection _filterDescriptions;
        private FilterDescriptionCollection _addedFilters;
        private FilterDescriptionCollection _removedFilters;

        /// <summary>
        /// Only the full sort and filter lists are set. The old, new and current directions keep
        /// their defaults, and AddedFilters and RemovedFilters stay null.
        /// </summary>
        public SortOrFilterChangedEventArgs(
            SortDescriptionCollection sortDescriptions,
            FilterDescriptionCollection filterDescriptions)
        {
            _sortDescriptions = sortDescriptions;
            _filterDescriptions = filterDescriptions;
        }

        public SortOrFilterChangedEventArgs(
            SortDescriptionCollection sortDescriptions,
            FilterDescriptionCollection filterDescriptions,
            RoutedEvent routedEvent) : this(
            sortDescriptions, filterDescriptions)
        {
            base.RoutedEvent = routedEvent;
        }

        /// <summary>
        /// Adds the old and new directions to the full lists. SortDirection and the added and
        /// removed filters are left unset.
        /// </summary>
        public SortOrFilterChangedEventArgs(
            CustomSortDirection oldSortDirectionValue,
            CustomSortDirection newSortDirectionValue,
            SortDescriptionCollection sortDescriptions,
            FilterDescriptionCollection filterDescriptions)
        {
            _oldSortDirectionValue = oldSortDirectionValue;
            _newSortDirectionValue = newSortDirectionValue;
            _sortDescriptions = sortDescriptions;
            _filterDescriptions = filterDescriptions;
        }

        public SortOrFilterChangedEventArgs(
            CustomSortDirection oldSortDirectionValue,
            CustomSortDirection newSortDirectionValue,
            SortDescriptionCollection sortDescriptions,
            FilterDescriptionCollection filterDescriptions,
            RoutedEvent routedEvent) : this(
            oldSortDirectionValue, newSortDirectionValue, sortDescriptions, filterDescriptions)
        {
            base.RoutedEvent = routedEvent;
        }

        /// <summary>
        /// The parameter order puts the filter collections before the sort descriptions, unlike the
        /// other overloads, so check arguments by position when calling it. No sort direction is
        /// set.
        /// </summary>
        public SortOrFilterChangedEventArgs(FilterDescriptionCollection addedFilters,
            FilterDescriptionCollection removedFilters,
            FilterDescriptionCollection filterDescriptions,
            SortDescriptionCollection sortDescriptions)
        {
            _addedFilters = addedFilters;
            _removedFilters = removedFilters;
            _filterDescriptions = filterDescriptions;
            _sortDescriptions = sortDescriptions;
        }

        /// <summary>
        /// Chains to the constructor above for all four collections, then sets the routed event.
        /// </summary>
        public SortOrFilterChangedEventArgs(FilterDescriptionCollection addedFilters,
            FilterDescriptionCollection removedFilters,
            FilterDescriptionCollection filterDescriptions,
            SortDescriptionCollection sortDescriptions,
            RoutedEvent routedEvent) : this(
            addedFilters, removedFilters, filterDescriptions, sortDescriptions)
        {
            _sortDescriptions = sortDescriptions;
            this.RoutedEvent = routedEvent;
        }
        /// <summary>
        /// Only the single direction and the added and removed filters are set. SortDescriptions
        /// and FilterDescriptions stay null.
        /// </summary>
        public SortOrFilterChangedEventArgs(CustomSortDirection sortDirection, FilterDescriptionCollection addedFilters,
                                    FilterDescriptionCollection removedFilters)
        {
            _sortDirection = sortDirection;
            _addedFilters = addedFilters;
            _removedFilters = removedFilters;

        }


        /// <summary>
        /// Does not chain to the overload above but repeats its three assignments, so any change
        /// there has to be copied here as well.
        /// </summary>
        public SortOrFilterChangedEventArgs(CustomSortDirection sortDirection, FilterDescriptionCollection addedFilters,
                                    FilterDescriptionCollection removedFilters,
                                    RoutedEvent routedEvent)
        {
            _sortDirection = sortDirection;
            _addedFilters = addedFilters;
            _removedFilters = removedFilters;
            base.RoutedEvent = routedEvent;
        }

        /// <summary>
        /// All properties are read-only views of the fields the chosen constructor assigned.
        /// </summary>
        public CustomSortDirection OldSortDirectionValue { get { return _oldSortDirectionValue; } }
        public CustomSortDirection NewSortDirectionValue { get { return _newSortDirectionValue; } }
        public SortDescriptionCollection SortDescriptions { get { return _sortDescriptions; } }
        public FilterDescriptionCollection FilterDescriptions { get { return _filterDescriptions; } }
        public FilterDescriptionCollection AddedFilters { get { return _addedFilters; } }
        public FilterDescriptionCollection RemovedFilters { get { return _removedFilters; } }
        /// <summary>
        /// Filled only by the two constructors that take a single sort direction. Events built any
        /// other way return the enum default.
        /// </summary>
        public CustomSortDirection SortDirection => _sortDirection;
    }
}
