/*
 * Wraps the generated REST client behind a lazily created singleton, so callers use typed methods
 * instead of the client. There are two clients with the same base URL: one times out after 30
 * seconds and one after 240 seconds. Every read of either client through its property first blocks
 * until EnsureDESToken has run. That check reuses the cached DESTokenTask while the token is not
 * near expiry and otherwise renews it. getDESTokenAsync writes the returned token and the company
 * id into the default headers of the 30-second client. Each request method builds an options
 * object, logs entry and exit with a tracker, and passes CompanyId and the options to the matching
 * call on Instance.
 */
using Soap.Models;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Threading;
using System.Windows;
using Environment = System.Environment;
using Microsoft.Rest;
using System.Xml.Linq;
using Microsoft.Rest.Serialization;
using System.Net;
using System.Net.Http;

namespace Soap.Mapping
{
    /// <summary>
    /// This is a wrapper class over MelreNixApp Client.
    /// Soap Application shouldnt know which client is used
    /// </summary>
    public partial class MelreNixAppHelper
    {
        private static readonly string MELRENIX_HOST;
        internal static readonly string SIGNALR_HOST;
        private const string HTTPString = "https://";
        /// <summary>
        /// Header names that getDESTokenAsync writes into the default headers, so they go out with
        /// every later request on that HttpClient.
        /// </summary>
        private const string GuardianValidationTokenHeaderKey = "X-GUARDIAN-VALIDATION-TOKEN-V23";
        private const string GuardianComanyHeaderKey = "X-GUARDIAN-COMPANY";
        /// <summary>
        /// Cached token request shared by all callers; AwaitDESToken awaits this task again instead
        /// of asking for a new token while it has neither faulted nor been cancelled.
        /// </summary>
        private Task<DESToken> DESTokenTask;
        private ISoapProdApiApp _apiClient;
        private ISoapProdApiApp _apiClientWithHigherTimeout;
        private static MelreNixAppHelper _instance;
        private static readonly string CompanyOperationToken;
        private IList<MasterPostableCommandInfo> projectLevelMasterPostableCommands;
        private IList<MasterPostableCommandInfo> companyLevelMasterPostableCommands;
        private const string messagingToken = "<messaging-token>";
        private const string inMemoryStateDataToken = "<in-memory-state-data-token>";

        private string projectControllerAccessToken = "<project-controller-access-token>";
        private string cloudPropertyAccessToken = "<cloud-property-access-token>";
        private string adminOperationToken = "<admin-operation-token>";
        private string dataAccessToken = "<data-access-token>";
        private string resetDataAccessPasswordToken = "<reset-data-access-password-token>";
        private string MICIdToken = "<mic-id-token>";

        static MelreNixAppHelper()
        {
            MELRENIX_HOST = "api.vendor.example";
            SIGNALR_HOST = "messaging.vendor.example";
            CompanyOperationToken = "<company-operation-token>";
            // The |= adds TLS 1.2 and 1.3 to the process-wide allowed protocols and keeps any
            // flags already set; it runs once, before the first member of this class is used.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
        }

        /// <summary>
        /// Goes through the ApiClient setter, which only stores the client; no token is fetched
        /// until the getter is read.
        /// </summary>
        protected MelreNixAppHelper(ISoapProdApiApp apiClient)
        {
            ApiClient = apiClient;
        }

        private static string MELRENIX_BASE_URL => HTTPString + MELRENIX_HOST;

