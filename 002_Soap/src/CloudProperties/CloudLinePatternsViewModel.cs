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
    /// View model of CloudLinePatternsView: the company's line patterns (or a preview subset) with
    /// download into the project.
    /// </summary>
    public class CloudLinePatternsViewModel : CloudPropertiesListViewModelBase
    {
        CloudLinePatternsViewModel(PropertyExplorerContext context, Document document, List<IPropertyItem> previewItems,
            IAssociatedWindow associatedWindow, CloudDocumentLazyLoad allCloudProperties)
            : base(PropertyType.LinePattern, context, document, previewItems, associatedWindow, allCloudProperties)
        {
        }

        public static CloudLinePatternsViewModel Create_forPreview(PropertyExplorerContext context, Document document,
            List<IPropertyItem> previewLinePatterns, IAssociatedWindow associatedWindow, CloudDocumentLazyLoad allCloudProperties)
        {
            return new CloudLinePatternsViewModel(context, document, previewLinePatterns, associatedWindow, allCloudProperties);
        }

        public static CloudLinePatternsViewModel Create(Document document, IAssociatedWindow associatedWindow)
        {
            var context = PropertyExplorerContextFactory.Create_ForCloudProperties(document, ListUtils.New(PropertyType.LinePattern),
                associatedWindow.GetWindow().Dispatcher, withRedraw: false);
            PropertyExplorerContextFactory.PopulateData_CloudPropertiesContext(context, new CloudDocument(null, null), document, null);
            return new CloudLinePatternsViewModel(context, document, null, associatedWindow, null);
        }

        public void AddFilterForPreviewLinePattern() => AddFilterForPreview();

        public List<IPropertyItem> LinePatternsList => PropertyItemList;
        protected override string ListAliasName => nameof(LinePatternsList);

        public bool HideLinePatternsInProject { get => HideInProject; set => HideInProject = value; }
        public bool IsIncludeGenericLinePatterns { get => IsIncludeGeneric; set => IsIncludeGeneric = value; }
        public bool IsIncludeMetricLinePatterns { get => IsIncludeMetric; set => IsIncludeMetric = value; }
        public bool IsIncludeImperialLinePatterns { get => IsIncludeImperial; set => IsIncludeImperial = value; }

        public ActionRelayCommand DownloadLinePatternInProjectCommand => DownloadCommand;

        protected override IPagedDataResponse<CloudProperty> GetPagedData(string continuationToken,
            string customPagingContinuationCode, int skipCount, int pageSize)
        {
            return MelreNixAppHelper.Instance.GetCloudLinePatternsPagedAsync(IsSortByCreatedDate, IsSortByName, IsSortByCreatedDate, IsSortByAuthor,
                IsIncludeGeneric, IsIncludeMetric, IsIncludeImperial, SearchText, continuationToken, customPagingContinuationCode,
                skipCount, pageSize, CancellationToken.None, WorkspaceGuid).ConfigureAwait(false).GetAwaiter().GetResult();
        }
    }
}
