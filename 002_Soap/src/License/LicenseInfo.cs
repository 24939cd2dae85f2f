using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Autodesk.Revit.ApplicationServices;
using SOAPBackendlessAPI;
using Soap.License.Login;
using Soap.Models;
using Soap.Utils;

namespace Soap.License
{
    /// <summary>
    /// The signed-in user's licence as the add-in holds it. IsAuthorized and IsInPeriod are set
    /// only from the licence service's answer; without an answer they stay false.
    /// </summary>
    public class LicenseInfo
    {
        public string CompanyId { get; set; }

        public string DefaultCompanyId { get; set; }

        public string CompanyName { get; set; }

        public string UserName { get; set; }

        public string UserEmail { get; set; }

        public string RevitUserName { get; set; }

        public string RevitVersion { get; set; }

        public string AppVersion { get; set; }

        public string MotherboardId { get; set; }

        public string Privilege { get; set; }

        public bool HasAdminPriviledges { get; set; }

        public bool IsAdminLogged { get; set; }

        public bool IsProjectAdminLogged { get; set; }

        public bool AutoAddAsAdminToProjects { get; set; }

        public bool AllowAddAsAdminToProjects { get; set; }

        public int TotalAdminLicenses { get; set; }

        public List<BackendlessAdminInfo> BackendlessAdminsInfoList { get; set; }

        public bool IsAuthorized { get; private set; }

        public bool IsInPeriod { get; private set; }

        private const string CompanyKeyFileName = "Guardian.key";

        /// <summary>
        /// The company id the setup wrote to Guardian.key: in the user's roaming Guardian folder
        /// (when asked and present), else in the shared one. Null when neither holds one.
        /// </summary>
        public static string LoadCompanyIdFromDisk(bool includeUserFolder = true)
        {
            var folders = new List<Environment.SpecialFolder>();
            if (includeUserFolder)
                folders.Add(Environment.SpecialFolder.ApplicationData);
            folders.Add(Environment.SpecialFolder.CommonApplicationData);

            foreach (var folder in folders)
            {
                var keyFile = Path.Combine(Environment.GetFolderPath(folder), "Guardian", CompanyKeyFileName);
                try
                {
                    if (File.Exists(keyFile))
                    {
                        var companyId = File.ReadAllText(keyFile).Trim();
                        if (!string.IsNullOrEmpty(companyId))
                            return companyId;
                    }
                }
                catch (IOException) { }
                catch (UnauthorizedAccessException) { }
            }
            return null;
        }

        /// <summary>Whether a signed-in admin's profile (the user data file) is kept on this machine.</summary>
        public bool AdminTokenExists() => File.Exists(UserProfileSetting.UserDataFile);

        /// <summary>Takes the Revit details and the company, then asks the licence service.</summary>
        public void Initialize(ControlledApplication application, bool fromAdminToken = false)
        {
            RevitVersion = application?.VersionNumber;
            Initialize(fromAdminToken);
        }

        public void Initialize(Application application)
        {
            RevitVersion = application?.VersionNumber;
            RevitUserName = application?.Username;
            UserName = UserName ?? RevitUserName;
            Initialize(false);
        }

        private void Initialize(bool fromAdminToken)
        {
            CompanyId = LoadCompanyIdFromDisk() ?? CompanyId;
            DefaultCompanyId = DefaultCompanyId ?? CompanyId;
            AppVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // The board id as NotificationManager.AdsClicks reads it (WMI); it stays unset where WMI can't be asked.
            try { MotherboardId = MotherboardId ?? new Notifications.NotificationManager.AdsClicks().MotherboardId; } catch (Exception) { }
            if (fromAdminToken)
                UserName = UserEmail = UserProfileSetting.Instance.LastRememberedAdminEmail ?? UserEmail;
            Validate(OperationTracker.NewEntry());
        }

