using Newtonsoft.Json;
using Soap.License;
using Soap.License.Login;
using Soap.Mapping;
using Soap.Models;
using Soap.Models.CustomTab;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Soap.CompanySettings.ProjectsFeed.ManageCustomTab
{
    /// <summary>
    /// This framework bridges functional controls with different layers/types of data caching or network around customtab Settings
    /// </summary>
    public class CustomTabSettingAdapter
    {
        /// <summary>
        /// Fixed guids identifying the per-account default tabs, distinct from server-generated tab
        /// guids.
        /// </summary>
        public const string DefaultProjectTabGuid = "Default-Project-Tab";
        public const string DefaultTemplateTabGuid = "Default-Template-Tab";

        /// <summary>
        /// Soap License Info
        /// </summary>
        public static LicenseInfo LicenseInfo => SoapApplication.LicenseInfo;

        /// <summary>
        /// User's username
        /// </summary>
        public static string UserName => LicenseInfo?.UserName;

        /// <summary>
        /// User's email
        /// </summary>
        public static string Email => LicenseInfo?.UserEmail;

        /// <summary>
        /// Tab name used for the default project tab created for each account
        /// </summary>
        public static string ModelsTabName => Resources.ProjectView_Tab_AllModels;

        /// <summary>
        /// Tab name used for the default template tab created for each account
        /// </summary>
        public static string TemplatesTabName => Resources.ProjectView_Tab_AllTemplates;

        /// <summary>
        /// Save new Custom Tab Settings
        /// </summary>
        /// <param name="workspaceGuid"></param>
        /// <param name="newCustomTabsSettings"></param>
        /// <param name="privateTab"></param>
        /// <returns></returns>
        public static async Task<List<CustomTabSettings>> NewCustomTabsSettingsAsync(string workspaceGuid, List<CustomTabSettings> newCustomTabsSettings, bool privateTab = false)
        {
            var apiInstance = MelreNixAppHelper.Instance;
            var result = await apiInstance.NewCustomTabsSettingsAsync(workspaceGuid, newCustomTabsSettings, privateTab).ConfigureAwait(false);
            
            // A null service result is passed on as null rather than an empty list.
            return result?.ToList();
        }

        /// <summary>
        /// Update Custom Tab Setting
        /// </summary>
        /// <param name="workspaceGuid"></param>
        /// <param name="updatedCustomTabSettings"></param>
        /// <param name="tabRename"></param>
        /// <param name="privateTab"></param>
        /// <returns></returns>
        public static async Task<IList<CustomTabSettings>> UpdateCustomTabSettingAsync(string workspaceGuid, List<CustomTabSettings> updatedCustomTabSettings, bool tabRename = default, bool privateTab = false)
        {
            return await MelreNixAppHelper.Instance.UpdateCustomTabsSettings(workspaceGuid, updatedCustomTabSettings, tabRename, privateTab).ConfigureAwait(false);
        }

        /// <summary>
        /// Get Default Column Configuration
        /// </summary>
        /// <returns></returns>
        public static List<string> GetDefaultColumnConfiguration()
        {
            // A new list is built on every call, so callers may modify the result freely.
            List<string> defaultColumnConfiguration = new List<string>()
                {
                    "ProjectName",
                    "Location",
                    "Status",
                    "FileSize",
                    "LastSavedDate",
                    "RevitVersion",
                    "Administrator",
                    "ProjectConfig",
                    "Tags",
                };

            return defaultColumnConfiguration;
        }

        /// <summary>
        /// Get Max OrderNumber
        /// </summary>
        /// <param name="tabsOrdering"></param>
        /// <returns></returns>
        public static int GetNewOrderNumber(List<int> tabsOrdering = null)
        {
            // Starts at zero so that with no ordering and no cached tabs the first tab gets order
            // 1.
            int orderNum = 0;
            // An explicit ordering takes precedence; the session cache is consulted only when the
            // list is null or empty.
            if (tabsOrdering != null && tabsOrdering.Any())
            {
                orderNum = tabsOrdering.Max(x => x);
            }
            else
            {
                var customTabs = SessionLightCache.Instance.GetWorkspaceInfo()?.WorkspaceSettings?.CustomTabsSettings;
                if (customTabs != null && customTabs.Any())
                {
                    // Tabs without an order number count as 0, so a workspace whose tabs are all
                    // unnumbered also yields 1.
                    orderNum = customTabs.Max(x => x.OrderNumber ?? 0);
                }
            }

            // The result is one past the current maximum, e.g. orders {1, 4, 2} give 5; gaps are
            // not reused.
            orderNum++;
            return orderNum;
        }

        /// <summary>
        /// Update Basic Cache data
        /// </summary>
        /// <param name="basicCacheData"></param>
        public static void UpdateBasicCache(BasicCacheData basicCacheData)
        {
            // All cache writes funnel through here; custom tabs are workspace settings, so only the
            // workspace part is taken.
            SessionLightCache.Instance.AcquireBasicDataOnSave(basicCacheData, true, false, false, null);
        }

        /// <summary>
        /// Update All CustomTabSetting in Basic Cache Data
        /// </summary>
        /// <param name="localBasicCacheData"></param>
        /// <param name="updatedCustomTabSettings"></param>
        public static void UpdateAllCustomTabSettingInBasicCacheData(BasicCacheData localBasicCacheData, List<CustomTabSettings> updatedCustomTabSettings)
        {
            // Replaces the whole tab list, so tabs absent from the new list are dropped from the
            // cache; the workspace chain must be non-null here.
            localBasicCacheData.PrimaryWorkspace.WorkspaceSettings.CustomTabsSettings = updatedCustomTabSettings;
            UpdateBasicCache(localBasicCacheData);
        }

        /// <summary>
        /// Update Current Tab Settings in Basic Cache Data
        /// </summary>
        /// <param name="localBasicCacheData"></param>
        /// <param name="updatedSetting"></param>
        public static void UpdateCurrentTabSettingsInBasicCacheData(BasicCacheData localBasicCacheData, CustomTabSettings updatedSetting)
        {
            // A null setting is ignored; a setting whose guid is not found in the cache is also
            // ignored without saving.
            if (updatedSetting == null) { return; }
            var currentTabInCache = localBasicCacheData?
                .PrimaryWorkspace?.WorkspaceSettings?.CustomTabsSettings?.FirstOrDefault(x => String.Equals(x.CustomTabGuid, updatedSetting.CustomTabGuid));

            if (currentTabInCache != null)
            {
                // The cached object is updated in place, so other holders of that instance see the
                // change before the save.
                currentTabInCache.Acquire(updatedSetting);
                UpdateBasicCache(localBasicCacheData);
            }
        }

        /// <summary>
        /// Add Custom Tab in Basic Cache Data
        /// </summary>
        /// <param name="localBasicCacheData"></param>
        /// <param name="newCustomTabSettings"></param>
        public static void AddCustomTabToBasicCacheData(BasicCacheData localBasicCacheData, List<CustomTabSettings> newCustomTabSettings)
        {
            // A null or empty list leaves the cache untouched and skips the cache save.
            var isNewList = newCustomTabSettings?.Any() ?? false;

            var wsTabs = localBasicCacheData?.PrimaryWorkspace?.WorkspaceSettings?.CustomTabsSettings;
            if (wsTabs != null && isNewList)
            {
                foreach (var newCustomTab in newCustomTabSettings)
                {
                    // Tabs whose guid is already cached are skipped, so repeated adds of the same
                    // tab do not duplicate it; the cached entry is not refreshed from the new one.
                    if (!wsTabs.Any(x => string.Equals(x.CustomTabGuid, newCustomTab.CustomTabGuid)))
                    {
                        localBasicCacheData.PrimaryWorkspace.WorkspaceSettings.CustomTabsSettings.Add(newCustomTab);
                    }
                }

                // The save runs once after the loop, even when every incoming tab was already
                // present.
                UpdateBasicCache(localBasicCacheData);
            }
        }

        /// <summary>
        /// Get Default Active Prebuild Tabs
        /// </summary>
        /// <param name="customTabs"></param>
        /// <returns></returns>
        public static List<CustomTabSettings> GetDefaultActivePrebuildTabs(List<CustomTabSettings> customTabs)
        {
            List<CustomTabSettings> result = new List<CustomTabSettings>();
            // A null input yields an empty list rather than null, as does a list with no matching
            // tabs.
            if (customTabs == null) { return result; }

            // Only prebuild tabs whose code matches a DefaultActivePrebuildTab name and which have
            // not been removed qualify.
            var defaultActivePrebuildCode = Enum.GetValues(typeof(DefaultActivePrebuildTab)).Cast<DefaultActivePrebuildTab>().Select(e => e.ToString()).ToList();
            List<CustomTabSettings> activePrebuildTabs = customTabs.Where(x => !x.IsPrebuildRemoved && x.IsPrebuild && defaultActivePrebuildCode.Contains(x.Code))?.ToList();

            if (activePrebuildTabs != null && activePrebuildTabs.Any()) { result = activePrebuildTabs; }

            return result;
        }

        /// <summary>
        /// Helper to load local AllCustomTabsCollection as List
        /// </summary>
        /// <returns></returns>
        public static List<TabProfile> GetAllCustomTabsCollection()
        {
            List<TabProfile> allCustomTabsCollection = new();
            var serializedData = UserProfileSetting.Instance.AllCustomTabsCollectionJson;
            // Blank or missing profile data yields an empty list.
            if (!string.IsNullOrWhiteSpace(serializedData))
            {
                // Deserialization of the literal "null" returns null, so callers may still receive
                // null here.
                allCustomTabsCollection = JsonConvert.DeserializeObject<List<TabProfile>>(serializedData);
            }

            return allCustomTabsCollection;
        }

        /// <summary>
        /// Save to AllCustomTabsCollection to local usersetting cache
        /// </summary>
        /// <param name="customTabSettings"></param>
        public static void SaveAllCustomTabsCollection(List<CustomTabSettings> customTabSettings)
        {
            // An empty or null list clears the stored collection instead of saving an empty array.
            if (customTabSettings == null || customTabSettings.Count == 0)
            {
                UserProfileSetting.Instance.AllCustomTabsCollectionJson = null;
                return;
            }

            List<TabProfile> tabProfiles = new List<TabProfile>();
            foreach (var customTabSetting in customTabSettings)
            {
                var tabProfile = new TabProfile()
                {
                    TabGuid = customTabSetting.CustomTabGuid,
                    TabOrder = customTabSetting.OrderNumber ?? 0,
                };

                tabProfiles.Add(tabProfile);
            }

            SaveAllCustomTabsCollection(tabProfiles);
        }

        /// <summary>
        /// Save to AllCustomTabsCollection to local usersetting cache
        /// </summary>
        /// <param name="tabProfiles"></param>
        public static void SaveAllCustomTabsCollection(List<TabProfile> tabProfiles)
        {
            if (tabProfiles == null || tabProfiles.Count == 0)
            {
                UserProfileSetting.Instance.AllCustomTabsCollectionJson = null;
                return;
            }

            // The JSON written here is what GetAllCustomTabsCollection reads back as TabProfile
            // entries.
            var serializedCustomTabsCollectionData = JsonConvert.SerializeObject(tabProfiles);
            UserProfileSetting.Instance.AllCustomTabsCollectionJson = serializedCustomTabsCollectionData;
        }
    }
}
