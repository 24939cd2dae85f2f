/*
 * Backs the history tab of a property explorer. It holds the project-wide change history and the
 * history of the currently selected elements, each split into added, modified and deleted lists,
 * and exposes whichever set applies for binding. Incoming changesets arrive through
 * NewChangesetArrived or ProjectHistoryLoaded, which merge them into the provider's master list
 * and append their segregated parts to the project lists. FilterHistoryStack handles the
 * selection: EnsureElementHistory fills each element's changesets from local lists or an
 * asynchronous provider fetch, and the combined result is segregated into the filtered lists. The
 * selection lists and LastChangeType decide what the casted and uncasted selection views return,
 * and the two preview commands open a modal detail window for one changeset.
 */
using Soap.MVVM;
using Soap.ProjectCleanup;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MelreNix.Analytics.POCO;
using Soap.Revit.Applications;
using Soap.VisualHierarchy;
using Binding = System.Windows.Data.Binding;
using Soap.NewDocLoader.Processor;

namespace Soap.GuardianPropertyContract.Behaviors
{
    /// <summary>
    /// State lives in private fields behind notifying properties. A setter given an equal value
    /// returns early, so assigning a new list instance, not mutating the old one, is what raises
    /// notifications.
    /// </summary>
    public class StandardHistoryBehavior : NotifyPropertyBase, IPropertyExplorerHistoryBehavior
    {
        /// <summary>
        /// The explorer view model may be null. Every use goes through null-conditional access, and
        /// derived flags fall back to defaults such as true for HasSelectedElementValidForHistory.
        /// </summary>
        IPropertyExplorerViewModel _vm = null;

        IPropertyExplorerViewModel VM
        {
            get
            {
                return _vm;
            }
            // The three current history lists and both selection flags read from VM, so replacing
            // it re-notifies all of them.
            set
            {
                if (Object.Equals(_vm, value))
                    return;
                this._vm = value;

                RefreshProperty(nameof(HasSelectedElementValidForHistory));
                RefreshProperty(nameof(CurrentProjectHistoryList_added));
                RefreshProperty(nameof(CurrentProjectHistoryList_modified));
                RefreshProperty(nameof(CurrentProjectHistoryList_deleted));
                RefreshProperty(nameof(HasSelectedElements));
                RefreshProperty(nameof(VM));
            }
        }

        /// <summary>
        /// Held while NewChangesetArrived and EnsureElementHistory look up guids in the provider's
        /// master and holder lists and add to them, so each lookup and its addition happen as one
        /// step relative to the other method.
        /// </summary>
        private readonly object changesetHolderLock = new object();

        /// <summary>
        /// The view model is assigned before the document wrapper is read from its GPM. A null view
        /// model or null GPM leaves DocumentWrapper null, and a null window leaves OwnerWindow
        /// unset.
        /// </summary>
        public StandardHistoryBehavior(IPropertyExplorerViewModel propertyExplorerViewModel, Window ownerWindow)
        {
            this.VM = propertyExplorerViewModel;
            if (propertyExplorerViewModel != null)
            {
                this.DocumentWrapper = propertyExplorerViewModel.GPM?.MainDocumentWrapper;
            }
            if (ownerWindow != null)
            {
                this.OwnerWindow = ownerWindow;
            }
        }

        /// <summary>
        /// Each read builds a fresh command. The setters of the window, provider and document
        /// wrapper re-notify this property so bound controls query it again.
        /// </summary>
        public ActionRelayParameterCommand PreviewMonitoredTransasctionCommand
        {
            get
            {
                return new ActionRelayParameterCommand(PreviewMonitoredTransasction);
            }
        }

        public ActionRelayParameterCommand PreviewUnmonitoredTransasctionCommand
        {
            get
            {
                return new ActionRelayParameterCommand(PreviewUnmonitoredTransasction);
            }
        }

        /// <summary>
        /// Owner of the modal detail dialog opened by ShowTransactionDetails.
        /// </summary>
        Window _ownerWindow = null;

        public Window OwnerWindow 
        { 
            get 
            {
                return _ownerWindow;
            }
            set 
            {
                if (Object.Equals(_ownerWindow, value))
                    return;
                this._ownerWindow = value;

                RefreshProperty(nameof(PreviewMonitoredTransasctionCommand));
                RefreshProperty(nameof(PreviewUnmonitoredTransasctionCommand));
                RefreshProperty(nameof(OwnerWindow));
            } 
        }

