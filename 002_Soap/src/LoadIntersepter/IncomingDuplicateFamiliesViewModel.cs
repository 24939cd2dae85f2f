/*
 * Backs a window that shows incoming families in a property hierarchy tree, where the user can
 * filter them, see what depends on the selected families, map them and show related instances in
 * the Revit project. The manager, the visual tree and the property summaries all come from the
 * selected PropertyExplorerContext, so changing the context re-notifies each of these derived
 * properties. Commands are built once in the constructor, and most of their enable checks read
 * SelectedElements. Filtering joins a search text and two toggles into one predicate, which the
 * manager applies to the tree as a temporary isolation.
 */
using Autodesk.Revit.DB;
using Soap;
using Soap.CustomControls;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter;
using Soap.LoadIntersepter.Mappings;
using Soap.Model;
using Soap.MVVM;
using Soap.NewDocLoader;
using Soap.NewDocLoader.Explorer;
using Soap.Properties;
using Soap.RevitKnowledgebase;
using Soap.Utils;
using Soap.VisualHierarchy;
using System;
using System.Collections;
using System.Linq;
using Autodesk.Revit.UI;
using System.Windows;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Soap.ProjectCleanup;

namespace Soap.LoadIntersepter {
	public class IncomingDuplicateFamiliesViewModel : ViewModelBase {
		private string _searchText = string.Empty;

		/// <summary>
		/// Each command property follows one pattern: an equal assignment is ignored, otherwise the
		/// field is replaced and RefreshCommandProperties is given a lambda that names the
		/// property.
		/// </summary>
		private ActionRelayCommand _mappingCommand;
		public ActionRelayCommand MappingCommand {
			get => _mappingCommand;
			set {
				if (Equals(_mappingCommand, value)) return;
				_mappingCommand = value;
				RefreshCommandProperties(() => MappingCommand);
			}
		}

		private ActionRelayCommand _removeMappingCommand;
		public ActionRelayCommand RemoveMappingCommand {
			get => _removeMappingCommand;
			set {
				if (Equals(_removeMappingCommand, value)) return;
				_removeMappingCommand = value;
				RefreshCommandProperties(() => RemoveMappingCommand);
			}
		}

		private ActionRelayCommand _expandCommand;
		public ActionRelayCommand ExpandCommand {
			get => _expandCommand;
			set {
				if (Equals(_expandCommand, value)) return;
				_expandCommand = value;
				RefreshCommandProperties(() => ExpandCommand);
			}
		}

		private ActionRelayCommand _collapseCommand;
		public ActionRelayCommand CollapseCommand {
			get => _collapseCommand;
			set {
				if (Equals(_collapseCommand, value)) return;
				_collapseCommand = value;
				RefreshCommandProperties(() => CollapseCommand);
			}
		}

		private ActionRelayCommand _expandAllCommand;
		public ActionRelayCommand ExpandAllCommand {
			get => _expandAllCommand;
			set {
				if (Equals(_expandAllCommand, value)) return;
				_expandAllCommand = value;
				RefreshCommandProperties(() => ExpandAllCommand);
			}
		}

		private ActionRelayCommand _collapseAllCommand;
		public ActionRelayCommand CollapseAllCommand {
			get => _collapseAllCommand;
			set {
				if (Equals(_collapseAllCommand, value)) return;
				_collapseAllCommand = value;
				RefreshCommandProperties(() => CollapseAllCommand);
			}
		}

		private ActionRelayCommand _filterForMappedElementsCommand;
		public ActionRelayCommand FilterForMappedElementsCommand {
			get => _filterForMappedElementsCommand;
			set {
				if (Equals(_filterForMappedElementsCommand, value)) return;
				_filterForMappedElementsCommand = value;
				RefreshCommandProperties(() => FilterForMappedElementsCommand);
			}
		}

