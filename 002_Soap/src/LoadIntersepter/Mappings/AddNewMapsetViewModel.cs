using Soap.Models;
using Soap.MVVM;
using Soap.Properties;
using System.Collections.Generic;
using System.Linq;

namespace Soap.LoadIntersepter.Mappings
{
    /// <summary>
    /// Asks the name of a new mapping set (or of a copy of one); shown on construction. The name
    /// must be new among the existing sets, compared trimmed and ignoring case.
    /// </summary>
    public class AddNewMapsetViewModel : ViewModelBase
    {
        private readonly IList<MappingSet> existingMapsets;
        private string _newMapsetName;
        private string _validationMessage;

        public bool IsCopy { get; }
        public string Title => Resources.AddNewMapsetView_Title;
        public string Message => Resources.AddNewMapsetView_NewMapsetMessage;

        public string NewMapsetName
        {
            get => _newMapsetName;
            set => SetProperty(ref _newMapsetName, value);
        }

        public string ValidationMessage
        {
            get => _validationMessage;
            set => SetProperty(ref _validationMessage, value);
        }

        public ActionRelayCommand OkCommand { get; }

        public AddNewMapsetViewModel(IList<MappingSet> mapsets, IAssociatedWindow ownerWindow, bool isCopy, string newMapsetName)
        {
            existingMapsets = mapsets ?? new List<MappingSet>();
            IsCopy = isCopy;
            NewMapsetName = newMapsetName;
            OkCommand = new ActionRelayCommand(() => { DialogResult = true; AttemptCloseAssociatedWindow(true); }, CanCreate);

            var view = new AddNewMapsetView(ownerWindow?.GetWindow()) { DataContext = this };
            AssociatedWindow = view;
            view.ShowDialog();
            view.DataContext = null;
        }

        private bool CanCreate()
        {
            var name = NewMapsetName?.Trim();
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            var exists = existingMapsets.Any(x => string.Equals(x?.Name?.Trim(), name, System.StringComparison.InvariantCultureIgnoreCase));
            ValidationMessage = exists ? Resources.AddNewMapsetView_MapsetNameAlreadyExists : string.Empty;
            return !exists;
        }
    }
}
