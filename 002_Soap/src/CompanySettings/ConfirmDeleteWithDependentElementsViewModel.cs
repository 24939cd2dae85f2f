using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.MVVM;
using Soap.VisualHierarchy;

namespace Soap.CompanySettings
{
    /// <summary>
    /// Asks before a delete that takes dependent elements with it: lists those elements and
    /// whether a callout among them is to be kept as an independent view.
    /// </summary>
    public class ConfirmDeleteWithDependentElementsViewModel : ViewModelBase
    {
        private List<PropertyHierarchyItem> selectedItems;
        private bool makeCalloutIndependent;

        private ConfirmDeleteWithDependentElementsViewModel()
        {
            ProceedWithActionCommand = new ActionRelayCommand(ConfirmDialog);
        }

        public static ConfirmDeleteWithDependentElementsViewModel Create(Document document, IEnumerable<ElementId> dependentElements, bool sendEmail, bool showDependentViews, bool isDeletingView, bool isDeletingSheetOrSchedule, bool strikeOutFloors)
        {
            return new ConfirmDeleteWithDependentElementsViewModel
            {
                Document = document,
                DependentElements = dependentElements?.Select(x => document?.GetElement(x)).Where(x => x != null).ToList() ?? new List<Element>(),
                SendEmail = sendEmail,
                ShowDependentViews = showDependentViews,
                IsDeletingView = isDeletingView,
                IsDeletingSheetOrSchedule = isDeletingSheetOrSchedule,
                StrikeOutFloors = strikeOutFloors
            };
        }

        public Document Document { get; private set; }

        public List<Element> DependentElements { get; private set; }

        public bool SendEmail { get; private set; }

        public bool ShowDependentViews { get; private set; }

        public bool IsDeletingView { get; private set; }

        public bool IsDeletingSheetOrSchedule { get; private set; }

        public bool StrikeOutFloors { get; private set; }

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

        public List<PropertyHierarchyItem> SelectedItems
        {
            get => selectedItems;
            set
            {
                if (Equals(selectedItems, value)) return;
                selectedItems = value;
                RefreshProperty(nameof(SelectedItems));
            }
        }

        public ActionRelayCommand ProceedWithActionCommand { get; }
    }
}