        /// <summary>
        /// Source of the master and holder changeset lists, the async provider and the dispatcher.
        /// Most methods below dereference it directly, so it must be assigned before they run.
        /// </summary>
        IHistoryDataProvider _historyDataProvider = null;

        public IHistoryDataProvider HistoryDataProvider
        {
            get
            {
                return _historyDataProvider;
            }
            set
            {
                if (Object.Equals(_historyDataProvider, value))
                    return;
                this._historyDataProvider = value;

                RefreshProperty(nameof(PreviewMonitoredTransasctionCommand));
                RefreshProperty(nameof(PreviewUnmonitoredTransasctionCommand));
                RefreshProperty(nameof(HistoryDataProvider));
            }
        }

        /// <summary>
        /// Passed on to ProcessNewChangesets, the detail view model and the count updates. The
        /// constructor takes it from the view model's GPM.
        /// </summary>
        IDocumentWrapper _documentWrapper = null;

        public IDocumentWrapper DocumentWrapper
        {
            get
            {
                return _documentWrapper;
            }
            set
            {
                if (Object.Equals(_documentWrapper, value))
                    return;
                this._documentWrapper = value;

                RefreshProperty(nameof(PreviewMonitoredTransasctionCommand));
                RefreshProperty(nameof(PreviewUnmonitoredTransasctionCommand));
                RefreshProperty(nameof(DocumentWrapper));
            }
        }

        ChangeType _lastChangeType;

        /// <summary>
        /// Selects which of the three selection lists the uncasted selection returns, so changing
        /// it also notifies SelectedProjectHistoryChangesetUncasted.
        /// </summary>
        public ChangeType LastChangeType
        {
            get
            {
                return _lastChangeType;
            }
            set
            {
                if (_lastChangeType == value)
                    return;
                _lastChangeType = value;
                this.RefreshProperty(nameof(this.SelectedProjectHistoryChangesetUncasted));
                this.RefreshProperty(nameof(this.LastChangeType));
            }
        }
        IEnumerable<IChangeset> _projectHistory;

        /// <summary>
        /// Project-wide added changesets. ProjectHistoryLoaded replaces this with a longer copy for
        /// each batch, and the setter notifies CurrentProjectHistoryList_added, which returns it
        /// when no valid element is selected.
        /// </summary>
        public IEnumerable<IChangeset> ProjectHistory
        {
            get
            {
                return _projectHistory;
            }
            set
            {
                if (Object.Equals(_projectHistory, value))
                    return;
                this._projectHistory = value;

                RefreshProperty(nameof(CurrentProjectHistoryList_added));
                RefreshProperty(nameof(ProjectHistory));
            }
        }

        IEnumerable<IChangeset> _projectHistory_modified;

        public IEnumerable<IChangeset> ProjectHistory_modified
        {
            get
            {
                return _projectHistory_modified;
            }
            set
            {
                if (Object.Equals(_projectHistory_modified, value))
                    return;
                this._projectHistory_modified = value;
                RefreshProperty(nameof(CurrentProjectHistoryList_modified));
                RefreshProperty(nameof(ProjectHistory_modified));
            }
        }

        IEnumerable<IChangeset> _projectHistory_deleted;

        public IEnumerable<IChangeset> ProjectHistory_deleted
        {
            get
            {
                return _projectHistory_deleted;
            }
            set
            {
                if (Object.Equals(_projectHistory_deleted, value))
                    return;
                this._projectHistory_deleted = value;

                RefreshProperty(nameof(CurrentProjectHistoryList_deleted));
                RefreshProperty(nameof(ProjectHistory_deleted));
            }
        }
        
        List<IChangeset> _allEleHistoryUnsegregated;

        /// <summary>
        /// Distinct union of the selected elements' changesets, as built by FilterHistoryStack
        /// before it is segregated.
        /// </summary>
        public List<IChangeset> AllElementHistoryUnsegregated
        {
            get
            {
                return _allEleHistoryUnsegregated;
            }
            set
            {
                if (Object.Equals(_allEleHistoryUnsegregated, value))
                    return;
                this._allEleHistoryUnsegregated = value;
                
                RefreshProperty(nameof(AllElementHistoryUnsegregated));
            }
        }

        IEnumerable<IChangeset> _allEleHistory;

        public IEnumerable<IChangeset> AllElementHistory
        {
            get
            {
                return _allEleHistory;
            }
            set
            {
                if (Object.Equals(_allEleHistory, value))
                    return;
                this._allEleHistory = value;

                RefreshProperty(nameof(AllElementHistory));
            }
        }

