using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using MelreNix.Model;
using Soap.GuardianPropertyContract;
using Soap.MVVM;
using Soap.NewDocLoader.Explorer;

namespace Soap.ProjectProperties
{
    /// <summary>
    /// View model of ProjectViewFiltersView: the project's view filters (or a preview subset)
    /// with upload, sync, rename and delete, and the discipline and category choices of the
    /// filter editor.
    /// </summary>
    public class ProjectViewFiltersViewModel : ProjectPropertiesListViewModelBase
    {
        private bool _selectedArchitectural = true;
        private bool _selectedStructural = true;
        private bool _selectedMechanical = true;
        private bool _selectedElectrical = true;
        private bool _selectedPlumbing = true;
        private bool _selectedCoordination = true;

        ProjectViewFiltersViewModel(PropertyExplorerContext context, IAssociatedWindow associatedWindow,
            List<IPropertyItem> previewViewFilters, bool performInitOperations)
            : base(PropertyType.ViewFilter, context, associatedWindow, previewViewFilters, performInitOperations)
        {
        }

        public static ProjectViewFiltersViewModel Create(Document document, IAssociatedWindow associatedWindow)
        {
            return new ProjectViewFiltersViewModel(
                PropertyExplorerContextFactory.Create_ForSinglePropertyType(document, PropertyType.ViewFilter),
                associatedWindow, null, true);
        }

        public static ProjectViewFiltersViewModel Create(PropertyExplorerContext context,
            List<IPropertyItem> previewViewFilters, IAssociatedWindow associatedWindow)
        {
            return new ProjectViewFiltersViewModel(context, associatedWindow, previewViewFilters, false);
        }

        public List<IPropertyItem> PropertyItemPreviewListView => PropertyItemList;
        protected override string ListAliasName => nameof(PropertyItemPreviewListView);

        public bool HideViewFiltersInCloud
        {
            get => HideInCloud;
            set => HideInCloud = value;
        }

        public ActionRelayParameterCommand SetSortByOptionsCommand => SortByFilterOptionCommand;
        public ActionRelayCommand DeleteViewFilterCommand => DeleteCommand;
        public ActionRelayCommand RenameViewFilterCommand => RenameCommand;
        public ActionRelayCommand UploadOrSyncViewFiltersCommand => ProceedWithPrimaryActionCommand;
        public ActionRelayCommand ShowViewFilterHistoryCommand => HistoryCommand;
        public ActionRelayParameterCommand ViewFilterSyncCommand => SyncActionCommand;

        public bool SelectedArchitectural { get => _selectedArchitectural; set { _selectedArchitectural = value; OnPropertyChanged(nameof(SelectedArchitectural)); } }
        public bool SelectedStructural { get => _selectedStructural; set { _selectedStructural = value; OnPropertyChanged(nameof(SelectedStructural)); } }
        public bool SelectedMechanical { get => _selectedMechanical; set { _selectedMechanical = value; OnPropertyChanged(nameof(SelectedMechanical)); } }
        public bool SelectedElectrical { get => _selectedElectrical; set { _selectedElectrical = value; OnPropertyChanged(nameof(SelectedElectrical)); } }
        public bool SelectedPlumbing { get => _selectedPlumbing; set { _selectedPlumbing = value; OnPropertyChanged(nameof(SelectedPlumbing)); } }
        public bool SelectedCoordination { get => _selectedCoordination; set { _selectedCoordination = value; OnPropertyChanged(nameof(SelectedCoordination)); } }

        /// <summary>
        /// Filters that lost the selection while edited keep their pending edits only while they
        /// stay selected; leaving them drops them from the edited set.
        /// </summary>
        public void HandleViewFilterSelectionChanged(IList removedItems)
        {
            if (removedItems != null)
                foreach (var removed in removedItems.OfType<IPropertyItem>())
                    EditedItems.Remove(removed);
            if (!EditedItems.Any())
                ResetIsDirty();
            RefreshProperty(nameof(SelectedItem));
        }

        public void HandleDisciplineChanged()
        {
            RefreshProperty(nameof(SelectedItem));
        }

        /// <summary>
        /// A checked or unchecked category changes the selected filters.
        /// </summary>
        public void HandleCategorySelectionChange(object sender)
        {
            if (!IsSelectionChanging && sender != null)
                SetIsDirty();
        }
    }
}
