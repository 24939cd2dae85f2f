using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using MelreNix.Model;
using Soap.CloudProperties;
using Soap.GuardianLists.DisplayObject;
using Soap.GuardianPropertyContract;
using Soap.Mapping;
using Soap.MVVM;
using Soap.NewDocLoader.Explorer;
using Soap.Revit.BuiltInItemCollection;

namespace Soap.ProjectProperties
{
    /// <summary>
    /// View model of ProjectSharedParametersView: the shared parameters of the project or family
    /// (or a preview subset) with upload, sync, rename and delete.
    /// </summary>
    public class ProjectSharedParametersViewModel : ProjectPropertiesListViewModelBase
    {
        ProjectSharedParametersViewModel(PropertyExplorerContext context, IAssociatedWindow associatedWindow,
            List<IPropertyItem> previewSharedParameters, bool performInitOperations)
            : base(PropertyType.SharedParameter, context, associatedWindow, previewSharedParameters, performInitOperations)
        {
            IsFamilyDocument = RevitDocument?.IsFamilyDocument == true;
            Disciplines.ForEach(x => x.PropertyChanged += (s, e) => RefreshProperty(nameof(CategoryNodes)));
            CheckAllCategoriesCommand = new ActionRelayCommand(() => CheckCategories(true));
            CheckNoneCategoriesCommand = new ActionRelayCommand(() => CheckCategories(false));
            ApplySharedParameterChangesCommand = new ActionRelayCommand(ApplySharedParameterChanges, () => IsDirty);
        }

        public static ProjectSharedParametersViewModel Create(Document document, IAssociatedWindow associatedWindow)
        {
            return new ProjectSharedParametersViewModel(
                PropertyExplorerContextFactory.Create_ForSinglePropertyType(document, PropertyType.SharedParameter),
                associatedWindow, null, true);
        }

        public static ProjectSharedParametersViewModel Create(PropertyExplorerContext context,
            List<IPropertyItem> previewSharedParameters, IAssociatedWindow associatedWindow)
        {
            return new ProjectSharedParametersViewModel(context, associatedWindow, previewSharedParameters, false);
        }

        public bool IsFamilyDocument { get; }

        /// <summary>
        /// Width the family window is centred with.
        /// </summary>
        public double WindowWidth { get; set; } = 600;

        public List<IPropertyItem> SharedParameterProperties => PropertyItemList;
        protected override string ListAliasName => nameof(SharedParameterProperties);

        public bool HideSharedParametersInCloud
        {
            get => HideInCloud;
            set => HideInCloud = value;
        }

        public ActionRelayParameterCommand SetSortByOptionsCommand => SortByFilterOptionCommand;
        public ActionRelayCommand DeleteSharedParameterCommand => DeleteCommand;
        public ActionRelayCommand RenameSharedParameterCommand => RenameCommand;
        public ActionRelayCommand UploadOrSyncSharedParametersCommand => ProceedWithPrimaryActionCommand;
        public ActionRelayCommand CheckAllCategoriesCommand { get; }
        public ActionRelayCommand CheckNoneCategoriesCommand { get; }
        public ActionRelayCommand ApplySharedParameterChangesCommand { get; }

        public List<KeyValueBasedDisplayObject<string>> ParameterGroups { get; } = ParameterAdapter.GetParameterGroupList();

        /// <summary>
        /// The group of the first selected parameter; a group picked goes to every selected parameter.
        /// </summary>
        public string SelectedGroupId
        {
            get => SelectedItem?.GuardianPropertyRepresentation?.ParameterDetails?.GuardianParameterDefinition?.GroupId;
            set
            {
                if (IsSelectionChanging) return;
                foreach (var definition in SelectedPropertyItems.Select(x => x.GuardianPropertyRepresentation?.ParameterDetails?.GuardianParameterDefinition).Where(x => x != null))
                    definition.GroupId = value;
            }
        }

        /// <summary>
        /// The disciplines of RevitCategories' groups, all checked at first.
        /// </summary>
        public List<ViewFilterCategoryNode> Disciplines { get; } = ViewFilterCategoryNode.DisciplineNames.Select(x => new ViewFilterCategoryNode(0, x, x, true)).ToList();

        /// <summary>
        /// The categories of the groups that hold a checked discipline ("AS" is Architecture and
        /// Structure, "*" any), checked where the first selected parameter is bound to them.
        /// </summary>
        public List<ViewFilterCategoryNode> CategoryNodes
        {
            get
            {
                var letters = string.Concat(Disciplines.Where(x => x.IsSelected).Select(x => x.Name[0]));
                var held = SelectedItem?.GuardianPropertyRepresentation?.ParameterDetails?.Categories?.Select(x => x.CategoryId).ToList() ?? new List<long?>();
                return RevitCategories.DisciplinewiseCategoryList.Where(g => ViewFilterCategoryNode.DisciplineLetters(g.Key).Any(letters.Contains))
                    .SelectMany(g => g.Value).OrderBy(x => x.Value)
                    .Select(x => new ViewFilterCategoryNode(x.Key, x.Value, x.Value, held.Contains(x.Key))).ToList();
            }
        }

        public void HandleSharedParameterSelectionChanged()
        {
            RefreshProperty(nameof(SelectedItem));
            OnPropertyChanged(nameof(SelectedGroupId), nameof(CategoryNodes));
        }

        /// <summary>
        /// A group or category shown for a newly selected parameter is no edit.
        /// </summary>
        public new void SetIsDirty()
        {
            if (!IsSelectionChanging)
                base.SetIsDirty();
        }

        public void HandleDisciplineChanged()
        {
            RefreshProperty(nameof(SelectedItem));
        }

        /// <summary>
        /// A checked or unchecked category is added to or removed from the selected parameters.
        /// </summary>
        public void HandleCategorySelectionChange(object sender)
        {
            if (IsSelectionChanging || !(sender is System.Windows.Controls.CheckBox box) || !(box.DataContext is ViewFilterCategoryNode node) || node.IsSelected == (box.IsChecked == true))
                return;
            SetCategoryChecked(node, box.IsChecked == true);
        }

        private void CheckCategories(bool isChecked)
        {
            CategoryNodes.ForEach(x => SetCategoryChecked(x, isChecked));
            RefreshProperty(nameof(CategoryNodes));
        }

        private void SetCategoryChecked(ViewFilterCategoryNode node, bool isChecked)
        {
            node.IsSelected = isChecked;
            foreach (var details in SelectedPropertyItems.Select(x => x.GuardianPropertyRepresentation?.ParameterDetails).Where(x => x != null))
                details.Categories = node.CheckIn(details.Categories, isChecked);
            SetIsDirty();
        }

        /// <summary>
        /// Writes the edited parameters' group and categories into the project in one transaction,
        /// then reloads their sync state.
        /// </summary>
        private void ApplySharedParameterChanges()
        {
            var edited = EditedItems.ToList();
            if (!edited.Any()) return;
            using (var tran = new Transaction(RevitDocument))
            {
                tran.Start(Properties.Resources.Guardian_Transaction_SharedParameters);
                foreach (var item in edited)
                    ParameterAdapter.Update(RevitDocument, item.GetRevitElement() as ParameterElement, item.GuardianPropertyRepresentation, null, new PropertySaveOptions { SaveContent = true });
                tran.Commit();
            }
            edited.ForEach(x => ((ISyncable)x).ResetSyncItems(true, true));
            SyncDataProvider?.PopulateSyncItems(edited, true);
            ResetIsDirty();
            RefreshList();
        }
    }
}
