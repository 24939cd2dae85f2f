using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;

namespace Soap.CompanySettings
{
    /// <summary>
    /// Picks Revit commands to add to the command settings: the master command list less the
    /// commands already there.
    /// </summary>
    public class AddPostableCommandViewModel : ViewModelBase
    {
        private List<MasterPostableCommandInfo> masterPostableCommandList;
        private ObservableCollection<MasterPostableCommandInfo> selectedMasterPostableCommandList = new();
        private bool isAnyCommandSelected;

        public static AddPostableCommandViewModel Create(List<string> existingCommandCodes)
        {
            var masterCommands = MelreNixAppHelper.Instance.GetAndCacheMasterPostableCommands().ConfigureAwait(false).GetAwaiter().GetResult();
            return new AddPostableCommandViewModel
            {
                MasterPostableCommandList = masterCommands?
                    .Where(x => existingCommandCodes?.Contains(x.CommandCode) != true)
                    .OrderBy(x => x.Name)
                    .ToList() ?? new List<MasterPostableCommandInfo>()
            };
        }

        public List<MasterPostableCommandInfo> MasterPostableCommandList
        {
            get => masterPostableCommandList;
            set
            {
                if (Equals(masterPostableCommandList, value)) return;
                masterPostableCommandList = value;
                RefreshProperty(nameof(MasterPostableCommandList));
            }
        }

        /// <summary>
        /// Filled by the view's grid selection.
        /// </summary>
        public ObservableCollection<MasterPostableCommandInfo> SelectedMasterPostableCommandList
        {
            get => selectedMasterPostableCommandList;
            set
            {
                if (Equals(selectedMasterPostableCommandList, value)) return;
                selectedMasterPostableCommandList = value;
                RefreshProperty(nameof(SelectedMasterPostableCommandList));
            }
        }

        public bool IsAnyCommandSelected
        {
            get => isAnyCommandSelected;
            set
            {
                if (isAnyCommandSelected == value) return;
                isAnyCommandSelected = value;
                RefreshProperty(nameof(IsAnyCommandSelected));
            }
        }

        public List<MasterPostableCommandInfo> SelectedMasterRevitCommands => SelectedMasterPostableCommandList?.ToList();
    }
}
