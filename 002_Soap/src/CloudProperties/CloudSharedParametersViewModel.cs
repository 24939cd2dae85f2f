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
    /// View model of CloudSharedParametersView: the company's shared parameters (or a preview subset) with
    /// download into the project.
    /// </summary>
    public class CloudSharedParametersViewModel : CloudPropertiesListViewModelBase
    {
        CloudSharedParametersViewModel(PropertyExplorerContext context, Document document, List<IPropertyItem> previewItems,
            IAssociatedWindow associatedWindow, CloudDocumentLazyLoad allCloudProperties)
            : base(PropertyType.SharedParameter, context, document, previewItems, associatedWindow, allCloudProperties)
        {
        }

        public static CloudSharedParametersViewModel Create_forPreview(PropertyExplorerContext context, Document document,
            List<IPropertyItem> previewSharedParameters, IAssociatedWindow associatedWindow, CloudDocumentLazyLoad allCloudProperties)
        {
            return new CloudSharedParametersViewModel(context, document, previewSharedParameters, associatedWindow, allCloudProperties);
        }

        public static CloudSharedParametersViewModel Create(Document document, IAssociatedWindow associatedWindow)
        {
            var context = PropertyExplorerContextFactory.Create_ForCloudProperties(document, ListUtils.New(PropertyType.SharedParameter),
                associatedWindow.GetWindow().Dispatcher, withRedraw: false);
            PropertyExplorerContextFactory.PopulateData_CloudPropertiesContext(context, new CloudDocument(null, null), document, null);
            return new CloudSharedParametersViewModel(context, document, null, associatedWindow, null);
        }

        public void AddFilterForPreviewSharedParameter() => AddFilterForPreview();

        public List<IPropertyItem> SharedParametersList => PropertyItemList;
        protected override string ListAliasName => nameof(SharedParametersList);

        public bool HideSharedParametersInProject { get => HideInProject; set => HideInProject = value; }
        public bool IsIncludeGenericSharedParameters { get => IsIncludeGeneric; set => IsIncludeGeneric = value; }
        public bool IsIncludeMetricSharedParameters { get => IsIncludeMetric; set => IsIncludeMetric = value; }
        public bool IsIncludeImperialSharedParameters { get => IsIncludeImperial; set => IsIncludeImperial = value; }

        public ActionRelayCommand DownloadSharedParameterInProjectCommand => DownloadCommand;

        public void HandleSharedParameterSelectionChanged() => RefreshProperty(nameof(SelectedItem));

        protected override IPagedDataResponse<CloudProperty> GetPagedData(string continuationToken,
            string customPagingContinuationCode, int skipCount, int pageSize)
        {
            return MelreNixAppHelper.Instance.GetCloudSharedParametersPagedAsync(IsSortByCreatedDate, IsSortByName, IsSortByCreatedDate, IsSortByAuthor,
                IsIncludeGeneric, IsIncludeMetric, IsIncludeImperial, SearchText, continuationToken, customPagingContinuationCode,
                skipCount, pageSize, CancellationToken.None, WorkspaceGuid).ConfigureAwait(false).GetAwaiter().GetResult();
        }
    }
}