		private ActionRelayCommand _filterForUnusedElementsCommand;
		public ActionRelayCommand FilterForUnusedElementsCommand {
			get => _filterForUnusedElementsCommand;
			set {
				if (Equals(_filterForUnusedElementsCommand, value)) return;
				_filterForUnusedElementsCommand = value;
				RefreshCommandProperties(() => FilterForUnusedElementsCommand);
			}
		}

		private ActionRelayCommand _showInProjectCommand;
		public ActionRelayCommand ShowInProjectCommand {
			get => _showInProjectCommand;
			set {
				if (Equals(_showInProjectCommand, value)) return;_showInProjectCommand = value;RefreshCommandProperties(() => ShowInProjectCommand);
			}
		}
		/// <summary>
		/// Get-only and assigned once in the constructor, so unlike the other commands it never
		/// raises a change notification.
		/// </summary>
		public ActionRelayCommand ExportUsageCommand { get; }

		/// <summary>
		/// Toggle state read by FilterContent; the two flags are flipped only through
		/// FilterForMappedElements and FilterForUnusedElements or their property setters.
		/// </summary>
		bool _filterForMappedEntities;
		bool _filterForUnusedEntities;

		/// <summary>
		/// Null when there is no context, or when the context's manager is not a
		/// GuardianProjectPropertyManager, because the as cast yields null; GPM is a short alias
		/// for it.
		/// </summary>
		public GuardianProjectPropertyManager GuardianPropertyManager => Context?.GuardianPropertyManager as GuardianProjectPropertyManager;
		public GuardianProjectPropertyManager GPM => GuardianPropertyManager;

		/// <summary>
		/// Null whenever GPM is null; being virtual, a derived class can supply a different tree.
		/// </summary>
		public virtual VisualPropertyTreeRoot VisualTree => GPM?.VisualTreePrimary;

		private PropertyExplorerContext selectedContext;
		public PropertyExplorerContext SelectedContext {
			get => selectedContext;
			set {
				if (Equals(selectedContext, value)) return;
				selectedContext = value;
				// Context, GuardianPropertyManager, GPM and VisualTree all read selectedContext,
				// so every one of them is notified when it changes.
				RefreshCommandProperties(() => Context);
				RefreshCommandProperties(() => GuardianPropertyManager);
				RefreshCommandProperties(() => GPM);
				RefreshCommandProperties(() => VisualTree);
				RefreshCommandProperties(() => SelectedContext);
			}
		}

		/// <summary>
		/// Alias for SelectedContext; its setter goes through the SelectedContext setter, which
		/// already raises the derived notifications.
		/// </summary>
		public PropertyExplorerContext Context {
			get => SelectedContext;
			set {
				if (Equals(Context, value)) return;
				SelectedContext = value;
				RefreshProperty(nameof(Context));
				RefreshCommandProperties(() => GuardianPropertyManager);
				RefreshCommandProperties(() => GPM);
				RefreshCommandProperties(() => VisualTree);
				RefreshCommandProperties(() => Context);
			}
		}

		ObservableCollection<PropertyHierarchyItem> selectedElements;
		public ObservableCollection<PropertyHierarchyItem> SelectedElements {
			get => selectedElements;
			set {
				if (Equals(selectedElements, value))
					return;
				selectedElements = value;
				// The family view below is computed from this collection, so it is notified too;
				// notifications fire only when the collection is replaced, not when items are
				// added or removed.
				RefreshCommandProperties(() => SelectedElements_castedIPropertyItems);
				RefreshCommandProperties(() => SelectedElements);
			}
		}

		IPropertyItem lastSelectedEntity;
		public IPropertyItem LastSelectedEntity {
			get => lastSelectedEntity;
			set {
				if (Equals(lastSelectedEntity, value)) return;
				lastSelectedEntity = value;
				RefreshCommandProperties(() => LastSelectedEntity);
			}
		}


		ObservableCollection<IPropertyItem> _selectedElements_OtherUsingSelectedProperties;
		public ObservableCollection<IPropertyItem> SelectedElements_OtherUsingSelectedProperties {
			get => _selectedElements_OtherUsingSelectedProperties;
			set {
				if (Equals(_selectedElements_OtherUsingSelectedProperties, value))
					return;
				_selectedElements_OtherUsingSelectedProperties = value;
				RefreshCommandProperties(() => SelectedElements_OtherUsingSelectedProperties);
				RefreshProperty(nameof(SelectedElements_OtherUsingSelectedProperties));
			}
		}

