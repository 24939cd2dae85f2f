/*
 * Keeps one per-machine settings object that is loaded lazily from a JSON file in the common
 * application data folder and is rewritten whole on each save. The first read of Instance loads
 * that file, or starts from defaults when no file exists, and SaveToFile always writes that shared
 * instance. Four JSON-string setters and the last-seen-license methods save at once, while the
 * plain auto-properties reach disk only at the next save. The remembered password and the
 * last-seen license pass through the Encrypt and Decrypt string extensions. A stored license is
 * handed back only when its embedded timestamp equals the separately stored date.
 */
using Newtonsoft.Json;
using Soap.Properties;
using Soap.Utils;
using System;
using System.IO;
using System.IO.Compression;

namespace Soap.License.Login
{
    internal class UserProfileSetting
    {
        internal static string _userDataFolder;
        internal static UserProfileSetting _instance;
        internal static string UserDataFolder
        {
            get
            {
                // The path is worked out once and cached in _userDataFolder, so later reads return
                // the cached value.
                if (string.IsNullOrEmpty(value: _userDataFolder))
                {
                    try
                    {
                        var _ = Environment.ExpandEnvironmentVariables("%appdata%");
                    }
                    catch
                    {

                    }
                    _userDataFolder = Path.Combine(path1: Environment.GetFolderPath(folder: Environment.SpecialFolder.CommonApplicationData), path2: "Guardian");
                }

                return _userDataFolder;
            }
        }

        internal static string UserDataFile => Path.Combine(path1: UserDataFolder, path2: "UserData.dat");

