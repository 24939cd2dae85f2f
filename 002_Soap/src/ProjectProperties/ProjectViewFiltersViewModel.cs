using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;
using MelreNix.Model;
using Soap.CloudProperties;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;
using Soap.NewDocLoader.Explorer;
using Soap.Revit.BuiltInItemCollection;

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
        private bool _includeHostCategoriesOnly;
        private bool _includeSubcategories;
        private List<ViewFilterCategoryNode> _groupNodes;

        ProjectViewFiltersViewModel(PropertyExplorerContext context, IAssociatedWindow associatedWindow,
            List<IPropertyItem> previewViewFilters, bool performInitOperations)
            : base(PropertyType.ViewFilter, context, associatedWindow, previewViewFilters, performInitOperations)
        {
            ApplyChangeOnlyViewFilterCommand = new ActionRelayCommand(ApplyViewFilterChanges, () => IsDirty);
            ChangeViewFilterCommand = new ActionRelayCommand(() => { ApplyViewFilterChanges(); AssociatedWindow?.GetWindow()?.Close(); });
            CheckAllCategoriesCommand = new ActionRelayCommand(() => CheckCategories(true));
            CheckNoneCategoriesCommand = new ActionRelayCommand(() => CheckCategories(false));
            CheckAllCategoryGroupsCommand = new ActionRelayCommand(() => CategoryGroupNodes.ForEach(x => x.IsSelected = true));
            CheckNoneCategoryGroupsCommand = new ActionRelayCommand(() => CategoryGroupNodes.ForEach(x => x.IsSelected = false));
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
        public ActionRelayParameterCommand ViewFilterSyncCommand => SyncActionCommand;
        /// <summary>
        /// OK writes the edited filters into the project and closes; Apply only writes them.
        /// </summary>
        public ActionRelayCommand ChangeViewFilterCommand { get; }
        public ActionRelayCommand ApplyChangeOnlyViewFilterCommand { get; }
        /// <summary>
        /// Check All / Check None: every node of the category tree, or of the category group tree.
        /// </summary>
        public ActionRelayCommand CheckAllCategoriesCommand { get; }
        public ActionRelayCommand CheckNoneCategoriesCommand { get; }
        public ActionRelayCommand CheckAllCategoryGroupsCommand { get; }
        public ActionRelayCommand CheckNoneCategoryGroupsCommand { get; }

        public bool SelectedArchitectural { get => _selectedArchitectural; set { _selectedArchitectural = value; OnPropertyChanged(nameof(SelectedArchitectural)); HandleDisciplineChanged(); } }
        public bool SelectedStructural { get => _selectedStructural; set { _selectedStructural = value; OnPropertyChanged(nameof(SelectedStructural)); HandleDisciplineChanged(); } }
        public bool SelectedMechanical { get => _selectedMechanical; set { _selectedMechanical = value; OnPropertyChanged(nameof(SelectedMechanical)); HandleDisciplineChanged(); } }
        public bool SelectedElectrical { get => _selectedElectrical; set { _selectedElectrical = value; OnPropertyChanged(nameof(SelectedElectrical)); HandleDisciplineChanged(); } }
        public bool SelectedPlumbing { get => _selectedPlumbing; set { _selectedPlumbing = value; OnPropertyChanged(nameof(SelectedPlumbing)); HandleDisciplineChanged(); } }
        public bool SelectedCoordination { get => _selectedCoordination; set { _selectedCoordination = value; OnPropertyChanged(nameof(SelectedCoordination)); HandleDisciplineChanged(); } }
        public bool IncludeHostCategoriesOnly { get => _includeHostCategoriesOnly; set { _includeHostCategoriesOnly = value; RefreshProperty(nameof(FilterRuleTreeViewRootItems)); } }
        public bool IncludeSubcategories { get => _includeSubcategories; set { _includeSubcategories = value; RefreshProperty(nameof(FilterRuleTreeViewRootItems)); } }

        /// <summary>
        /// A single linked filter syncs with its cloud counterpart; otherwise the selection is
        /// uploaded or synced.
        /// </summary>
        public Visibility ViewFilterSyncVisibility => SelectedPropertyItems.Count == 1 && SelectedItem.IsLinked ? Visibility.Visible : Visibility.Collapsed;
        public Visibility ViewFilterSingleSyncVisibility => ViewFilterSyncVisibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
        public string EditSyncTotalTimeString { get; private set; }
        public string EditSyncNetWorkTimeString { get; private set; }
        public Visibility ShowFullUploadDownloadTimes => EditSyncTotalTimeString == null ? Visibility.Collapsed : Visibility.Visible;

        /// <summary>
        /// The discipline groups of RevitCategories ("AS" is Architecture and Structure, "*" every
        /// discipline) that hold a checked discipline; Coordination takes them all, Plumbing is
        /// Piping.
        /// </summary>
        public List<ViewFilterCategoryNode> CategoryGroupNodes
        {
            get
            {
                _groupNodes ??= ViewFilterCategoryNode.CreateGroupNodes(() => RefreshProperty(nameof(FilterRuleTreeViewRootItems)));
                var checkedLetters = SelectedCoordination ? ViewFilterCategoryNode.DisciplineLetters("*") : string.Concat(new[] { SelectedArchitectural ? "A" : "", SelectedStructural ? "S" : "",
                    SelectedMechanical ? "M" : "", SelectedElectrical ? "E" : "", SelectedPlumbing ? "P" : "" });
                return _groupNodes.Where(x => ViewFilterCategoryNode.DisciplineLetters(x.Name).Any(checkedLetters.Contains)).ToList();
            }
        }

        /// <summary>
        /// The project's filterable categories in a checked group (or in none), checked where the
        /// first selected filter holds them.
        /// </summary>
        public List<ViewFilterCategoryNode> FilterRuleTreeViewRootItems => ViewFilterCategoryNode.CreateCategoryNodes(RevitDocument, CategoryGroupNodes,
            SelectedItem?.GuardianPropertyRepresentation?.ViewFilterDetails?.Categories, IncludeHostCategoriesOnly, IncludeSubcategories);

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
            OnPropertyChanged(nameof(FilterRuleTreeViewRootItems), nameof(ViewFilterSyncVisibility), nameof(ViewFilterSingleSyncVisibility));
        }

        public void HandleDisciplineChanged()
        {
            OnPropertyChanged(nameof(CategoryGroupNodes), nameof(FilterRuleTreeViewRootItems));
        }

        /// <summary>
        /// A checked or unchecked category is added to or removed from the selected filters.
        /// </summary>
        public void HandleCategorySelectionChange(object sender)
        {
            if (IsSelectionChanging || !(sender is System.Windows.Controls.CheckBox box) || !(box.DataContext is ViewFilterCategoryNode node) || node.IsSelected == (box.IsChecked == true))
                return;
            SetCategoryChecked(node, box.IsChecked == true);
        }

        /// <summary>
        /// Every category (and subcategory) node of the tree goes the way a click on its check box
        /// goes; the tree is then rebuilt from the selected filters.
        /// </summary>
        private void CheckCategories(bool isChecked)
        {
            foreach (var node in FilterRuleTreeViewRootItems.SelectMany(x => x.Children.Prepend(x)))
                SetCategoryChecked(node, isChecked);
            RefreshProperty(nameof(FilterRuleTreeViewRootItems));
        }

        private void SetCategoryChecked(ViewFilterCategoryNode node, bool isChecked)
        {
            node.IsSelected = isChecked;
            foreach (var details in SelectedPropertyItems.Select(x => x.GuardianPropertyRepresentation?.ViewFilterDetails).Where(x => x != null))
                details.Categories = node.CheckIn(details.Categories, isChecked);
            SetIsDirty();
        }

        /// <summary>
        /// Writes the edited filters' categories and rules into the project in one transaction,
        /// then reloads their sync state.
        /// </summary>
        private void ApplyViewFilterChanges()
        {
            var total = Stopwatch.StartNew();
            var edited = EditedItems.ToList();
            if (!edited.Any()) return;
            using (var tran = new Transaction(RevitDocument))
            {
                tran.Start(Properties.Resources.Guardian_Transaction_ViewFilters);
                foreach (var item in edited)
                    ViewFiltersAdapter.UpdateViewFilterInProject(RevitDocument, item.GetRevitElement() as ParameterFilterElement, item.GuardianPropertyRepresentation,
                        null, new PropertySaveOptions { SaveContent = true });
                tran.Commit();
            }
            var network = Stopwatch.StartNew();
            edited.ForEach(x => ((ISyncable)x).ResetSyncItems(true, true));
            SyncDataProvider?.PopulateSyncItems(edited, true);
            EditSyncNetWorkTimeString = network.Elapsed.ToString();
            EditSyncTotalTimeString = total.Elapsed.ToString();
            OnPropertyChanged(nameof(EditSyncNetWorkTimeString), nameof(EditSyncTotalTimeString), nameof(ShowFullUploadDownloadTimes));
            ResetIsDirty();
            RefreshList();
        }
    }

    /// <summary>
    /// A category (or discipline group) of the view filter editor with its check state.
    /// </summary>
    public class ViewFilterCategoryNode : NotifyPropertyBase
    {
        private bool _isSelected;

        public ViewFilterCategoryNode(long id, string name, string extendedGroupByName, bool isSelected)
        {
            Id = id;
            Name = name;
            ExtendedGroupByName = extendedGroupByName;
            _isSelected = isSelected;
        }

        public long Id { get; }
        public string Name { get; }
        public string ExtendedGroupByName { get; }
        public List<ViewFilterCategoryNode> Children { get; } = new List<ViewFilterCategoryNode>();
        public bool IsSelected { get => _isSelected; set { _isSelected = value; RefreshProperty(nameof(IsSelected)); } }

        /// <summary>
        /// The disciplines that name RevitCategories' groups, and the discipline letters of a group
        /// ("AS" is Architecture and Structure, "*" every discipline).
        /// </summary>
        public static List<string> DisciplineNames => RevitCategories.DisciplinewiseCategoryList.Keys.Where(x => x.Length > 1 && !x.All(char.IsUpper)).ToList();
        public static string DisciplineLetters(string key) => key == "*" ? string.Concat(DisciplineNames.Select(x => x[0])) : key.All(char.IsUpper) ? key : key.Substring(0, 1);

        /// <summary>
        /// A checked node for each group of RevitCategories, shown with its disciplines; changed runs when one is checked or unchecked.
        /// </summary>
        public static List<ViewFilterCategoryNode> CreateGroupNodes(System.Action changed)
        {
            var nodes = RevitCategories.DisciplinewiseCategoryList.Keys.Select(key => new ViewFilterCategoryNode(0, key,
                string.Join(", ", DisciplineNames.Where(x => DisciplineLetters(key).Contains(x[0]))), true)).ToList();
            nodes.ForEach(x => x.PropertyChanged += (s, e) => changed());
            return nodes;
        }

        /// <summary>
        /// The document's filterable categories in a checked group (or in none), checked where held.
        /// </summary>
        public static List<ViewFilterCategoryNode> CreateCategoryNodes(Document document, IEnumerable<ViewFilterCategoryNode> groupNodes,
            IEnumerable<GuardianCategory> held, bool hostCategoriesOnly = false, bool includeSubcategories = false)
        {
            var groups = groupNodes.Where(x => x.IsSelected).Select(x => RevitCategories.DisciplinewiseCategoryList[x.Name]).ToList();
            var filterable = new HashSet<long>(ParameterFilterUtilities.GetAllFilterableCategories().Select(x => x.GetIdValue()));
            var heldIds = held?.Select(x => x.CategoryId).ToList() ?? new List<long?>();
            ViewFilterCategoryNode Node(Category c) => new ViewFilterCategoryNode(c.Id.GetIdValue(), c.Name, c.Name, heldIds.Contains(c.Id.GetIdValue()));
            return document?.Settings.Categories.Cast<Category>()
                .Where(c => filterable.Contains(c.Id.GetIdValue()) && (!hostCategoriesOnly || c.CategoryType == CategoryType.Model))
                .Where(c => groups.Any(g => g.Any(x => x.Key == c.Id.GetIdValue())) || !RevitCategories.DisciplinewiseCategoryList.Values.Any(g => g.Any(x => x.Key == c.Id.GetIdValue())))
                .OrderBy(c => c.Name)
                .Select(c => { var node = Node(c); if (includeSubcategories) node.Children.AddRange(c.SubCategories.Cast<Category>().Select(Node)); return node; })
                .ToList();
        }

        /// <summary>
        /// The categories with this one added (checked) or left out (unchecked).
        /// </summary>
        public IList<GuardianCategory> CheckIn(IList<GuardianCategory> categories, bool isChecked)
        {
            var list = categories?.Where(x => x.CategoryId != Id).ToList() ?? new List<GuardianCategory>();
            if (isChecked)
                list.Add(new GuardianCategory(Id, Name));
            return list;
        }
    }
}
