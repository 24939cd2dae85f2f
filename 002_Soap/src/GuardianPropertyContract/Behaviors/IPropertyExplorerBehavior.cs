/*
 * Contract for the view model state behind the property explorer tree. It holds relay commands for
 * mapping, cleanup, review, filtering, expansion and sync. It also holds the selection, search
 * text, filter flags, context commands and filtered change history that the view binds to.
 * Selections appear both as typed collections and as untyped IList properties.
 */
using System.Collections;
using System.Collections.ObjectModel;
using Soap.CustomControls;
using Soap.Model;
using Soap.MVVM;
using Soap.RevitKnowledgebase;
using Soap.VisualHierarchy;

namespace Soap.GuardianPropertyContract.Behaviors;

public interface IPropertyExplorerBehavior
{
    ActionRelayCommand RenameCommand { get; }
    ActionRelayCommand MappingCommand { get; }
    ActionRelayCommand RemoveMappingCommand { get; }
    ActionRelayCommand ToggleOneTimeMappingCommand { get; }
    ActionRelayParameterCommand ToggleCleanupCommand { get; }
    ActionRelayCommand ContentCleanupCommand { get; }
    ActionRelayCommand ReviewChangesCommand { get; }
    ActionRelayCommand FilterForMappedElementsCommand { get; }
    ActionRelayCommand FilterForUnusedElementsCommand { get; }
    ActionRelayCommand FilterForDuplicateElementsCommand { get; }
    ActionRelayCommand ExpandCommand { get; }
    ActionRelayCommand CollapseCommand { get; }
    ActionRelayCommand ExpandAllCommand { get; }
    ActionRelayCommand CollapseAllCommand { get; }
    ActionRelayCommand ToggleShowMoreLessCommand { get; }
    ActionRelayCommand ShowCacheCommand { get; }
    ActionRelayParameterCommand SyncActionCommand { get; }
    ActionRelayCommand MappingLayersCommand { get; }
    ActionRelayCommand ResetMappingsCommand { get; }
    ActionRelayCommand RemoveAllMappingsCommand { get; }
    ActionRelayCommand RemoveSavedMappingsCommand { get; }
    ActionRelayParameterCommand CheckCommand { get; }
    void ContentSelectionChanged();
    /// <summary>
    /// Nullable, so an implementation can return null instead of true or false, and callers must
    /// handle that case.
    /// </summary>
    bool? IsFirstSelectedElementOneTimeMapping { get; }
    /// <summary>
    /// Untyped IList suits binding a multi-select control's SelectedItems, which WPF exposes as a
    /// non-generic IList.
    /// </summary>
    IList? OtherUsingSelectedProperties_SelectedItems { get; set; }
    IList? SelectedPropertiesUsingOthers_SelectedItems { get; set; }
    /// <summary>
    /// Read-only and nullable, so callers must check for null before enumerating.
    /// </summary>
    IEnumerable<GroupedFlatWrapper<RelationResult>>? OtherUsingSelectedProperties_SelectedItems_casted { get; }
    ObservableCollection<IPropertyItem> SelectedElements_OtherUsingSelectedProperties { get; set; }
    ObservableCollection<IPropertyItem> SelectedElements_SelectedPropertiesUsingOthers { get; set; }
    ObservableCollection<IPropertyItem> SelectedElements_castedInterseptedEntities { get; }
    string SearchText { get; set; }
    List<TaggbleItem> ActiveFilterInfoList { get; set; }
    /// <summary>
    /// These history lists and AllElementHistoryUnsegregated share names and types with
    /// IPropertyExplorerHistoryBehavior, so one class can satisfy both interfaces with single
    /// members.
    /// </summary>
    IEnumerable<IChangeset>? FilteredProjectHistory { get; set; }
    IEnumerable<IChangeset>? FilteredProjectHistory_modified { get; set; }
    IEnumerable<IChangeset>? FilteredProjectHistory_deleted { get; set; }
    List<IChangeset> AllElementHistoryUnsegregated { get; set; }
    bool FilterForMappedEntities { get; set; }
    bool FilterNonDeletableElements { get; set; }
    bool FilterForUnusedEntities { get; set; }
    bool FilterForDuplicateEntities { get; set; }
    ActionRelayCommand FilteroutNonDeletableElementsCommand { get; }

    void ClearSelection();
    void FilterContent(bool clearContent);
    /// <summary>
    /// Settable, so the handler bound to the current tab can be replaced at runtime.
    /// </summary>
    TreeViewSelectionHandler<PropertyHierarchyItem> SelectionHandler_CurrentTab { get; set; }
    IEnumerable<PropertyHierarchyItem> SelectedElements { get; }
    IPropertyItem LastSelectedEntity { get; }
    bool CurrentDocHasMappingsWithDescription { get; }
    ObservableCollection<ContextCommandViewModel> LoaderItemsContext { get; set; }
    /// <summary>
    /// Optional callback taking two property items and returning bool; it may be null, so invoke it
    /// with a null check.
    /// </summary>
    Func<IPropertyItem, IPropertyItem, bool>? PrimaryItemReplacedCallback { get; set; }
    void ReviewChanges();
}
