using System.Collections.Generic;
using Soap.CompanySettings.ProjectsFeed.ProjectGroup;
using Soap.Models;
using Soap.SessionCaching;
using Soap.Utils;

namespace Soap.CompanySettings
{
    /// <summary>
    /// Group moves for single projects of the projects feed.
    /// </summary>
    internal static class Expanders
    {
        /// <summary>
        /// Puts the project into the group on the server, then moves it there locally (and in the
        /// session cache when it is the open project). Returns false with the message to show
        /// when the server refuses.
        /// </summary>
        public static (bool, string) AddProjectToGroup(ProjectInfo project, ProjectFeedInfo group, OperationTracker ot = null, ProjectInfo openProjectInfo = null)
        {
            if (project == null || group?.ProjectGroup == null || string.IsNullOrWhiteSpace(group.GroupGuid))
                return (false, $"{Properties.Resources.ProjectGroup_AddProjectToGroup_Caption}: {project?.ProjectName}");

            if (string.Equals(project.GroupInfo?.GroupGuid, group.GroupGuid))
                return (true, null);

            DiagnosticLogging.Instance.LogIfEnabled(() => $"AddProjectToGroup, project: {project.ProjectCookieGuid}, group: {group.GroupGuid}", () => ot);
            var added = ProjectFeedAdapter.AddProjectsToGroup(group.GroupGuid, new List<ProjectInfo> { project }).ConfigureAwait(false).GetAwaiter().GetResult();
            if (!added)
                return (false, $"{Properties.Resources.ProjectGroup_AddProjectToGroup_Caption}: {project.ProjectName}");

            if (project.GroupInfo != null)
                SessionLightCache.Instance.Delete_GroupBasedOnOpenProject(project.ProjectCookieGuid, project.GroupInfo);
            project.GroupInfo = group.ProjectGroup;
            project.GroupId = group.ProjectGroup.GroupId;

            if (openProjectInfo != null && string.Equals(openProjectInfo.ProjectCookieGuid, project.ProjectCookieGuid))
            {
                openProjectInfo.GroupInfo = group.ProjectGroup;
                openProjectInfo.GroupId = group.ProjectGroup.GroupId;
                SessionLightCache.Instance.AddOrUpdate_ProjectGroupInfo(group.ProjectGroup);
            }
            return (true, null);
        }
    }
}
