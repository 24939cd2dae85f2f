/*
 * Builds a searchable, name-sorted list of workset sets read from the cached workspace settings
 * and tracks the set the user selects. The constructor loads the sets, optionally puts a null None
 * entry first, wraps each one in SelectableItem, and attaches a filter and a sort to the list's
 * default collection view. Changing SearchText refreshes that view, so FilterWorksets runs again
 * against the new text. SelectedSet starts as the entry whose SetGuid matches the passed set.
 */
using Soap.Model;
using Soap.Models;
using Soap.MVVM;
using Soap.SessionCaching;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace Soap.WorksetManager
{
    /// <summary>
    /// View model to handle the Select Workset Set window.
    /// </summary>
    public class SelectWorksetSetViewModel : ViewModelBase
    {
        #region Private Fields

        private List<SelectableItem<SetsSetting>> _worksetSetList;
        private SelectableItem<SetsSetting> _selectedSet;
        private string _searchText;
        private ICollectionView _worksetsCollectionView;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Workset sets the user can select from.
        /// </summary>
        public List<SelectableItem<SetsSetting>> WorksetSetList
        {
            get => _worksetSetList;
            set
            {
                if (Equals(_worksetSetList, value))
                    return;
                _worksetSetList = value;
                OnPropertyChanged(nameof(WorksetSetList));
            }
        }

        /// <summary>
        /// Workset set selected by the user.
        /// </summary>
        public SelectableItem<SetsSetting> SelectedSet
        {
            get => _selectedSet;
            set
            {
                if (Equals(_selectedSet, value))
                    return;
                _selectedSet = value;
                OnPropertyChanged(nameof(SelectedSet));
            }
        }

        public SelectWorksetSetViewModel(SetsSetting worksetSet, bool addNoneOption)
        {
            WorkspaceInfo workspaceInfo = SessionLightCache.Instance.GetWorkspaceInfo();
            // Any missing link in the cached settings chain yields null. Sets with a null or empty
            // SetGuid are dropped, so every real set that is kept has a GUID for the selection
            // match at the end of the constructor.
            List<SetsSetting> worksetSetsList = workspaceInfo?.WorkspaceSettings?.WorksetManagerSetting?.SetsSettings?.Where(x => !string.IsNullOrEmpty(x.SetGuid))?.ToList();
            // A null result becomes an empty list, so the None entry can still be inserted.
            worksetSetsList ??= new List<SetsSetting>();
            var worksetManagerSettingSetsSettings = worksetSetsList;

            // Inserting default puts a null SetsSetting first. It is wrapped like any other entry,
            // and the filter treats it as None.
            if (addNoneOption)
                worksetManagerSettingSetsSettings.Insert(0, default);

            WorksetSetList = worksetManagerSettingSetsSettings?.Select(x => new SelectableItem<SetsSetting>(x))?.ToList();

            // Get collection view and set filter
            WorksetsCollectionView = CollectionViewSource.GetDefaultView(WorksetSetList);
            // The filter is evaluated per item whenever the view is refreshed, which setting
            // SearchText triggers.
            WorksetsCollectionView.Filter = FilterWorksets;
            // The Item.SetName property path orders the view by set name; WorksetSetList itself
            // keeps its insertion order.
            WorksetsCollectionView.SortDescriptions.Add(new SortDescription("Item.SetName", ListSortDirection.Ascending));

            // Matching uses ordinal string.Equals on SetGuid. A null worksetSet gives a null GUID,
            // which equals the None entry's null GUID, so with addNoneOption a null input selects
            // None. With no match at all, SelectedSet stays null.
            SelectedSet = WorksetSetList?.FirstOrDefault(x => string.Equals(x?.Item?.SetGuid, worksetSet?.SetGuid));
        }

        #endregion Public Properties

        #region Public Fields

        public string SearchText
        {
            get => _searchText;
            set
            {
                // The ordinal check skips both the assignment and the view refresh when the text
                // has not changed.
                if (string.Equals(_searchText, value, StringComparison.Ordinal)) return;
                SetProperty(ref _searchText, value);
                // Refresh applies FilterWorksets again to every set, so the visible list follows
                // the new text.
                WorksetsCollectionView?.Refresh();
            }
        }

        public ICollectionView WorksetsCollectionView
        {
            get => _worksetsCollectionView;
            set
            {
                if (Equals(_worksetsCollectionView, value))
                    return;
                SetProperty(ref _worksetsCollectionView, value);
            }
        }

        #endregion Public Fields

        #region Private Methods

        private bool FilterWorksets(object obj)
        {
            // Items pass by default, so objects that are not SelectableItem and any blank search
            // text never hide an entry.
            var returnValue = true;

            if (obj is SelectableItem<SetsSetting> item)
            {
                if (!string.IsNullOrWhiteSpace(SearchText))
                {
                    // The None entry has no SetsSetting, so its label None is the text compared
                    // against the search.
                    string setName = "None";
                    if (item.Item is not null) setName = item.Item.SetName;
                    if (!StringUtils.StringContainsIgnoreCase(setName, SearchText))
                        returnValue = false;
                }
            }

            return returnValue;
        }

        #endregion Private Methods
    }
}