        /// <summary>
        /// Created on first read with a 30-second client. SetInstance can replace it with any
        /// instance, including a subclass that overrides the virtual license properties. Every
        /// request method below sends its call through whatever is stored here rather than through
        /// the object it is called on.
        /// </summary>
        public static MelreNixAppHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MelreNixAppHelper(GetMelreNixApp(30));
                }
                return _instance;
            }
        }

        public static void SetInstance(MelreNixAppHelper instance)
        {
            _instance = instance;
        }

        /// <summary>
        /// Null when no license info is loaded; EnsureDESToken and getDESTokenAsync then skip the
        /// token step entirely.
        /// </summary>
        internal virtual string CompanyId => SoapApplication.LicenseInfo?.CompanyId;

        /// <summary>
        /// Falls back to "-" when there is no license or no user name.
        /// </summary>
        public virtual string Username => SoapApplication.LicenseInfo?.UserName ?? "-";

        public virtual string UserEmail => SoapApplication.LicenseInfo?.UserEmail ?? "-";

        /// <summary>
        /// False when no license info has been loaded.
        /// </summary>
        public bool IsAdminUser => SoapApplication.LicenseInfo?.HasAdminPriviledges ?? false;

        /// <summary>
        /// Every read, not just the first, waits synchronously for the token check, so any API call
        /// may be preceded by a token request. The awaits shown in EnsureDESToken and AwaitDESToken
        /// use ConfigureAwait(false), so their continuations do not need the thread that is blocked
        /// here.
        /// </summary>
        private ISoapProdApiApp ApiClient
        {
            get
            {
                if (_apiClient == null)
                {
                    _apiClient = GetMelreNixApp(30);
                }
                EnsureDESToken().ConfigureAwait(false).GetAwaiter().GetResult();
                return _apiClient;
            }
            set
            {
                _apiClient = value;
            }
        }

        /// <summary>
        /// Same pattern as ApiClient with a 240-second timeout; it runs the same token check, and
        /// getDESTokenAsync writes its headers to the HttpClient of _apiClient.
        /// </summary>
        private ISoapProdApiApp ApiClientWithHigherTimeout
        {
            get
            {
                if (_apiClientWithHigherTimeout == null)
                {
                    _apiClientWithHigherTimeout = GetMelreNixApp(240);
                }
                EnsureDESToken().ConfigureAwait(false).GetAwaiter().GetResult();
                return _apiClientWithHigherTimeout;
            }
            set
            {
                _apiClientWithHigherTimeout = value;
            }
        }

        protected static ISoapProdApiApp GetMelreNixApp(int timeout = 30)
        {
            return new SoapProdApiApp(new Uri(MELRENIX_BASE_URL), new BasicAuthenticationCredentials(), new DelegatingHandler[0])
            {
                HttpClient = { Timeout = TimeSpan.FromSeconds(timeout) }
            };
        }

        /// <summary>
        /// Does nothing when CompanyId is null or empty. AwaitDESToken catches every exception and
        /// returns null, so a failed token fetch never surfaces here, and the returned token is
        /// discarded.
        /// </summary>
        public async Task EnsureDESToken()
        {
            if (!string.IsNullOrEmpty(CompanyId))
            {
                await AwaitDESToken().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Returns null without making a request when there is no company id.
        /// </summary>
        private async Task<DESToken> getDESTokenAsync()
        {
            if (string.IsNullOrEmpty(CompanyId))
            {
                return null;
            }

            var requestOptions = new RequestOptionsGetDESToken
            {
                LicenseGuid = CompanyId,
                Username = Username,
                GatewayAccessToken = "<gateway-access-token>"
            };

            // Privilege, version and guardian details are added only when license info is present;
            // otherwise the request carries just the license id, user name and gateway token.
            if (SoapApplication.LicenseInfo != null)
            {
                requestOptions.Privilege = SoapApplication.LicenseInfo.Privilege;
                requestOptions.RevitInfo = SoapApplication.LicenseInfo.RevitVersion;
                requestOptions.GuardianInfo = SoapCommonUtils.GetGuardianCurrentVersion();
                if (requestOptions.Username == null)
                {
                    requestOptions.Username = SoapApplication.LicenseInfo.RevitUserName;
                }
            }

            try
            {
                // Uses the _apiClient field rather than the ApiClient property, because reading
                // the property here would start another token check from inside this one.
                var token = await _apiClient.GetDESTokenAsync(CompanyId, requestOptions).ConfigureAwait(false);
                if (token != null)
                {
                    // The headers are set only when the client is the concrete SoapProdApiApp.
                    // With any other ISoapProdApiApp the token is still returned, but no headers
                    // change.
                    var httpClient = (_apiClient as SoapProdApiApp)?.HttpClient;
                    if (httpClient != null)
                    {
                        // Remove comes before Add because HttpHeaders.Add appends a second value
                        // to an existing header instead of replacing it. Removing first leaves
                        // each header with only the current token and company id after a renewal.
                        httpClient.DefaultRequestHeaders.Remove(GuardianValidationTokenHeaderKey);
                        httpClient.DefaultRequestHeaders.Add(GuardianValidationTokenHeaderKey, token.Token);
                        httpClient.DefaultRequestHeaders.Remove(GuardianComanyHeaderKey);
                        httpClient.DefaultRequestHeaders.Add(GuardianComanyHeaderKey, CompanyId);
                    }
                }
                return token;
            }
            catch
            {
                // Any exception from the request or from setting the headers yields null instead
                // of propagating.
                return null;
            }
        }

        private async Task<DESToken> AwaitDESToken()
        {
            try
            {
                // A cached task is reused only if it has not faulted or been cancelled; no task,
                // or a faulted or cancelled one, goes straight to renewal.
                if (DESTokenTask != null && !DESTokenTask.IsFaulted && !DESTokenTask.IsCanceled)
                {
                    var token = await DESTokenTask.ConfigureAwait(false);
                    // Renews when fewer than 10 minutes remain. For example, ValidTillUtc 12:05
                    // with now 11:58 leaves 7 minutes, so it renews; ValidTillUtc 12:30 leaves 32,
                    // so the cached token is returned. A null token is renewed; a token without
                    // ValidTillUtc is returned as is and never renewed by this check.
                    if (token == null || (token.ValidTillUtc != null && token.ValidTillUtc.Value.Subtract(DateTime.UtcNow).TotalMinutes < 10d))
                    {
                        return await RenewDESTokenAsync().ConfigureAwait(false);
                    }
                    return token;
                }
                return await RenewDESTokenAsync().ConfigureAwait(false);
            }
            catch
            {
                // Swallows any failure, including one from renewal, so callers of EnsureDESToken
                // never see a token error.
                return null;
            }
        }

        public void ResetDESToken()
        {
            // Drops the cached task so the next token check renews instead of reusing it. Headers
            // already set on the HttpClient stay until that renewal replaces them.
            DESTokenTask = null;
        }

        /// <summary>
        /// workspaceGuid defaults to "-". isAPICallWithExtendedTimeOut picks the 240-second client,
        /// so this call may run up to 240 seconds instead of 30 before timing out.
        /// </summary>
        public async System.Threading.Tasks.Task<MappingSet> GetMapsetWithDetailsWithHistoryAsync(int mapsetId, string workspaceGuid = "-", bool isAPICallWithExtendedTimeOut = false)
        {
            OperationTracker operationTracker = OperationTracker.NewEntry();
            // Messages are passed as lambdas, so they are built only inside LogIfEnabled. The
            // thread id can differ between entry and exit because ConfigureAwait(false) lets the
            // continuation resume on another thread.
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetMapsetWithDetailsWithHistoryAsync {Thread.CurrentThread.ManagedThreadId}", () => operationTracker);
            MappingSet mapSet = null;
            if (isAPICallWithExtendedTimeOut)
            {
                mapSet = await Instance.ApiClientWithHigherTimeout.GetMapsetWithDetailsWithHistoryAsync(CompanyId, mapsetId, workspaceGuid, true).ConfigureAwait(false);
            }
            else
            {
                // If the call throws, the exception propagates to the caller and no exit entry is
                // logged; the same holds for the other request methods.
                mapSet = await Instance.ApiClient.GetMapsetWithDetailsWithHistoryAsync(CompanyId, mapsetId, workspaceGuid, true).ConfigureAwait(false);
            }

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetMapsetWithDetailsWithHistoryAsync {Thread.CurrentThread.ManagedThreadId}", () => operationTracker);
            return mapSet;
        }

        /// <summary>
        /// The only method here that forwards a cancellation token. With the default token the
        /// request cannot be cancelled from here. Null dates and a null usernameFilter are sent
        /// unchanged in the options.
        /// </summary>
        public async Task<IList<ProjectSession>> GetProjectSessionAsync(string projectCookieGuid, DateTime? startDate, DateTime? endDate, string usernameFilter = null, CancellationToken cancellationToken = default)
        {
            OperationTracker operationTracker = OperationTracker.NewEntry();
            RequestOptionProjectRelatedDetails requestOptions = new RequestOptionProjectRelatedDetails
            {
                ProjectGuid = projectCookieGuid,
                StartTime = startDate,
                EndTime = endDate,
                Username = usernameFilter
            };

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetProjectSessionAsync {Thread.CurrentThread.ManagedThreadId}", () => operationTracker);
            var projectSessins = await Instance.ApiClient.GetProjectSessionsAsync(CompanyId, requestOptions, cancellationToken).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetProjectSessionAsync {Thread.CurrentThread.ManagedThreadId}", () => operationTracker);
            return projectSessins;

        }

        /// <summary>
        /// The caller builds the options, which are passed through unchanged; the result is the
        /// string the client returns.
        /// </summary>
        public async Task<string> RecordHeartbeatAsync(RequestOptionsRecordHeartbeat requestOptions)
        {
            OperationTracker operationTracker = OperationTracker.NewEntry();

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - RecordHeartbeatAsync {Thread.CurrentThread.ManagedThreadId}", () => operationTracker);
            var response = await Instance.ApiClient.RecordHeartbeatAsync(CompanyId, requestOptions).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - RecordHeartbeatAsync {Thread.CurrentThread.ManagedThreadId}", () => operationTracker);
            return response;

        }

        /// <summary>
        /// Same options as GetProjectSessionAsync, but usernameFilter has no default and no
        /// cancellation token is accepted.
        /// </summary>
        public async Task<IList<ProjectSession>> GetClosedProjectSessionsAsync(string projectCookieGuid, DateTime? startDate, DateTime? endDate, string usernameFilter)
        {
            OperationTracker operationTracker = OperationTracker.NewEntry();
            RequestOptionProjectRelatedDetails requestOptions = new RequestOptionProjectRelatedDetails
            {
                ProjectGuid = projectCookieGuid,
                StartTime = startDate,
                EndTime = endDate,
                Username = usernameFilter
            };
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetClosedProjectSessionsAsync {Thread.CurrentThread.ManagedThreadId}", () => operationTracker);
            var projectSessins = await Instance.ApiClient.GetClosedProjectSessionsAsync(CompanyId, requestOptions).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetClosedProjectSessionsAsync {Thread.CurrentThread.ManagedThreadId}", () => operationTracker);
            return projectSessins;
        }

        /// <summary>
        /// Builds the same project and date-range options as the session calls and returns the
        /// activity feed entries the client gives back.
        /// </summary>
        public async Task<IList<ActivityFeed>> GetProjectTimeToSyncAsync(string projectCookieGuid, DateTime? startDate, DateTime? endDate, string usernameFilter = null)
        {
            RequestOptionProjectRelatedDetails requestOptions = new RequestOptionProjectRelatedDetails
            {
                ProjectGuid = projectCookieGuid,
                StartTime = startDate,
                EndTime = endDate,
                Username = usernameFilter
            };
            OperationTracker operationTracker = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetProjectTimeToSyncAsync {Thread.CurrentThread.ManagedThreadId}", () => operationTracker);
            var activityFeed = await Instance.ApiClient.GetProjectTimeToSyncAsync(CompanyId, requestOptions).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetProjectTimeToSyncAsync {Thread.CurrentThread.ManagedThreadId}", () => operationTracker);
            return activityFeed;
        }

        /// <summary>
        /// Same options as GetProjectTimeToSyncAsync. The entry log is written before the options
        /// are built, which does not change the request.
        /// </summary>
        public async Task<IList<ActivityFeed>> GetProjectWarningsAsync(string projectCookieGuid, DateTime? startDate, DateTime? endDate, string usernameFilter)
        {
            OperationTracker operationTracker = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetProjectWarningsAsync {Thread.CurrentThread.ManagedThreadId}", () => operationTracker);
            RequestOptionProjectRelatedDetails requestOptions = new RequestOptionProjectRelatedDetails
            {
                ProjectGuid = projectCookieGuid,
                StartTime = startDate,
                EndTime = endDate,
                Username = usernameFilter
            };

            var activityFeed = await Instance.ApiClient.GetProjectWarningsAsync(CompanyId, requestOptions).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetProjectWarningsAsync {Thread.CurrentThread.ManagedThreadId}", () => operationTracker);
            return activityFeed;
        }

        /// <summary>
        /// The nullable flags are forwarded as given; a null flag stays null in the options rather
        /// than becoming false.
        /// </summary>
        public async Task<ProjectUserActivityOverview> GetProjectUsersAtGlanceAsync(string projectCookieGuid, bool? hasAdminPrivilages, bool? hasProjectCentralAccess, bool? hasActivityFeedAccess, ActivityFeedAccessSettings activityFeedAccessSettings)
        {
            var operationTracker = OperationTracker.NewEntry();
            var requestOptions = new RequestOptionProjectUsersAtGlance
            {
                ProjectGuid = projectCookieGuid,
                HasAdminPrivilages = hasAdminPrivilages,
                HasProjectCentralAccess = hasProjectCentralAccess,
                HasActivityFeedAccess = hasActivityFeedAccess,
                ActivityFeedAccessSettings = activityFeedAccessSettings
            };

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetProjectUsersAtGlanceAsync {Thread.CurrentThread.ManagedThreadId}", () => operationTracker);
            var projectSessins = await Instance.ApiClient.GetProjectUsersAtGlanceAsync(CompanyId, requestOptions).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetProjectUsersAtGlanceAsync {Thread.CurrentThread.ManagedThreadId}", () => operationTracker);

            return projectSessins;
        }

        public async Task<ProjectUserLastUsedVersion> GetProjectUsersLastUsedVersionInfoAsync(List<string> usernamesBatch, string projectCookieGuid)
        {
            var operationTracker = OperationTracker.NewEntry();
            // A null or empty batch returns null right away, with no log entry and no request, so
            // callers must handle a null result.
            if (usernamesBatch?.Any() != true) return null;
            var requestOptions = new RequestOptionProjectUsersLastUsedVersionInfo
            {
                UsernameList = usernamesBatch,
                ProjectGuid = projectCookieGuid
            };

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetProjectUsersLastUsedVersionInfoAsync {Thread.CurrentThread.ManagedThreadId}", () => operationTracker);
            var projectSessins = await Instance.ApiClient.GetProjectUsersLastUsedVersionInfoAsync(CompanyId, requestOptions).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetProjectUsersLastUsedVersionInfoAsync {Thread.CurrentThread.ManagedThreadId}", () => operationTracker);
            return projectSessins;
        }

        /// <summary>
        /// RequestOptionUserAtGlanceV2 takes non-nullable dates. The same options shape feeds the
        /// properties, commands and warnings calls below, each of which is a separate request.
        /// </summary>
        public async Task<ProjectUserActivityOverview> GetProjectUsersAtGlanceUserListAsync(string projectGuid, DateTime startDate, DateTime endDate)
        {
            var operationTracker = OperationTracker.NewEntry();
            var requestOptions = new RequestOptionUserAtGlanceV2
            {
                ProjectGuid = projectGuid,
                StartDate = startDate,
                EndDate = endDate
            };

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetProjectUsersAtGlanceUserListAsync {Thread.CurrentThread.ManagedThreadId}", () => operationTracker);
            var userList = await Instance.ApiClient.GetProjectUsersAtGlanceUserListAsync(CompanyId, requestOptions).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetProjectUsersAtGlanceUserListAsync {Thread.CurrentThread.ManagedThreadId}", () => operationTracker);

            return userList;
        }

        /// <summary>
        /// userNames is sent as Usernames exactly as given, null included; only the date range is
        /// shared with the V2 options.
        /// </summary>
        public async Task<ProjectUserActivityOverview> GetProjectUsersAtGlanceSessionDetailsAsync(string projectGuid, DateTime startDate, DateTime endDate, List<string> userNames)
        {
            var operationTracker = OperationTracker.NewEntry();
            var requestOptions = new RequestOptionUserAtGlanceUserBasedData
            {
                ProjectGuid = projectGuid,
                StartDate = startDate,
                EndDate = endDate,
                Usernames = userNames
            };

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetProjectUsersAtGlanceSessionDetailsAsync {Thread.CurrentThread.ManagedThreadId}", () => operationTracker);
            var data = await Instance.ApiClient.GetProjectUsersAtGlanceSessionDetailsAsync(CompanyId, requestOptions).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetProjectUsersAtGlanceSessionDetailsAsync {Thread.CurrentThread.ManagedThreadId}", () => operationTracker);
            return data;
        }

        /// <summary>
        /// Same options as GetProjectUsersAtGlanceUserListAsync, sent to the properties endpoint of
        /// the client.
        /// </summary>
        public async Task<ProjectUserActivityOverview> GetProjectUserAtGlancePropertiesAsync(string projectGuid, DateTime startDate, DateTime endDate)
        {
            var operationTracker = OperationTracker.NewEntry();
            var requestOptions = new RequestOptionUserAtGlanceV2
            {
                ProjectGuid = projectGuid,
                StartDate = startDate,
                EndDate = endDate
            };
            
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetProjectUserAtGlancePropertiesAsync {Thread.CurrentThread.ManagedThreadId}", () => operationTracker);
            var data = await Instance.ApiClient.GetProjectUserAtGlancePropertiesAsync(CompanyId, requestOptions).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetProjectUserAtGlancePropertiesAsync {Thread.CurrentThread.ManagedThreadId}", () => operationTracker);
            return data;
        }

        /// <summary>
        /// Same options again, sent to the commands endpoint of the client.
        /// </summary>
        public async Task<ProjectUserActivityOverview> GetProjectUserAtGlanceCommandsAsync(string projectGuid, DateTime startDate, DateTime endDate)
        {
            var operationTracker = OperationTracker.NewEntry();
            var requestOptions = new RequestOptionUserAtGlanceV2
            {
                ProjectGuid = projectGuid,
                StartDate = startDate,
                EndDate = endDate
            };

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetProjectUserAtGlanceCommandsAsync {Thread.CurrentThread.ManagedThreadId}", () => operationTracker);
            var data = await Instance.ApiClient.GetProjectUserAtGlanceCommandsAsync(CompanyId, requestOptions).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetProjectUserAtGlanceCommandsAsync {Thread.CurrentThread.ManagedThreadId}", () => operationTracker);
            return data;
        }

        /// <summary>
        /// Same options again, sent to the warnings endpoint of the client.
        /// </summary>
        public async Task<ProjectUserActivityOverview> GetProjectUserAtGlanceRevitWarningsAsync(string projectGuid, DateTime startDate, DateTime endDate)
        {
            var operationTracker = OperationTracker.NewEntry();
            var requestOptions = new RequestOptionUserAtGlanceV2
            {
                ProjectGuid = projectGuid,
                StartDate = startDate,
                EndDate = endDate
            };

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetProjectUserAtGlanceRevitWarningsAsync {Thread.CurrentThread.ManagedThreadId}", () => operationTracker);
            var data = await Instance.ApiClient.GetProjectUserAtGlanceRevitWarningsAsync(CompanyId, requestOptions).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetProjectUserAtGlanceRevitWarningsAsync {Thread.CurrentThread.ManagedThreadId}", () => operationTracker);
            return data;
        }

        /// <summary>
        /// Only ProjectGuid is set, so the access flags and settings keep their defaults. Unlike
        /// the other methods, this one creates no tracker and writes no log.
        /// </summary>
        public async Task<IList<MultipleProjectUserActivityOverview>> GetMultipleProjectsUserAtGlanceAsync(string projectCookieGuid)
        {
            var requestOptions = new RequestOptionProjectUsersAtGlance
            {
                ProjectGuid = projectCookieGuid
            };

            return await Instance.ApiClient.GetMultipleProjectsUserAtGlanceAsync(CompanyId, requestOptions).ConfigureAwait(false);
        }
    }
}