        IEnumerable<IChangeset> _allEleHistory_modified;

        public IEnumerable<IChangeset> AllElementHistory_modified
        {
            get
            {
                return _allEleHistory_modified;
            }
            set
            {
                if (Object.Equals(_allEleHistory_modified, value))
                    return;
                this._allEleHistory_modified = value;

                RefreshProperty(nameof(AllElementHistory_modified));
            }
        }

        IEnumerable<IChangeset> _allEleHistory_deleted;

        public IEnumerable<IChangeset> AllElementHistory_deleted
        {
            get
            {
                return _allEleHistory_deleted;
            }
            set
            {
                if (Object.Equals(_allEleHistory_deleted, value))
                    return;
                this._allEleHistory_deleted = value;

                
                RefreshProperty(nameof(AllElementHistory_deleted));
            }
        }

        IEnumerable<IChangeset> _filteredProjectHistory;

        /// <summary>
        /// Added changesets for the selection, set by FilterHistoryStack and
        /// UpdateChangesetCountsForProcessingResults. They are shown through
        /// CurrentProjectHistoryList_added while a valid element is selected.
        /// </summary>
        public IEnumerable<IChangeset> FilteredProjectHistory
        {
            get
            {
                return _filteredProjectHistory;
            }
            set
            {
                if (Object.Equals(_filteredProjectHistory, value))
                    return;
                this._filteredProjectHistory = value;

                RefreshProperty(nameof(CurrentProjectHistoryList_added));
                RefreshProperty(nameof(FilteredProjectHistory));
            }
        }

        IEnumerable<IChangeset> _filteredProjectHistory_modified;

        public IEnumerable<IChangeset> FilteredProjectHistory_modified
        {
            get
            {
                return _filteredProjectHistory_modified;
            }
            set
            {
                if (Object.Equals(_filteredProjectHistory_modified, value))
                    return;
                this._filteredProjectHistory_modified = value;

                RefreshProperty(nameof(CurrentProjectHistoryList_modified));
                RefreshProperty(nameof(FilteredProjectHistory_modified));
            }
        }

        IEnumerable<IChangeset> _filteredProjectHistory_deleted;

        public IEnumerable<IChangeset> FilteredProjectHistory_deleted
        {
            get
            {
                return _filteredProjectHistory_deleted;
            }
            set
            {
                if (Object.Equals(_filteredProjectHistory_deleted, value))
                    return;
                this._filteredProjectHistory_deleted = value;

                RefreshProperty(nameof(CurrentProjectHistoryList_deleted));
                RefreshProperty(nameof(FilteredProjectHistory_deleted));
            }
        }

        /// <summary>
        /// Picks the filtered or project list by HasSelectedElementValidForHistory. Without a view
        /// model that flag is true, so the filtered list is returned; the modified and deleted
        /// variants below follow the same rule.
        /// </summary>
        public IEnumerable<IChangeset> CurrentProjectHistoryList_added {
            get {
                return this.HasSelectedElementValidForHistory? this.FilteredProjectHistory : this.ProjectHistory; 
            } 
        }

        public IEnumerable<IChangeset> CurrentProjectHistoryList_modified
        {
            get
            {
                return this.HasSelectedElementValidForHistory ? this.FilteredProjectHistory_modified : this.ProjectHistory_modified;
            }
        }

        public IEnumerable<IChangeset> CurrentProjectHistoryList_deleted
        {
            get
            {
                return this.HasSelectedElementValidForHistory ? this.FilteredProjectHistory_deleted : this.ProjectHistory_deleted;
            }
        }

        public bool HasSelectedElementValidForHistory => VM?.HasSelectedElementValidForHistory ?? true;

        /// <summary>
        /// False without a view model or selection; true only when the selection has at least one
        /// item.
        /// </summary>
        public bool HasSelectedElements => VM?.SelectedElements?.Any() ?? false;

        private void PreviewUnmonitoredTransasction(object item)
        {
            this.ShowTransactionDetails(item, false);
        }

        IList<IChangeset> _chnagesetsInMemory;

        /// <summary>
        /// Appended to every fetched element history in EnsureElementHistory; null or empty adds
        /// nothing.
        /// </summary>
        public IList<IChangeset> InMemoryChangesets
        {
            get
            {
                return _chnagesetsInMemory;
            }
            set
            {
                if (Object.Equals(_chnagesetsInMemory, value))
                    return;
                this._chnagesetsInMemory = value;
                RefreshProperty(nameof(InMemoryChangesets));
            }
        }

