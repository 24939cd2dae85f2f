/*
 * These methods forward requests to Instance.ApiClient for the company held in CompanyId. They
 * cover activity feeds, changesets and their sync state, user action and error logs, ID
 * dictionaries, basic cache data, snooze settings, company users and project warnings. Most public
 * methods follow one pattern: create an OperationTracker, log an Entering line with the managed
 * thread id, await the client with ConfigureAwait(false), log an Exiting line, then return the
 * result, with a null int response turned into 0. The user action and snooze methods also write to
 * SessionLightCache, and some methods return -1 when CompanyId is empty.
 */
using Soap.Models;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Soap.Mapping
{
    /// <summary>
    /// Helper for making API calls using the MELRENIX Apps class
    /// </summary>
    public partial class MelreNixAppHelper
    {
        #region SOAP Backendless API Backend Calls


        public async Task<ActivityFeedDetails> GetActivityFeedDetailsAsync(string refferedId, string referredSubId, int refferedDocumentType)
        {
            // One tracker object is returned by both the Entering and Exiting lambdas, so the two
            // log entries for this call carry the same tracker.
            OperationTracker ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetActivityFeedDetailsAsync {Thread.CurrentThread.ManagedThreadId}", () =>
            {
                return ot;
            });

            // The three caller values are sent in a RequestOptionsActivityFeed alongside
            // CompanyId. Because of ConfigureAwait(false), the code after the await may resume on
            // another thread, so the Exiting line can show a different thread id than the Entering
            // line.
            var activityFeedDetails = await Instance.ApiClient.GetActivityFeedDetailsAsync(CompanyId,
                                                                                            new RequestOptionsActivityFeed()
                                                                                            {
                                                                                                ReferredId = refferedId,
                                                                                                ReferredDocumentType = refferedDocumentType,
                                                                                                ReferredSubId = referredSubId

                                                                                            }).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetActivityFeedDetailsAsync {Thread.CurrentThread.ManagedThreadId}", () =>
            {
                return ot;
            });
            return activityFeedDetails;
        }

        public async Task<ChangesetV2> GetProjectChangesetAsync(string projectGuid, string changesetCustGuid)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetProjectChangesetAsync {Thread.CurrentThread.ManagedThreadId}", () =>
            {
                return ot;
            });

            // The changeset is looked up by the pair of project guid and changeset guid, and
            // whatever the client returns, including null, is passed straight back.
            var projectChangeset = await Instance.ApiClient.GetProjectChangesetAsync(CompanyId,
                                                                                     new RequestOptionsChangesetById()
                                                                                     {
                                                                                         ProjectGuid = projectGuid,
                                                                                         ChangesetCustGuid = changesetCustGuid
                                                                                     }).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetProjectChangesetAsync {Thread.CurrentThread.ManagedThreadId}", () =>
            {
                return ot;
            });
            return projectChangeset;
        }
        /// <summary>
        /// Returns -1 when CompanyId is empty, and returns 0 without calling the API for a
        /// cancelled action in Monitor mode. Otherwise it edits options in place (notify flag,
        /// admin source, session guid), may update the local command cache, and then sends the
        /// event. The caller's options object therefore comes back changed.
        /// </summary>
        public async Task<int> LogUserAction(string projectGuid, RequestOptionsLogUserEventWithAdditionalInfo options, bool isCancelled )
        {
            if (!string.IsNullOrEmpty(CompanyId))
            {
                // True when DialogValue matches the Monitor mode name, ignoring case. For example,
                // DialogValue "monitor" with UserActionShortCode "Cancelled" returns 0 on the next
                // lines, so neither the cache nor the server is touched.
                var currentMode = string.Equals(options.DialogValue, InterventionModeType.Monitor.ToString(), StringComparison.OrdinalIgnoreCase);

                if (currentMode && string.Equals(options.UserActionShortCode, "CANCELLED", StringComparison.OrdinalIgnoreCase))
                {
                    return 0;
                }

                // This applies only outside Monitor mode. The later comment check can set the flag
                // back to true, because it tests the isCancelled argument and not this short code.
                if (string.Equals(options.UserActionShortCode, "CANCELLED", StringComparison.OrdinalIgnoreCase))
                {
                    // Always turn off 'Instantly Notify'
                    options.IsInstantlyNotify = false;
                }

                // The source is marked as Admin only when both hold: the session reports admin
                // rights for this project, and the admin user experience switch is on.
                if ((RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(projectGuid)) &&
                      GuardianCommandIntervention.Instance.EnableUserExperienceForAdmins)
                {
                    options.OverrideSource = "Admin";
                }

                // The cache is skipped only when isCancelled is true and DialogValue equals the
                // Prevent name. This comparison is ordinal and case-sensitive, unlike the Monitor
                // checks, so "prevent" with isCancelled true still updates the cache.
                if (!isCancelled || !string.Equals(options.DialogValue, InterventionModeType.Prevent.ToString()))
                {
                    //Update Local Cache
                    SessionLightCache.Instance.UpdateUserCommandInvocation(options.CmdPrpsCode, CompanyId, this.Username, options.RuleGuid);
                }

                // With no user session this is null, and it is still assigned, replacing any
                // ProjectSessionGuid the caller had set.
                var sessionGuid = RevitSessionLocal.Instance.UserSession?.GetProjectSessionGuid(CompanyId, projectGuid, null);

                options.ProjectSessionGuid = sessionGuid;

                // A non-empty comment forces instant notification only when all of these hold: the
                // mode is not Monitor, isCancelled is false, projectGuid is present, and the
                // applicable settings exist with SendEmailWithComment true. A null
                // SendEmailWithComment counts as false.
                if (!string.IsNullOrEmpty(options.UserComment))
                {
                    if (!string.Equals(options.DialogValue, InterventionModeType.Monitor.ToString(), StringComparison.OrdinalIgnoreCase) 
                        && !isCancelled 
                        && !String.IsNullOrEmpty(projectGuid))
                    {
                        var userInteractionSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(projectGuid);
                        if (userInteractionSettings != null)
                        {
                            if (userInteractionSettings.SendEmailWithComment.GetValueOrDefault())
                            {
                                options.IsInstantlyNotify = true;
                            }
                        }
                    }
                }

                // The tracker starts after all option changes, so the Entering and Exiting entries
                // bracket only the server call.
                OperationTracker ot = OperationTracker.NewEntry();
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - LogUserAction {Thread.CurrentThread.ManagedThreadId}", () =>
                {
                    return ot;
                });
                var responseCode = await Instance.ApiClient.LogUserEvent3Async(CompanyId,
                                                                               projectGuid,
                                                                               options).ConfigureAwait(false);
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - LogUserAction {Thread.CurrentThread.ManagedThreadId}", () =>
                {
                    return ot;
                });
                // A null response becomes 0. The caller therefore sees 0 both for the
                // Monitor-cancel short-circuit and for an empty server response, and -1 only for a
                // missing CompanyId.
                return responseCode.GetValueOrDefault(0);
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// The caller will use this method for logging user action
        /// </summary>
        public async Task<int> LogUserAction(string projectGuid, RequestOptionsLogUserEventWithAdditionalInfo options)
        {
            // Unlike the overload above, this one neither checks CompanyId nor changes options or
            // the local cache. It sends the options exactly as given and logs under the label
            // LogUserAction3.
            OperationTracker ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - LogUserAction3 {Thread.CurrentThread.ManagedThreadId}", () =>
            {
                return ot;
            });
            var responseCode = await Instance.ApiClient.LogUserEvent3Async(CompanyId,
                                                                           projectGuid,
                                                                           options).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - LogUserAction3 {Thread.CurrentThread.ManagedThreadId}", () =>
            {
                return ot;
            });
            return responseCode.GetValueOrDefault(0);
        }

        public async Task<int> LogUserErroInfo(string projectGuid, RequestOptionsLogUserErrorInfo options)
        {
            // An empty or null CompanyId returns -1 without contacting the server. Otherwise the
            // options go to LogUserError2Async, and a null response becomes 0.
            if (!String.IsNullOrEmpty(CompanyId))
            {
                OperationTracker ot = OperationTracker.NewEntry();
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - LogUserErroInfo {Thread.CurrentThread.ManagedThreadId}", () =>
                {
                    return ot;
                });
                var responseCode = await Instance.ApiClient.LogUserError2Async(CompanyId,
                                                                               projectGuid,
                                                                               options).ConfigureAwait(false);
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - LogUserErroInfo {Thread.CurrentThread.ManagedThreadId}", () =>
                {
                    return ot;
                });
                return responseCode.GetValueOrDefault(0);
            }
            else
            {
                return -1;
            }
        }

        public async Task<int> LogUserErroInfo(string projectGuid, UserError userError)
        {
            // Same guard and return values as the options overload, but the UserError object is
            // sent through LogUserErrorAsync instead. Both overloads log under the same
            // LogUserErroInfo label.
            if (!String.IsNullOrEmpty(CompanyId))
            {
                OperationTracker ot = OperationTracker.NewEntry();
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - LogUserErroInfo {Thread.CurrentThread.ManagedThreadId}", () =>
                {
                    return ot;
                });
                var responseCode = await Instance.ApiClient.LogUserErrorAsync(CompanyId,
                                                                              projectGuid,
                                                                              userError).ConfigureAwait(false);
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - LogUserErroInfo {Thread.CurrentThread.ManagedThreadId}", () =>
                {
                    return ot;
                });
                return responseCode.GetValueOrDefault(0);
            }
            else
            {
                return -1;
            }
        }

        public async Task<int> ClearUnsyncChangesetsAsync(string projectGuid, string userName, DocumentInformation docInfoWithLocalPath)
        {
            // The user name and document information are packed into the request here. There is no
            // CompanyId guard in this method, so an empty CompanyId is sent as is.
            RequestOptionsClearUnsyncChangesets options = new RequestOptionsClearUnsyncChangesets()
            {
                DocInfoWithLocalPath = docInfoWithLocalPath,
                UserName = userName
            };
            OperationTracker ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - ClearUnsyncChangesetsAsync {Thread.CurrentThread.ManagedThreadId}", () =>
            {
                return ot;
            });
            var responseCode = await Instance.ApiClient.ClearUnsyncChangesets2Async(CompanyId,
                                                                                    projectGuid,
                                                                                    options).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - ClearUnsyncChangesetsAsync {Thread.CurrentThread.ManagedThreadId}", () =>
            {
                return ot;
            });
            return responseCode.GetValueOrDefault(0);
        }

        public async Task<int> MarkChangesetsAsSynched(string projectGuid, string userName, int centralVersionNumber, string centralVersionGuid, DocumentInformation docInfoWithLocalPath)
        {
            // The central version number and guid are sent together with the user and document,
            // and the server uses them to mark that user's changesets as synched. A null response
            // becomes 0.
            RequestOptionsMarkChangesetsAsSynched options = new RequestOptionsMarkChangesetsAsSynched()
            {
                CentralVersionGuid = centralVersionGuid,
                CentralVersionNumber = centralVersionNumber,
                DocInfoWithLocalPath = docInfoWithLocalPath,
                UserName = userName
            };
            OperationTracker ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - MarkChangesetsAsSynched {Thread.CurrentThread.ManagedThreadId}", () =>
            {
                return ot;
            });
            var responseCode = await Instance.ApiClient.MarkChangesetsAsSynched2Async(CompanyId,
                                                                                      projectGuid,
                                                                                      options).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - MarkChangesetsAsSynched {Thread.CurrentThread.ManagedThreadId}", () =>
            {
                return ot;
            });
            return responseCode.GetValueOrDefault(0);
        }

        public async Task<int> PushIDDictionaryAsync(RequestIdDictionaryData requestIdDictionaryData)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - PushIDDictionaryAsync {Thread.CurrentThread.ManagedThreadId}", () =>
            {
                return ot;
            });
            // The dictionary data is sent with only the company id added. A null result becomes 0.
            var res = await Instance.ApiClient.PushIDDictionaryAsync(CompanyId, requestIdDictionaryData).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - PushIDDictionaryAsync {Thread.CurrentThread.ManagedThreadId}", () =>
            {
                return ot;
            });
            return res.GetValueOrDefault(0);
        }

        public async Task<IDDictionaryInfo> GetIDDictionaryAsync(string projectGuid)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetIDDictionaryAsync {Thread.CurrentThread.ManagedThreadId}", () =>
            {
                return ot;
            });
            // The result is returned unchanged, so callers must handle a null IDDictionaryInfo.
            var result = await Instance.ApiClient.GetIDDictionaryAsync(CompanyId, projectGuid).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetIDDictionaryAsync {Thread.CurrentThread.ManagedThreadId}", () =>
            {
                return ot;
            });
            return result;
        }

        public async Task<IList<ChangesetV2>> GetMatchingChangesetHistoryAsync(RequestOptionsGetChangesetData requestOptionsGetChangesetData)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetMatchingChangesetHistoryAsync {Thread.CurrentThread.ManagedThreadId}", () =>
            {
                return ot;
            });
            // The server returns search models. They are turned into ChangesetV2 objects below, so
            // callers get an empty list rather than null.
            var result = await Instance.ApiClient.GetMatchingChangesetV2HistoryAsync(CompanyId, requestOptionsGetChangesetData).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetMatchingChangesetHistoryAsync {Thread.CurrentThread.ManagedThreadId}", () =>
            {
                return ot;
            });
            return ConvertToChangeSetsV2(result);
        }

        public async Task<IList<CloudPropertyChangesetV2>> GetMatchingCloudPropertyChangesetV2HistoryAsync(RequestOptionsGetCloudChangesetData requestOptions)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetMatchingCloudPropertyChangesetV2HistoryAsync {Thread.CurrentThread.ManagedThreadId}", () =>
            {
                return ot;
            });
            // Same flow as the changeset history call, but it queries cloud property changesets
            // and converts them through ConvertToCloudPropertyChangesetV2.
            var result = await Instance.ApiClient.GetMatchingCloudChangesetV2HistoryAsync(CompanyId, requestOptions).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetMatchingCloudPropertyChangesetV2HistoryAsync {Thread.CurrentThread.ManagedThreadId}", () =>
            {
                return ot;
            });
            return ConvertToCloudPropertyChangesetV2(result);
        }

        private static IList<ChangesetV2> ConvertToChangeSetsV2(IList<ChangesetV2SearchModel> searchModels)
        {
            // A null input gives a new empty list. Otherwise each search model maps to one
            // ChangesetV2 through ChangesetV2.Create, in the same order.
            return searchModels?.Select(ChangesetV2.Create).ToList() ?? new List<ChangesetV2>();
        }

        /// <summary>
        /// Asks the server for the parts of the cache the flags name; the current cache tells it
        /// the default mapset and the mapsets whose details are loaded.
        /// </summary>
        public async Task<BasicCacheData> RefreshBasicCacheDataAsync(BasicCacheData currentCacheData, bool getProjects, bool getMapsets, bool getWorkspaceInfo)
        {
            // Both mapset fields come from the current cache, and both are null when the cache or
            // its list is null. For example, with mapsets A (default, details loaded), B (not
            // loaded) and C (loaded), the default is A's Id and the details list is [A, C].
            // IsDefault == true treats a null IsDefault as not default.
            var requestOptions = new RequestOptionsRefreshBasicCacheData()
            {
                LicenseGuid = CompanyId,
                CurrentDefaultMapsetForProjects = currentCacheData?.MappingSetList?.FirstOrDefault(x => x.IsDefault == true)?.Id,
                MapsetIdsForDetails = currentCacheData?.MappingSetList?.Where(x => x.IsDetailsLoaded).Select(x => x.Id).ToList(),
                GetProjects = getProjects,
                GetMapsets = getMapsets,
                GetWorkspaceInfo = getWorkspaceInfo,
                IncludeSharedParameterTransitiveMappings = true,
                IsVersion3O3OrLater = true
            };
            OperationTracker ot = OperationTracker.NewEntry();
            // Here the tracker is returned by expression lambdas, which behaves the same as the
            // block lambdas elsewhere in the file.
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - RefreshBasicCacheDataAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);
            var result = await Instance.ApiClient.RefreshBasicCacheDataAsync(requestOptions).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - RefreshBasicCacheDataAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);
            return result;
        }

        private static IList<CloudPropertyChangesetV2> ConvertToCloudPropertyChangesetV2(IList<CloudPropertyChangesetV2SearchModel> searchModels)
        {
            // Same null-to-empty and one-to-one ordered mapping as ConvertToChangeSetsV2, using
            // CloudPropertyChangesetV2.Create.
            return searchModels?.Select(CloudPropertyChangesetV2.Create).ToList() ?? new List<CloudPropertyChangesetV2>();
        }

        public BasicCacheData RefreshBasicCacheData(BasicCacheData currentCacheData, bool getProjects, bool getMapsets, bool getWorkspaceInfo)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - RefreshBasicCacheData {Thread.CurrentThread.ManagedThreadId}", () =>
            {
                return ot;
            });
            // Blocks the calling thread until the async refresh finishes. GetResult rethrows the
            // task's exception directly rather than wrapping it in an AggregateException. The
            // awaits inside the async version use ConfigureAwait(false), so their continuations do
            // not need the caller's context to be free.
            var result = RefreshBasicCacheDataAsync(currentCacheData, getProjects, getMapsets, getWorkspaceInfo).ConfigureAwait(false).GetAwaiter().GetResult();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - RefreshBasicCacheData {Thread.CurrentThread.ManagedThreadId}", () =>
            {
                return ot;
            });
            return result;
        }

        public async Task<BasicCacheData> GetBasicChacheData2Async()
        {
            // This full load sends the operation token, user name and admin flag, which the
            // refresh request above does not carry. The log label names GetBasicCacheData3Async,
            // matching the client call rather than this method's name.
            var options = new RequestOptionBasicCacheData()
            {
                CompanyOperationToken = CompanyOperationToken,
                IncludeSharedParameterTransitiveMappings = true,
                LicenseGuid = CompanyId,
                Username = Username,
                HasAdminPriviledges = IsAdminUser,
                IsVersion3O3OrLater = true
            };
            OperationTracker ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetBasicCacheData3Async {Thread.CurrentThread.ManagedThreadId}", () =>
            {
                return ot;
            });
            var basicCacheData = await Instance.ApiClient.GetBasicCacheData3Async(options).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetBasicCacheData3Async {Thread.CurrentThread.ManagedThreadId}", () =>
            {
                return ot;
            });
            return basicCacheData;
        }

        public async Task<int> AddUpdateOrRemoveUserSnoozeSettingInfoAsync(UserSettings userSetting)
        {
            // The single setting is wrapped in a one-item list because the client call accepts a
            // list.
            List<UserSettings> userSettings = new List<UserSettings>();
            userSettings.Add(userSetting);
            // The local cache is updated before the server call, so it already holds the new
            // setting even if the call then throws.
            SessionLightCache.Instance.UpdateUserSnoozeSettings(userSetting, CompanyId, Username);
            OperationTracker ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - AddUpdateOrRemoveUserSnoozeSettingInfoAsync {Thread.CurrentThread.ManagedThreadId}", () =>
            {
                return ot;
            });
            var result = await Instance.ApiClient.AddUpdateOrRemoveUserSnoozeSettingInfoAsync(CompanyId, userSettings).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - AddUpdateOrRemoveUserSnoozeSettingInfoAsync {Thread.CurrentThread.ManagedThreadId}", () =>
            {
                return ot;
            });
            return result.GetValueOrDefault(0);
        }

        /// <summary>
        /// Pushes the user snooze settings to the API Apps instance
        /// </summary>
        /// <returns>Task Awaitable</returns>
        public async Task<int> AddUpdateOrRemoveUserSnoozeSettingInfoAsync(List<UserSettings> userSettings)
        {
            // A null or empty list returns 0 without touching the cache or the server. Otherwise
            // each setting is applied to the local cache in order, and then the whole list is sent
            // in one call.
            if (userSettings?.Any() == true)
            {
                foreach (var userSetting in userSettings)
                {
                    SessionLightCache.Instance.UpdateUserSnoozeSettings(userSetting, CompanyId, Username);
                }
                OperationTracker ot = OperationTracker.NewEntry();
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - AddUpdateOrRemoveUserSnoozeSettingInfoAsync {Thread.CurrentThread.ManagedThreadId}", () =>
                {
                    return ot;
                });
                var result = await Instance.ApiClient.AddUpdateOrRemoveUserSnoozeSettingInfoAsync(CompanyId, userSettings).ConfigureAwait(false);
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - AddUpdateOrRemoveUserSnoozeSettingInfoAsync {Thread.CurrentThread.ManagedThreadId}", () =>
                {
                    return ot;
                });
                return result.GetValueOrDefault(0);
            }
            return 0;
        }

        public async Task<List<string>> GetAllCompanyUsersAsync()
        {
            OperationTracker ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetAllCompanyUsersAsync {Thread.CurrentThread.ManagedThreadId}", () =>
            {
                return ot;
            });
            var result = await Instance.ApiClient.GetAllCompanyUsersAsync(CompanyId).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetAllCompanyUsersAsync {Thread.CurrentThread.ManagedThreadId}", () =>
            {
                return ot;
            });
            // The ?. makes a null server result come back as null, not as an empty list.
            return result?.ToList();
        }

        public async Task<int> UpdateProjectWarningsAsync(string projectGuid, List<WarningInfo> warningList)
        {
            // The tracker and the Entering log come before WarningInfoWithoutPriority.Create, so
            // the time spent converting the warnings falls inside the logged span.
            OperationTracker ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - UpdateProjectWarningsAsync {Thread.CurrentThread.ManagedThreadId}", () =>
            {
                return ot;
            });
            var preparedWarningFormat = WarningInfoWithoutPriority.Create(warningList);
            // CompanyId is sent twice: as the call's company argument and as CompanyLicenseGuid
            // inside the options. The project guid goes only in the options.
            RequestOptionsUpdateProjectWarnings options = new RequestOptionsUpdateProjectWarnings()
            {
                CompanyLicenseGuid = CompanyId,
                EntityDBProjectGuid = projectGuid,
                Warnings = preparedWarningFormat
            };
            var responseCode = await Instance.ApiClient.UpdateProjectWarningsAsync(CompanyId, options).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - UpdateProjectWarningsAsync {Thread.CurrentThread.ManagedThreadId}", () =>
            {
                return ot;
            });
            return responseCode.GetValueOrDefault(0);
        }
        #endregion
    }
}
