/*
 * View model for choosing among the mapping sets that remain while some are being deleted. The
 * constructor wraps each non-deleted set as an unselected SelectableItem. It then drops any entry
 * whose Id matches a set being deleted. The proceed command's action is empty; its CanExecute is
 * non-null SelectedMappingConfig.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;
using Soap.Model;
using Soap.Models;
using Soap.MVVM;
using Soap.Properties;

namespace Soap.LoadIntersepter.Mappings
{
    public class MappingConfigInUseViewModel : ViewModelBase
    {
        /// <summary>
        /// Candidate sets, built once in the constructor and pruned of the sets being deleted.
        /// </summary>
        private List<SelectableItem<MappingSet>> _mappingConfigList;
        private SelectableItem<MappingSet> _selectedMappingConfig;
        private List<MappingSet> _selectedMappingConfigsToDelete;

        #region Constructor 

        public MappingConfigInUseViewModel(List<MappingSet> selectedMappingConfigs, IEnumerable<MappingSet> mappingConfigsNotDeleted)
        {
            this.SelectedMappingConfigsToDelete = selectedMappingConfigs;
            // Keeps sets whose IsDeleted is anything other than true.
            this.MappingConfigList = mappingConfigsNotDeleted?.Where(x => x.IsDeleted != true).Select(x => new SelectableItem<MappingSet>(x, false)).ToList();
            foreach (var config in selectedMappingConfigs)
            {
                // The match is by Id, not by reference, and only the first match is removed. For
                // example, with A(1), B(2), C(3) and [B(2)] to delete, A and C remain. With no
                // match, Remove(null) returns false.
                var selectedConfig = this.MappingConfigList.FirstOrDefault(x => x.Item.Id == config.Id);
                this.MappingConfigList.Remove(selectedConfig);
            }

            // Executing does nothing; the command only gates the view until a set is selected.
            this.ProceedWithActionCommand = new ActionRelayCommand(() => { }, () => this.SelectedMappingConfig != null);
        }
        #endregion


        #region Properties

        public List<SelectableItem<MappingSet>> MappingConfigList
        {
            get => _mappingConfigList;
            set
            {
                if (Equals(_mappingConfigList, value))
                {
                    return;
                }

                _mappingConfigList = value;
                this.OnPropertyChanged(nameof(this.MappingConfigList));
            }
        }

        public SelectableItem<MappingSet> SelectedMappingConfig
        {
            get => _selectedMappingConfig;
            set
            {
                if (Equals(_selectedMappingConfig, value))
                {
                    return;
                }

                _selectedMappingConfig = value;
                this.OnPropertyChanged(nameof(this.SelectedMappingConfig));
            }
        }

        public List<MappingSet> SelectedMappingConfigsToDelete
        {
            get => _selectedMappingConfigsToDelete;
            set
            {
                if (Equals(_selectedMappingConfigsToDelete, value))
                {
                    return;
                }

                _selectedMappingConfigsToDelete = value;
                // This is raised because AreMultipleSelected is derived from this list.
                this.OnPropertyChanged(nameof(this.AreMultipleSelected));
                this.OnPropertyChanged(nameof(this.SelectedMappingConfigsToDelete));
            }
        }

        /// <summary>
        /// A null list makes the lifted comparison false; two sets give true, and one gives false.
        /// </summary>
        [DependsOn(nameof(SelectedMappingConfigsToDelete))]
        public bool AreMultipleSelected => this.SelectedMappingConfigsToDelete?.Count() > 1;


        public ActionRelayCommand ProceedWithActionCommand { get; }

        #endregion

    }
}
