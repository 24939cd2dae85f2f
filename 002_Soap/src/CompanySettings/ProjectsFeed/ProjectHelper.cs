/*
 * Publishes the given project list as a config-or-setting change event on the application event
 * aggregator, so subscribers receive the updated project info.
 */
using Soap.Events;
using Soap.Events.Project;
using Soap.Models;
using Soap.Revit.Applications;
using System.Collections.Generic;

namespace Soap.CompanySettings.ProjectsFeed
{
    public class ProjectHelper
    {
        public static void RefreshProjectConfig(List<ProjectInfo> projects)
        {
            var eventArgs = new ProjectConfigOrSettingChangeEventArgs { UpdatedProjectsInfo = projects };
            SoapApplication.EventAggregator.GetEvent<ProjectConfigOrSettingChangeEvent>().Publish(eventArgs);
        }
    }
}
