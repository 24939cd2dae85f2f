using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Autodesk.Revit.DB;
using MelreNix.Model;
using Soap.CloudProperties.Models;
using Soap.GuardianPropertyContract;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;
using Soap.NewDocLoader.Explorer;
using Soap.ProjectProperties;
using Soap.Utils;

namespace Soap.CloudProperties
{
    /// <summary>
    /// View model of CloudViewFiltersView: the company's view filters (or a preview subset) with
    /// download into the project, and the category and filter rule editor whose changes Apply saves to the company.
    /// </summary>
    public class CloudViewFiltersViewModel : CloudPropertiesListViewModelBase
    {
        private List<ViewFilterCategoryNode> _groupNodes;

        CloudViewFiltersViewModel(PropertyExplorerContext context, Document document, List<IPropertyItem> previewItems,
            IAssociatedWindow associatedWindow, CloudDocumentLazyLoad allCloudProperties)
            : base(PropertyType.ViewFilter, context, document, previewItems, associatedWindow, allCloudProperties)
        {
            CheckAllCategoriesCommand = new ActionRelayCommand(() => SetCategories(FilterCategories, true), () => SelectedItem != null);
            CheckNoneCategoriesCommand = new ActionRelayCommand(() => SetCategories(FilterCategories, false), () => SelectedItem != null);
            ApplyChangesCommand = new ActionRelayCommand(ApplyChanges, () => IsDirty);
        }

        public static CloudViewFiltersViewModel Create_forPreview(PropertyExplorerContext context, Document document,
            List<IPropertyItem> previewViewFilters, IAssociatedWindow associatedWindow, CloudDocumentLazyLoad allCloudProperties)
        {
            return new CloudViewFiltersViewModel(context, document, previewViewFilters, associatedWindow, allCloudProperties);
        }

        public static CloudViewFiltersViewModel Create(Document document, IAssociatedWindow associatedWindow)
        {
            var context = PropertyExplorerContextFactory.Create_ForCloudProperties(document, ListUtils.New(PropertyType.ViewFilter),
                associatedWindow.GetWindow().Dispatcher, withRedraw: false);
            PropertyExplorerContextFactory.PopulateData_CloudPropertiesContext(context, new CloudDocument(null, null), document, null);
            return new CloudViewFiltersViewModel(context, document, null, associatedWindow, null);
        }

        public void AddFilterForPreviewViewFilter() => AddFilterForPreview();

        public List<IPropertyItem> ViewFiltersList => PropertyItemList;
        protected override string ListAliasName => nameof(ViewFiltersList);

        public bool HideViewFiltersInProject { get => HideInProject; set => HideInProject = value; }
        public bool IsIncludeGenericViewFilters { get => IsIncludeGeneric; set => IsIncludeGeneric = value; }
        public bool IsIncludeMetricViewFilters { get => IsIncludeMetric; set => IsIncludeMetric = value; }
        public bool IsIncludeImperialViewFilters { get => IsIncludeImperial; set => IsIncludeImperial = value; }

        public ActionRelayCommand DownloadViewFilterInProjectCommand => DownloadCommand;
        public ActionRelayCommand CheckAllCategoriesCommand { get; }
        public ActionRelayCommand CheckNoneCategoriesCommand { get; }
        public ActionRelayCommand ApplyChangesCommand { get; }

        /// <summary>
        /// The discipline groups of RevitCategories ("AS" is Architecture and Structure, "*" every discipline);
        /// unchecking one hides the categories only it holds.
        /// </summary>
        public List<ViewFilterCategoryNode> CategoryGroupNodes => _groupNodes ??= ViewFilterCategoryNode.CreateGroupNodes(() => RefreshProperty(nameof(FilterCategories)));

        /// <summary>
        /// The project's filterable categories in a checked group (or in none), checked where the first
        /// selected filter holds them.
        /// </summary>
        public List<ViewFilterCategoryNode> FilterCategories =>
            ViewFilterCategoryNode.CreateCategoryNodes(RevitDocument, CategoryGroupNodes, SelectedItem?.GuardianPropertyRepresentation?.ViewFilterDetails?.Categories);

        /// <summary>
        /// Filters that lost the selection drop out of the edited set.
        /// </summary>
        public void HandleViewFilterSelectionChanged(System.Collections.IList removedItems)
        {
            if (removedItems != null)
                foreach (var removed in removedItems)
                    EditedItems.Remove(removed as IPropertyItem);
            if (EditedItems.Count == 0)
                ResetIsDirty();
            RefreshProperty(nameof(SelectedItem));
            RefreshProperty(nameof(FilterCategories));
        }

        /// <summary>
        /// A checked or unchecked category is added to or removed from the selected filters.
        /// </summary>
        public new void HandleCategorySelectionChange(object sender)
        {
            if (IsSelectionChanging || !(sender is System.Windows.Controls.CheckBox box) || !(box.DataContext is ViewFilterCategoryNode node) || node.IsSelected == (box.IsChecked == true))
                return;
            node.IsSelected = box.IsChecked == true;
            SetCategories(new[] { node }, node.IsSelected);
        }

        private void SetCategories(IEnumerable<ViewFilterCategoryNode> nodes, bool isChecked)
        {
            foreach (var details in SelectedPropertyItems.Select(x => x.GuardianPropertyRepresentation?.ViewFilterDetails).Where(x => x != null))
                foreach (var node in nodes)
                    details.Categories = node.CheckIn(details.Categories, isChecked);
            SetIsDirty();
            RefreshProperty(nameof(FilterCategories));
        }

        /// <summary>
        /// Saves the edited filters to the company.
        /// </summary>
        private void ApplyChanges()
        {
            foreach (var item in EditedItems.ToList())
                (item as CloudEntity)?.UpdateCloudPropertyDetailsToCloud(item, AssociatedWindow?.GetWindow()).ConfigureAwait(false);
            ResetIsDirty();
            RefreshList();
        }

        protected override IPagedDataResponse<CloudProperty> GetPagedData(string continuationToken,
            string customPagingContinuationCode, int skipCount, int pageSize)
        {
            return MelreNixAppHelper.Instance.GetCloudViewFiltersPagedAsync(IsSortByCreatedDate, IsSortByName, IsSortByCreatedDate, IsSortByAuthor,
                IsIncludeGeneric, IsIncludeMetric, IsIncludeImperial, SearchText, continuationToken, customPagingContinuationCode,
                skipCount, pageSize, CancellationToken.None, WorkspaceGuid).ConfigureAwait(false).GetAwaiter().GetResult();
        }
    }
}