        private void PreviewMonitoredTransasction(object item)
        {
            this.ShowTransactionDetails(item, true);
        }

        /// <summary>
        /// Items that are not IChangeset are ignored. The detail view model receives the clicked
        /// changeset plus the combined changeset list, and ShowDialog blocks until the window
        /// closes.
        /// </summary>
        private void ShowTransactionDetails(object item, bool forMonitoredTransaction)
        {
            if (item is IChangeset)
            {
                var changesetView = new AnalyticsTransactionDetailView(this.OwnerWindow);

                List<IChangeset> changesets = null;

                // Master entries come first in the union, so DistinctBy, which keeps the first
                // item per ChangesetCustomGuid, prefers master copies. For example, master [A, B]
                // and holder [B2, C], with B and B2 sharing a guid, give [A, B, C]. If both lists
                // are null, changesets stays null.
                if (HistoryDataProvider.MasterChangesetList != null && HistoryDataProvider.ChangesetHolderList != null)
                {
                    changesets = HistoryDataProvider.MasterChangesetList.Union(HistoryDataProvider.ChangesetHolderList)?.DistinctBy(x => x.ChangesetCustomGuid)?.ToList();
                }
                else if (HistoryDataProvider.MasterChangesetList != null)
                {
                    changesets = HistoryDataProvider.MasterChangesetList.ToList();
                }
                else if (HistoryDataProvider.ChangesetHolderList != null)
                {
                    changesets = HistoryDataProvider.ChangesetHolderList.ToList();
                }

                var changesetViewModel = new AnalyticsTransactionDetailViewModel(DocumentWrapper, item as IChangeset, forMonitoredTransaction, changesets);
                changesetViewModel.AssociatedWindow = changesetView;
                changesetView.DataContext = changesetViewModel;
                changesetView.ShowDialog();
            }
        }

        /// <summary>
        /// Lazy view of the current selection, evaluated again on every enumeration.
        /// </summary>
        public IEnumerable<IChangeset> SelectedProjectHistoryChangesetCasted
        {
            get
            {
                return GetSelectedProjectHistoryChangesetCasted();
            }
        }

        public IList SelectedProjectHistoryChangesetUncasted
        {
            get
            {
                return GetSelectedProjectHistoryChangesetUncasted();
            }
        }

        /// <summary>
        /// Returns the selection list matching LastChangeType. Any other ChangeType value yields
        /// null.
        /// </summary>
        IList GetSelectedProjectHistoryChangesetUncasted()
        {
            IList list = null;
            if (LastChangeType == ChangeType.Added)
            {
                list = this.SelectedProjectHistoryChangesetsAdded;
            }
            else if (LastChangeType == ChangeType.Modified)
            {
                list = this.SelectedProjectHistoryChangesetsModified;
            }
            else if (LastChangeType == ChangeType.Deleted)
            {
                list = this.SelectedProjectHistoryChangesetsDeleted;
            }
            return list;
        }

        /// <summary>
        /// Notifies the view model's same-named selection properties by string, then this object's
        /// three current lists. Each selection setter calls this after its own notifications.
        /// </summary>
        public void RefreshHistoryTabSelection()
        {
            this.VM?.RefreshProperty("SelectedProjectHistoryChangesetsAdded");
            this.VM?.RefreshProperty("SelectedProjectHistoryChangesetsModified");
            this.VM?.RefreshProperty("SelectedProjectHistoryChangesetsDeleted");

            this.VM?.RefreshProperty("SelectedProjectHistoryChangesetUncasted");

            RefreshProperty("CurrentProjectHistoryList_added");
            RefreshProperty("CurrentProjectHistoryList_modified");
            RefreshProperty("CurrentProjectHistoryList_deleted");
        }

        IList _selectedProjectHistoryChangesetsAdded;

        /// <summary>
        /// Selection in the added list. Setting it notifies the uncasted selection before itself,
        /// then mirrors the change through RefreshHistoryTabSelection; the modified and deleted
        /// selections below follow the same pattern.
        /// </summary>
        public IList SelectedProjectHistoryChangesetsAdded
        {
            get
            {
                return _selectedProjectHistoryChangesetsAdded;
            }
            set
            {
                if (Object.Equals(_selectedProjectHistoryChangesetsAdded, value))
                    return;
                this._selectedProjectHistoryChangesetsAdded = value;

                RefreshProperty(nameof(SelectedProjectHistoryChangesetUncasted));
                RefreshProperty(nameof(SelectedProjectHistoryChangesetsAdded));
                RefreshHistoryTabSelection();
            }
        }

