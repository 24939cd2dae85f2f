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
    /// View model of CloudSystemFamilyTypesView: the company's system family types (or a preview subset) with
    /// download into the project.
    /// </summary>
    public class CloudSystemFamilyTypesViewModel : CloudPropertiesListViewModelBase
    {
        CloudSystemFamilyTypesViewModel(PropertyExplorerContext context, Document document, List<IPropertyItem> previewItems,
            IAssociatedWindow associatedWindow, CloudDocumentLazyLoad allCloudProperties)
            : base(PropertyType.SystemFamily, context, document, previewItems, associatedWindow, allCloudProperties)
        {
        }

        public static CloudSystemFamilyTypesViewModel Create_forPreview(PropertyExplorerContext context, Document document,
            List<IPropertyItem> previewSystemFamilyTypes, IAssociatedWindow associatedWindow, CloudDocumentLazyLoad allCloudProperties)
        {
            return new CloudSystemFamilyTypesViewModel(context, document, previewSystemFamilyTypes, associatedWindow, allCloudProperties);
        }

        public static CloudSystemFamilyTypesViewModel Create(Document document, IAssociatedWindow associatedWindow)
        {
            var context = PropertyExplorerContextFactory.Create_ForCloudProperties(document, ListUtils.New(PropertyType.SystemFamily),
                associatedWindow.GetWindow().Dispatcher, withRedraw: false);
            PropertyExplorerContextFactory.PopulateData_CloudPropertiesContext(context, new CloudDocument(null, null), document, null);
            return new CloudSystemFamilyTypesViewModel(context, document, null, associatedWindow, null);
        }


        public List<IPropertyItem> SystemFamilyTypesList => PropertyItemList;
        protected override string ListAliasName => nameof(SystemFamilyTypesList);

        public bool HideSystemFamilyTypesInProject { get => HideInProject; set => HideInProject = value; }
        public bool IsIncludeGenericSystemFamilyTypes { get => IsIncludeGeneric; set => IsIncludeGeneric = value; }
        public bool IsIncludeMetricSystemFamilyTypes { get => IsIncludeMetric; set => IsIncludeMetric = value; }
        public bool IsIncludeImperialSystemFamilyTypes { get => IsIncludeImperial; set => IsIncludeImperial = value; }

        public ActionRelayCommand DownloadSystemFamilyTypeInProjectCommand => DownloadCommand;

        public void AddFilterForPreviewSystemFamily() => AddFilterForPreview();

        protected override IPagedDataResponse<CloudProperty> GetPagedData(string continuationToken,
            string customPagingContinuationCode, int skipCount, int pageSize)
        {
            return MelreNixAppHelper.Instance.GetCloudSystemFamilyTypesPagedAsync(IsSortByCreatedDate, IsSortByName, IsSortByCreatedDate, IsSortByAuthor,
                IsIncludeGeneric, IsIncludeMetric, IsIncludeImperial, SearchText, continuationToken, customPagingContinuationCode,
                skipCount, pageSize, CancellationToken.None, null, WorkspaceGuid).ConfigureAwait(false).GetAwaiter().GetResult();
        }
    }
}
