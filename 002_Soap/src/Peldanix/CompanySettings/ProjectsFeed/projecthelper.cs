using Peldanix.Events;
using Peldanix.Events.Project;
using Peldanix.Models;
using Peldanix.Revit.Applications;
using System.Collections.Generic;

namespace Peldanix.CompanySettings.ProjectsFeed
{
    public class ProjectHelper
    {
        /// <summary>
        /// Tells listeners that these projects' config or settings changed, through the application
        /// event aggregator.
        /// </summary>
        public static void RefreshProjectConfig(List<ProjectInfo> projects)
        {
            var eventArgs = new ProjectConfigOrSettingChangeEventArgs { UpdatedProjectsInfo = projects };
            PeldanixApplication.EventAggregator.GetEvent<ProjectConfigOrSettingChangeEvent>().Publish(eventArgs);
        }
    }
}
