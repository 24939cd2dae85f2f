using System.Collections.Generic;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using MelreNix.Model;
using Soap.GuardianPropertyContract;
using Soap.MVVM;
using Soap.NewDocLoader.Entity;
using Soap.NewDocLoader.Explorer;

namespace Soap.ProjectProperties
{
    /// <summary>
    /// View model of ProjectFillPatternView: the project's fill patterns (or a preview subset)
    /// with upload, sync, rename and delete.
    /// </summary>
    public class ProjectFillPatternViewModel : ProjectPropertiesListViewModelBase
    {
        ProjectFillPatternViewModel(PropertyExplorerContext context, IAssociatedWindow associatedWindow,
            List<IPropertyItem> previewFillPatterns, bool performInitOperations, bool isForUploadAndSync = true)
            : base(PropertyType.FillPattern, context, associatedWindow, previewFillPatterns, performInitOperations, isForUploadAndSync)
        {
        }

        public static ProjectFillPatternViewModel Create_forPreview(PropertyExplorerContext context,
            List<IPropertyItem> previewFillPatterns, IAssociatedWindow associatedWindow)
        {
            return new ProjectFillPatternViewModel(context, associatedWindow, previewFillPatterns, false);
        }

        public static ProjectFillPatternViewModel Create_forAllFillPatterns(Document document,
            IAssociatedWindow associatedWindow, bool isForUploadAndSync = true)
        {
            return new ProjectFillPatternViewModel(
                PropertyExplorerContextFactory.Create_ForSinglePropertyType(document, PropertyType.FillPattern),
                associatedWindow, null, true, isForUploadAndSync);
        }

        public static Task PopulateSyncInfoForAllElementsAsync(ISyncDataProvider syncDataProvider,
            IEnumerable<IPropertyItem> allFillPatternsInProject)
        {
            return GuardianPropertyOperations.PopulateSyncInfoForAllElementsAsync(syncDataProvider, allFillPatternsInProject, null);
        }

        public List<IPropertyItem> FillPatternList => PropertyItemList;
        protected override string ListAliasName => nameof(FillPatternList);

        public bool HideFillPatternsInCloud
        {
            get => HideInCloud;
            set => HideInCloud = value;
        }

        public ActionRelayCommand FilterForHideCloudPropertiesCommand => HideCloudPropertiesCommand;
        public ActionRelayCommand DeleteFillPatternFromProjectCommand => DeleteCommand;
        public ActionRelayCommand RenameFillPatternCommand => RenameCommand;
    }
}