        IList _selectedProjectHistoryChangesetsModified;

        public IList SelectedProjectHistoryChangesetsModified
        {
            get
            {
                return _selectedProjectHistoryChangesetsModified;
            }
            set
            {
                if (Object.Equals(_selectedProjectHistoryChangesetsModified, value))
                    return;
                this._selectedProjectHistoryChangesetsModified = value;

                RefreshProperty(nameof(SelectedProjectHistoryChangesetUncasted));
                RefreshProperty(nameof(SelectedProjectHistoryChangesetsModified));
                RefreshHistoryTabSelection();
            }
        }

        IList _selectedProjectHistoryChangesetsDeleted;

        public IList SelectedProjectHistoryChangesetsDeleted
        {
            get
            {
                return _selectedProjectHistoryChangesetsDeleted;
            }
            set
            {
                if (Object.Equals(_selectedProjectHistoryChangesetsDeleted, value))
                    return;
                this._selectedProjectHistoryChangesetsDeleted = value;

                RefreshProperty(nameof(SelectedProjectHistoryChangesetUncasted));
                RefreshProperty(nameof(SelectedProjectHistoryChangesetsDeleted));
                RefreshHistoryTabSelection();
            }
        }

        /// <summary>
        /// Iterator, so nothing runs until it is enumerated. A null or empty selection yields
        /// nothing, and items that are not IChangeset are skipped.
        /// </summary>
        IEnumerable<IChangeset> GetSelectedProjectHistoryChangesetCasted()
        {
            var selected = this.SelectedProjectHistoryChangesetUncasted;
            if (selected?.Count > 0)
            {
                foreach (var item in selected)
                {
                    if (item is IChangeset item1)
                    {
                        yield return item1;
                    }
                }
            }
        }

        /// <summary>
        /// Fills element histories from changesets already held locally, without fetching. When
        /// only the holder list exists, the Where/ToList below still builds a new list, so elements
        /// never receive the holder list itself.
        /// </summary>
        void GetChangesetRelatedToElementFromMasterChangesetList(List<IPropertyItem> elementsWithoutChangesetList)
        {
            List<IChangeset> allChangesets = null;

            if (this.HistoryDataProvider.ChangesetHolderList != null && HistoryDataProvider.MasterChangesetList != null)
            {
                allChangesets = this.HistoryDataProvider.ChangesetHolderList?.Union(HistoryDataProvider.MasterChangesetList)?.ToList();
            }
            else if (this.HistoryDataProvider.ChangesetHolderList != null)
            {
                allChangesets = this.HistoryDataProvider.ChangesetHolderList;
            }
            else if (HistoryDataProvider.MasterChangesetList != null)
            {
                allChangesets = HistoryDataProvider.MasterChangesetList.ToList();
            }

            // Null entries are removed before elements see the list. If both provider lists were
            // null, allChangesets stays null and no element is touched.
            allChangesets = allChangesets?.Where(x => x != null)?.ToList();

            foreach (var item in elementsWithoutChangesetList)
            {
                if (allChangesets != null)
                {
                    (item as IHistoryItem).AcquireElementHistoryFromChangesetList(allChangesets);
                }
            }
        }

        /// <summary>
        /// Falls back to the view model's main document wrapper when none is passed. The finally
        /// block clears IsElementChangesetsBeingFetched on every element whether the provider call
        /// completes or throws.
        /// </summary>
        private async Task<IList<IChangeset>> getChangesetRelatedToElement(string projectCookie, List<IPropertyItem> interseptedEntities, IDocumentWrapper documentWrapper)
        {
            try
            {
                if (documentWrapper == null)
                {
                    documentWrapper = VM?.GPM?.MainDocumentWrapper;
                }

               var data = await HistoryDataProvider.GetChangesetRelatedToElement(projectCookie, interseptedEntities, documentWrapper).ConfigureAwait(false);

                return data;
            }
            finally
            {
                interseptedEntities.ForEach(x => (x as IHistoryItem).IsElementChangesetsBeingFetched = false);
            }
        }