        /// <summary>Signs the user in at the sign-in service; null when that fails.</summary>
        public BackendlessUser BackendlessLogin(OperationTracker ot, string email, string password)
        {
            try
            {
                AppManager.ConnectApp();
                return Backendless.UserService.Login(email, password);
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "BackendlessLogin failed: " + ex.Message, () => ot);
                return null;
            }
        }

        /// <summary>Takes the signed-in user's details and asks the licence service.</summary>
        public void InitAndValidate(OperationTracker ot, string email, BackendlessUser backendlessUser, string appVersion, string revitVersion, UserInfo userInfo)
        {
            UserEmail = email;
            UserName = email;
            AppVersion = appVersion;
            RevitVersion = revitVersion;
            MotherboardId = userInfo?.MotherboardId;
            if (backendlessUser?.GetProperty("company") is Dictionary<object, object> company && company.TryGetValue("objectId", out var companyId))
                CompanyId = companyId?.ToString();
            CompanyId = CompanyId ?? LoadCompanyIdFromDisk();
            Validate(ot);
        }

        /// <summary>
        /// Authorized only when the licence service confirms the company's licence for this user
        /// and machine; any failure leaves the licence unauthorized.
        /// </summary>
        private void Validate(OperationTracker ot)
        {
            IsAuthorized = false;
            IsInPeriod = false;
            UpdateAdminFlags(true, false, false, false);
            if (string.IsNullOrEmpty(CompanyId))
                return;
            try
            {
                AppManager.ConnectApp();
                TakeAnswer(Backendless.CustomService.Invoke<Dictionary<string, object>>("license", "validateLicense",
                    new object[] { CompanyId, UserEmail, MotherboardId, AppVersion }));
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Licence validation failed: " + ex.Message, () => ot);
            }
        }

        /// <summary>
        /// Takes the licence service's answer (licence, admin role, company name, privilege, admin
        /// licences); an authorized licence then fetches the company's admins.
        /// </summary>
        private void TakeAnswer(Dictionary<string, object> answer)
        {
            object Value(string key) => answer != null && answer.TryGetValue(key, out var value) ? value : null;
            IsInPeriod = Value("isInPeriod") is true;
            IsAuthorized = IsInPeriod && Value("isAuthorized") is true;
            bool Read(string key) => IsAuthorized && Value(key) is true;
            UpdateAdminFlags(!Read("isAdmin") && !Read("isProjectAdmin"), Read("isProjectAdmin"), Read("autoAddAsAdminToProjects"), Read("allowAddAsAdminToProjects"));
            CompanyName = Value("companyName") as string;
            Privilege = Value("privilege") as string;
            TotalAdminLicenses = Value("totalAdminLicenses") is IConvertible total ? Convert.ToInt32(total) : 0;
            if (IsAuthorized)
                GetAllAdminInfoFromBackendlessAsync(true).GetAwaiter().GetResult();
        }

        /// <summary>Fetches the company's admins from the sign-in service into BackendlessAdminsInfoList.</summary>
        public async Task GetAllAdminInfoFromBackendlessAsync(bool refresh)
        {
            if (!refresh && BackendlessAdminsInfoList != null)
                return;
            BackendlessAdminsInfoList = await BackendlessAdminInfo.GetBackendlessAdminListAsync().ConfigureAwait(false);
        }

        /// <summary>Takes the signed-in user's admin role as changed in the admin list.</summary>
        public void UpdateAdminFlags(bool isNormalUser, bool isProjectAdmin, bool autoAddAsAdminToProjects, bool allowAddAsAdminToProjects)
        {
            IsProjectAdminLogged = !isNormalUser && isProjectAdmin;
            IsAdminLogged = !isNormalUser && !isProjectAdmin;
            HasAdminPriviledges = !isNormalUser;
            AutoAddAsAdminToProjects = autoAddAsAdminToProjects;
            AllowAddAsAdminToProjects = allowAddAsAdminToProjects;
        }
    }
}