		/// <summary>
		/// Keeps only tree items whose payload is an IPropertyItem with a UPI type of Family; the
		/// == true comparison excludes any item where UPI or Type is null, and a new collection is
		/// built on every read.
		/// </summary>
		public ObservableCollection<IPropertyItem> SelectedElements_castedIPropertyItems
			=> new ObservableCollection<IPropertyItem>(SelectedElements.Where(x => x.IsPayloadAsIPropertyItem && x.PayloadAsIPropertyItem?.UPI?.Type?.Is(typeof(Family)) == true).Select(x => x.PayloadAsIPropertyItem));

		List<TaggbleItem> _activeFilterInfoList;

		public List<TaggbleItem> ActiveFilterInfoList {
			get => _activeFilterInfoList;
			set {
				if (Equals(_activeFilterInfoList, value))
					return;
				_activeFilterInfoList = value;
				RefreshCommandProperties(() => ActiveFilterInfoList);
				RefreshProperty(nameof(ActiveFilterInfoList));
			}
		}


		public string SearchText {
			get => _searchText;
			set {
				if (string.Equals(_searchText, value, StringComparison.Ordinal))
					return;
				_searchText = value;
				RefreshCommandProperties(() => SearchText);
				RefreshProperty(nameof(SearchText));
				FilterContent();
			}
		}
		public IncomingDuplicateFamiliesView View => AssociatedWindow.GetWindow() as IncomingDuplicateFamiliesView;

		/// <summary>
		/// Always true here; MapNodeViewModel receives it twice and its negation once.
		/// </summary>
		public bool IsForIncoming { get; } = true;

		/// <summary>
		/// Holds the raw multi-selection list; the _casted property reads it through
		/// ListUtils.CastIList, so setting this notifies both.
		/// </summary>
		public IList OtherUsingSelectedProperties_SelectedItems {
			get => _otherUsingSelectedProperties_SelectedItemsCasted;
			set {
				if (Equals(_otherUsingSelectedProperties_SelectedItemsCasted, value))
					return;
				_otherUsingSelectedProperties_SelectedItemsCasted = value;
				RefreshCommandProperties(() => OtherUsingSelectedProperties_SelectedItems_casted);
				RefreshCommandProperties(() => OtherUsingSelectedProperties_SelectedItems);
			}
		}

		/// <summary>
		/// Starts as an empty list, so the casted view and the ShowInProject enable check have a
		/// list to read before any selection is made.
		/// </summary>
		private IList _otherUsingSelectedProperties_SelectedItemsCasted = new List<object>();

		public IEnumerable<GroupedFlatWrapper<RelationResult>> OtherUsingSelectedProperties_SelectedItems_casted {
			get => ListUtils.CastIList<GroupedFlatWrapper<RelationResult>>(OtherUsingSelectedProperties_SelectedItems);
		}

