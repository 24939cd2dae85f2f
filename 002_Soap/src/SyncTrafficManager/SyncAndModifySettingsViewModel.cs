using System;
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
    /// The dialog shown around a sync with central: with an approved sync intent the user starts
    /// the sync (or snoozes or cancels it); on a sync warning it tells that another sync is
    /// running. The choice is kept in DialogChoice.
    /// </summary>
    public class SyncAndModifySettingsViewModel : ViewModelBase
    {
        private readonly ProjectSyncManager _projectSyncManager;
        private readonly OperationTracker _ot;

        /// <summary>
        /// Returns null when there is nothing to ask: a sync warning while no other sync runs.
        /// </summary>
        public static SyncAndModifySettingsViewModel Create(Document document, UIApplication uiApplication, string projectGuid, SyncInterventionMode syncInterventionMode, SyncIntent syncIntent, OperationTracker ot, DateTime? nextPendingUsersWhenUtc = null)
        {
            var projectSyncManager = ClientSyncManager.Instance.GetProjectSyncManager(projectGuid);
            if (syncInterventionMode == SyncInterventionMode.SyncWarning && syncIntent == null && projectSyncManager?.GetCurrentSyncOperation() == null)
            {
                return null;
            }
            return new SyncAndModifySettingsViewModel(document, projectGuid, syncInterventionMode, syncIntent, projectSyncManager, ot, nextPendingUsersWhenUtc);
        }

        private SyncAndModifySettingsViewModel(Document document, string projectGuid, SyncInterventionMode syncInterventionMode, SyncIntent syncIntent, ProjectSyncManager projectSyncManager, OperationTracker ot, DateTime? nextPendingUsersWhenUtc)
        {
            Document = document;
            ProjectGuid = projectGuid;
            SyncInterventionMode = syncInterventionMode;
            SyncIntent = syncIntent;
            NextPendingUsersWhenUtc = nextPendingUsersWhenUtc;
            _projectSyncManager = projectSyncManager;
            _ot = ot ?? OperationTracker.NewEntry();
            SyncCommand = new ActionRelayCommand(Sync, () => CanSync);
            SnoozeCommand = new ActionRelayCommand(Snooze, () => CanSync);
            CancelCommand = new ActionRelayCommand(Cancel);
        }

        public Document Document { get; }

        public string ProjectGuid { get; }

        public SyncInterventionMode SyncInterventionMode { get; }

        public SyncIntent SyncIntent { get; }

        /// <summary>When the next users waiting in the queue are due, if any.</summary>
        public DateTime? NextPendingUsersWhenUtc { get; }

        /// <summary>An approved sync has to be answered, so its dialog has no close button.</summary>
        public bool HideCloseButton => SyncIntent != null;

        /// <summary>The sync can be started only from an approved intent.</summary>
        public bool CanSync => SyncIntent != null && _projectSyncManager != null;

        public string Message => CanSync ? Resources.SyncAndModifySettingsView_TheQueueIsNowFree : Resources.SyncAndModifySettingsView_UserCurrentlySynchronizing;

        public SyncAndModifyDialogResult DialogChoice { get; private set; } = SyncAndModifyDialogResult.None;

        public ActionRelayCommand SyncCommand { get; }

        public ActionRelayCommand SnoozeCommand { get; }

        public ActionRelayCommand CancelCommand { get; }

        private void Sync()
        {
            var syncWithCentralOptions = new SynchronizeWithCentralOptionsViewModel(null, null).GetSynchronizeWithCentralOptions();
            Close(SyncAndModifyDialogResult.Sync);
            if (syncWithCentralOptions != null)
            {
                ClientSyncManager.Instance.AddLog(_ot, "SyncAndModifySettingsViewModel", "Sync chosen");
                _projectSyncManager.StartSyncWithCentralCalledDateTime = LocalClock.Instance.GetAdjustedUtcNow();
                _projectSyncManager.StartSyncWithCentral(syncWithCentralOptions);
            }
        }

        private void Snooze()
        {
            ClientSyncManager.Instance.AddLog(_ot, "SyncAndModifySettingsViewModel", "Snooze chosen");
            Close(SyncAndModifyDialogResult.Snooze);
        }

        /// <summary>
        /// Cancelling an approved sync gives its place in the queue up.
        /// </summary>
        private void Cancel()
        {
            ClientSyncManager.Instance.AddLog(_ot, "SyncAndModifySettingsViewModel", "Cancel chosen");
            if (CanSync)
            {
                _projectSyncManager.cancelIntentSYNCCALL(_ot.Forward());
            }
            Close(SyncAndModifyDialogResult.Cancel);
        }

        private void Close(SyncAndModifyDialogResult choice)
        {
            DialogChoice = choice;
            DialogResult = choice == SyncAndModifyDialogResult.Sync;
            AttemptCloseAssociatedWindow();
        }
    }
}
