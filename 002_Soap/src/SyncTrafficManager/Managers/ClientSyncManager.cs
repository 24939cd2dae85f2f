using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using MelreNix.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Soap.Mapping;
using Soap.Models;
using Soap.Revit.Applications;
using Soap.SignalR;
using Soap.Utils;

namespace Soap.SyncTrafficManager.Managers
{
    /// <summary>
    /// This client's side of the sync traffic: one ProjectSyncManager per project, the sync log
    /// that goes with error reports, the SignalR listener that feeds the managers, and the state
    /// of the sync this client is handing to Revit.
    /// </summary>
    public class ClientSyncManager
    {
        private const int MaxLogLines = 5000;
        private const string SyncTrafficListenerName = "SyncTraffic";

        private static ClientSyncManager _instance;
        public static ClientSyncManager Instance => _instance ?? (_instance = new ClientSyncManager());

        private readonly ConcurrentDictionary<string, ProjectSyncManager> projectSyncManagers = new ConcurrentDictionary<string, ProjectSyncManager>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentQueue<string> logs = new ConcurrentQueue<string>();
        private readonly SignalrBuffer signalrBuffer = new SignalrBuffer();
        private long logSequence;
        private SignalListener syncTrafficListener;

        // The sync handed to Revit after approval (SetSyncWithRevit).
        private bool syncWithRevit;

        private readonly ConcurrentDictionary<string, ManualResetEventSlim> approvalWaits = new ConcurrentDictionary<string, ManualResetEventSlim>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, CancellationTokenSource> preApprovalReschedules = new ConcurrentDictionary<string, CancellationTokenSource>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, Timer> syncOperationHealthCheckTimers = new ConcurrentDictionary<string, Timer>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// While true, incoming signals are buffered and replayed once the connection is back.
        /// </summary>
        public bool IsReconnectingInProgress { get; set; }

        #region Log

        /// <summary>
        /// Adds one numbered line to the sync log.
        /// </summary>
        public void AddLog(OperationTracker ot, string tag, string message)
        {
            appendLog(Interlocked.Increment(ref logSequence), ot, tag, message);
        }

        /// <summary>
        /// For callers that carry the tracker as its text only.
        /// </summary>
        public void AddLog(string ot, string tag, string message)
        {
            appendLog(Interlocked.Increment(ref logSequence), new OperationTracker { Guid = ot }, tag, message);
        }

        /// <summary>
        /// Adds a line that shares the number of the last numbered one, for calls that are not
        /// part of a sync step's order.
        /// </summary>
        public void AddLog_WithWeakSequence(OperationTracker ot, string tag, string message)
        {
            appendLog(Interlocked.Read(ref logSequence), ot, tag, message);
        }

        private void appendLog(long sequence, OperationTracker ot, string tag, string message)
        {
            logs.Enqueue($"{DateTime.UtcNow:yyyy-MM-dd HH:mm:ss.fff} #{sequence} [{ot?.Guid}:{ot?.Level}] {tag}: {message}");
            while (logs.Count > MaxLogLines && logs.TryDequeue(out _)) { }
        }

        public string GetLogs() => string.Join(Environment.NewLine, logs.ToArray());

        public OperationTracker CreateDefaultOperationTracker() => OperationTracker.NewEntry();

        #endregion

        #region Project sync managers

        public ProjectSyncManager GetProjectSyncManager(string projectGuid)
        {
            if (string.IsNullOrEmpty(projectGuid)) return null;
            return projectSyncManagers.TryGetValue(projectGuid, out var psm) ? psm : null;
        }

        public List<ProjectSyncManager> GetProjectManagers(List<string> projectGuids) =>
            projectGuids?.Select(GetProjectSyncManager).Where(x => x != null).ToList() ?? new List<ProjectSyncManager>();

