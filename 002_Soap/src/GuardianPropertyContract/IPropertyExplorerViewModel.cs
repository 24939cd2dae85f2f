/*
 * Defines the view model behind the property explorer. It exposes its view, relay commands for
 * renaming, mapping, cleanup, filtering, tree expansion, previews and sync, and the entity and
 * property managers and the context that document operations use. It also holds selection and
 * filter state for the property tree and the history tab. Project history selection is offered
 * both as a typed sequence of changesets and as plain IList values, and separate lists cover
 * added, modified and deleted changesets. A sync data provider, which carries its own dispatcher
 * and Revit document, is exposed next to the view model's UI dispatcher.
 */
namespace Soap.GuardianPropertyContract
{
    using Soap.NewDocLoader;
    using Soap.NewDocLoader.Explorer;
    using Soap.NewDocLoader.Processor;
    using Soap.RevitKnowledgebase;
    using Soap.VisualHierarchy;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Threading;

    public interface IPropertyExplorerViewModel
    {
        IPropertyExplorerView View { get; }

        Soap.MVVM.ActionRelayCommand RenameCommand { get; }

        Soap.MVVM.ActionRelayCommand MappingCommand { get; }

        Soap.MVVM.ActionRelayCommand RemoveMappingCommand { get; }

        Soap.MVVM.ActionRelayCommand ToggleOneTimeMappingCommand { get; }

        /// <summary>
        /// Like CheckCommand and SyncActionCommand, these two use the parameter command type, while
        /// the rest use ActionRelayCommand.
        /// </summary>
        Soap.MVVM.ActionRelayParameterCommand PreviewMonitoredTransasctionCommand { get; }

        Soap.MVVM.ActionRelayParameterCommand PreviewUnmonitoredTransasctionCommand { get; }

        Soap.MVVM.ActionRelayCommand ContentCleanupCommand { get; }

        Soap.MVVM.ActionRelayCommand ReviewChangesCommand { get; }

        Soap.MVVM.ActionRelayCommand FilterForMappedElementsCommand { get; }

        Soap.MVVM.ActionRelayCommand ExpandCommand { get; }

        Soap.MVVM.ActionRelayCommand CollapseCommand { get; }

        Soap.MVVM.ActionRelayCommand ExpandAllCommand { get; }

        Soap.MVVM.ActionRelayCommand CollapseAllCommand { get; }

        Soap.MVVM.ActionRelayCommand ToggleShowMoreLessCommand { get; }

        Soap.MVVM.ActionRelayCommand ShowCacheCommand { get; }

        Soap.MVVM.ActionRelayCommand MappingLayersCommand { get; }

        Soap.MVVM.ActionRelayCommand ResetMappingsCommand { get; }

        Soap.MVVM.ActionRelayCommand RemoveAllMappingsCommand { get; }

        Soap.MVVM.ActionRelayCommand RemoveSavedMappingsCommand { get; }

        Soap.MVVM.ActionRelayParameterCommand CheckCommand { get; }

        Soap.MVVM.ActionRelayCommand PreviewPropertyItemsCommand { get; }

        Soap.MVVM.ActionRelayParameterCommand SyncActionCommand { get; }

        Soap.MVVM.ActionRelayCommand FilterForUnusedElementsCommand { get; }

        Soap.MVVM.ActionRelayCommand FilterForDuplicateElementsCommand { get; }

        ObservableCollection<Soap.MVVM.ContextCommandViewModel> LoaderItemsContext { get; }

        void ContentSelectionChanged();

        PropertyExplorerContext Context { get; set; }

        /// <summary>
        /// DEM is typed as DocumentEntityManagerBase, the same type that IPropertyBaseItem exposes
        /// as DocumentEntityManager.
        /// </summary>
        Soap.NewDocLoader.DocumentLevel.DocumentEntityManagerBase DEM { get; }

        Soap.NewDocLoader.Explorer.GuardianPropertyManager GPM { get; }