		/// <summary>
		/// The context is stored before the commands are built; the command lambdas read GPM when
		/// they run, so they follow later context changes.
		/// </summary>
		public IncomingDuplicateFamiliesViewModel(PropertyExplorerContext context) {
			SelectedContext = context;

			MappingCommand = new ActionRelayCommand(Mapping, CanMap);
			RemoveMappingCommand = new ActionRelayCommand(RemoveMapping, CanRemoveMapping);
			ActiveFilterInfoList = new List<TaggbleItem>();

			ExpandCommand = new ActionRelayCommand(ExpandItems, CanExpandItems);
			CollapseCommand = new ActionRelayCommand(CollapseItems, CanCollapseItems);
			ExpandAllCommand = new ActionRelayCommand(ExpandAll, CanExpandAll);
			CollapseAllCommand = new ActionRelayCommand(CollapseAll, CanCollapseAll);
			FilterForMappedElementsCommand = new ActionRelayCommand(FilterForMappedElements, HasMappedEntities);
			FilterForUnusedElementsCommand = new ActionRelayCommand(FilterForUnusedElements, HasUnusedElements);
			// Enabled only when RelationResult finds instance wrappers among the selected related
			// items.
			ShowInProjectCommand = new ActionRelayCommand(ShowInProject, () => RelationResult.AreThereFilterGroupedFlatWrapperForInstances(OtherUsingSelectedProperties_SelectedItems_casted));
			// Export is handed to ProjectCleanupViewModel with the manager's project guid and the
			// window, and the manager's document-level relation store decides whether it is
			// enabled.
			ExportUsageCommand = new ActionRelayCommand(()=> ProjectCleanupViewModel.ExportUsage(GPM?.ProjectGuid, GPM, AssociatedWindow),()=> ProjectCleanupViewModel.CanExportUsage(GPM?.DocumentLevelElementRelationStore));

		}

		/// <summary>
		/// Narrows the selected related items to instances and has RevitUtils show them in the
		/// document held by the manager's main document wrapper.
		/// </summary>
		protected void ShowInProject() {
			var relatedToProject = RelationResult.FilterGroupedFlatWrapperForInstances(OtherUsingSelectedProperties_SelectedItems_casted)?.ToList();
			RevitUtils.ShowInProject(GPM.MainDocumentWrapper?.GetRevitDocument(), relatedToProject);
		}

		/// <summary>
		/// The == true comparison makes a missing manager or summaries count as false, and a null
		/// Dependencies gives a lifted comparison that is also false.
		/// </summary>
		public bool HasUnusedElements()
			=> GPM?.PropertySummaries?.HasUnusedProperties == true && VisualTree.Dependencies?.Count > 0;

		/// <summary>
		/// If the manager or summaries are null, the lifted comparison with 0 is false, so the
		/// filter is disabled.
		/// </summary>
		public bool HasMappedEntities()
			=> GPM?.PropertySummaries?.MappedItemsCount > 0;
		/// <summary>
		/// Concatenates the dependencies of every selected family in selection order; for example,
		/// families with 3 and 2 dependencies give up to 5 entries. Entries that are not
		/// IPropertyItem become null through the as cast before WhereNN is applied.
		/// </summary>
		public virtual void ContentSelectionChanged() {
			var interseptedEntities = SelectedElements_castedIPropertyItems?.SelectMany(x => x.Dependencies).Select(x => x as IPropertyItem).WhereNN()?.ToList();
			SelectedElements_OtherUsingSelectedProperties = new ObservableCollection<IPropertyItem>(interseptedEntities ?? new List<IPropertyItem>());

			// Raised even though this method does not change LastSelectedEntity, so bindings
			// re-read it after each selection change.
			RefreshProperty("LastSelectedEntity");
			RefreshProperty("SelectedElements_OtherUsingSelectedProperties");
		}
		/// <summary>
		/// An empty search accepts every node; otherwise only IPropertyItem nodes are tested by
		/// name, and all other node types pass.
		/// </summary>
		public Func<IPropertyBaseItem, bool> GetSearchTextFilterFunction() {
			if (string.IsNullOrEmpty(SearchText)) {
				return (x) => true;
			}

			return (x) => (x is IPropertyItem propertyItem) ? propertyItem.SearchInPropertyName(SearchText) : true;
		}

		public bool FilterForMappedEntities {
			get => _filterForMappedEntities;
			set {
				if (_filterForMappedEntities == value)
					return;
				_filterForMappedEntities = value;
				RefreshCommandProperties(() => FilterForMappedEntities);
				RefreshProperty(nameof(FilterForMappedEntities));
			}
		}

		public bool FilterForUnusedEntities {
			get => _filterForUnusedEntities;
			set {
				if (_filterForUnusedEntities == value)
					return;
				_filterForUnusedEntities = value;
				RefreshCommandProperties(() => FilterForUnusedEntities);
				RefreshProperty(nameof(FilterForUnusedEntities));
			}
		}