        /// <summary>
        /// Creates a manager for each project that has none yet.
        /// </summary>
        public void EnsureProjectSyncManagers(List<Models.ProjectInfo> projectInfos)
        {
            projectInfos?.Where(x => !string.IsNullOrEmpty(x?.ProjectCookieGuid)).ToList().ForEach(x =>
                projectSyncManagers.GetOrAdd(x.ProjectCookieGuid, _ => new ProjectSyncManager(x)));
        }

        /// <summary>
        /// Drops the managers of projects not in interestedProjectGuids (all when null); with
        /// keepWorkshared, those in which this client has a workshared session stay.
        /// </summary>
        public void PrugeNotInterestedProjectSyncManagers(List<string> interestedProjectGuids, bool keepWorkshared)
        {
            foreach (var pair in projectSyncManagers.ToList())
            {
                if (interestedProjectGuids?.Contains(pair.Key, StringComparer.OrdinalIgnoreCase) == true) continue;
                if (keepWorkshared && pair.Value.ProjectSyncState?.CurrentProjectSession != null) continue;
                if (projectSyncManagers.TryRemove(pair.Key, out var removed))
                {
                    removed.Dispose();
                }
            }
        }

        public SyncManagementSettings GetProjectSyncManagementSettings(string projectGuid) =>
            GetProjectSyncManager(projectGuid)?.SyncManagementSettings
            ?? SoapCommonUtils.GetApplicableUserInteractionSettings(projectGuid)?.SyncManagementSettings;

        #endregion

        #region Workshared sessions

        /// <summary>
        /// Logs this client's project session (the one opened with the document, else a new one) on
        /// the back end, builds the project's sync state from it and listens to the project's sync
        /// traffic groups.
        /// </summary>
        public async Task WorksharedSessionStarted(OperationTracker ot, Document document, Models.ProjectInfo projectInfo)
        {
            var projectGuid = projectInfo?.ProjectCookieGuid;
            if (string.IsNullOrEmpty(projectGuid)) return;

            AddLog(ot, "CSM", $"WorksharedSessionStarted(), projectGuid: {projectGuid}, document: {document?.Title}");
            EnsureProjectSyncManagers(new List<Models.ProjectInfo> { projectInfo });
            var psm = GetProjectSyncManager(projectGuid);
            psm.SyncManagementSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(projectGuid)?.SyncManagementSettings;

            var companyId = SoapApplication.LicenseInfo?.CompanyId;
            var projectSession = await MelreNixAppHelper.Instance.LogProjectUserSession2Async(RevitSessionLocal.Instance.UserSession?.GetProjectSession(companyId, projectGuid, true) ?? new ProjectSession
            {
                ProjectGuid = projectGuid,
                Username = MelreNixAppHelper.Instance.Username,
                OpenedTime = DateTime.UtcNow,
            }).ConfigureAwait(false);

            psm.ProjectSyncState = new ProjectSyncState(psm, projectSession, ot.Forward());
            psm.Document = document;

            if (syncTrafficListener == null)
            {
                syncTrafficListener = SignalListener.Create(SyncTrafficListenerName, ot.Forward());
                syncTrafficListener.SignalRDataReceived += SyncTrafficListener_SignalRDataReceived;
            }

            syncTrafficListener.SubscribeToGroup(MelreNix.SignalR.SignalRGroupHelper.GetGroupName_forProjectSyncTrafficUser(companyId, projectGuid), ot.Forward());
            if (RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(projectGuid))
                syncTrafficListener.SubscribeToGroup(MelreNix.SignalR.SignalRGroupHelper.GetGroupName_forProjectSyncTrafficAdmins(companyId, projectGuid), ot.Forward());
        }

