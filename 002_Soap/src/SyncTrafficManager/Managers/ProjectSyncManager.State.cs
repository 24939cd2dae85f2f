using System;
using System.Linq;
using Microsoft.Rest;
using System.Threading;
using System.Threading.Tasks;
using Soap.Models;
using Soap.MVVM;
using Soap.Utils;

namespace Soap.SyncTrafficManager.Managers
{
    /// <summary>
    /// The state one project's sync manager keeps: the project it stands for, the project's sync
    /// state (sessions, intents, operations) and this client's current intent and operation.
    /// </summary>
    public partial class ProjectSyncManager
    {
        public ProjectSyncManager(Models.ProjectInfo projectInfo)
        {
            ProjectInfo = projectInfo;
            ProjectGuid = projectInfo?.ProjectCookieGuid;
            ProjectName = projectInfo?.ProjectName;
        }

        public Models.ProjectInfo ProjectInfo { get; private set; }

        public string ProjectGuid { get; }

        public string ProjectName { get; private set; }

        /// <summary>
        /// First eight characters of the project guid, the tag of this project's log lines.
        /// </summary>
        public string ProjectGuidShortened => ProjectGuid?.Length > 8 ? ProjectGuid.Substring(0, 8) : ProjectGuid;

        /// <summary>
        /// Null until this client has a workshared session in the project.
        /// </summary>
        public ProjectSyncState ProjectSyncState { get; internal set; }

        public SyncIntent CurrentSyncIntent
        {
            get => ProjectSyncState?.CurrentSyncIntent;
            set { if (ProjectSyncState != null) ProjectSyncState.CurrentSyncIntent = value; }
        }

        public SyncOperation CurrentSyncOperation
        {
            get => ProjectSyncState?.CurrentSyncOperation;
            set { if (ProjectSyncState != null) ProjectSyncState.CurrentSyncOperation = value; }
        }

        public SyncOperation GetCurrentSyncOperation() => CurrentSyncOperation;

        public SyncManagementSettings SyncManagementSettings { get; set; }

        public SyncReminderSettings CurrentSyncReminderSettings { get; private set; }

        public SyncReminderSettings NextSyncReminderSettings { get; set; }

        /// <summary>
        /// The last intent a signal reported pre-approved.
        /// </summary>
        internal SyncIntent lastIncomingSyncIntent;

        /// <summary>
        /// Lets one priority operation (operation finished, reminder disabled) run at a time.
        /// </summary>
        private readonly SemaphoreSlim priorityOperationSemaphoreSlim = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Name of the window that last asked for the sync state, the origin in log lines.
        /// </summary>
        public string PreviousWindowName { get; set; }

        public int AutoCountBehind { get; set; }

        public int ManualCountLastApproved { get; set; }

        internal void SetCurrentSyncReminderSetting(SyncReminderSettings syncReminderSettings, bool notify)
        {
            CurrentSyncReminderSettings = syncReminderSettings;
            if (notify)
            {
                OnPropertyChanged(nameof(CurrentSyncReminderSettings));
            }
        }

        /// <summary>
        /// Matches by intent Id only.
        /// </summary>
        internal bool DoesMatchCurrentById(SyncIntent syncIntent) => syncIntent != null && CurrentSyncIntent != null && string.Equals(syncIntent.Id, CurrentSyncIntent.Id);

        /// <summary>
        /// True when the operation belongs to this client's project session.
        /// </summary>
        private bool isSignalRMessageForThisSession(SyncOperation syncOperation) =>
            syncOperation != null && !string.IsNullOrEmpty(syncOperation.ProjectSessionGuid)
            && string.Equals(syncOperation.ProjectSessionGuid, ProjectSyncState?.CurrentProjectSession?.ProjectSessionGuid);

        /// <summary>
        /// True when the candidate is further along the intent lifecycle than the current copy.
        /// </summary>
        internal bool isIntentWithAdvancedStatusThanCurrent(SyncIntent current, SyncIntent candidate)
        {
            if (candidate == null) return false;
            if (current == null) return true;
            return lifecycleRank(candidate.StatusEnum) > lifecycleRank(current.StatusEnum);
        }

        private static int lifecycleRank(SyncIntentStatus status)
        {
            switch (status)
            {
                case SyncIntentStatus.InQueue: return 0;
                case SyncIntentStatus.PreApproval: return 1;
                case SyncIntentStatus.ApprovedAndAwaiting: return 2;
                case SyncIntentStatus.Suspended: return 2;
                case SyncIntentStatus.SyncStarted: return 3;
                default: return 4; // Cancelled, SyncCompleted, SyncHalted: end states
            }
        }

        /// <summary>
        /// Retry-After of a 429 answer in seconds, or defaultValue.
        /// </summary>
        private static int ExtractDelayFromHeaders(HttpResponseMessageWrapper response, int defaultValue)
        {
            if (response?.Headers == null || !response.Headers.ContainsKey("Retry-After"))
            {
                return defaultValue;
            }

            var delay = GetRetryDelayFromResponse(response, defaultValue);
            return delay > 0 ? delay : defaultValue;
        }

        /// <summary>
        /// Entry for ClientSyncManager: one hub message for this project.
        /// </summary>
        internal Task ProcessSignalAsync(OperationTracker ot, MelreNix.Model.SyncTrafficSignalRMessage message) => processSignal(ot, message);

        internal void RefreshAllDataProperties()
        {
            ProjectSyncState?.RefreshAllDataProperties();
            OnPropertyChanged(nameof(CurrentSyncIntent));
            OnPropertyChanged(nameof(CurrentSyncOperation));
        }
    }
}
