using Autodesk.Revit.DB;
using Soap.Models;
using Soap.MVVM;
using Soap.SessionCaching;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.WorksetManager
{
    /// <summary>
    /// Asked when worksharing is enabled: which set the project takes, which of its worksets
    /// becomes active and whether the workset rules run at once. OK leaves the choice in the
    /// static SelectedManagerTuple and RunRules, where the external event raised afterwards reads
    /// it and clears it.
    /// </summary>
    public class WorksharingEnableViewModel : ViewModelBase
    {
        private SetsSetting _selectedSet;
        private List<Worksets> _worksets;
        private Worksets _selectedWorkset;
        private bool _runRulesOnEnable;

        /// <summary>
        /// The chosen set and workset; null until OK is pressed.
        /// </summary>
        public static Tuple<SetsSetting, Worksets> SelectedManagerTuple { get; set; }

        /// <summary>
        /// Whether the chosen set's workset rules run when its worksets are added.
        /// </summary>
        public static bool RunRules { get; set; }

        public WorksharingEnableViewModel(Document document)
        {
            // Sets without a SetGuid cannot be saved to the project, so they are not offered.
            Sets = SessionLightCache.Instance.GetWorkspaceInfo()?.WorkspaceSettings?.WorksetManagerSetting?.SetsSettings?
                .Where(x => !string.IsNullOrEmpty(x?.SetGuid))
                .OrderBy(x => x.SetName)
                .ToList() ?? new List<SetsSetting>();

            // The set already saved in the project is preselected, else the first one.
            var projectSet = WorksetManagerHelper.GetSetInfoFromProject(document);
            SelectedSet = Sets.FirstOrDefault(x => string.Equals(x.SetGuid, projectSet?.SetGuid)) ?? Sets.FirstOrDefault();

            OkCommand = new ActionRelayCommand(Ok, () => SelectedSet != null && SelectedWorkset != null);
        }

        public List<SetsSetting> Sets { get; }

        public SetsSetting SelectedSet
        {
            get => _selectedSet;
            set
            {
                if (Equals(_selectedSet, value))
                    return;
                _selectedSet = value;
                OnPropertyChanged(nameof(SelectedSet));
                // Only the worksets added when worksharing is enabled can become active.
                Worksets = _selectedSet?.Worksets?.Where(x => x?.AddWorksetToProjectWhenWorksharingEnabled == true).ToList() ?? new List<Worksets>();
                SelectedWorkset = Worksets.FirstOrDefault(x => x.IsDefault == true) ?? Worksets.FirstOrDefault();
            }
        }

        public List<Worksets> Worksets
        {
            get => _worksets;
            private set
            {
                if (Equals(_worksets, value))
                    return;
                _worksets = value;
                OnPropertyChanged(nameof(Worksets));
            }
        }

        public Worksets SelectedWorkset
        {
            get => _selectedWorkset;
            set
            {
                if (Equals(_selectedWorkset, value))
                    return;
                _selectedWorkset = value;
                OnPropertyChanged(nameof(SelectedWorkset));
            }
        }

        public bool RunRulesOnEnable
        {
            get => _runRulesOnEnable;
            set
            {
                if (_runRulesOnEnable == value)
                    return;
                _runRulesOnEnable = value;
                OnPropertyChanged(nameof(RunRulesOnEnable));
            }
        }

        public ActionRelayCommand OkCommand { get; }

        private void Ok()
        {
            SelectedManagerTuple = Tuple.Create(SelectedSet, SelectedWorkset);
            RunRules = RunRulesOnEnable;
            AttemptCloseAssociatedWindow(true);
        }
    }
}
