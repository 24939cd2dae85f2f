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
using Soap.GuardianLists;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.Utils;
using static Soap.CustomControls.EditableComboBox;

namespace Soap.CloudProperties
{
    /// <summary>
    /// View model of CloudLineStylesView: the company's line styles (or a preview subset) with
    /// download into the project.
    /// </summary>
    public class CloudLineStylesViewModel : CloudPropertiesListViewModelBase
    {
        CloudLineStylesViewModel(PropertyExplorerContext context, Document document, List<IPropertyItem> previewItems,
            IAssociatedWindow associatedWindow, CloudDocumentLazyLoad allCloudProperties)
            : base(PropertyType.LineStyle, context, document, previewItems, associatedWindow, allCloudProperties)
        {
        }

        public static CloudLineStylesViewModel Create_forPreview(PropertyExplorerContext context, Document document,
            List<IPropertyItem> previewLineStyles, IAssociatedWindow associatedWindow, CloudDocumentLazyLoad allCloudProperties)
        {
            return new CloudLineStylesViewModel(context, document, previewLineStyles, associatedWindow, allCloudProperties);
        }

        public static CloudLineStylesViewModel Create(Document document, IAssociatedWindow associatedWindow)
        {
            var context = PropertyExplorerContextFactory.Create_ForCloudProperties(document, ListUtils.New(PropertyType.LineStyle),
                associatedWindow.GetWindow().Dispatcher, withRedraw: false);
            PropertyExplorerContextFactory.PopulateData_CloudPropertiesContext(context, new CloudDocument(null, null), document, null);
            return new CloudLineStylesViewModel(context, document, null, associatedWindow, null);
        }

        public void AddFilterForPreviewLineStyle() => AddFilterForPreview();

        public List<IPropertyItem> LineStylesList => PropertyItemList;
        protected override string ListAliasName => nameof(LineStylesList);

        public bool HideLineStylesInProject { get => HideInProject; set => HideInProject = value; }
        public bool IsIncludeGenericLineStyles { get => IsIncludeGeneric; set => IsIncludeGeneric = value; }
        public bool IsIncludeMetricLineStyles { get => IsIncludeMetric; set => IsIncludeMetric = value; }
        public bool IsIncludeImperialLineStyles { get => IsIncludeImperial; set => IsIncludeImperial = value; }

        public ActionRelayCommand DownloadLineStyleInProjectCommand => DownloadCommand;

        /// <summary>
        /// The weights 1 to 16 and the patterns (Solid, then the project's by name) a style can be given.
        /// </summary>
        public IEnumerable<IDisplayObject> WeightList { get; } = DisplayObjectUtils.GetGuardianListFromStringList(Enumerable.Range(1, 16).Select(x => x.ToString()).ToList());
        public IEnumerable<IDisplayObject> LinePatterns => DisplayObjectUtils.GetGuardianListFromStringList(new[] { Properties.Resources.Solid }
            .Concat(ElementStore.GetAllLinePatterns(RevitDocument).Select(x => x.Name).OrderBy(x => x)).ToList());

        /// <summary>
        /// Applies the chosen weight to every selected style and saves each one to the cloud.
        /// IsEditing brackets the loop so the view's selection handlers ignore the bulk change.
        /// </summary>
        public void EditLineWeight(object lineWeight)
        {
            if (lineWeight == null || !int.TryParse(lineWeight.ToString(), out var weight)) return;
            EditSelectedLineStyles(details => details.LineWeight = weight);
        }

        public void EditLinePattern(object linePatternName)
        {
            if (linePatternName == null) return;
            EditSelectedLineStyles(details => details.LinePatternName = linePatternName.ToString());
        }

        public void HandleLineStyleSelectionChanged() => RefreshProperty(nameof(SelectedItem));

        private void EditSelectedLineStyles(System.Action<LineStylePropertyDetails> edit)
        {
            IsEditing = true;
            foreach (var lineStyle in SelectedPropertyItems)
            {
                var details = lineStyle.GuardianPropertyRepresentation?.LineStyleDetails;
                if (details == null) continue;
                edit(details);
                (lineStyle as CloudEntity)?.UpdateCloudPropertyDetailsToCloud(lineStyle, AssociatedWindow?.GetWindow()).ConfigureAwait(false);
            }
            IsEditing = false;
            ResetIsDirty();
            RefreshProperty(nameof(SelectedItemList));
        }

        protected override IPagedDataResponse<CloudProperty> GetPagedData(string continuationToken,
            string customPagingContinuationCode, int skipCount, int pageSize)
        {
            return MelreNixAppHelper.Instance.GetCloudLineStylesPagedAsync(IsSortByCreatedDate, IsSortByName, IsSortByCreatedDate, IsSortByAuthor,
                IsIncludeGeneric, IsIncludeMetric, IsIncludeImperial, SearchText, continuationToken, customPagingContinuationCode,
                skipCount, pageSize, CancellationToken.None, WorkspaceGuid).ConfigureAwait(false).GetAwaiter().GetResult();
        }
    }
}
