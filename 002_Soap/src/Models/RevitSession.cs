/*
 * Describes one host-application session as a JSON document. Create fills a new instance from a
 * License.UserInfo, the license GUID, the current environment and the running process. The two
 * constructors build either an empty instance, which Newtonsoft.Json fills when reading a document
 * back, or one with every field given. Create stamps a new RevitSessionGuid and a UTC StartTime
 * and starts an empty UserSessions list. It leaves Id, _etag, _ts, _ttl and EndTime unset. Every
 * property carries a JsonProperty name, and stored documents must use those names.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Soap.Models
{
    [Serializable]
    public class RevitSession
    {
        /// <summary>
        /// Returns null when userInfo is null, so callers must check the result; licenseGuid is
        /// copied as given, even when it is null. Most fields come straight from userInfo, but note
        /// the pairings: RevitVersionBuild takes RevitVersionBuid, RevitVersionNumber takes
        /// RevitVersionName and GuardianVersion takes AppVersion.
        /// </summary>
        public static RevitSession Create(License.UserInfo userInfo, string licenseGuid)
        {
            if (userInfo != null)
            {
                // ComputerUserName comes from Environment.UserName, and RevitProductVersion and
                // DesktopConnectorVersion come from the current process and RegistryUtils, not
                // from userInfo. Each call draws a fresh Guid.NewGuid value, so repeated calls
                // with the same userInfo give distinct sessions. StartTime uses DateTime.UtcNow,
                // so it is UTC, not local time.
                return new RevitSession()
                {
                    CompanyLicenseGuid = licenseGuid,
                    RevitSessionGuid = Guid.NewGuid().ToString(),
                    ComputerUserName = Environment.UserName,
                    ComputerName = userInfo.Machine,
                    MotherboardId = userInfo.MotherboardId,
                    ProcessorId = userInfo.ProcessorId,
                    RevitLanguage = userInfo.RevitLanguage,
                    RevitLoginUserId = userInfo.RevitLoginUserId,
                    RevitVersionBuild = userInfo.RevitVersionBuid,
                    RevitVersionNumber = userInfo.RevitVersionName,

                    RevitProductVersion = GetRevitProductVersion(),

                    GuardianVersion = userInfo.AppVersion,
                    DesktopConnectorVersion = Utils.RegistryUtils.GetAutodeskDesktopConnectorVersion(),

                    StartTime = DateTime.UtcNow,

                    UserSessions = new List<UserSession>()
                };
            }

            return null;
        }

        /// <summary>
        /// Returns the ProductVersion of the current process's main module.
        /// Falls back to string.Empty on any failure.
        /// </summary>
        private static string GetRevitProductVersion()
        {
            // Reads the ProductVersion string from the version resource of the executable the
            // current process started from, which need not be the assembly holding this code. Any
            // exception is swallowed, such as when the main module can't be accessed, and the
            // method returns string.Empty instead. Create therefore never throws at this step.
            try
            {
                return System.Diagnostics.FileVersionInfo
                    .GetVersionInfo(Process.GetCurrentProcess().MainModule.FileName)
                    .ProductVersion;
            }
            catch { }

            return string.Empty;
        }



        /// <summary>
        /// Leaves every property null, including UserSessions. Newtonsoft.Json calls this public
        /// parameterless constructor when deserializing. A plain new RevitSession() call also binds
        /// here rather than to the all-defaults overload below.
        /// </summary>
        public RevitSession()
        {
        }

        /// <summary>
        /// Assigns each argument to its matching property without checks. The userSessions list is
        /// stored by reference, so later changes the caller makes to it show up in this session.
        /// The parameters _etag, _ts and _ttl share names with their properties, hence the this.
        /// qualifiers.
        /// </summary>
        public RevitSession(string id = default(string), string _etag = default(string), long? _ts = default(long?), int? _ttl = default(int?), string companyLicenseGuid = default(string), string revitSessionGuid = default(string), string computerUserName = default(string), string computerName = default(string), string motherboardId = default(string), string processorId = default(string), string revitVersionNumber = default(string), string revitProductVersion = default(string), string revitVersionBuild = default(string), string revitLoginUserId = default(string), string revitLanguage = default(string), string guardianVersion = default(string), string desktopConnectorVersion = default(string), DateTime? startTime = default(DateTime?), DateTime? endTime = default(DateTime?), IList<UserSession> userSessions = default(IList<UserSession>))
        {
            Id = id;
            this._etag = _etag;
            this._ts = _ts;
            this._ttl = _ttl;

            CompanyLicenseGuid = companyLicenseGuid;
            RevitSessionGuid = revitSessionGuid;
            ComputerUserName = computerUserName;
            ComputerName = computerName;

            MotherboardId = motherboardId;
            ProcessorId = processorId;
            RevitVersionNumber = revitVersionNumber;
            RevitProductVersion = revitProductVersion;
            RevitVersionBuild = revitVersionBuild;
            RevitLoginUserId = revitLoginUserId;

            RevitLanguage = revitLanguage;
            GuardianVersion = guardianVersion;
            DesktopConnectorVersion = desktopConnectorVersion;

            StartTime = startTime;
            EndTime = endTime;

            UserSessions = userSessions;
        }


        /// <summary>
        /// Unlike the other properties here, the JSON name is lowercase "id" rather than the
        /// property name.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }



        /// <summary>
        /// _etag, _ts and _ttl keep their leading underscores both as C# names and in JSON; nothing
        /// in this class reads or sets them except the full constructor.
        /// </summary>
        [JsonProperty(PropertyName = "_etag")]
        public string _etag { get; set; }



        [JsonProperty(PropertyName = "_ts")]
        public long? _ts { get; set; }



        [JsonProperty(PropertyName = "_ttl")]
        public int? _ttl { get; set; }

        /// <summary>
        /// Gets or Sets CompanyLicenseGuid
        /// </summary>
        [JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid { get; set; }

        /// <summary>
        /// Gets or Sets RevitSessionGuid
        /// </summary>
        [JsonProperty(PropertyName = "RevitSessionGuid")]
        public string RevitSessionGuid { get; set; }

        /// <summary>
        /// Gets or Sets ComputerUserName
        /// </summary>
        [JsonProperty(PropertyName = "ComputerUserName")]
        public string ComputerUserName { get; set; }

        /// <summary>
        /// Gets or Sets ComputerName
        /// </summary>
        [JsonProperty(PropertyName = "ComputerName")]
        public string ComputerName { get; set; }

        /// <summary>
        /// Gets or Sets MotherboardId
        /// </summary>
        [JsonProperty(PropertyName = "MotherboardId")]
        public string MotherboardId { get; set; }

        /// <summary>
        /// Gets or Sets ProcessorId
        /// </summary>
        [JsonProperty(PropertyName = "ProcessorId")]
        public string ProcessorId { get; set; }

        /// <summary>
        /// Gets or Sets RevitVersionNumber
        /// </summary>
        [JsonProperty(PropertyName = "RevitVersionNumber")]
        public string RevitVersionNumber { get; set; }

        /// <summary>
        /// Gets or Sets RevitProductVersion
        /// </summary>
        [JsonProperty(PropertyName = "RevitProductVersion")]
        public string RevitProductVersion { get; set; }

        /// <summary>
        /// Gets or Sets RevitVersionBuild
        /// </summary>
        [JsonProperty(PropertyName = "RevitVersionBuild")]
        public string RevitVersionBuild { get; set; }

        /// <summary>
        /// Gets or Sets RevitLoginUserId
        /// </summary>
        [JsonProperty(PropertyName = "RevitLoginUserId")]
        public string RevitLoginUserId { get; set; }

        /// <summary>
        /// Gets or Sets RevitLanguage
        /// </summary>
        [JsonProperty(PropertyName = "RevitLanguage")]
        public string RevitLanguage { get; set; }

        /// <summary>
        /// Gets or Sets GuardianVersion
        /// </summary>
        [JsonProperty(PropertyName = "GuardianVersion")]
        public string GuardianVersion { get; set; }

        /// <summary>
        /// Gets or Sets DesktopConnectorVersion
        /// </summary>
        [JsonProperty(PropertyName = "DesktopConnectorVersion")]
        public string DesktopConnectorVersion { get; set; }

        /// <summary>
        /// Gets or Sets StartTime
        /// </summary>
        [JsonProperty(PropertyName = "StartTime")]
        public DateTime? StartTime { get; set; }

        /// <summary>
        /// Gets or Sets EndTime
        /// </summary>
        [JsonProperty(PropertyName = "EndTime")]
        public DateTime? EndTime { get; set; }

        

        /// <summary>
        /// Gets or Sets UserSessions
        /// </summary>
        [JsonProperty(PropertyName = "UserSessions")]
        public IList<UserSession> UserSessions { get; set; }

    }
}
