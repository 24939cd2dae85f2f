/*
 * Builds a searchable, checkable list of mapping sets from the session cache for a selection
 * window, and collects the checked ones into SelectedMapsets. The constructor wraps each cached
 * mapset in a SelectableItem, marks the preselected ones and picks the current mapset. It then
 * puts the items behind their default collection view, which filters on SearchText and sorts by
 * name. Setting SearchText refreshes that view so FilterMapsets runs again, and
 * ProceedWithActionCommand copies the checked items out.
 */
using Soap.Models;
using Soap.Model;
using Soap.MVVM;
using Soap.SessionCaching;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Soap.CloudProperties
{
    public class MapsetsSelectionViewModel : ViewModelBase
    {

        #region Notifiable Properties

        Window _view;
        public Window View
        {
            get
            {
                return _view;
            }
            set
            {
                if (Equals(_view, value)) return;
                _view = value;
                OnPropertyChanged();
            }
        }

        List<MappingSet> _mapsetList;
        public List<MappingSet> MapsetList
        {
            get
            {
                return _mapsetList;
            }
            set
            {
                if (Equals(_mapsetList, value)) return;
                _mapsetList = value;
                OnPropertyChanged();
            }
        }



        IEnumerable<SelectableItem> _mapsetListSelectable;
        public IEnumerable<SelectableItem> MapsetListSelectable
        {
            get
            {
                return _mapsetListSelectable;
            }
            set
            {
                if (Equals(_mapsetListSelectable, value)) return;
                _mapsetListSelectable = value;
                OnPropertyChanged();
            }
        }



        List<MappingSet> _selectedMapsets;
        public List<MappingSet> SelectedMapsets
        {
            get
            {
                return _selectedMapsets;
            }
            set
            {
                if (Equals(_selectedMapsets, value)) return;
                _selectedMapsets = value;
                OnPropertyChanged();
            }
        }

        SelectableItem _selectedMapset;
        public SelectableItem SelectedMapset
        {
            get
            {
                return _selectedMapset;
            }
            set
            {
                if (Equals(_selectedMapset, value)) return;
                _selectedMapset = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Commands

        public ActionRelayCommand ProceedWithActionCommand { get; }

        #endregion

        #region CTORS

        /// <summary>
        /// Loads the mapsets and marks the preselected ones
        /// </summary>
        public MapsetsSelectionViewModel(List<MappingSet> preSelectedMapsets, MappingSet selectedMapset, bool addNoneOption = false)
        {
            // A null cache result becomes an empty list, so the later steps never see a null
            // MapsetList.
            MapsetList = SessionLightCache.Instance.GetMapsetList()?.OrderBy(x => x.Name)?.ToList() ?? new List<MappingSet>();
            // The null entry stands for "None": it becomes a SelectableItem with a null Item, and
            // the filter treats it by that name.
            if (addNoneOption) MapsetList.Insert(0, null);

            MapsetListSelectable = MapsetList?.Select(x => new SelectableItem(x, false)).ToList();

            // Ids are compared as nullable values, and null equals null here, so a null
            // selectedMapset picks the "None" entry when it exists.
            SelectedMapset = this.MapsetListSelectable.FirstOrDefault(x => (x.Item as MappingSet)?.Id == selectedMapset?.Id);
            // With no match, the given mapset (possibly null) is wrapped in a new item that is not
            // part of the list.
            if(this.SelectedMapset == null) SelectedMapset = new SelectableItem(selectedMapset, false);

            if (preSelectedMapsets != null && preSelectedMapsets.Count > 0)
            {
                foreach (MappingSet mapset in preSelectedMapsets)
                {
                    // Preselected mapsets whose Id is not in the cached list are silently ignored.
                    var match = MapsetListSelectable.FirstOrDefault(x => (x.Item as MappingSet)?.Id == mapset.Id);
                    if (match != null) match.IsSelected = true;
                }

            }

            // GetDefaultView returns the view shared by every binding to this same collection, so
            // the filter and sort below apply to all of them.
            MapsetsCollectionView = CollectionViewSource.GetDefaultView(MapsetListSelectable);
            MapsetsCollectionView.Filter = FilterMapsets;
            MapsetsCollectionView.SortDescriptions.Add(new SortDescription("Item.Name", ListSortDirection.Ascending));

            ProceedWithActionCommand = new ActionRelayCommand(ProceedWithAction);
        }

        private bool FilterMapsets(object obj)
        {
            bool matches = true;
            // Empty or whitespace search text shows every item, and objects that are not
            // SelectableItem always pass.
            if (obj is SelectableItem selectable && !string.IsNullOrWhiteSpace(SearchText))
            {
                // For example, searching "no" keeps the "None" entry, because its null Item falls
                // back to this name.
                string name = "None";
                if (selectable.Item is MappingSet mapset)
                {
                    name = mapset.Name;
                }

                if (!StringUtils.StringContainsIgnoreCase(name, SearchText)) matches = false;
            }

            return matches;
        }


        #region Filtering properties and functions
        private string _searchText;
        /// <summary>
        /// Filter the collection view using this text.
        /// </summary>
        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                if (string.Equals(_searchText, value, StringComparison.Ordinal))
                    return;

                // The ordinal check above means only a real change of text reaches the
                // notification and the filter rerun.
                SetProperty(ref _searchText, value);
                // Refresh runs FilterMapsets again over every item, since the view does not watch
                // SearchText on its own.
                MapsetsCollectionView?.Refresh();
            }
        }

        private ICollectionView _mapsetsCollectionView;
        /// <summary>
        /// Filter the properties in this collection view
        /// </summary>
        public ICollectionView MapsetsCollectionView
        {
            get
            {
                return _mapsetsCollectionView;
            }
            set
            {
                if (Equals(_mapsetsCollectionView, value))
                    return;
                SetProperty(ref _mapsetsCollectionView, value);
            }
        }

        #endregion

        /// <summary>
        /// Collects the selected MappingSets into SelectedMapsets
        /// </summary>
        private void ProceedWithAction()
        {
            // Nothing is collected until a View is set.
            if (View != null && MapsetListSelectable != null)
            {
                // The list is created once and then kept, so later calls add to what earlier calls
                // collected.
                if (SelectedMapsets == null) SelectedMapsets = new List<MappingSet>();

                foreach (var selectedMapset in MapsetListSelectable.Where(x => x.IsSelected))
                {
                    if (selectedMapset.Item is MappingSet casted)
                    {
                        // Matching is by reference, so repeat calls add no duplicates, but items
                        // unchecked later stay in the list.
                        if (!SelectedMapsets.Any(x => x == casted)) SelectedMapsets.Add(casted);
                    }
                }
            }
        }

        #endregion


    }
}