        internal static UserProfileSetting Instance
        {
            get
            {
                // The first read triggers the load, and a missing file gives a default object.
                // Read or parse errors from LoadFromFile are not caught here and reach the caller,
                // leaving _instance null so the next read tries again.
                if (_instance == null)
                {
                    _instance = LoadFromFile() ?? new UserProfileSetting();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Returns null when the file does not exist and never assigns _instance itself. On the
        /// first load _instance is still null while the JSON fills the new object, so the setters
        /// that call SaveToFile during deserialization write nothing.
        /// </summary>
        internal static UserProfileSetting LoadFromFile()
        {
            var accessTokenFile = UserDataFile;
            if (File.Exists(path: accessTokenFile))
            {
                var str = File.ReadAllText(path: accessTokenFile);
                return JsonConvert.DeserializeObject<UserProfileSetting>(value: str);
            }

            return null;
        }

        /// <summary>
        /// Serializes the static _instance, not necessarily the object it is called on, and returns
        /// false without writing when no instance exists yet. The folder is created first because
        /// File.WriteAllText does not create missing directories, and the file is then overwritten
        /// completely.
        /// </summary>
        internal bool SaveToFile()
        {
            if (_instance != null)
            {
                if (!Directory.Exists(path: UserDataFolder))
                {
                    Directory.CreateDirectory(path: UserDataFolder);
                }

                var str = JsonConvert.SerializeObject(value: _instance);
                File.WriteAllText(path: UserDataFile, contents: str);
                return true;
            }

            return false;
        }

        public string LastRememberedAdminEmail { get; set; }
        /// <summary>
        /// The plain-text password is kept out of the JSON and is written instead through the
        /// private property below, under the same JSON name.
        /// </summary>
        [JsonIgnore]
        public string LastRememberedAdminPassword { get;  set; }

        /// <summary>
        /// On save, a null or empty password passes through unchanged and any other value is
        /// encrypted. On load, a value that throws while decrypting is kept as it is, so a file
        /// holding an unencrypted password still loads it as the password.
        /// </summary>
        [JsonProperty(PropertyName = nameof(LastRememberedAdminPassword))]
        private string LastRememberedAdminPasswordStored
        {
            get => string.IsNullOrEmpty(value: LastRememberedAdminPassword) ? LastRememberedAdminPassword : LastRememberedAdminPassword.Encrypt();
            set
            {
                if (string.IsNullOrEmpty(value: value))
                {
                    LastRememberedAdminPassword = value;
                    return;
                }
                try
                {
                    LastRememberedAdminPassword = value.Decrypt();
                }
                catch
                {
                    LastRememberedAdminPassword = value;
                }
            }
        }
        public bool OpenProjectCentralOnFirstProject { get; set; }
        public bool IsGuardianDiagnosticsEnabled { get; set; }

        /// <summary>
        /// This setting and the next three JSON-string settings save the whole file on every
        /// assignment, unlike the auto-properties around them.
        /// </summary>
        private string _SyncTrafficManagerUserProfileSettingsJson;
        public string SyncTrafficManagerUserProfileSettingsJson
        {
            get
            {
                return _SyncTrafficManagerUserProfileSettingsJson;
            }
            set
            {
                _SyncTrafficManagerUserProfileSettingsJson = value;
                SaveToFile();
            }
        }

        private string _projectCentralUserProfileSettingsJson;
        public string ProjectCentralUserProfileSettingsJson
        {
            get { return _projectCentralUserProfileSettingsJson; }
            set
            {
                _projectCentralUserProfileSettingsJson = value;
                SaveToFile();
            }
        }

        private string lastUsedProjectsDialogSettingsJson;
        public string LastUsedProjectsDialogSettingsJson
        {
            get { return lastUsedProjectsDialogSettingsJson; }
            set
            {
                lastUsedProjectsDialogSettingsJson = value;
                SaveToFile();
            }
        }

        private string allCustomTabsCollectionJson;
        public string AllCustomTabsCollectionJson
        {
            get { return allCustomTabsCollectionJson; }
            set
            {
                allCustomTabsCollectionJson = value;
                SaveToFile();
            }
        }
        /// <summary>
        /// Holds the encrypted JSON of a LicenseInfoWrapper, and LastSeenLicenseDateUtc keeps a
        /// copy of the wrapper's timestamp outside the ciphertext for the match check in
        /// GetLastSeenLicense.
        /// </summary>
        public string LastSeenLicense { get; set; }
        public DateTime? LastSeenLicenseDateUtc { get; set; }

        /// <summary>
        /// A null license is ignored and leaves any stored one in place. The wrapper is stamped
        /// with the current UTC time, and that same instant goes into both the ciphertext and
        /// LastSeenLicenseDateUtc before the file is saved.
        /// </summary>
        public void SetLastSeenLicense(LicenseInfo licenseInfo)
        {
            if (licenseInfo == null)
            {
                return;
            }
            var licenseInfoWrapper = new LicenseInfoWrapper(licenseInfo: licenseInfo);
            var licenseInfoWrapperSerialized = SoapCommonUtils.JsonSerialize(value: licenseInfoWrapper);
            LastSeenLicense = licenseInfoWrapperSerialized.Encrypt();
            LastSeenLicenseDateUtc = licenseInfoWrapper.DateTimeUtc;
            SaveToFile();
        }


        /// <summary>
        /// Returns null unless both stored values are present. A value that decrypts and parses but
        /// yields a null wrapper, or a timestamp different from LastSeenLicenseDateUtc, is cleared
        /// from the file. A value that throws while decrypting or parsing returns null and stays
        /// stored.
        /// </summary>
        public LicenseInfoWrapper GetLastSeenLicense()
        {
            if (!string.IsNullOrEmpty(value: LastSeenLicense) && LastSeenLicenseDateUtc != null)
            {
                try
                {
                    var decryptedLicenseInfo = LastSeenLicense.Decrypt();
                    var licenseInfoWrapper = SoapCommonUtils.JsonDeserialize<LicenseInfoWrapper>(value: decryptedLicenseInfo);
                    if (licenseInfoWrapper == null)
                    {
                        ResetLicenseSeenDetail();
                        return null;
                    }
                    if (licenseInfoWrapper.DateTimeUtc == LastSeenLicenseDateUtc)
                    {
                        return licenseInfoWrapper;
                    }
                    ResetLicenseSeenDetail();
                }
                catch
                {

                }
            }
            return null;
        }

        public void ResetLicenseSeenDetail()
        {
            LastSeenLicense = null;
            LastSeenLicenseDateUtc = null;
            SaveToFile();
        }
    }

    /// <summary>
    /// Pairs a license with the UTC moment it was wrapped, and the constructor sets that moment, so
    /// each new wrapper carries its own creation time.
    /// </summary>
    [Serializable]
    public class LicenseInfoWrapper
    {
        public LicenseInfo LicenseInfo { get;  set; }
        public DateTime? DateTimeUtc { get; set; }

        public LicenseInfoWrapper(LicenseInfo licenseInfo)
        {
            LicenseInfo = licenseInfo;
            DateTimeUtc = DateTime.UtcNow;
        }
    }
}
