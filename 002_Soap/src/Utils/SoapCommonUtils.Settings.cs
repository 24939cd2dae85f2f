using Autodesk.Revit.DB;
using Soap.Mapping;
using Soap.Models;
using Soap.Revit.Applications;
using Soap.SessionCaching;

namespace Soap.Utils
{
    /// <summary>
    /// The settings that apply to a project: its own project settings where it has them, else
    /// those of its project configuration, else the company's.
    /// </summary>
    public static partial class SoapCommonUtils
    {
        private static ProjectInfo GetProjectInfo(string projectCookie, bool addToOpenProjects)
        {
            return string.IsNullOrEmpty(projectCookie) ? null : SessionLightCache.Instance.GetProjectInfo(projectCookie, addToOpenProjects, nameof(SoapCommonUtils));
        }

        private static ProjectSettingsDetail GetProjectConfigSettings(ProjectInfo projectInfo)
        {
            return string.IsNullOrEmpty(projectInfo?.ProjectConfigGuid) ? null : SessionLightCache.Instance.GetProjectConfigByGuid(projectInfo.ProjectConfigGuid)?.ProjectSettingsDetail;
        }

        public static UserInteractionSettings GetApplicableUserInteractionSettings(Document document, bool addToOpenProjects = false)
        {
            return GetApplicableUserInteractionSettings(MappingHelper.GetSoapDocumentCookie(document), addToOpenProjects);
        }

        public static UserInteractionSettings GetApplicableUserInteractionSettings(string projectCookie, bool addToOpenProjects = false)
        {
            var projectInfo = GetProjectInfo(projectCookie, addToOpenProjects);
            return projectInfo?.ProjectSettings?.UserInteractionSettings
                ?? GetProjectConfigSettings(projectInfo)?.UserInteractionSettings
                ?? RevitSessionLocal.Instance.FetchWorkspaceInfo()?.WorkspaceSettings?.UserInteractionSettings;
        }

        /// <summary>
        /// True when the project's own settings, not its configuration's, are the ones that apply.
        /// </summary>
        public static bool? IsApplicableUserInteractionSettingsFromProject(Document document)
        {
            var projectInfo = GetProjectInfo(MappingHelper.GetSoapDocumentCookie(document), false);
            return projectInfo == null ? null : projectInfo.ProjectSettings?.UserInteractionSettings != null;
        }

        public static WorkspaceSyncSettings GetApplicableSyncSettings(this Document document, WorkspaceInfo workspaceInfo)
        {
            var projectInfo = GetProjectInfo(MappingHelper.GetSoapDocumentCookie(document), false);
            return projectInfo?.ProjectSettings?.ProjectSettingsDetail?.SyncSettings
                ?? GetProjectConfigSettings(projectInfo)?.SyncSettings
                ?? workspaceInfo?.WorkspaceSettings?.SyncSettings;
        }

        public static CustomInteractionSettings GetCompanyLevelCustomInteractionSettings()
        {
            return RevitSessionLocal.Instance.FetchWorkspaceInfo()?.WorkspaceSettings?.CustomInteractionSettings;
        }
    }
}