        /// <summary>
        /// Works out which selected elements still need history and fills them from local lists.
        /// When the provider reports more data, it also fetches their changesets, merges them into
        /// the holder list and refreshes the view. The result is always 1; completion is signalled
        /// by the refresh in the finally block.
        /// </summary>
        private async Task<int> EnsureElementHistory(string projectCookie, List<IPropertyItem> selectedEntities, IDocumentWrapper documentWrapper)
        {
            // An element qualifies if it has not acquired in-memory history, or if it has no
            // changesets and no fetch is in flight. For example, an element with
            // InMemoryCHAcquired true, null ElementChangesets and a fetch running is skipped, so
            // overlapping calls do not request it twice.
            var elementsWithoutChangesetList = selectedEntities.Where(x => 
            !(x as IHistoryItem).InMemoryCHAcquired
            ||( ((x as IHistoryItem).ElementChangesets == null)
            && !(x as IHistoryItem).IsElementChangesetsBeingFetched)).ToList();

            // Runs before the count check, so qualifying elements get any local history even when
            // no fetch follows. The list is not shrunk by this call.
            this.GetChangesetRelatedToElementFromMasterChangesetList(elementsWithoutChangesetList);

            if (elementsWithoutChangesetList?.Count>0)
            {
                if (HistoryDataProvider.AsyncDataProvider.HasMoreData)
                {
                    // Set through the provider's Dispatcher so the flag changes on that
                    // dispatcher's thread, whichever thread this method is running on.
                    HistoryDataProvider.Dispatcher.Invoke(() =>
                    {
                        HistoryDataProvider.IsProjectHistoryLoading = true;
                    });

                    try
                    {
                        // Marked before the await so the qualification filter above skips these
                        // elements in overlapping calls.
                        elementsWithoutChangesetList.ForEach(x => (x as IHistoryItem).IsElementChangesetsBeingFetched = true);
                        var data = await getChangesetRelatedToElement(projectCookie, elementsWithoutChangesetList, documentWrapper).ConfigureAwait(false);



                        var allChangesets = data?.ToList();

                        // Each fetched changeset is mapped by ChangesetCustomGuid to an existing
                        // instance, master list first, then holder list, so elements share objects
                        // already known. Only guids found in neither list are processed and
                        // appended to the holder list. With fetched [A, B, C], A in master and B
                        // in holder, notInMasterList is [C] and the final list is C, A, B, then
                        // any in-memory changesets.
                        lock (changesetHolderLock)
                        {
                            var notInMasterList = new List<IChangeset>();
                            var inMasterList = new List<IChangeset>();
                            var inHolderList = new List<IChangeset>();
                            foreach (var ch in allChangesets)
                            {
                                var chfromMasterList = HistoryDataProvider.MasterChangesetList?.FirstOrDefault(x => x.ChangesetCustomGuid == ch.ChangesetCustomGuid);
                                if (chfromMasterList != null)
                                {
                                    inMasterList.Add(chfromMasterList);
                                }
                                else
                                {
                                    var chfromHolderList = HistoryDataProvider.ChangesetHolderList?.FirstOrDefault(x => x.ChangesetCustomGuid == ch.ChangesetCustomGuid);
                                    if (chfromHolderList != null)
                                    {
                                        inHolderList.Add(chfromHolderList);
                                    }
                                    else
                                    {
                                        notInMasterList.Add(ch);
                                    }
                                }
                            }
                            this.HistoryDataProvider.ProcessNewChangesets(this.DocumentWrapper, projectCookie, notInMasterList);
                            HistoryDataProvider.ChangesetHolderList.AddRange(notInMasterList);

                            allChangesets = notInMasterList
                            .Union(inMasterList)
                            .Union(inHolderList).ToList();

                            if (this.InMemoryChangesets?.Any() ?? false)
                            {
                                allChangesets.AddRange(this.InMemoryChangesets);
                            }


                            foreach (var item in elementsWithoutChangesetList)
                            {
                                (item as IHistoryItem).AcquireElementHistoryFromChangesetList(allChangesets);
                            }
                        }
                    }
                    catch { }
                    finally
                    {
                        // Runs on success or failure, and exceptions from the fetch or merge are
                        // discarded by the empty catch above. The block clears the fetch flags,
                        // then on the dispatcher turns loading off and refreshes. Without a view
                        // model it re-runs FilterHistoryStack with the same arguments and
                        // re-notifies the tab; with one, the refresh goes through
                        // ContentSelectionChanged.
                        elementsWithoutChangesetList.ForEach(x => (x as IHistoryItem).IsElementChangesetsBeingFetched = false);
                        HistoryDataProvider.Dispatcher.Invoke(() =>
                        {
                            HistoryDataProvider.IsProjectHistoryLoading = false;
                            if (VM == null)
                            {
                                this.FilterHistoryStack(projectCookie, selectedEntities, documentWrapper);
                                RefreshHistoryTabSelection();
                            }
                            else
                            {
                                VM.ContentSelectionChanged();
                            }
                        });
                    }
                }
                else
                {
                    // With no more data on the provider side, only the local lists are used,
                    // repeating the fill done above.
                    this.GetChangesetRelatedToElementFromMasterChangesetList(elementsWithoutChangesetList);
                }
            }

            return 1;
        }

