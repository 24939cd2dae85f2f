/*
 * Presents the project configurations that stay available while some are deleted, with a search
 * box and single selection. The constructor drops configurations flagged as deleted and those in
 * the deletion list, then wraps each remaining one in an unselected SelectableItem. That list is
 * exposed through its default collection view, filtered by the search text and sorted by name.
 * Changing ProjectConfigsSearchText refreshes the view, and the proceed command is enabled only
 * while a configuration is selected.
 */
using Soap.MVVM;
using Soap.Models;
using Soap.Model;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Markup;
using Soap.Utils;

namespace Soap.ProjectConfigs
{
    public class ProjectConfigInUseViewModel : ViewModelBase
    {
        private List<SelectableItem<ProjectConfig>> _projectConfigList;
        private SelectableItem<ProjectConfig> _selectedProjectConfig;
        private List<ProjectConfig> _selectedProjectConfigsToDelete;
        string _projectConfigsSearchText;
        ICollectionView _projectConfigsCollectionView;
        public ProjectConfigInUseViewModel(List<ProjectConfig> selectedProjectConfigs, IEnumerable<ProjectConfig> projectConfigsNotDeleted)
        {
            SelectedProjectConfigsToDelete = selectedProjectConfigs;

            // IsDeleted is nullable, and a missing value counts as not deleted.
            var undeletedConfigs = projectConfigsNotDeleted?.Where(x => !x.IsDeleted.GetValueOrDefault(false));
            ProjectConfigList = undeletedConfigs?.Select(x => new SelectableItem<ProjectConfig>(x, false)).ToList();

            //Remove project configs to be deleted from the list
            foreach (var config in selectedProjectConfigs)
            {
                // Configurations are matched by ProjectConfigGuid rather than by reference; when
                // none matches, Remove receives null and leaves the list unchanged.
                var selectableConfigToRemove = ProjectConfigList.FirstOrDefault(x => x.Item.ProjectConfigGuid == config.ProjectConfigGuid);
                ProjectConfigList.Remove(selectableConfigToRemove);
            }

            // Enabled only while SelectedProjectConfig is set.
            ProceedWithActionCommand = new ActionRelayCommand(() => { }, () => SelectedProjectConfig != null);            
            // GetDefaultView returns the view shared by every control bound to this same list, so
            // the filter and sort set here apply to those controls too.
            ProjectConfigsCollectionView = CollectionViewSource.GetDefaultView(ProjectConfigList);
            ProjectConfigsCollectionView.Filter = FilterProjectConfigs;
            // The sort uses the property path Item.Name on each SelectableItem wrapper.
            ProjectConfigsCollectionView.SortDescriptions.Add(new SortDescription("Item.Name", ListSortDirection.Ascending));
        }

        public ActionRelayCommand ProceedWithActionCommand { get; }

        public List<SelectableItem<ProjectConfig>> ProjectConfigList { get => _projectConfigList; set { if (Equals(_projectConfigList, value)) return; _projectConfigList = value; OnPropertyChanged(nameof(ProjectConfigList)); } }

        public SelectableItem<ProjectConfig> SelectedProjectConfig { get => _selectedProjectConfig; set { if (Equals(_selectedProjectConfig, value)) return; _selectedProjectConfig = value; OnPropertyChanged(nameof(SelectedProjectConfig)); } }

        public List<ProjectConfig> SelectedProjectConfigsToDelete 
        { 
            get => _selectedProjectConfigsToDelete; 
            set 
            { 
                if (Equals(_selectedProjectConfigsToDelete, value))
                    return;

                _selectedProjectConfigsToDelete = value; 
                // AreMultipleSelected is computed from this list, so its change is raised together
                // with it.
                OnPropertyChanged(nameof(AreMultipleSelected));
                OnPropertyChanged(nameof(SelectedProjectConfigsToDelete));
            } 
        }

        [DependsOn(nameof(SelectedProjectConfigsToDelete))]
        public bool AreMultipleSelected
        {
            get
            {
                if (SelectedProjectConfigsToDelete is null) return false;
                // For example, deleting one configuration gives false and deleting two gives true.
                return (SelectedProjectConfigsToDelete.Count() > 1);
            }
        }

        public string ProjectConfigsSearchText
        {
            get => _projectConfigsSearchText;
            set
            {
                if (string.Equals(_projectConfigsSearchText, value))
                    return;

                SetProperty(ref _projectConfigsSearchText, value);
                // Refresh re-runs FilterProjectConfigs over every item, so the visible list
                // follows the typed text.
                ProjectConfigsCollectionView?.Refresh();
            }
        }

        public ICollectionView ProjectConfigsCollectionView
        {
            get => _projectConfigsCollectionView;
            set
            {
                if (Equals(_projectConfigsCollectionView, value))
                    return;

                SetProperty(ref _projectConfigsCollectionView, value);
            }
        }

        private bool FilterProjectConfigs(object obj)
        {
            var retVal = true;
            // Items of any other type are kept, and blank or whitespace search text keeps
            // everything.
            if (obj is SelectableItem<ProjectConfig> item)
            {
                if (!string.IsNullOrWhiteSpace(ProjectConfigsSearchText))
                {
                    // Items whose name fails StringContainsIgnoreCase against the search text are
                    // hidden.
                    if (!item.Item.Name.StringContainsIgnoreCase(ProjectConfigsSearchText))
                    {
                        retVal = false;
                    }
                }
            }

            return retVal;
        }
    }
}