        /// <summary>
        /// Ends this client's project session on the back end and stops listening to the
        /// project's sync traffic; the project's manager goes.
        /// </summary>
        public async Task WorksharedSessionEnded(OperationTracker ot, string projectGuid, bool isNonHost = false)
        {
            AddLog(ot, "CSM", $"WorksharedSessionEnded(), projectGuid: {projectGuid}, isNonHost: {isNonHost}");
            if (string.IsNullOrEmpty(projectGuid)) return;

            var companyId = SoapApplication.LicenseInfo?.CompanyId;
            syncTrafficListener?.UnSubscribeToGroup(MelreNix.SignalR.SignalRGroupHelper.GetGroupName_forProjectSyncTrafficUser(companyId, projectGuid), ot.Forward());
            syncTrafficListener?.UnSubscribeToGroup(MelreNix.SignalR.SignalRGroupHelper.GetGroupName_forProjectSyncTrafficAdmins(companyId, projectGuid), ot.Forward());
            DisposeSyncOperationHealthCheckTimer(projectGuid);
            HideApprovalWaitIndicator(ot.Forward(), projectGuid);
            CancelReschedulingOnPreApprovalTimeout(projectGuid);

            if (projectSyncManagers.TryRemove(projectGuid, out var psm))
            {
                var projectSession = psm.ProjectSyncState?.CurrentProjectSession;
                psm.Dispose();
                if (projectSession != null)
                {
                    projectSession.ClosedTime = DateTime.UtcNow;
                    await MelreNixAppHelper.Instance.LogEndOfProjectSessionAsync(
                        new RequestOptionsEndProjectSession(projectSession.ProjectSessionGuid, MelreNixAppHelper.Instance.Username, projectSession)).ConfigureAwait(false);
                }
            }

            if (syncTrafficListener != null && !projectSyncManagers.Values.Any(x => x.ProjectSyncState != null))
            {
                syncTrafficListener.SignalRDataReceived -= SyncTrafficListener_SignalRDataReceived;
                SignalRConnectionManager.Instance.RemoveListener(syncTrafficListener, ot.Forward());
                syncTrafficListener = null;
                signalrBuffer.Reset();
            }
        }

        #endregion

        #region Signals

        /// <summary>
        /// Hands one hub message to the manager of its project. While reconnecting, live messages
        /// wait in the buffer; replays (isSimulated) go through at once.
        /// </summary>
        public void SyncTrafficListener_SignalRDataReceived(SignalRMessageInfo signalRMessageInfo, OperationTracker ot, bool isSimulated)
        {
            if (signalRMessageInfo == null) return;
            ot = ot ?? CreateDefaultOperationTracker();

            if (IsReconnectingInProgress && !isSimulated)
            {
                signalrBuffer.AddToBuffer(signalRMessageInfo, ot);
                return;
            }

            if (signalRMessageInfo.MessageType == SignalRMessageInfo.ProjectSessionMessageType)
            {
                var projectSession = readData<ProjectSession>(signalRMessageInfo.Data);
                GetProjectSyncManager(projectSession?.ProjectGuid)?.ProjectSyncState?.AddOrUpdateProjectSession(ot.Forward(), projectSession);
                return;
            }

            var message = readData<SyncTrafficSignalRMessage>(signalRMessageInfo.Data);
            var psm = GetProjectSyncManager(message?.ProjectGuid);
            if (psm == null)
            {
                AddLog(ot, "CSM", $"Signal of type {signalRMessageInfo.MessageType} for no managed project: {message?.ProjectGuid}");
                return;
            }

            psm.ProcessSignalAsync(ot.Forward(), message).ConfigureAwait(false);
        }

        /// <summary>
        /// Replays the messages buffered while reconnecting.
        /// </summary>
        public void RelayBufferedSignals(OperationTracker ot) => signalrBuffer.RelayBuffered(ot);

        private static T readData<T>(object data) where T : class
        {
            switch (data)
            {
                case T typed: return typed;
                case JToken token: return token.ToObject<T>(JsonSerializer.Create(new JsonSerializerSettings { ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor }));
                case string json: return JsonConvert.DeserializeObject<T>(json, new JsonSerializerSettings { ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor });
                default: return null;
            }
        }

        #endregion

        #region Sync with Revit

        public bool GetSyncWithRevit() => syncWithRevit;