        /// <summary>
        /// Rebuilds the filtered lists for the selection. Missing arguments default from the view
        /// model: the non-null PayloadAsIPropertyItem values of its selection and its
        /// ProjectCookie. With no selected entities, the filtered lists keep their previous values.
        /// </summary>
        public void FilterHistoryStack(string projectCookie, List<IPropertyItem> selectedEntities = null, IDocumentWrapper documentWrapper = null)
        {
            if (selectedEntities == null)
            {
                selectedEntities = this.VM?.SelectedElements?.Select(x => x.PayloadAsIPropertyItem)?.Where(x => x != null)?.ToList();
            }

            if (string.IsNullOrEmpty(projectCookie))
            {
                projectCookie = this.VM?.ProjectCookie;
            }

            if (selectedEntities != null && selectedEntities.Count() > 0)
            {
                // Not awaited. EnsureElementHistory runs synchronously until it first awaits an
                // incomplete task, which includes the local fill, so the combined history below
                // reflects local data. Fetched history arrives later and refreshes through that
                // method's finally block.
                this.EnsureElementHistory(projectCookie, selectedEntities, documentWrapper).ConfigureAwait(false);

                // Elements without changesets contribute nothing. Distinct drops changesets shared
                // by several elements before the provider splits the result into added, modified
                // and deleted.
                var combinedHistory = selectedEntities.Where(x => (x as IHistoryItem).ElementChangesets != null).SelectMany(x => (x as IHistoryItem).ElementChangesets);

                this.AllElementHistoryUnsegregated = combinedHistory.Distinct().ToList();
                this.HistoryDataProvider.SegregateChangeset(this.HasSelectedElementValidForHistory, AllElementHistoryUnsegregated, 
                    out var Added, out var Modified, out var Deleted);
                this.FilteredProjectHistory = Added;
                this.FilteredProjectHistory_modified = Modified;
                this.FilteredProjectHistory_deleted = Deleted;
            }
        }


        public void UpdateChangesetCounts()
        {
           // Uses the view model's project cookie, which is null without a view model.
           this.HistoryDataProvider.UpdateChangesetCounts(this.DocumentWrapper, this.VM?.ProjectCookie);
        }

        #region Public-Method-set-by-Infra-below

        /// <summary>
        /// Becomes true after the first ProjectHistoryLoaded call, which passes the earlier value,
        /// false, to EnsureHistoryTab.
        /// </summary>
        bool _firstBatchOfHistoryAssigned = false;

        public bool firstBatchOfHistoryAssigned
        {
            get
            {
                return _firstBatchOfHistoryAssigned;
            }
            set
            {
                if (_firstBatchOfHistoryAssigned == value)
                    return;
                this._firstBatchOfHistoryAssigned = value;
                this.RefreshProperty(nameof(this.firstBatchOfHistoryAssigned));
            }
        }

        /// <summary>
        /// Merges a batch into the master list and publishes only the new entries. Under the lock,
        /// each record is swapped for the holder-list instance with the same guid when one exists.
        /// It is added to the master list only if no master entry has that guid, so a batch with
        /// two records of one guid adds just the first. The additions go through the provider's
        /// cleanup adjustment, then ProjectHistoryLoaded. A null or empty batch does nothing.
        /// </summary>
        public void NewChangesetArrived(IEnumerable<IChangeset> newRecords)
        {
            if (newRecords != null && newRecords.Any())
            {
                var newChangesetList = new List<IChangeset>();

                lock (changesetHolderLock)
                {
                    foreach (var serverNewChangeset in newRecords)
                    {
                        var clientSideChangeset = getChangestFromHolderListOrSelf(serverNewChangeset);

                        var isPresentInMasterChangesetList = HistoryDataProvider.MasterChangesetList.Any(x => x?.ChangesetCustomGuid == clientSideChangeset?.ChangesetCustomGuid);

                        if (!isPresentInMasterChangesetList)
                        {
                            newChangesetList.Add(clientSideChangeset);

                            this.HistoryDataProvider.MasterChangesetList.Add(clientSideChangeset);
                        }
                    }
                }


                newChangesetList = this.HistoryDataProvider.GetGuardianCleanupAdjustedChangesets(newChangesetList.Select(x => x));

                this.ProjectHistoryLoaded(newChangesetList.Select(x => x)?.ToList());
            }
        }

