using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Soap.Mapping;
using Soap.Utils;

namespace Soap.Models
{
    /// <summary>
    /// The signed-in user's session in this Revit run: when it started and the sessions of the
    /// projects opened in it, with their syncs and file sizes.
    /// </summary>
    [Serializable]
    public class UserSession
    {
        [JsonProperty(PropertyName = "UserSessionGuid")]
        public string UserSessionGuid { get; set; } = Guid.NewGuid().ToString();

        [JsonProperty(PropertyName = "StartTime")]
        public DateTime StartTime { get; set; } = DateTime.UtcNow;

        [JsonProperty(PropertyName = "EndTime")]
        public DateTime? EndTime { get; set; }

        [JsonProperty(PropertyName = "ProjectSessions")]
        public List<ProjectSession> ProjectSessions { get; set; } = new List<ProjectSession>();

        /// <summary>Starts a session for the opened project and logs it to the back end.</summary>
        public ProjectSession AddProjectSession(string companyId, string projectGuid, double? timeTakenToOpen = null, bool? wasUpgradedOnOpening = null)
        {
            if (string.IsNullOrEmpty(projectGuid))
                return null;

            var projectSession = new ProjectSession
            {
                CompanyLicenseGuid = companyId,
                ProjectGuid = projectGuid,
                ProjectSessionGuid = Guid.NewGuid().ToString(),
                UserSessionGuid = UserSessionGuid,
                Username = MelreNixAppHelper.Instance.Username,
                OpenedTime = DateTime.UtcNow,
                TimeTakenToOpen = timeTakenToOpen,
                WasUpgradedOnOpening = wasUpgradedOnOpening,
                SyncStats = new List<ProjectSyncStat>(),
            };
            lock (ProjectSessions)
            {
                ProjectSessions.Add(projectSession);
            }
            _ = MelreNixAppHelper.Instance.LogProjectUserSessionAsync(projectSession);
            return projectSession;
        }

        /// <summary>The latest session of the project in the company, or only an open one.</summary>
        public ProjectSession GetProjectSession(string companyId, string projectGuid, bool onlyOpen = false)
        {
            lock (ProjectSessions)
            {
                return ProjectSessions.LastOrDefault(x => string.Equals(x.CompanyLicenseGuid, companyId)
                    && string.Equals(x.ProjectGuid, projectGuid)
                    && (!onlyOpen || x.ClosedTime == null));
            }
        }

        public string GetProjectSessionGuid(string companyId, string projectGuid, bool? onlyOpen = null)
        {
            return GetProjectSession(companyId, projectGuid, onlyOpen ?? false)?.ProjectSessionGuid;
        }

        /// <summary>Closes the project's open sessions and logs their end.</summary>
        public void MarkProjectSessionClosed(string companyId, string projectGuid)
        {
            List<ProjectSession> openSessions;
            lock (ProjectSessions)
            {
                openSessions = ProjectSessions.Where(x => string.Equals(x.CompanyLicenseGuid, companyId)
                    && string.Equals(x.ProjectGuid, projectGuid) && x.ClosedTime == null).ToList();
            }
            foreach (var projectSession in openSessions)
            {
                projectSession.ClosedTime = DateTime.UtcNow;
                _ = MelreNixAppHelper.Instance.LogEndOfProjectSessionAsync(
                    new RequestOptionsEndProjectSession(projectSession.ProjectSessionGuid, projectSession.Username, projectSession));
            }
        }

        /// <summary>Takes the size of the document's local and central files into its session.</summary>
        public void AcquireProjectFileSize(Document document, string companyId, string projectGuid)
        {
            var projectSession = GetProjectSession(companyId, projectGuid, true);
            if (projectSession == null || document?.IsValidObject != true)
                return;

            projectSession.FileSize = RevitUtils.GetFileDetails_PathSizeDate(document)?.Item3;
            if (document.IsWorkshared)
            {
                var centralPath = ModelPathUtils.ConvertModelPathToUserVisiblePath(document.GetWorksharingCentralModelPath());
                projectSession.FileSizeCentral = string.IsNullOrEmpty(centralPath) ? null : RevitUtils.GetFileDetails_PathSizeDate(centralPath)?.Item1;
            }
        }

        /// <summary>Starts a sync record in the project's open session.</summary>
        public void LogSyncStarted(string companyId, string projectGuid, string comment, bool compact)
        {
            var projectSession = GetProjectSession(companyId, projectGuid, true);
            if (projectSession == null)
                return;

            if (projectSession.SyncStats == null)
                projectSession.SyncStats = new List<ProjectSyncStat>();
            projectSession.SyncStats.Add(new ProjectSyncStat(Guid.NewGuid().ToString(), DateTime.UtcNow, null, comment, compact));
        }

        /// <summary>Ends the open sync record of the project's session and logs it.</summary>
        public void LogSyncEnded(string companyId, string projectGuid)
        {
            var projectSession = GetProjectSession(companyId, projectGuid, true);
            var syncStat = projectSession?.SyncStats?.LastOrDefault(x => x.EndTime == null);
            if (syncStat == null)
                return;

            syncStat.EndTime = DateTime.UtcNow;
            _ = MelreNixAppHelper.Instance.LogSingleSyncStatAsync(projectSession, syncStat);
        }
    }
}