        /// <summary>
        /// Marks the next Revit sync of the project as approved and handed to Revit; without
        /// arguments, clears the mark.
        /// </summary>
        public void SetSyncWithRevit(string projectGuid = null, bool value = false, string projectGuidSentToBackend = null, string centralModelPathSentToBackend = null, string nrsSessionUIDSentToBackend = null)
        {
            syncWithRevit = value;
        }

        /// <summary>
        /// After an error while handling the sync, the sync is handed to Revit uncontrolled.
        /// </summary>
        public void SetSyncWithRevitForErrorWhileSync(OperationTracker ot, bool value)
        {
            AddLog(ot, "CSM", $"SetSyncWithRevitForErrorWhileSync({value})");
            syncWithRevit = value;
        }

        public void SetIsThereSyncWarning(bool value) => AddLog(CreateDefaultOperationTracker(), "CSM", $"SetIsThereSyncWarning({value})");

        /// <summary>
        /// Sends an intent for the project and returns at once: QueueUpdate once the intent waits
        /// in the queue, None when no intent could be sent. The approval is waited for off Revit's
        /// UI thread: its pre-approval raises SyncIntentApprovedEvent, which hides the wait and
        /// starts the sync (its one start). Without it in the approval timeout the wait ends, and a
        /// later pre-approval asks the user instead of syncing at once.
        /// </summary>
        public SyncInterventionMode ShowApprovalWaitIndicator(string projectGuid, bool lockDocumentAndSync, out string projectGuidSentToBackend, out string centralModelPathSentToBackend, out string nrsSessionUIDSentToBackend, OperationTracker ot)
        {
            projectGuidSentToBackend = null;
            centralModelPathSentToBackend = null;
            nrsSessionUIDSentToBackend = null;

            var psm = GetProjectSyncManager(projectGuid);
            var projectSession = psm?.ProjectSyncState?.CurrentProjectSession;
            if (psm == null || projectSession == null)
            {
                AddLog(ot, "CSM", $"ShowApprovalWaitIndicator(), no session for {projectGuid}");
                return SyncInterventionMode.None;
            }

            var intent = psm.CurrentSyncIntent;
            if (intent == null || intent.IsInCompletedState)
            {
                intent = MelreNixAppHelper.Instance.RegisterIntentSYNC(new SyncIntent
                {
                    ProjectGuid = projectGuid,
                    ProjectSessionGuid = projectSession.ProjectSessionGuid,
                    UserSessionGuid = projectSession.UserSessionGuid,
                    Username = MelreNixAppHelper.Instance.Username,
                    WhenUtc = LocalClock.Instance.GetAdjustedUtcNow(),
                    IsUserInitiated = true,
                });
                if (intent == null)
                {
                    return SyncInterventionMode.None;
                }
                psm.ProjectSyncState.AddOrUpdateSyncIntent(ot.Forward(), intent);
                psm.CurrentSyncIntent = intent;
            }

            psm.ResetIsFromSyncNowCommand(lockDocumentAndSync);
            AddLog(ot, "CSM", $"ShowApprovalWaitIndicator(), waiting for approval of {intent.ShortId}, lock: {lockDocumentAndSync}");
            var wait = approvalWaits.GetOrAdd(projectGuid, _ => new ManualResetEventSlim(false));
            wait.Reset();
            var timeoutMs = GetProjectSyncManagementSettings(projectGuid)?.ApprovalTimeoutMs ?? 120000;
            Task.Run(() =>
            {
                if (wait.Wait(timeoutMs)) return;
                AddLog(ot.Forward(), "CSM", $"ShowApprovalWaitIndicator(), no approval of {intent.ShortId} in {timeoutMs} ms");
                psm.ResetIsFromSyncNowCommand(false);
            });
            return SyncInterventionMode.QueueUpdate;
        }