		/// <summary>
		/// Each predicate starts as accept-all and is replaced only when its filter is active, so
		/// the combined test narrows by just the active filters. A removable tag is added per
		/// active filter in the order mapped, search, unused. clearContent lets a caller keep the
		/// current view selection.
		/// </summary>
		public void FilterContent(bool clearContent = true) {
			var anyFilterSet = !string.IsNullOrEmpty(SearchText);
			var activeFilterInfoList = new List<TaggbleItem>();
			Func<IPropertyBaseItem, bool> searchFilterFunction = (x) => true;
			Func<IPropertyBaseItem, bool> filterForUnusedFunc = (x) => true;
			Func<IPropertyBaseItem, bool> filterForMappingFunc = (x) => true;

			// With no filter active, temporary visibility is reset instead of isolating with an
			// accept-all predicate.
			if (anyFilterSet || FilterForMappedEntities || FilterForUnusedEntities) {
				if (clearContent)
					ClearSelection();
				if (FilterForMappedEntities) {
					activeFilterInfoList.Add(new TaggbleItem {
						Caption = Resources.ContentLoader_Filter_OnlyMappedProperties,
						IsDeletable = true,
						DeleteAction = FilterForMappedElements
					});
					// Only leaf IPropertyItems, whose Dependencies count is 0, are tested: an
					// unmapped leaf fails, while a node with 2 dependencies passes. A null
					// Dependencies gives null, which is not 0, so such a node also passes.
					filterForMappingFunc = (x) => (x is IPropertyItem primaryPropertyItem && (primaryPropertyItem.Dependencies?.Count() == 0) ) ? primaryPropertyItem.IsMapped : true;
				}
				if (anyFilterSet) {
					activeFilterInfoList.Add(new TaggbleItem {
						Caption = string.Format(Resources.ContentLoader_Filter_SearchTerm, SearchText),
						IsDeletable = true,
						DeleteAction = () => {
							// Clearing through the property runs FilterContent again, which drops
							// the search tag and the search predicate.
							SearchText = string.Empty;
						}
					});
					searchFilterFunction = GetSearchTextFilterFunction();
				}
				if (FilterForUnusedEntities) {
					activeFilterInfoList.Add(new TaggbleItem {
						Caption = Resources.ContentLoader_Filter_OnlyUnusedProperties,
						IsDeletable = true,
						DeleteAction = FilterForUnusedElements,
					});
					// Same leaf-only rule as the mapped filter: a leaf with PropertyUsageCount 0
					// passes, and one with a count of 3 fails.
					filterForUnusedFunc = (x) => (x is IPropertyItem primaryPropertyItem && (primaryPropertyItem.Dependencies?.Count() == 0)) ? primaryPropertyItem.PropertyUsageCount == 0 : true;
				}
				// Every filter must pass; no parent is kept for itself, so one shows only with a
				// child that passes.
				GPM?.IsolateElementsTemporaryByFunc((x) => filterForMappingFunc(x) && searchFilterFunction(x) && filterForUnusedFunc(x), (x) => false);
			} else {
				GPM?.ResetTemporaryVisiblity();
			}

			// A new list is assigned on every call, so the equality check in the setter never
			// skips and the tag bar always refreshes.
			ActiveFilterInfoList = activeFilterInfoList;

			// After isolation, drops selected items that the tree no longer shows; ToList takes a
			// snapshot first, so removing items does not alter the sequence being enumerated.
			SelectedElements?.Where(x => !x.IsTreeViewItemVisible)?.ToList().ForEach((x)=>SelectedElements?.Remove(x));

		}

		/// <summary>
		/// Also used as the mapped tag's DeleteAction, so deleting that tag flips the flag back off
		/// and reapplies the filters.
		/// </summary>
		public void FilterForMappedElements() {
			FilterForMappedEntities = !FilterForMappedEntities;
			FilterContent();
		}

