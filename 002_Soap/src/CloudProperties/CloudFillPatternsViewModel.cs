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
using Soap.Utils;

namespace Soap.CloudProperties
{
    /// <summary>
    /// View model of CloudFillPatternsView: the company's fill patterns (or a preview subset) with
    /// download into the project, rename and delete.
    /// </summary>
    public class CloudFillPatternsViewModel : CloudPropertiesListViewModelBase
    {
        CloudFillPatternsViewModel(PropertyExplorerContext context, Document document, List<IPropertyItem> previewItems,
            IAssociatedWindow associatedWindow, CloudDocumentLazyLoad allCloudProperties)
            : base(PropertyType.FillPattern, context, document, previewItems, associatedWindow, allCloudProperties)
        {
        }

        public static CloudFillPatternsViewModel Create_forPreview(PropertyExplorerContext context, Document document,
            List<IPropertyItem> previewFillPatterns, IAssociatedWindow associatedWindow, CloudDocumentLazyLoad allCloudProperties)
        {
            return new CloudFillPatternsViewModel(context, document, previewFillPatterns, associatedWindow, allCloudProperties);
        }

        public static CloudFillPatternsViewModel Create(Document document, IAssociatedWindow associatedWindow)
        {
            var context = PropertyExplorerContextFactory.Create_ForCloudProperties(document, ListUtils.New(PropertyType.FillPattern),
                associatedWindow.GetWindow().Dispatcher, withRedraw: false);
            PropertyExplorerContextFactory.PopulateData_CloudPropertiesContext(context, new CloudDocument(null, null), document, null);
            return new CloudFillPatternsViewModel(context, document, null, associatedWindow, null);
        }

        public void AddFilterForPreviewFillPattern() => AddFilterForPreview();

        public List<IPropertyItem> FillPatternsList => PropertyItemList.Where(x => IsPreview || x.UPI?.FillPatternTargetType == (IsShowModelPatterns ? FillPatternTarget.Model : FillPatternTarget.Drafting)).ToList();
        protected override string ListAliasName => nameof(FillPatternsList);

        public bool HideFillPatternsInProject { get => HideInProject; set => HideInProject = value; }
        public bool IsIncludeGenericFillPatterns { get => IsIncludeGeneric; set => IsIncludeGeneric = value; }
        public bool IsIncludeMetricFillPatterns { get => IsIncludeMetric; set => IsIncludeMetric = value; }
        public bool IsIncludeImperialFillPatterns { get => IsIncludeImperial; set => IsIncludeImperial = value; }

        public ActionRelayCommand DownloadFillPatternInToProjectCommand => DownloadCommand;
        public ActionRelayCommand RenameFillPatternCommand => RenameCommand;
        public ActionRelayCommand DeleteFillPatternCommand => DeleteCommand;

        private bool _isShowModelPatterns = true;

        /// <summary>
        /// Model or drafting patterns; the company list is fetched again for the one chosen.
        /// </summary>
        public bool IsShowModelPatterns { get => _isShowModelPatterns; set { _isShowModelPatterns = value; LoadPagedData(); } }

        /// <summary>
        /// Fetches the first page again with the current search text.
        /// </summary>
        public void GetAsyncPagedFillPatternData() => LoadPagedData();

        protected override IPagedDataResponse<CloudProperty> GetPagedData(string continuationToken,
            string customPagingContinuationCode, int skipCount, int pageSize)
        {
            return MelreNixAppHelper.Instance.GetCloudFillPatternsPagedAsync(IsSortByCreatedDate, IsSortByName, IsSortByCreatedDate, IsSortByAuthor,
                IsIncludeGeneric, IsIncludeMetric, IsIncludeImperial, IsShowModelPatterns, SearchText, continuationToken, customPagingContinuationCode,
                skipCount, pageSize, CancellationToken.None, WorkspaceGuid).ConfigureAwait(false).GetAwaiter().GetResult();
        }
    }
}