        /// <summary>
        /// Ends a wait started by ShowApprovalWaitIndicator.
        /// </summary>
        public void HideApprovalWaitIndicator(OperationTracker ot, string projectGuid)
        {
            AddLog(ot, "CSM", $"HideApprovalWaitIndicator(), projectGuid: {projectGuid}");
            if (!string.IsNullOrEmpty(projectGuid) && approvalWaits.TryGetValue(projectGuid, out var wait))
            {
                wait.Set();
            }
        }

        /// <summary>
        /// Stops the rescheduling of a pre-approved intent that timed out.
        /// </summary>
        public void CancelReschedulingOnPreApprovalTimeout(string projectGuid)
        {
            if (!string.IsNullOrEmpty(projectGuid) && preApprovalReschedules.TryRemove(projectGuid, out var cts))
            {
                cts.Cancel();
                cts.Dispose();
            }
        }

        /// <summary>
        /// The intent could not be used now (not current or pre-approval expired): it is put
        /// back to the front of the queue on the back end.
        /// </summary>
        public void SyncSooner(string projectGuid, SyncIntent intent, bool preApprovalExpired)
        {
            var ot = CreateDefaultOperationTracker();
            AddLog(ot, "CSM", $"SyncSooner(), projectGuid: {projectGuid}, intent: {intent?.ShortId}, preApprovalExpired: {preApprovalExpired}");
            if (intent == null) return;

            CancelReschedulingOnPreApprovalTimeout(projectGuid);
            var cts = new CancellationTokenSource();
            preApprovalReschedules[projectGuid] = cts;
            Task.Run(async () =>
            {
                if (cts.IsCancellationRequested) return;
                var result = preApprovalExpired
                    ? await MelreNixAppHelper.Instance.ReschedulePreApprovedIntentAsync(intent).ConfigureAwait(false)
                    : await MelreNixAppHelper.Instance.UpdateSyncIntentScheduledTimeAsync(intent, null).ConfigureAwait(false);
                AddLog(ot, "CSM", $"SyncSooner(), rescheduled: {result}");
            }, cts.Token);
        }