        /// <summary>
        /// This member has the same type as GPM, so implementers must supply the manager under both
        /// names.
        /// </summary>
        Soap.NewDocLoader.Explorer.GuardianPropertyManager GuardianPropertyManager { get; }

        bool CanToggleShowMoreLess { get; }

        bool IsAdvancedModeOn { get; set; }

        Soap.MVVM.IAssociatedWindow AssociatedWindow { get; }

        Soap.NewDocLoader.Processor.ProcessingOptions ProcessingOptions { get; }

        /// <summary>
        /// The type is a nullable bool, which gives a third value besides true and false.
        /// </summary>
        bool? IsFirstSelectedElementOneTimeMapping { get; }

        void ClearAllContentFilters();

        void CleanupContent();

        ElementRelationInfoStore ElementRelationLocalCache { get; }

        Soap.CustomControls.TreeViewSelectionHandler<Soap.VisualHierarchy.PropertyHierarchyItem> SelectionHandler_CurrentTab { get; set; }

        /// <summary>
        /// These elements share the PropertyHierarchyItem type used by SelectionHandler_CurrentTab,
        /// so the handler's items and this sequence can be compared directly.
        /// </summary>
        IEnumerable<Soap.VisualHierarchy.PropertyHierarchyItem> SelectedElements { get; }

        /// <summary>
        /// Each of the three filter flags has a matching command above:
        /// FilterForMappedElementsCommand, FilterForUnusedElementsCommand and
        /// FilterForDuplicateElementsCommand. ClearAllContentFilters exists alongside them.
        /// </summary>
        bool FilterForMappedEntities { get; set; }

        bool FilterForUnusedEntities { get; set; }

        bool FilterForDuplicateEntities { get; set; }

        bool IncludeIndirectFamiliesWhileSaving { get; set; }

        /// <summary>
        /// This is a WPF Dispatcher, so code running off the UI thread can use it to marshal work
        /// onto the thread that owns the bound state.
        /// </summary>
        Dispatcher UIDispatcher { get; }

        bool IsAdminUser { get; }

        List<Soap.CustomControls.TaggbleItem> ActiveFilterInfoList { get; set; }

        void RefreshProperty(string propertyName);

        bool CurrentDocHasMappingsWithDescription { get; }

        void FilterHistoryStack();

        bool HasSelectedElementValidForHistory { get; }

        string ProjectCookie { get; }

        /// <summary>
        /// Passing a changeset names one to preselect, and the default of null names none.
        /// </summary>
        void populateInMemoryChangsets(IChangeset changesetToPreselect = null);

        /// <summary>
        /// The project history selection is exposed in two forms: this typed IChangeset sequence
        /// and the raw IList below.
        /// </summary>
        IEnumerable<IChangeset> SelectedProjectHistoryChangesetCasted { get; }

        IList SelectedProjectHistoryChangesetUncasted { get; }

        void RefreshHistoryTabSelection();

        /// <summary>
        /// The added, modified and deleted changesets each have a settable IList, so a whole list
        /// can be assigned in one step.
        /// </summary>
        IList SelectedProjectHistoryChangesetsAdded { get; set; }

        IList SelectedProjectHistoryChangesetsModified { get; set; }

        IList SelectedProjectHistoryChangesetsDeleted { get; set; }

        IList OtherUsingSelectedProperties_SelectedItems { get; set; }

        /// <summary>
        /// There are two observable item sets, one for each direction of use between selected and
        /// other properties. OtherUsingSelectedProperties_SelectedItems holds the selection inside
        /// the first set.
        /// </summary>
        ObservableCollection<IPropertyItem> SelectedElements_OtherUsingSelectedProperties { get; set; }

        ObservableCollection<IPropertyItem> SelectedElements_SelectedPropertiesUsingOthers { get; set; }

        /// <summary>
        /// The provider is read-only here, and ISyncDataProvider itself carries a settable
        /// Dispatcher and RevitDocument.
        /// </summary>
        ISyncDataProvider SyncDataProvider { get; }
    }
}
