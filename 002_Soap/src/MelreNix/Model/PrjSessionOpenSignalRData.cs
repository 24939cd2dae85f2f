/*
 * Plain data classes describing project state and who has a project open. Individual session
 * records are gathered into an open-project record tied to a company license and a combined
 * heartbeat, and that record can be paired with an active user in an activity record. The static
 * Create factories build these objects, and the open-project factory refuses incomplete input by
 * returning null.
 */
using Soap.Models;
using System;
using System.Collections.Generic;

namespace MelreNix.Model
{
    /// <summary>
    /// Project properties info like uncompacted sync count
    /// </summary>
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ProjectValuesInfo))]
    public class ProjectValuesInfo
    {
        public string CompanyLicenseGuid { get; set; }
        public string ProjectGuid { get; set; }
        public int? UncompactedSyncCount { get; set; }
    }

    /// <summary>
    /// Holds the reason codes for a refused cloud property change, such as a rename. The values are
    /// plain string constants to compare against.
    /// </summary>
    public class CloudPropertyChangeFailureInfoReasons
    {
        /// <summary>
        /// Same name projectt already exists
        /// </summary>
        public const string REASON_SAME_NAME_EXISTS = "NAMEEXISTS";

        /// <summary>
        /// There is a local version of the cloud project checked out by another user
        /// so we wont allow cloud rename while it is checekd out.
        /// </summary>
        public const string REASON_CHECKEDOUT_BY_OTHER = "CHECKEDOUT";
    }

    public class ProjectSessionDetail
    {
        public string ProjectSessionGuid { get; set; }

        public DateTime OpenedTime { get; set; }

        public string Username { get; set; }

        public DateTime Heartbeat { get; set; }

        /// <summary>
        /// Heartbeat is always stamped with the current UTC time when the record is built, not
        /// taken from the caller. OpenedTime is used exactly as passed.
        /// </summary>
        internal static ProjectSessionDetail Create(string projectSessionGuid, DateTime openDateTime, string userName)
        {
            return new ProjectSessionDetail()
            {
                ProjectSessionGuid = projectSessionGuid,
                OpenedTime = openDateTime,
                Username = userName,
                Heartbeat = DateTime.UtcNow
            };
        }
    }

    public class OpenProjectSignalR
    {
        public string CompanyLicenseGuid { get; set; }
        public ProjectInfo CurrentOpenProject { get; set; }
        /// <summary>
        /// The Guid of the open serverside model (if currently open)
        /// </summary>
        public string ProjectGuid { get; set; }

        public bool CurrentlyOpen { get; set; }

        public DateTime? CombinedHeartbeat { get; set; }

        public List<ProjectSessionDetail> ProjectSessionDetails { get; set; }

        /// <summary>
        /// Returns null instead of a partial object when the license guid is null, empty or
        /// whitespace, or when the combined heartbeat is null, so every caller must check for null.
        /// The session list is stored by reference, not copied.
        /// </summary>
        internal static OpenProjectSignalR Create(string companyLicenseGuid, DateTime? combinedHeartBeat, List<ProjectSessionDetail> openProjectSessionsDetail, ProjectInfo openProjectInfo = null, string openProjectGuid = null, bool currentlyOpen = true)
        {
            OpenProjectSignalR openProjectSignalR = null;
            if (string.IsNullOrWhiteSpace(companyLicenseGuid) || combinedHeartBeat is null)
            {
                return openProjectSignalR;
            }

            openProjectSignalR = new OpenProjectSignalR()
            {
                CompanyLicenseGuid = companyLicenseGuid,
                CurrentOpenProject = openProjectInfo,
                ProjectGuid = openProjectGuid,
                CurrentlyOpen = currentlyOpen,
                CombinedHeartbeat = combinedHeartBeat,
                ProjectSessionDetails = openProjectSessionsDetail
            };

            return openProjectSignalR;
        }
    }

    public class ProjectActivitySignalR
    {
        public OpenProjectSignalR CurrentOpenProject { get; set; }
        public RevitActiveUser ActiveUser { get; set; }

        /// <summary>
        /// Both parts are optional, so an activity record may carry only the open project, only the
        /// user, or neither.
        /// </summary>
        public static ProjectActivitySignalR Create(OpenProjectSignalR openProjectSignal = null, RevitActiveUser activeUser = null)
        {
            return new ProjectActivitySignalR()
            {
                CurrentOpenProject = openProjectSignal,
                ActiveUser = activeUser
            };
        }
    }
}