        /// <summary>
        /// Reports an error met while handling the sync button, with the sync log, to the back
        /// end.
        /// </summary>
        public void SentMailForErrorOnSyncButtonClick(string projectGuid, string exceptionDetails)
        {
            var psm = GetProjectSyncManager(projectGuid);
            var requestOption = new RequestOptionLogDiagnosticsForErrorOnSyncButtonClick(
                SoapApplication.LicenseInfo?.CompanyId, projectGuid, LocalClock.Instance.GetUnspecifiedNow(), DateTime.UtcNow,
                GetProjectSyncManagementSettings(projectGuid), GetLogs(),
                psm?.ProjectSyncState == null ? null : Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(psm.ProjectSyncState))),
                $"{LocalClock.Instance.LocalOffset.TotalMilliseconds}s", SoapApplication.RevitVersionInfo, SoapCommonUtils.GetGuardianCurrentVersion(),
                psm?.ProjectName, MelreNixAppHelper.Instance.Username, SoapApplication.LicenseInfo?.CompanyName, exceptionDetails);
            Task.Run(() => MelreNixAppHelper.Instance.LogDiagnosticsForErrorOnSyncButtonClickAsync(requestOption));
        }

        #endregion

        #region Revit sync events

        /// <summary>
        /// Whether the project's document has changes not yet synchronized: nothing in this
        /// version reads it, so it is not kept.
        /// </summary>
        public void NoticeDocumentChange(string projectGuid, bool hasChanged)
        {
        }

        /// <summary>
        /// Revit started synchronizing: the sync operation starts on the back end and a health
        /// check keeps its heartbeat going until SyncFinished.
        /// </summary>
        public void SyncStarted(string projectGuid, bool? compact)
        {
            var ot = CreateDefaultOperationTracker();
            AddLog(ot, "CSM", $"SyncStarted(), projectGuid: {projectGuid}, compact: {compact}");
            var psm = GetProjectSyncManager(projectGuid);
            if (psm?.ProjectSyncState == null) return;

            var projectSession = psm.ProjectSyncState.CurrentProjectSession;
            var operation = new SyncOperation
            {
                ProjectGuid = projectGuid,
                ProjectSessionGuid = projectSession?.ProjectSessionGuid,
                UserSessionGuid = projectSession?.UserSessionGuid,
                SyncIntentGuid = psm.CurrentSyncIntent?.Id,
                SyncIntentApprovalGuid = psm.CurrentSyncIntent?.SyncIntentApproval?.Id,
                LastHeartBeat = DateTime.UtcNow,
                StatusEnum = SyncOperationStatus.Started,
            };
            psm.CurrentSyncOperation = operation;
            Task.Run(async () =>
            {
                var started = await MelreNixAppHelper.Instance.UserSyncStartedAsync(operation).ConfigureAwait(false);
                if (started != null) operation.AcquireAllValues(started);
            });

            DisposeSyncOperationHealthCheckTimer(projectGuid);
            syncOperationHealthCheckTimers[projectGuid] = new Timer(_ =>
            {
                if (psm.CurrentSyncOperation is SyncOperation current && current.StatusEnum == SyncOperationStatus.Started)
                {
                    current.LastHeartBeat = DateTime.UtcNow;
                    _ = MelreNixAppHelper.Instance.SyncOperationAliveAsync(current);
                }
            }, null, TimeSpan.FromSeconds(30), TimeSpan.FromSeconds(30));
        }

        /// <summary>
        /// Revit ended synchronizing with the given outcome: the operation and intent end and
        /// the back end hears of it.
        /// </summary>
        public void SyncFinished(string projectGuid, SyncOperationStatus status)
        {
            var ot = CreateDefaultOperationTracker();
            AddLog(ot, "CSM", $"SyncFinished(), projectGuid: {projectGuid}, status: {status}");
            var psm = GetProjectSyncManager(projectGuid);
            var operation = psm?.CurrentSyncOperation;
            SetSyncWithRevit();
            if (operation == null) return;

            operation.StatusEnum = status;
            operation.RefreshStatusProperties();
            Task.Run(() => MelreNixAppHelper.Instance.UserSyncCompleted2Async(operation));
            psm.CurrentSyncOperation = null;
        }

        public void DisposeSyncOperationHealthCheckTimer(string projectGuid)
        {
            if (!string.IsNullOrEmpty(projectGuid) && syncOperationHealthCheckTimers.TryRemove(projectGuid, out var timer))
            {
                timer.Dispose();
            }
        }

        /// <summary>
        /// Progress of a workshared operation shows the sync is moving again: blocked
        /// operations of this client are marked unblocked.
        /// </summary>
        public Task SetSyncUnblockedIfBlockedAsync()
        {
            var tasks = new List<Task>();
            foreach (var psm in projectSyncManagers.Values)
            {
                if (psm.CurrentSyncOperation is SyncOperation operation && operation.IsBlocked == true)
                {
                    operation.IsBlocked = false;
                    operation.LastHeartBeat = DateTime.UtcNow;
                    tasks.Add(MelreNixAppHelper.Instance.UserSyncBlockedOrUnblockedAsync(operation));
                }
            }

            return Task.WhenAll(tasks);
        }

        /// <summary>
        /// The project's pause/resume setting changed: the manager takes the new settings, and
        /// drops its intent when sync management went off.
        /// </summary>
        public async Task HandlePauseResumeSettingChanges(string projectGuid)
        {
            var psm = GetProjectSyncManager(projectGuid);
            if (psm == null) return;

            var settings = SoapCommonUtils.GetApplicableUserInteractionSettings(projectGuid);
            psm.SyncManagementSettings = settings?.SyncManagementSettings;
            if (settings?.EnableSyncManagement != true && psm.CurrentSyncIntent is SyncIntent intent)
            {
                await MelreNixAppHelper.Instance.UserCancelledIntentAsync(intent).ConfigureAwait(false);
                psm.CurrentSyncIntent = null;
            }
        }

        #endregion
    }
}
