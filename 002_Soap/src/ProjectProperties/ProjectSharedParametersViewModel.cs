using System.Collections.Generic;
using Autodesk.Revit.DB;
using MelreNix.Model;
using Soap.GuardianPropertyContract;
using Soap.MVVM;
using Soap.NewDocLoader.Explorer;

namespace Soap.ProjectProperties
{
    /// <summary>
    /// View model of ProjectSharedParametersView: the shared parameters of the project or family
    /// (or a preview subset) with upload, sync, rename and delete.
    /// </summary>
    public class ProjectSharedParametersViewModel : ProjectPropertiesListViewModelBase
    {
        ProjectSharedParametersViewModel(PropertyExplorerContext context, IAssociatedWindow associatedWindow,
            List<IPropertyItem> previewSharedParameters, bool performInitOperations)
            : base(PropertyType.SharedParameter, context, associatedWindow, previewSharedParameters, performInitOperations)
        {
            IsFamilyDocument = RevitDocument?.IsFamilyDocument == true;
        }

        public static ProjectSharedParametersViewModel Create(Document document, IAssociatedWindow associatedWindow)
        {
            return new ProjectSharedParametersViewModel(
                PropertyExplorerContextFactory.Create_ForSinglePropertyType(document, PropertyType.SharedParameter),
                associatedWindow, null, true);
        }

        public static ProjectSharedParametersViewModel Create(PropertyExplorerContext context,
            List<IPropertyItem> previewSharedParameters, IAssociatedWindow associatedWindow)
        {
            return new ProjectSharedParametersViewModel(context, associatedWindow, previewSharedParameters, false);
        }

        public bool IsFamilyDocument { get; }

        /// <summary>
        /// Width the family window is centred with.
        /// </summary>
        public double WindowWidth { get; set; } = 600;

        public List<IPropertyItem> SharedParameterProperties => PropertyItemList;
        protected override string ListAliasName => nameof(SharedParameterProperties);

        public bool HideSharedParametersInCloud
        {
            get => HideInCloud;
            set => HideInCloud = value;
        }

        public ActionRelayParameterCommand SetSortByOptionsCommand => SortByFilterOptionCommand;
        public ActionRelayCommand DeleteSharedParameterCommand => DeleteCommand;
        public ActionRelayCommand RenameSharedParameterCommand => RenameCommand;
        public ActionRelayCommand UploadOrSyncSharedParametersCommand => ProceedWithPrimaryActionCommand;
        public ActionRelayCommand ShowSharedParameterHistoryCommand => HistoryCommand;

        public void HandleSharedParameterSelectionChanged()
        {
            RefreshProperty(nameof(SelectedItem));
        }

        public void HandleDisciplineChanged()
        {
            RefreshProperty(nameof(SelectedItem));
        }

        public void HandleCategorySelectionChange(object sender)
        {
            if (!IsSelectionChanging && sender != null)
                SetIsDirty();
        }
    }
}
