using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using MelreNix.Model;
using Soap.GuardianPropertyContract;
using Soap.Models;
using Soap.MVVM;
using Soap.NewDocLoader.Explorer;

namespace Soap.ProjectProperties
{
    /// <summary>
    /// View model of ProjectSystemFamilyTypesView: the project's system family types (or a
    /// preview subset) with upload, sync, rename and delete.
    /// </summary>
    public class ProjectSystemFamilyTypeViewModel : ProjectPropertiesListViewModelBase
    {
        ProjectSystemFamilyTypeViewModel(PropertyExplorerContext context, IAssociatedWindow associatedWindow,
            List<IPropertyItem> previewSystemFamilyTypes, bool performInitOperations)
            : base(PropertyType.SystemFamily, context, associatedWindow, previewSystemFamilyTypes, performInitOperations)
        {
        }

        public static ProjectSystemFamilyTypeViewModel Create(Document document, IAssociatedWindow associatedWindow)
        {
            return new ProjectSystemFamilyTypeViewModel(
                PropertyExplorerContextFactory.Create_ForSinglePropertyType(document, PropertyType.SystemFamily),
                associatedWindow, null, true);
        }

        public static ProjectSystemFamilyTypeViewModel CreateForPreview(PropertyExplorerContext context,
            List<IPropertyItem> previewSystemFamilyTypes, IAssociatedWindow associatedWindow)
        {
            return new ProjectSystemFamilyTypeViewModel(context, associatedWindow, previewSystemFamilyTypes, false);
        }

        /// <summary>
        /// Only the kinds that can be synced are listed.
        /// </summary>
        public List<IPropertyItem> SystemFamilyTypeList => PropertyItemList.Where(x =>
            GlobalSync.IsSyncablePropertyKind(x.GuardianPropertyRepresentation?.SystemFamilyTypeDetails?.GuardianPropertyKind ?? GuardianPropertyKinds.None)).ToList();
        protected override string ListAliasName => nameof(SystemFamilyTypeList);

        public bool HideSystemFamilyTypesInCloud
        {
            get => HideInCloud;
            set => HideInCloud = value;
        }

        public ActionRelayCommand DeleteSystemFamilyTypeCommand => DeleteCommand;
        public ActionRelayCommand RenameSystemFamilyTypeCommand => RenameCommand;
    }
}
