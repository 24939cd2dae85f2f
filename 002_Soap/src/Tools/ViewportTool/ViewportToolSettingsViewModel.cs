/*
 * View model for a dialog that chooses a viewport type for each Revit view family type. The
 * constructor loads the user settings and builds a sorted viewport type list headed by an empty
 * entry. It then creates a property explorer context and cuts the tree down to view family types.
 * CheckCommand toggles tree items and propagates the new value to the selection and to children.
 * AcceptChangesCommand writes the changed settings back in one Revit transaction. Search text
 * temporarily isolates matching tree items through the context's property manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.CustomControls;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.Models;
using Soap.MVVM;
using Soap.NewDocLoader.Explorer;
using Soap.Revit.Applications;
using Soap.Utils;
using Soap.VisualHierarchy;

namespace Soap.Tools.ViewportTool
{
    public class ViewportToolSettingsViewModel : ViewModelBase
    {
        #region Members

        /// <summary>
        /// AcceptChanges uses this to open its transaction and to clear element storage.
        /// </summary>
        private Document Document;
        private UserInteractionSettings _applicableUserInteractionSettings;
        private PropertyExplorerContext _context;
        private GuardianPropertyManager _gpm;
        private TreeViewSelectionHandler<PropertyHierarchyItem> _selectionHandler_CurrentTab;
        private string _searchText;
        private ElementProtectionExtensibleSetting _elementProtectionSetting;
        private List<ViewportTypeInfo> viewportTypeList;

        #endregion

        #region Properties

        public ActionRelayParameterCommand CheckCommand { get; }
        public ActionRelayCommand AcceptChangesCommand { get; }

        /// <summary>
        /// IsModeFeatureTurnedOff is derived from this value, so a change here notifies it as well.
        /// </summary>
        public UserInteractionSettings ApplicableUserInteractionSettings
        {
            get => this._applicableUserInteractionSettings;
            set
            {
                if (object.Equals((object)this._applicableUserInteractionSettings, (object)value))
                    return;
                this._applicableUserInteractionSettings = value;
                this.RefreshProperty(nameof(IsModeFeatureTurnedOff));
                this.RefreshProperty(nameof(ApplicableUserInteractionSettings));
            }
        }

        public bool IsModeFeatureTurnedOff
        {
            get
            {
                // With no settings, or no flag, the value reads as false and the feature counts as
                // off. Only an explicit true returns false.
                bool? emergenceEditionModeActive = ApplicableUserInteractionSettings?.EnableViewportSelectionTool;
                return !emergenceEditionModeActive.GetValueOrDefault();
            }
        }

        public PropertyExplorerContext Context
        {
            get => this._context;
            set
            {
                if (object.Equals((object)this._context, (object)value))
                    return;
                this._context = value;
                this.RefreshProperty(nameof(Context));
            }
        }

        public GuardianPropertyManager GPM
        {
            get => this._gpm;
            set
            {
                if (object.Equals((object)this._gpm, (object)value))
                    return;
                this._gpm = value;
                // AllViewTypeEntities reads from GPM, so its notification goes out together with
                // GPM's.
                this.RefreshProperty(nameof(AllViewTypeEntities));
                this.RefreshProperty(nameof(GPM));
            }
        }

        /// <summary>
        /// Keeps system families whose UPI type name is "ViewFamilyType" (nameof yields the bare
        /// name). Families with no type are dropped, because the comparison gets null.
        /// </summary>
        IEnumerable<IPropertyItem> AllViewTypeEntities => GPM.DEM.SystemFamilies_All.Where(x => string.Equals(x.UPI.Type?.Name, nameof(ViewFamilyType)));

        public TreeViewSelectionHandler<PropertyHierarchyItem> SelectionHandler_CurrentTab
        {
            get => this._selectionHandler_CurrentTab;
            set
            {
                if (object.Equals((object)this._selectionHandler_CurrentTab, (object)value))
                    return;
                this._selectionHandler_CurrentTab = value;
                this.RefreshProperty(nameof(SelectedElements));
                this.RefreshProperty(nameof(SelectionHandler_CurrentTab));
                // Each new selection handler triggers ContentSelectionChanged after the
                // notifications.
                this.ContentSelectionChanged();
            }
        }

        public string SearchText
        {
            get => this._searchText;
            set
            {
                if (string.Equals(this._searchText, value, StringComparison.Ordinal))
                    return;
                this._searchText = value;
                this.RefreshProperty(nameof(SearchText));
                this.RefreshProperty(nameof(SearchText));
                FilterContent();
            }
        }

        void FilterContent()
        {
            // A non-empty search isolates matches with two filters, one for items and one for
            // parents. An empty search restores temporary visibility. HasProperties is refreshed
            // in both cases.
            if (!string.IsNullOrEmpty(SearchText))
            {
                Func<IPropertyBaseItem, bool> filter = GetSearchTextFilterFunction();
                Func<IPropertyBaseItem, bool> filterParent = GetSearchTextFilterFunction_parent();
                Context.GuardianPropertyManager?.IsolateElementsTemporaryByFunc(filter, filterParent);
            }
            else
                Context.GuardianPropertyManager?.ResetTemporaryVisiblity();
            Context.GuardianPropertyManager?.RefreshHasProperties();
        }

        Func<IPropertyBaseItem, bool> GetSearchTextFilterFunction() =>
                                        GetSearchTextFilterFunction(SearchText);

        /// <summary>
        /// With an empty search everything passes. Property items match by property name. Other
        /// items pass unless they have lazy-loaded dependencies, in which case they pass only when
        /// at least one dependency exists. For example, a group with lazy dependencies and an empty
        /// list is hidden.
        /// </summary>
        internal static Func<IPropertyBaseItem, bool> GetSearchTextFilterFunction(string searchText, bool keepEmptyPropertyItemParents = false)
        {
            if (string.IsNullOrEmpty(searchText))
                return x => true;

            return x => x is IPropertyItem item ? ((IMappableItem)item).SearchInPropertyName(searchText, keepEmptyPropertyItemParents) : !x.HasLazyLoadedDependencies ? true : x.HasLazyLoadedDependencies && x.Dependencies?.Any() == true;
        }

        Func<IPropertyBaseItem, bool> GetSearchTextFilterFunction_parent() =>
                GetSearchTextFilterFunction_parent(SearchText);

        internal static Func<IPropertyBaseItem, bool> GetSearchTextFilterFunction_parent(string searchText)
        {
            if (string.IsNullOrEmpty(searchText))
                return x => true;

            // A null parent always passes, and any other parent must match by name.
            return x => x == null ? true : x.SearchInPropertyName(searchText);
        }

        public IEnumerable<PropertyHierarchyItem> SelectedElements
        {
            get
            {
                // Returns a fresh list of every selected entry. CheckItem extends this list, and
                // that does not touch the handler's selection.
                List<PropertyHierarchyItem> result = new List<PropertyHierarchyItem>();
                if (SelectionHandler_CurrentTab?.SelectedList != null)
                {
                    foreach (PropertyHierarchyItem item in SelectionHandler_CurrentTab.SelectedList)
                    {
                        if (item?.PayloadAsIPropertyItem != null)
                            result.Add(item);
                        else
                            result.Add(item);
                    }
                }
                return result;
            }
        }

        private ElementProtectionExtensibleSetting ElementProtectionSetting
        {
            get => this._elementProtectionSetting;
            set
            {
                if (object.Equals((object)this._elementProtectionSetting, (object)value))
                    return;
                this._elementProtectionSetting = value;
                this.RefreshProperty(nameof(ElementProtectionSetting));
            }
        }

        public List<ViewportTypeInfo> ViewportTypeList
        {
            get => this.viewportTypeList;
            set
            {
                if (object.Equals((object)this.viewportTypeList, (object)value))
                    return;
                this.viewportTypeList = value;
                this.RefreshProperty(nameof(ViewportTypeList));
            }
        }

        #endregion

        #region Construction

        public ViewportToolSettingsViewModel(Document document)
        {
            Document = document;
            ApplicableUserInteractionSettings = document.GetApplicableUserInteractionSettings();
            // Each viewport type is wrapped by ViewportTypeInfo.Create, null wrappers are dropped,
            // and the rest are sorted by DisplayText.
            ViewportTypeList = (from x in ElementStore.GetAllViewportTypes(document).Select(x => ViewportTypeInfo.Create(x)).WhereNN()
                                orderby x.DisplayText
                                select x).ToList();
            // The entry created from null is inserted after sorting, so it always sits at index 0
            // as the "no viewport type" choice.
            ViewportTypeList.Insert(0, ViewportTypeInfo.Create(null));
            AcceptChangesCommand = new ActionRelayCommand(AcceptChanges);
            CheckCommand = new ActionRelayParameterCommand(CheckItem);
            // The order matters. GPM comes from the context, and AdjustTreeForViewportSelection
            // reads both GPM and the viewport list.
            Context = PropertyExplorerContextFactory.Create_ForSinglePropertyType_ViewTypeViewportSelectionDialog(document);
            GPM = Context.GuardianPropertyManager;
            AdjustTreeForViewportSelection();
        }

        #endregion

        /// <summary>
        /// Shapes the system family type tree. It disallows every group, trims the tree to view
        /// family types and sets each type's allowed flag from its stored setting. It resolves
        /// stored viewport ids to list entries, removes groups left empty, and pushes child state
        /// up to the parents.
        /// </summary>
        private void AdjustTreeForViewportSelection()
        {
            WorkspaceInfo workspace = RevitSessionLocal.Instance.FetchWorkspaceInfo();
            var rootTreeNode = GPM.PropertyTreeRoot.SystemFamilyTypesGroupItem.VisualTree;
            var dependencies = rootTreeNode.Dependencies;
            dependencies.ToList().ForEach(x => x.IsAllowed = false);

            var viewtypesUnfiltered = AllViewTypeEntities.ToList();
            // Only view family types can hold a viewport choice, so every other type leaves the tree.
            GPM.VisualTreePrimary.TrimHierarchy(x => x.PayloadAsIPropertyItem == null || viewtypesUnfiltered.Contains(x.PayloadAsIPropertyItem));
            // A type is allowed only if extensible data exists for the current workspace GUID and
            // its viewport setting is present and not deleted. A missing setting compares null
            // with false and gives false.
            viewtypesUnfiltered.ForEach(x => x.IsAllowed = (x.EnsureElementUtilityExtensibleData(workspace.WorkspaceGuid) != null && x.ElementUtilityExtensibleData?.ViewportSelectionSetting?.IsDeleted == false));
            // A missing setting or id becomes -1, and those types are skipped. The rest get their
            // stored id matched against the list, and no match leaves ViewportTypeInfo null.
            var viewtypes = viewtypesUnfiltered.Where(x => (x.ElementUtilityExtensibleData?.ViewportSelectionSetting?.ViewportTypeId ?? -1) != -1).ToList();
            viewtypes.ForEach(x => x.ElementUtilityExtensibleData.ViewportSelectionSetting.ViewportTypeInfo = ViewportTypeList.FirstOrDefault(y => y.ViewportType?.Id?.GetIdValue() == x.ElementUtilityExtensibleData?.ViewportSelectionSetting?.ViewportTypeId));
            // The list is materialized first, so removal does not alter the sequence being
            // enumerated. After trimming, groups with no children leave the tree.
            var toDelete = dependencies.Where(x => x.Dependencies?.Any() != true).ToList();
            foreach (var item in toDelete)
            {
                rootTreeNode.RemoveDependencyItem(item);
            }
            // For each remaining group, its first child calls PropagateToParents, so the group
            // state follows its children.
            rootTreeNode.Dependencies?.Select(x => x.Dependencies.FirstOrDefault()).ToList().ForEach(x => x?.PropagateToParents());
        }

        private void AcceptChanges()
        {
            // Only dirty entities that carry a viewport setting are considered.
            var ents = AllViewTypeEntities.Where(x => x.ElementUtilityExtensibleData?.ViewportSelectionSetting != null && x.ElementUtilityExtensibleData.IsDirty).ToList();
            // An entry is cleared when its id is null or negative, or when it is marked deleted.
            // For example, an id of -1 lands here.
            List<IPropertyItem> toClear = ents.Where(x => (x.ElementUtilityExtensibleData.ViewportSelectionSetting.ViewportTypeId ?? -1) < 0 || x.ElementUtilityExtensibleData?.ViewportSelectionSetting?.IsDeleted == true).ToList();
            // An entry is written when its setting is not empty and not deleted. Clears run before
            // sets inside the transaction.
            List<IPropertyItem> toSet = ents.Where(x => x.ElementUtilityExtensibleData.ViewportSelectionSetting.IsEmpty == false && x.ElementUtilityExtensibleData?.ViewportSelectionSetting?.IsDeleted != true).ToList();
            string transactionTitle = "Guardian Viewport Selection";
            // All writes share one transaction and commit together. An exception before Commit
            // leaves nothing committed.
            using (Transaction transaction = new Transaction(Document))
            {
                transaction.Start(transactionTitle);
                toClear.ForEach(x => ElementUtilityExtensibleStorageHelper.ClearElementUtilityInfoFromDocument(Document, x.GetRevitElement(), true));
                toSet.ForEach(x => ElementUtilityExtensibleStorageHelper.SetElementUtilityInfoObject(x.GetRevitElement(), x.ElementUtilityExtensibleData, true));
                transaction.Commit();
            }
        }

        /// <summary>
        /// Toggles an item and applies the new value to related items. A null IsAllowed counts as
        /// false, so the first click allows it.
        /// </summary>
        private void CheckItem(object obj)
        {
            if (obj is PropertyHierarchyItem item)
            {
                bool newValue = !(item.IsAllowed ?? false);
                item.IsAllowed = newValue;
                // The toggled item itself is excluded. Propagate receives it separately as the
                // target.
                var selectedItems = SelectedElements?.Where(x => x != item).ToList();
                // A group item has no payload, so its children join the list.
                if (item.PayloadAsIPropertyItem == null)
                {
                    selectedItems ??= new List<PropertyHierarchyItem>();
                    selectedItems.AddRange(item.Dependencies);
                }
                selectedItems ??= new List<PropertyHierarchyItem>();
                // The direct children of every collected item are added, so a group G with
                // children A and B plus a selected S also brings in the children of S, A and B.
                // Distinct then removes repeats.
                selectedItems.AddRange(selectedItems?.Where(x => x.Dependencies != null).SelectMany(x => x?.Dependencies)?.WhereNN()?.ToList() ?? new List<PropertyHierarchyItem>());
                selectedItems = selectedItems.Distinct().ToList();
                item.Propagate(null, selectedItems, newValue, false);
            }
        }

        #region Helper

        public void ContentSelectionChanged()
        {
        }

        #endregion
    }
}
