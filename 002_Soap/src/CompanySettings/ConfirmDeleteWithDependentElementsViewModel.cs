using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.MVVM;
using Soap.PropertyRepresentation;
using Soap.RevitKnowledgebase;
using Soap.VisualHierarchy;

namespace Soap.CompanySettings
{
    /// <summary>
    /// Asks before a delete that takes dependent elements with it: lists those elements and
    /// whether a callout among them is to be kept as an independent view.
    /// </summary>
    public class ConfirmDeleteWithDependentElementsViewModel : ViewModelBase
    {
        private bool makeCalloutIndependent;

        private ConfirmDeleteWithDependentElementsViewModel()
        {
            ProceedWithActionCommand = new ActionRelayCommand(ConfirmDialog);
        }

        public static ConfirmDeleteWithDependentElementsViewModel Create(Document document, IEnumerable<ElementId> dependentElements, bool sendEmail, bool showDependentViews, bool isDeletingView, bool isDeletingSheetOrSchedule, bool strikeOutFloors)
        {
            var viewModel = new ConfirmDeleteWithDependentElementsViewModel
            {
                Document = document,
                DependentElements = dependentElements?.Select(x => document?.GetElement(x)).Where(x => x != null).ToList() ?? new List<Element>()
            };
            viewModel.ItemList = viewModel.CreateItemList();
            return viewModel;
        }

        /// <summary>
        /// The tree of the elements the delete takes with it, grouped by kind as the intervention
        /// dialog groups them.
        /// </summary>
        private List<PropertyHierarchyItem> CreateItemList()
        {
            var displayContext = new PropertyDisplayContext();
            var groups = new List<PropertyHierarchyItem>();
            foreach (var element in DependentElements)
            {
                var info = RelatedElementInfo.Create(Document, element, true);
                var group = groups.FirstOrDefault(x => string.Equals(x.Caption, info.GroupCaption));
                if (group == null)
                {
                    group = new PropertyHierarchyItem(new ItemNode(info.GroupCaption, null), displayContext, true) { IsExpanded = true, Dependencies = new ObservableCollection<PropertyHierarchyItem>() };
                    groups.Add(group);
                }
                group.Dependencies.Add(new PropertyHierarchyItem(new ItemNode(info.DataCaption, null) { Rei = info }, displayContext, true));
            }
            return groups.OrderBy(x => x.Caption).ToList();
        }

        public List<PropertyHierarchyItem> ItemList { get; private set; }

        public Document Document { get; private set; }

        public List<Element> DependentElements { get; private set; }

        /// <summary>
        /// A callout of the deleted view is kept as a view of its own.
        /// </summary>
        public bool MakeCalloutIndependent
        {
            get => makeCalloutIndependent;
            set
            {
                if (makeCalloutIndependent == value) return;
                makeCalloutIndependent = value;
                RefreshProperty(nameof(MakeCalloutIndependent));
            }
        }

        public List<PropertyHierarchyItem> SelectedItems { get; set; }

        public ActionRelayCommand ProceedWithActionCommand { get; }
    }
}
