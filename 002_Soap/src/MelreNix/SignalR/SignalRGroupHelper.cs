/*
 * Builds SignalR group names by joining a fixed prefix with license, project or group identifiers,
 * separated by hyphens. There is one static method for each feature area and audience, admins or
 * users, and each pair differs only in its prefix. Every method returns an empty string when a
 * required identifier is missing, so a caller never gets a partly formed name. Most methods treat
 * only null or empty input as missing, but the project-group and open-project messaging methods
 * also reject whitespace.
 */
using System;

namespace MelreNix.SignalR
{
    public class SignalRGroupHelper
    {
        /// <summary>
        /// With license "L1" and project "P1" this gives "ProjectCentralAdmin-L1-P1".
        /// </summary>
        public static string GetGroupName_forProjectCentralAdmins(string licenseGuid, string projectGuid)   
        {
            // A null or empty license or project yields ""; whitespace-only values pass through
            // into the name.
            if (string.IsNullOrEmpty(licenseGuid) || string.IsNullOrEmpty(projectGuid))
                return string.Empty;

            return "ProjectCentralAdmin-" + licenseGuid + "-" + projectGuid;
        }
        public static string GetGroupName_forProjectCentralUsers(string licenseGuid, string projectGuid)
        {
            if (string.IsNullOrEmpty(licenseGuid) || string.IsNullOrEmpty(projectGuid))
                return string.Empty;

            return "ProjectCentralUser-" + licenseGuid + "-" + projectGuid;
        }
        public static string GetGroupName_forProjectSyncTrafficAdmins(string licenseGuid, string projectGuid)
        {
            if (string.IsNullOrEmpty(licenseGuid) || string.IsNullOrEmpty(projectGuid))
                return string.Empty;

            return "ProjectSyncTrafficAdmin-" + licenseGuid + "-" + projectGuid;
        }
        public static string GetGroupName_forProjectSyncTrafficUser(string licenseGuid, string projectGuid)
        {
            if (string.IsNullOrEmpty(licenseGuid) || string.IsNullOrEmpty(projectGuid))
                return string.Empty;

            return "ProjectSyncTrafficUser-" + licenseGuid + "-" + projectGuid;
        }
        /// <summary>
        /// Only the license is part of the name, so every project under one license maps to the
        /// same config group.
        /// </summary>
        public static string GetGroupName_forProjectConfigAdmins(string licenseGuid)
        {
            if (string.IsNullOrEmpty(licenseGuid))
                return string.Empty;

            return "ProjectConfigAdmin-" + licenseGuid;
        }
        public static string GetGroupName_forProjectConfigUser(string licenseGuid)
        {
            if (string.IsNullOrEmpty(licenseGuid))
                return string.Empty;

            return "ProjectConfigUser-" + licenseGuid;
        }
        /// <summary>
        /// The prefix itself contains hyphens: "FeatureIndependent-ProjectSession-AdminGroup-L1-P1"
        /// for license "L1" and project "P1".
        /// </summary>
        public static string GetGroupName_forFeatureIndependentProjectSession_admin(string licenseGuid, string projectGuid)
        {
            if (string.IsNullOrEmpty(licenseGuid) || string.IsNullOrEmpty(projectGuid))
                return string.Empty;

            return "FeatureIndependent-ProjectSession-AdminGroup-" + licenseGuid + "-" + projectGuid;
        }
        public static string GetGroupName_forFeatureIndependentProjectSession_user(string licenseGuid, string projectGuid)
        {
            if (string.IsNullOrEmpty(licenseGuid) || string.IsNullOrEmpty(projectGuid))
                return string.Empty;

            return "FeatureIndependent-ProjectSession-UserGroup-" + licenseGuid + "-" + projectGuid;
        }

        /// <summary>
        /// The settings groups are keyed by license alone, like the config groups.
        /// </summary>
        public static string GetGroupName_forProjectSettingsAdmins(string licenseGuid)
        {
            if (string.IsNullOrEmpty(licenseGuid))
                return string.Empty;

            return "ProjectSettingsAdmin-" + licenseGuid;
        }
        public static string GetGroupName_forProjectSettingsUser(string licenseGuid)
        {
            if (string.IsNullOrEmpty(licenseGuid))
                return string.Empty;

            return "ProjectSettingsUser-" + licenseGuid;
        }

        /// <summary>
        /// The reconnect groups use their own prefixes, so their names never equal the plain
        /// settings group names for the same license.
        /// </summary>
        public static string GetGroupName_forProjectSettingsReconnectAdmins(string licenseGuid)
        {
            if (string.IsNullOrEmpty(licenseGuid))
                return string.Empty;

            return "ProjectSettingsReconnectAdmin-" + licenseGuid;
        }

        public static string GetGroupName_forProjectSettingsReconnectUser(string licenseGuid)
        {
            if (string.IsNullOrEmpty(licenseGuid))
                return string.Empty;

            return "ProjectSettingsReconnectUser-" + licenseGuid;
        }

        public static string GetGroupName_forProjectValuesAdmins(string licenseGuid, string projectGuid)
        {
            if (string.IsNullOrEmpty(licenseGuid) || string.IsNullOrEmpty(projectGuid))
                return string.Empty;

            return "ProjectValuesAdmin-" + licenseGuid + "-" + projectGuid;
        }
        public static string GetGroupName_forProjectValuesUser(string licenseGuid, string projectGuid)
        {
            if (string.IsNullOrEmpty(licenseGuid) || string.IsNullOrEmpty(projectGuid))
                return string.Empty;

            return "ProjectValuesUser-" + licenseGuid + "-" + projectGuid;
        }


        /// <summary>
        /// For license "L1" this gives "Messaging-L1". The project-group and project names below
        /// begin with this same text followed by more segments.
        /// </summary>
        public static string GetGroupName_ForMessaging_Company(string companyLicenseGuid)
        {
            if (string.IsNullOrEmpty(companyLicenseGuid))
                return string.Empty;

            return "Messaging-" + companyLicenseGuid;
        }

        /// <summary>
        /// Uses IsNullOrWhiteSpace, so a whitespace-only license or group id also yields "". For
        /// "L1" and "G1" the name is "Messaging-L1-ProjectGroup-G1".
        /// </summary>
        public static string GetGroupName_ForMessaging_ProjectGroup(string companyLicenseGuid, string groupGuid) {
            String groupName = String.Empty;
            if (String.IsNullOrWhiteSpace(companyLicenseGuid) || String.IsNullOrWhiteSpace(groupGuid)) {
                return groupName;
            }
            groupName = "Messaging-" + companyLicenseGuid + "-ProjectGroup-" + groupGuid;
            return groupName;
        }

        /// <summary>
        /// Uses IsNullOrEmpty, so whitespace-only ids still produce a name here, unlike the
        /// project-group method.
        /// </summary>
        public static string GetGroupName_ForMessaging_Project(string companyLicenseGuid, string projectGuid)
        {
            String groupName = String.Empty;
            if (String.IsNullOrEmpty(companyLicenseGuid) || String.IsNullOrEmpty(projectGuid))
            {
                return groupName;
            }
            return "Messaging-" + companyLicenseGuid + "-Project-" + projectGuid;
        }

        /// <summary>
        /// A whitespace-only license yields ""; otherwise the name is "OpenProject-" followed by
        /// the license.
        /// </summary>
        public static string GetGroupName_ForOpenProject(string companyLicenseGuid) {
            String groupName = String.Empty;
            if (String.IsNullOrWhiteSpace(companyLicenseGuid)) {
                return groupName;
            }
            groupName = "OpenProject-" + companyLicenseGuid;
            return groupName;
        }

    }
}
