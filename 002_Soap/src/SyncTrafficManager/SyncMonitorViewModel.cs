using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Soap.Models;
using Soap.MVVM;

namespace Soap.SyncTrafficManager
{
    /// <summary>
    /// The one sync monitor window and the projects it watches. Showing it again adds the new
    /// projects to the open window; closing it forgets them.
    /// </summary>
    public class SyncMonitorViewModel : ViewModelBase
    {
        private static SyncMonitorViewModel _instance;
        private SyncMonitorView _view;

        public static SyncMonitorViewModel Instance => _instance ?? (_instance = new SyncMonitorViewModel());

        public ObservableCollection<ProjectInfo> Projects { get; } = new ObservableCollection<ProjectInfo>();

        public void ShowMonitor(List<ProjectInfo> projects)
        {
            foreach (var project in projects?.Where(x => x != null) ?? Enumerable.Empty<ProjectInfo>())
            {
                if (!Projects.Any(x => string.Equals(x.ProjectCookieGuid, project.ProjectCookieGuid)))
                    Projects.Add(project);
            }

            if (_view == null)
            {
                _view = new SyncMonitorView(null) { DataContext = this };
                _view.syncMonitorDataGrid.ItemsSource = Projects;
                AssociatedWindow = _view;
                _view.Show();
            }
            else
            {
                _view.Activate();
            }
        }

        public void CloseViewPurgeProjectsAndResetViewModel()
        {
            Projects.Clear();
            _view = null;
            AssociatedWindow = null;
        }
    }
}
