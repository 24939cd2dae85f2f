using Autodesk.Revit.DB;
using Soap.CustomControls;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.GuardianPropertyContract.Behaviors;
using Soap.Model;
using Soap.MVVM;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.Processor;
using Soap.ProjectCleanup;
using Soap.RevitKnowledgebase;
using Soap.Utils;
using Soap.VisualHierarchy;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Soap.LoadIntersepter
{
    /// <summary>
    /// Base of the view models that host the elements a load or review will process (the incoming
    /// properties loader): selection, filters, tree commands and the processing options shared by
    /// the hosts.
    /// </summary>
    public abstract class ProcessableElementHostViewModel : ViewModelBase
    {
        protected ProcessableElementHostViewModel(Document document)
        {
            ProjectCookie = document == null ? null : Soap.Mapping.MappingHelper.GetSoapDocumentCookie(document);
            ActiveFilterInfoList = new List<TaggbleItem>();
        }

        #region Commands

        public ActionRelayCommand LoadFamiliesCommand { get; protected set; }
        public ActionRelayCommand RenameCommand { get; protected set; }
        public ActionRelayCommand MappingCommand { get; protected set; }
        public ActionRelayCommand RemoveMappingCommand { get; protected set; }
        public ActionRelayCommand ToggleOneTimeMappingCommand { get; protected set; }
        public ActionRelayParameterCommand ToggleCleanupCommand { get; protected set; }
        public ActionRelayParameterCommand CheckCommand { get; protected set; }
        public ActionRelayCommand ExpandCommand { get; protected set; }
        public ActionRelayCommand CollapseCommand { get; protected set; }
        public ActionRelayCommand ExpandAllCommand { get; protected set; }
        public ActionRelayCommand CollapseAllCommand { get; protected set; }
        public ActionRelayCommand ToggleShowMoreLessCommand { get; protected set; }
        public ActionRelayCommand FilterForMappedElementsCommand { get; protected set; }
        public ActionRelayCommand FilteroutNonDeletableElementsCommand { get; protected set; }
        public ActionRelayCommand FilterForUnusedElementsCommand { get; protected set; }
        public ActionRelayCommand FilterForDuplicateElementsCommand { get; protected set; }
        public ActionRelayCommand ShowCacheCommand { get; protected set; }
        public ActionRelayCommand ClearFamilySelectionCommand { get; protected set; }
        public ActionRelayCommand ShowInProjectCommand { get; protected set; }
        public ActionRelayCommand ExportUsageCommand { get; protected set; }
        public ActionRelayCommand ResetMappingsCommand { get; protected set; }
        public ActionRelayCommand RemoveAllMappingsCommand { get; protected set; }
        public ActionRelayCommand RemoveSavedMappingsCommand { get; protected set; }
        public ActionRelayCommand PreviewElementsCommand { get; protected set; }

        #endregion

        #region Context

        public abstract string ContentLoaderTitle { get; }

        public abstract PropertyExplorerContext GetSelectedContext();

        public abstract void SetSelectedContext(PropertyExplorerContext context);

        public PropertyExplorerContext Context
        {
            get => GetSelectedContext();
            set
            {
                if (Equals(GetSelectedContext(), value)) return;
                SetSelectedContext(value);
                RefreshProperty(nameof(Context));
                RefreshProperty(nameof(GPM));
            }
        }

        public virtual VisualPropertyTreeRoot VisualTree => GPM?.VisualTreePrimary;

        public GuardianProjectPropertyManager GPM => Context?.GuardianPropertyManager as GuardianProjectPropertyManager;

        /// <summary>
        /// Contexts of every open document the load touches, and those of them that hold items.
        /// </summary>
        public List<PropertyExplorerContext> MultiContext { get; protected set; }

        public List<PropertyExplorerContext> MultiContext_WithItems { get; protected set; }

        public bool MultipleProjectContext { get; protected set; }

        /// <summary>
        /// A context is shown when its property tree holds items.
        /// </summary>
        protected bool ContextWithItemsFilter(PropertyExplorerContext context)
            => context?.GuardianPropertyManager?.PropertyTreeRoot?.HasDependencies == true;

        public string ProjectCookie { get; protected set; }

        public bool IsForIncoming { get; protected set; } = true;

        public virtual bool IsForReviewChanges => false;

        public ProcessingOptions ProcessingOptions { get; protected set; }

        #endregion

        #region Selection

        private ObservableCollection<PropertyHierarchyItem> _selectedElements;
        public ObservableCollection<PropertyHierarchyItem> SelectedElements
        {
            get => _selectedElements;
            set
            {
                if (Equals(_selectedElements, value)) return;
                _selectedElements = value;
                RefreshProperty(nameof(SelectedElements));
                RefreshProperty(nameof(SelectedElements_castedIPropertyItems));
            }
        }

        private IPropertyItem _lastSelectedEntity;
        public IPropertyItem LastSelectedEntity
        {
            get => _lastSelectedEntity;
            set
            {
                if (Equals(_lastSelectedEntity, value)) return;
                _lastSelectedEntity = value;
                RefreshProperty(nameof(LastSelectedEntity));
            }
        }

        /// <summary>
        /// Re-notifies the selection-dependent properties once the view has handed on a new
        /// selection.
        /// </summary>
        public virtual void ContentSelectionChanged()
        {
            RefreshProperty(nameof(SelectedElements_castedIPropertyItems));
            RefreshProperty(nameof(LastSelectedEntity));
        }

        public ObservableCollection<IPropertyItem> SelectedElements_castedIPropertyItems
            => new ObservableCollection<IPropertyItem>(SelectedElements?.Where(x => x.IsPayloadAsIPropertyItem).Select(x => x.PayloadAsIPropertyItem) ?? Enumerable.Empty<IPropertyItem>());

        private IList _otherUsingSelectedProperties_SelectedItems = new List<object>();
        public IList OtherUsingSelectedProperties_SelectedItems
        {
            get => _otherUsingSelectedProperties_SelectedItems;
            set
            {
                if (Equals(_otherUsingSelectedProperties_SelectedItems, value)) return;
                _otherUsingSelectedProperties_SelectedItems = value;
                RefreshProperty(nameof(OtherUsingSelectedProperties_SelectedItems));
                RefreshProperty(nameof(OtherUsingSelectedProperties_SelectedItems_casted));
            }
        }

        public IEnumerable<GroupedFlatWrapper<RelationResult>> OtherUsingSelectedProperties_SelectedItems_casted
            => ListUtils.CastIList<GroupedFlatWrapper<RelationResult>>(OtherUsingSelectedProperties_SelectedItems);

        /// <summary>
        /// The families picked in the families list; a pick narrows the tree to their properties.
        /// </summary>
        private IList _selectedFamilies = new List<object>();
        public IList SelectedFamilies
        {
            get => _selectedFamilies;
            set
            {
                if (Equals(_selectedFamilies, value)) return;
                _selectedFamilies = value;
                RefreshProperty(nameof(SelectedFamilies));
                FilterContent();
            }
        }

        public IEnumerable<FamilyInfoAndUsageLevel> GetSelectedFamiliesCasted()
            => SelectedFamilies?.OfType<FamilyInfoAndUsageLevel>().ToList() ?? new List<FamilyInfoAndUsageLevel>();

        protected void ClearFamilySelection()
        {
            SelectedFamilies?.Clear();
            RefreshProperty(nameof(SelectedFamilies));
            FilterContent();
        }

        protected void ClearSelection()
        {
            SelectedElements?.Clear();
            RefreshProperty(nameof(SelectedElements_castedIPropertyItems));
        }

        #endregion

        #region Families

        public abstract bool AreDistinctiveNumberFamilies { get; }

        public abstract IEnumerable<FamilyInfoAndUsageLevel>? GetFamilies();

        public IEnumerable<FamilyInfoAndUsageLevel>? Families => GetFamilies();

        /// <summary>
        /// Families the family list leaves out: the families that are themselves intercepted
        /// properties of this load.
        /// </summary>
        protected IEnumerable<RelatedElementInfo> GetFamiliesForExclusion()
        {
            var document = Context?.DocumentEntityManager?.DocumentWrapper?.GetRevitDocument();
            return GPM?.GetAllMappablePropertyTypeEntitites()?
                       .Where(x => x.PropertyType == MelreNix.Model.PropertyType.ExternalFamily && x.UPI?.IsFamilySymbol == false)
                       .Select(x => x.GetRevitElement() ?? (object)null)
                       .OfType<Element>()
                       .Select(x => RelatedElementInfo.Create(document, x, true, null, null, true))
                       .ToList()
                   ?? new List<RelatedElementInfo>();
        }

        /// <summary>
        /// Mappable entities, refreshed with the mapping state, whose mappings may reach family files.
        /// </summary>
        public List<IPropertyItem> AllEntitiesToCheckForUserFamilies { get; protected set; }

        /// <summary>
        /// Family saving applies only when a mapped external family is among the entities.
        /// </summary>
        public bool IsFamilySavingOptionsAvailable
            => AllEntitiesToCheckForUserFamilies?.Any(x => x.PropertyType == MelreNix.Model.PropertyType.ExternalFamily && x.IsMapped) == true;

        public bool IsAllowed_UpdateFamilyFiles { get; set; } = true;

        public bool IsAllowed_ExportAffectedFamiliesToZip { get; set; } = true;

        #endregion

        #region Filters

        private string _searchText = string.Empty;
        public string SearchText
        {
            get => _searchText;
            set
            {
                if (string.Equals(_searchText, value, StringComparison.Ordinal)) return;
                _searchText = value;
                RefreshProperty(nameof(SearchText));
                FilterContent();
            }
        }

        private List<TaggbleItem> _activeFilterInfoList;
        public List<TaggbleItem> ActiveFilterInfoList
        {
            get => _activeFilterInfoList;
            set
            {
                if (Equals(_activeFilterInfoList, value)) return;
                _activeFilterInfoList = value;
                RefreshProperty(nameof(ActiveFilterInfoList));
            }
        }

        private bool _filterForMappedEntities;
        public bool FilterForMappedEntities
        {
            get => _filterForMappedEntities;
            set { if (_filterForMappedEntities == value) return; _filterForMappedEntities = value; RefreshProperty(nameof(FilterForMappedEntities)); }
        }

        private bool _filterForUnusedEntities;
        public bool FilterForUnusedEntities
        {
            get => _filterForUnusedEntities;
            set { if (_filterForUnusedEntities == value) return; _filterForUnusedEntities = value; RefreshProperty(nameof(FilterForUnusedEntities)); }
        }

        private bool _filterForDuplicateEntities;
        public bool FilterForDuplicateEntities
        {
            get => _filterForDuplicateEntities;
            set { if (_filterForDuplicateEntities == value) return; _filterForDuplicateEntities = value; RefreshProperty(nameof(FilterForDuplicateEntities)); }
        }

        private bool _filterNonDeletableElements;
        public bool FilterNonDeletableElements
        {
            get => _filterNonDeletableElements;
            set { if (_filterNonDeletableElements == value) return; _filterNonDeletableElements = value; RefreshProperty(nameof(FilterNonDeletableElements)); }
        }

        public abstract Func<IPropertyBaseItem, bool> GetSearchTextFilterFunction();

        protected Func<IPropertyBaseItem, bool> GetSearchTextFilterFunction_parent()
        {
            var searchText = SearchText;
            if (string.IsNullOrEmpty(searchText))
                return (x) => true;
            return (x) => x == null || x.SearchInPropertyName(searchText);
        }

        public abstract void FilterContent(bool clearContent = true);

        public void FilterForMappedElements()
        {
            FilterForMappedEntities = !FilterForMappedEntities;
            FilterContent();
        }

        public void FilterForUnusedElements()
        {
            FilterForUnusedEntities = !FilterForUnusedEntities;
            FilterContent();
        }

        public void FilterForDuplicateElements()
        {
            FilterForDuplicateEntities = !FilterForDuplicateEntities;
            FilterContent();
        }

        public void FilteroutNonDeletableElements()
        {
            FilterNonDeletableElements = !FilterNonDeletableElements;
            FilterContent();
        }

        public bool HasMappedEntities() => GPM?.PropertySummaries?.MappedItemsCount > 0;

        public bool HasUnusedElements() => GPM?.PropertySummaries?.HasUnusedProperties == true;

        public bool HasDuplicateElements() => GPM?.PropertySummaries?.HasDuplicateProperties == true;

        public bool HasItemsWithSavedMapping() => GPM?.PropertySummaries?.HasAnyExistingUnchangedMapping == true;

        public bool CurrentDocHasTransitivieMapping => GPM?.HasTransitiveMapping == true;

        #endregion

        #region Tree

        protected bool CanExpandItems() => PropertyHierarchyItem.CanExpandItems(SelectedElements);

        protected bool CanCollapseItems() => PropertyHierarchyItem.CanCollapseItems(SelectedElements);

        protected bool CanExpandAll() => SelectedElements?.Count > 0;

        protected bool CanCollapseAll() => SelectedElements?.Count > 0;

        protected void ExpandItems() => PropertyHierarchyItem.ExpandItems(SelectedElements);

        protected void CollapseItems() => PropertyHierarchyItem.CollapseItems(SelectedElements);

        protected void ExpandAll() => PropertyHierarchyItem.ExpandAll(GPM?.VisualTreePrimary);

        protected void CollapseAll() => PropertyHierarchyItem.CollapseAll(GPM?.VisualTreePrimary);

        public bool IsAdvancedModeOn
        {
            get => PersistentUIStateManager.Instance.IsUIAdvanceModeOn;
            set
            {
                if (IsAdvancedModeOn == value) return;
                PersistentUIStateManager.Instance.IsUIAdvanceModeOn = value;
                RefreshProperty(nameof(IsAdvancedModeOn));
            }
        }

        public bool CanToggleShowMoreLess => GPM?.GetAllMappablePropertyTypeEntitites()?.Any(x => !string.IsNullOrEmpty(x.Description)) == true;

        protected void ToggleShowMoreLess() => IsAdvancedModeOn = !IsAdvancedModeOn;

        protected void ShowCache()
        {
            var cacheView = new ElementRelationCacheView(AssociatedWindow?.GetWindow());
            var cacheViewModel = new ElementRelationCacheViewModel(Context?.ElementRelationStore) { AssociatedWindow = cacheView };
            cacheView.DataContext = cacheViewModel;
            cacheView.ShowDialog();
            cacheView.DataContext = null;
        }

        protected void ShowInProject()
        {
            var relatedToProject = RelationResult.FilterGroupedFlatWrapperForInstances(OtherUsingSelectedProperties_SelectedItems_casted)?.ToList();
            RevitUtils.ShowInProject(GPM?.MainDocumentWrapper?.GetRevitDocument(), relatedToProject);
        }

        #endregion

        #region Life cycle

        /// <summary>
        /// Traces how many loaded entities are mapped, for analytics; entered tells whether the
        /// user is entering (true) or leaving (false) the loader.
        /// </summary>
        protected void UpdateEnityInfoForAnalytics(bool entered)
        {
            var entities = GPM?.GetAllMappablePropertyTypeEntitites()?.ToList();
            if (entities == null) return;
            System.Diagnostics.Trace.TraceInformation("Loader {0}: {1} entities, {2} mapped", entered ? "entered" : "left", entities.Count, entities.Count(x => x.IsMapped));
        }

        public virtual void HandleViewClosing()
        {
            UnregisterAllDocumentLoaderEvents();
        }

        protected virtual void RegisterAllDocumentLoaderEvents() { }

        protected virtual void UnregisterAllDocumentLoaderEvents() { }

        /// <summary>
        /// Re-notifies everything that depends on the mapping state.
        /// </summary>
        protected virtual void ReevaluateMappingState()
        {
            RefreshProperty(nameof(IsFamilySavingOptionsAvailable));
            RefreshProperty(nameof(CurrentDocHasTransitivieMapping));
            RefreshProperty(nameof(CanToggleShowMoreLess));
        }

        #endregion
    }
}
