using System.Collections.Generic;
using System.Threading;
using Autodesk.Revit.DB;
using MelreNix.Model;
using Soap.CloudProperties.Models;
using Soap.GuardianPropertyContract;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;
using Soap.NewDocLoader.Explorer;
using Soap.Utils;

namespace Soap.CloudProperties
{
    /// <summary>
    /// View model of CloudViewFiltersView: the company's view filters (or a preview subset) with
    /// download into the project.
    /// </summary>
    public class CloudViewFiltersViewModel : CloudPropertiesListViewModelBase
    {
        CloudViewFiltersViewModel(PropertyExplorerContext context, Document document, List<IPropertyItem> previewItems,
            IAssociatedWindow associatedWindow, CloudDocumentLazyLoad allCloudProperties)
            : base(PropertyType.ViewFilter, context, document, previewItems, associatedWindow, allCloudProperties)
        {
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
