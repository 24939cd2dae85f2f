using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Soap.Models;
using Soap.MVVM;
using Soap.Properties;
using Soap.SyncTrafficManager.Managers;
using Soap.Utils;

namespace Soap.SyncTrafficManager
{
    /// <summary>
    /// The synchronize-with-central dialog under sync traffic control: shown when a sync meets
    /// another user's running sync, or when this user's sync intent has come up. Synchronize runs
    /// Revit's sync with the options chosen here; closing or cancelling leaves the sync undone.
    /// </summary>
    public class SyncAndModifySettingsViewModel : ViewModelBase
    {
        private readonly ProjectSyncManager projectSyncManager;
        private readonly OperationTracker ot;

        private SyncAndModifySettingsViewModel(ProjectSyncManager projectSyncManager, SyncInterventionMode syncInterventionMode, SyncIntent preApprovedSyncIntent,
            List<SyncOperation> othersSynchronizing, DateTime? pendingUsersWhenUtc, OperationTracker ot)
        {
            this.projectSyncManager = projectSyncManager;
            this.ot = ot;
            SyncInterventionMode = syncInterventionMode;
            PreApprovedSyncIntent = preApprovedSyncIntent;
            UsersCurrentlySynchronizing = othersSynchronizing.Count;
            PendingUsersWhenUtc = pendingUsersWhenUtc;
            SynchronizeCommand = new ActionRelayCommand(Synchronize, () => projectSyncManager.Document?.IsValidObject == true);
            CancelCommand = new ActionRelayCommand(() => AttemptCloseAssociatedWindow(false));
        }

        /// <summary>
        /// Null when the dialog is not needed: there is no sync manager for the project, or a
        /// plain sync request meets no other user's running sync.
        /// </summary>
        public static SyncAndModifySettingsViewModel Create(Document document, UIApplication uiApplication, string projectGuid, SyncInterventionMode syncInterventionMode,
            SyncIntent preApprovedSyncIntent, OperationTracker ot, DateTime? pendingUsersWhenUtc = null)
        {
            var projectSyncManager = ClientSyncManager.Instance.GetProjectSyncManager(projectGuid);
            if (projectSyncManager == null || document?.IsValidObject != true)
                return null;

            var othersSynchronizing = projectSyncManager.ProjectSyncState?.AllSyncOperations?
                .Where(x => x?.StatusEnum == SyncOperationStatus.Started && !string.Equals(x.Id, projectSyncManager.CurrentSyncOperation?.Id))
                .ToList() ?? new List<SyncOperation>();

            if (syncInterventionMode == SyncInterventionMode.SyncWarning && !othersSynchronizing.Any())
                return null;

            ClientSyncManager.Instance.AddLog(ot, nameof(SyncAndModifySettingsViewModel), $"Create(), mode: {syncInterventionMode}, others synchronizing: {othersSynchronizing.Count}");
            return new SyncAndModifySettingsViewModel(projectSyncManager, syncInterventionMode, preApprovedSyncIntent, othersSynchronizing, pendingUsersWhenUtc, ot);
        }

        public SyncInterventionMode SyncInterventionMode { get; }

        public SyncIntent PreApprovedSyncIntent { get; }

        public int UsersCurrentlySynchronizing { get; }

        /// <summary>
        /// When the next user waiting in the queue is due, if anyone waits.
        /// </summary>
        public DateTime? PendingUsersWhenUtc { get; }

        /// <summary>
        /// Only the warning before a sync may be closed; an approved intent asks for a choice.
        /// </summary>
        public bool HideCloseButton => SyncInterventionMode != SyncInterventionMode.SyncWarning;

        public string CommandMessage => UsersCurrentlySynchronizing switch
        {
            0 => Resources.SyncAndModifySettingsView_SynchronizeWithCentral,
            1 => Resources.SyncAndModifySettingsView_UserCurrentlySynchronizing,
            _ => Resources.SyncAndModifySettingsView_MultipleUsersCurrentlySynchronizing
        };

        /// <summary>The sync options the dialog edits: comment, compact, save local, relinquish.</summary>
        public SynchronizeWithCentralOptionsViewModel SyncOptions { get; } = new SynchronizeWithCentralOptionsViewModel(null);

        public ActionRelayCommand SynchronizeCommand { get; }

        public ActionRelayCommand CancelCommand { get; }

        /// <summary>
        /// The dialog closes first, so Revit's sync does not run under a modal window.
        /// </summary>
        private void Synchronize()
        {
            ClientSyncManager.Instance.AddLog(ot, nameof(SyncAndModifySettingsViewModel), "Synchronize()");
            AttemptCloseAssociatedWindow(true);
            projectSyncManager.StartSyncWithCentral(SyncOptions.GetSynchronizeWithCentralOptions());
        }
    }
}
