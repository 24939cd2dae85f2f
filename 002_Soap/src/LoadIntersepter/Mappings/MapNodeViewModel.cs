using MelreNix.Model;
using Soap.GuardianPropertyContract;
using Soap.Mapping;
using Soap.MVVM;
using Soap.NewDocLoader.Explorer;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Soap.LoadIntersepter.Mappings
{
    /// <summary>
    /// The mapping dialog: shown on construction, it lists the destinations the context's
    /// document offers for the items; on OK every item is mapped to the chosen destination, saved
    /// or for this time only.
    /// </summary>
    public class MapNodeViewModel : ViewModelBase
    {
        private ElementOrCategoryWrapper _selectedDestination;
        private bool _createOneTimeMapping;

        public PropertyExplorerContext Context { get; }
        public List<IPropertyItem> Items { get; }
        public ObservableCollection<ElementOrCategoryWrapper> Destinations { get; }
        public string CriteriaDescription { get; }

        /// <summary>
        /// False when the mapping can only be made for this time (read-only mapping, locked
        /// configuration, or one-time mapping forced by the caller).
        /// </summary>
        public bool CanChooseSavedMapping { get; }

        public ElementOrCategoryWrapper SelectedDestination
        {
            get => _selectedDestination;
            set => SetProperty(ref _selectedDestination, value);
        }

        public bool CreateOneTimeMapping
        {
            get => _createOneTimeMapping;
            set => SetProperty(ref _createOneTimeMapping, value);
        }

        public ActionRelayCommand OkCommand { get; }

        public MapNodeViewModel(PropertyExplorerContext context, IEnumerable<IPropertyItem> items, IAssociatedWindow ownerWindow, bool limitFindContextToOne,
            bool forProjectProperties, ISyncDataProvider syncDataProvider, bool deferLoad, bool forIncomingProperties = false, bool isFamilyOnly = false,
            bool isMassSync = false, bool fromSuggestion = false, string searchText = null)
        {
            Context = context;
            Items = items?.Where(x => x != null).ToList() ?? new List<IPropertyItem>();

            var guardianPropertyManager = context?.GuardianPropertyManager;
            var destinationSet = Items.Any() ? guardianPropertyManager?.GetMappingElementsFromMainDocument(Items, forIncomingProperties) : null;
            Destinations = destinationSet?.ElementOrCategoryCollection ?? new ObservableCollection<ElementOrCategoryWrapper>();
            CriteriaDescription = destinationSet?.CriteriaDescription;

            CanChooseSavedMapping = guardianPropertyManager?.RestrictFunctionalityToOneTimeMapping != true
                                    && context?.InvocationContext?.InteractionMode_Mapping != GuardianInteractionMode.Readonly
                                    && guardianPropertyManager?.SessionMappingSet?.AreMappingConfigsLockedForCurrentProjectAdmin() != true;
            CreateOneTimeMapping = !CanChooseSavedMapping;
            OkCommand = new ActionRelayCommand(MapToSelectedDestination, () => SelectedDestination != null);

            var view = new MapNodeView(ownerWindow?.GetWindow()) { DataContext = this };
            AssociatedWindow = view;
            view.ShowDialog();
            view.DataContext = null;
        }

        private void MapToSelectedDestination()
        {
            var window = AssociatedWindow?.GetWindow();
            var destination = SelectedDestination?.GetPIwID();
            foreach (var item in Items)
            {
                item.CreateMappingTo(Context?.GuardianPropertyManager, destination, CreateOneTimeMapping, true, window, false);
            }

            DialogResult = true;
            window?.Close();
        }
    }
}