        /// <summary>
        /// Processes a batch and appends its segregated parts to the project lists. Each list is
        /// copied before appending and the copy assigned, so the setters see a new instance and
        /// notify; a null current list starts from empty.
        /// </summary>
        public void ProjectHistoryLoaded(IList<IChangeset> newChangesetList)
        {
            this.HistoryDataProvider.ProcessNewChangesets(this.DocumentWrapper, this.VM?.ProjectCookie, newChangesetList);

            this.HistoryDataProvider.SegregateChangeset(this.HasSelectedElementValidForHistory, newChangesetList, out var addedChsts, out var modified, out var deleted);
            var user = Soap.Revit.Applications.SoapApplication.LicenseInfo?.UserName;
            var machine = System.Environment.MachineName;

            var ph = this.ProjectHistory != null ? this.ProjectHistory.ToList() : new List<IChangeset>();
            ph.AddRange(addedChsts);

            var phm = this.ProjectHistory_modified != null ? this.ProjectHistory_modified.ToList() : new List<IChangeset>();
            phm.AddRange(modified);

            var phd = this.ProjectHistory_deleted != null ? this.ProjectHistory_deleted.ToList() : new List<IChangeset>();
            phd.AddRange(deleted);
            
            this.ProjectHistory = ph;
            this.ProjectHistory_modified = phm;
            this.ProjectHistory_deleted = phd;

            // The view model's same-named properties are notified by string, then the current
            // lists, which depend on both project and filtered history.
            this.VM?.RefreshProperty("ProjectHistory");
            this.VM?.RefreshProperty("ProjectHistory_modified");
            this.VM?.RefreshProperty("ProjectHistory_deleted");

            RefreshProperty("CurrentProjectHistoryList_added");
            RefreshProperty("CurrentProjectHistoryList_modified");
            RefreshProperty("CurrentProjectHistoryList_deleted");
            
            // EnsureHistoryTab receives the flag before it is set, so only the first batch passes
            // false.
            this.VM?.View?.EnsureHistoryTab(this.firstBatchOfHistoryAssigned);
            this.firstBatchOfHistoryAssigned = true;
        }

        /// <summary>
        /// Returns the holder-list changeset with the same ChangesetCustomGuid, or the argument
        /// itself when there is none or the holder list is null. This keeps one instance per guid
        /// across the lists.
        /// </summary>
        IChangeset getChangestFromHolderListOrSelf(IChangeset ch)
        {
            var chfromMasterList = this.HistoryDataProvider.ChangesetHolderList?.FirstOrDefault(x => string.Equals(ch.ChangesetCustomGuid, x.ChangesetCustomGuid));

            return chfromMasterList??ch;
        }

        public void LastHistoryRecordInViewChanged(int lastUsedRecord, bool forceFetch)
        {
            // Forwards the last visible record index to the async provider only while it reports
            // more data. Without a provider, nothing happens.
            if (this.HistoryDataProvider != null)
            {
                if (this.HistoryDataProvider.AsyncDataProvider?.HasMoreData??false)
                {
                    this.HistoryDataProvider.AsyncDataProvider?.LastUsedIndex(lastUsedRecord, forceFetch);
                }
            }
        }

        /// <summary>
        /// Updates counts for the processing result, using this object's DocumentWrapper. It then
        /// segregates the whole master list again and assigns the results to the filtered lists
        /// and, as fresh copies, to the project lists, so both views show the full master history
        /// afterwards.
        /// </summary>
        public void UpdateChangesetCountsForProcessingResults(IDocumentWrapper doumnetWrapper, string projectCookie, ProcessingResult result) 
        {
            this.HistoryDataProvider.UpdateChangesetCountsForProcessingResults(this.DocumentWrapper, projectCookie, result);

            this.HistoryDataProvider.SegregateChangeset(this.HasSelectedElementValidForHistory, this.HistoryDataProvider.MasterChangesetList, out var addedChSt, out var modified,out var deleted);

            this.FilteredProjectHistory = addedChSt;
            this.FilteredProjectHistory_modified = modified;
            this.FilteredProjectHistory_deleted = deleted;

            var ph = addedChSt.ToList();
            var phm = modified.ToList();
            var phd = deleted.ToList();

            this.ProjectHistory = ph;
            this.ProjectHistory_modified = phm;
            this.ProjectHistory_deleted = phd;
        }
        #endregion
    }
}