		public void FilterForUnusedElements() {
			FilterForUnusedEntities = !FilterForUnusedEntities;
			FilterContent();
		}

		/// <summary>
		/// View is resolved from AssociatedWindow and is null when that window is not an
		/// IncomingDuplicateFamiliesView, in which case nothing is cleared.
		/// </summary>
		protected void ClearSelection() {
			View?.ClearContentSelection();
		}

		protected bool CanExpandItems()
			=> PropertyHierarchyItem.CanExpandItems(SelectedElements);

		/// <summary>
		/// Enabled whenever anything is selected, although ExpandAll itself works on the whole
		/// VisualTree and not on the selection.
		/// </summary>
		protected bool CanExpandAll() {
			try {
				if (SelectedElements == null)
					return false;
				if (SelectedElements.Count == 0)
					return false;
			} catch {

			}
			return true;
		}

		protected bool CanCollapseItems()
			=> PropertyHierarchyItem.CanCollapseItems(SelectedElements);

		protected bool CanCollapseAll() {
			try {
				if (SelectedElements == null)
					return false;
				if (SelectedElements.Count == 0)
					return false;
			} catch {

			}
			return true;
		}

		protected void ExpandItems()
			=> ExpandItems(null);

		/// <summary>
		/// The argument is ignored; only SelectedElements is expanded.
		/// </summary>
		private void ExpandItems(object obj)
			=> PropertyHierarchyItem.ExpandItems(SelectedElements);

		protected void CollapseItems()
			=> CollapseItems(null);

		private void CollapseItems(object obj)
			=> PropertyHierarchyItem.CollapseItems(SelectedElements);

		protected void ExpandAll()
			=> PropertyHierarchyItem.ExpandAll(VisualTree);

		protected void CollapseAll()
			=> PropertyHierarchyItem.CollapseAll(VisualTree);

		/// <summary>
		/// Passes every selected item whose payload is an IPropertyItem to MapNodeViewModel
		/// together with the window, then calls PropagateToParents on each mappable item once that
		/// constructor has returned.
		/// </summary>
		private void Mapping() {
			var loaderContext = SelectedContext;
			var interseptedEntities = SelectedElements.Where(x => x.IsPayloadAsIPropertyItem).Select(x => x.PayloadAsIPropertyItem);
			if (interseptedEntities is not null && interseptedEntities.Any()) {
				var wnd = new MapNodeViewModel(loaderContext, interseptedEntities, AssociatedWindow, false, !IsForIncoming, null, true, IsForIncoming, true, true, false);
				interseptedEntities?.ToList().ForEach(x => {
					if (x is IMappableItem mappableItem) {
						mappableItem.PropagateToParents();
					}
				});
			}
		}

		/// <summary>
		/// Requires at least one selected IPropertyItem payload, and all such payloads must be
		/// families.
		/// </summary>
		private bool CanMap() {
			var selectedProperties = SelectedElements?.Where(x=>x.IsPayloadAsIPropertyItem)?.ToList();
			return (selectedProperties != null && selectedProperties.Any()) ? AreAllNonRestrictedMapping(selectedProperties?.Select(x => x.PayloadAsIPropertyItem)) : false;
		}

		/// <summary>
		/// Returns true for an empty sequence and stops at the first entity whose UPI or Type is
		/// null or not Family; for example Family, Family, then a non-family item returns false on
		/// the third.
		/// </summary>
		internal static bool AreAllNonRestrictedMapping(IEnumerable<IPropertyItem> interseptedEntities) {
			foreach (var interseptedEntity in interseptedEntities) {
				if (interseptedEntity.UPI?.Type?.Is(typeof(Family)) != true) {
					return false;
				}
			}
			return true;
		}

		private void RemoveMapping() {
		}

		/// <summary>
		/// Enabled as soon as any selected item's payload reports that its mapping can be removed.
		/// </summary>
		private bool CanRemoveMapping() {
			// Returns false when SelectedElements is null, like CanMap.
			return SelectedElements?.Any(x => x.Payload.CanMappingBeRemoved) == true;
		}
	}
}
