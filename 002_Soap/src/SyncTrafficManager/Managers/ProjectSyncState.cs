/*
 * Holds the client-side view of one project's sync activity: the active project sessions, the sync
 * intents and the sync operations, plus which intent, operation and session are current. The
 * constructor fills the three observable collections from a MelreNixAppHelper snapshot, swapping
 * in the current objects where a snapshot entry shares their Id. Incoming intents, operations and
 * sessions pass through the AddOrUpdate methods. These add new entries only in certain states and
 * otherwise copy values into the stored object, so existing references stay valid. Closing or
 * dropping a session removes it with its intents and operations, and setting a Current property to
 * null also drops that item from its collection. Reset and the setters can null the collections,
 * so adding paths recreate them first through the ensure helpers.
 */
using Newtonsoft.Json;
using Soap.Extensions;
using Soap.Mapping;
using Soap.MessageDialogs;
using Soap.Models;
using Soap.Revit.Applications;
using Soap.Revit.ExternalEvents;
using Soap.Utils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Soap.SyncTrafficManager.Managers
{
    public class ProjectSyncState
    {
        /// <summary>
        /// Backing fields for CurrentSyncIntent and CurrentSyncOperation; writing them directly
        /// skips the collection bookkeeping that the property setters do, so only the
        /// updateCollectionAndSetValue helpers assign them.
        /// </summary>
        private SyncIntent currentSyncIntent = null;
        private SyncOperation currentSyncOperation = null;

        /// <summary>
        /// Excluded from Newtonsoft JSON serialization; the manager is supplied by the constructor
        /// and never reassigned.
        /// </summary>
        [JsonIgnore]
        public ProjectSyncManager ProjectSyncManager { get; }
        public ProjectSession CurrentProjectSession { get; private set; }
        /// <summary>
        /// These start empty, but Reset and the public setters can make them null, so code that
        /// adds to them first calls an ensure helper.
        /// </summary>
        private ObservableCollection<ProjectSession> _allActiveProjectSession = new ObservableCollection<ProjectSession>();
        private ObservableCollection<SyncIntent> _allSyncIntents = new ObservableCollection<SyncIntent>();
        private ObservableCollection<SyncOperation> _allSyncOperations = new ObservableCollection<SyncOperation>();

        /// <summary>
        /// ProjectSyncManager is assigned before EnsureProjectSyncState runs because that method
        /// reads ProjectGuid from it; at that point CurrentSyncIntent and CurrentSyncOperation are
        /// still null, so no snapshot intent or operation with an Id is matched to them.
        /// </summary>
        public ProjectSyncState(ProjectSyncManager projectSyncManager, ProjectSession currentProjectSession, OperationTracker ot)
        {
            ClientSyncManager.Instance.AddLog(ot, projectSyncManager?.ProjectGuidShortened, "ProjectSyncState() constructor");
            ProjectSyncManager = projectSyncManager;
            CurrentProjectSession = currentProjectSession;
            EnsureProjectSyncState(currentProjectSession, ot.Forward());
        }
        /// <summary>
        /// Assignment goes through updateCollectionAndSetValue, so setting a value also lists it
        /// when its Id is unknown, and setting null removes the previous current item from its
        /// collection.
        /// </summary>
        public SyncIntent CurrentSyncIntent { get => currentSyncIntent; set => updateCollectionAndSetValue(value); }
        public SyncOperation CurrentSyncOperation { get => currentSyncOperation; set => updateCollectionAndSetValue(value); }
        public ObservableCollection<ProjectSession> AllActiveProjectSession { get => _allActiveProjectSession; set => _allActiveProjectSession = value; }
        public ObservableCollection<SyncIntent> AllSyncIntents { get => _allSyncIntents; set => _allSyncIntents = value; }
        public ObservableCollection<SyncOperation> AllSyncOperations { get => _allSyncOperations; set => _allSyncOperations = value; }

        /// <summary>
        /// Stays null until a snapshot or a ProjectValuesInfo supplies a value.
        /// </summary>
        public int? UncompactedSyncCount { get; set; } = null;

        /// <summary>
        /// Nulls only the intent and operation collections; sessions and the Current properties are
        /// untouched, and later adds recreate the collections through the ensure helpers.
        /// </summary>
        public void Reset()
        {
            AllSyncIntents = null;
            AllSyncOperations = null;
        }

        public void SetCurrentProjectSession(ProjectSession currentProjectSession)
        {
            CurrentProjectSession = currentProjectSession;
        }

        /// <summary>
        /// New intents are stored only while still open; a known intent takes the incoming values
        /// only when ProjectSyncManager judges the incoming status more advanced, yet the update is
        /// logged either way. Example: a new intent arriving as ApprovedAndAwaiting is logged as
        /// not added and never enters AllSyncIntents.
        /// </summary>
        public void AddOrUpdateSyncIntent(OperationTracker ot, SyncIntent syncIntent)
        {
            if (syncIntent == null)
                return;

            ensureSyncIntentCollection();

            var existingIntent = getSyncIntentById(syncIntent.Id);
            if (existingIntent == null)
            {
                if (!syncIntent.IsInCompletedState && syncIntent.StatusEnum != SyncIntentStatus.ApprovedAndAwaiting)
                {
                    AllSyncIntents.Add(syncIntent);
                    ClientSyncManager.Instance.AddLog(ot, ProjectSyncManager.ProjectGuidShortened ?? "", $"added intent, {syncIntent.StatusText}, {syncIntent.Id}");
                }
                else
                {
                    ClientSyncManager.Instance.AddLog(ot, ProjectSyncManager.ProjectGuidShortened ?? "", $"intent not added as its in completed state, {syncIntent.StatusText}, {syncIntent.Id}");
                }
            }
            else
            {
                // Values are copied into the stored object instead of replacing it, so references
                // held elsewhere, such as CurrentSyncIntent when it is this object, see the
                // change.
                if (ProjectSyncManager.isIntentWithAdvancedStatusThanCurrent(existingIntent, syncIntent))
                {
                    existingIntent.AcquireAllValues(syncIntent);
                }
                ClientSyncManager.Instance.AddLog(ot, ProjectSyncManager.ProjectGuidShortened ?? "", $"updated intent, {existingIntent.StatusText}, {existingIntent.Id}");
            }
        }

        /// <summary>
        /// Unlike intents, a known operation always takes the incoming values, whatever its status.
        /// </summary>
        public void AddOrUpdateSyncOperation(OperationTracker ot, SyncOperation syncOperation)
        {
            if (syncOperation == null)
                return;

            ensureSyncOperationsCollection();

            var existingOperation = getSyncOperationById(syncOperation.Id);
            if (existingOperation == null)
            {
                // Only Started operations are added as new entries. Operations in any other status
                // that are not already known are silently ignored.
                if (syncOperation.Status == (int)SyncOperationStatus.Started)
                {
                    AllSyncOperations.Add(syncOperation);
                    ClientSyncManager.Instance.AddLog(ot, ProjectSyncManager.ProjectGuidShortened ?? "", $"added SyncOperation - Status:{syncOperation.StatusEnum}, Intent: {syncOperation.SyncIntentGuid}, operation guid, {syncOperation.Id}");
                }
            }
            else
            {
                existingOperation.AcquireAllValues(syncOperation);
                ClientSyncManager.Instance.AddLog(ot, ProjectSyncManager.ProjectGuidShortened ?? "", $"updated SyncOperation - Status:{syncOperation.StatusEnum}, Intent: {syncOperation.SyncIntentGuid}, operation guid, {syncOperation.Id}");
            }
        }

        /// <summary>
        /// Presence is checked by Id but removal is by the given reference, so the result is true
        /// only when that same object is in the list.
        /// </summary>
        public bool RemoveSyncIntent(OperationTracker ot, SyncIntent syncIntent)
        {
            if (syncIntent == null)
                return false;

            var result = false;
            if (AllSyncIntents?.Any(x=>x.Id == syncIntent.Id) == true)
            {
                result = AllSyncIntents.Remove(syncIntent);
                ClientSyncManager.Instance.AddLog(ot, ProjectSyncManager.ProjectGuidShortened ?? "", $"removed syncIntent : {syncIntent.Id}");
                // Clearing CurrentSyncIntent re-enters the property setter, which calls
                // RemoveSyncIntent again; the intent is already out of the list, so the nested
                // call finds no Id, returns false and the recursion stops after one level.
                if (syncIntent == CurrentSyncIntent)
                {
                    ClientSyncManager.Instance.AddLog(ot, ProjectSyncManager.ProjectGuidShortened ?? "", $"PSS CurrentSyncIntent : {CurrentSyncIntent?.Id}, syncIntet : {syncIntent.Id}");
                    CurrentSyncIntent = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Each intent is removed separately; the caller in this class passes a list built with
        /// ToList, so the loop is not enumerating the collection it shrinks.
        /// </summary>
        public void RemoveSyncIntents(OperationTracker ot, List<SyncIntent> syncIntents)
        {
            if (syncIntents == null || !syncIntents.Any())
                return;

            foreach (var syncIntent in syncIntents)
            {
                RemoveSyncIntent(ot, syncIntent);
            }
        }

        /// <summary>
        /// Same Id check and reference removal as RemoveSyncIntent; clearing CurrentSyncOperation
        /// re-enters its setter, which stops after one nested call for the same reason.
        /// </summary>
        public bool RemoveSyncOperation(OperationTracker ot, SyncOperation syncOperation)
        {
            if (syncOperation == null)
                return false;

            var result = false;
            if (AllSyncOperations?.Any(x=>x.Id == syncOperation.Id) == true)
            {
                result = AllSyncOperations.Remove(syncOperation);
                ClientSyncManager.Instance.AddLog(ot, ProjectSyncManager.ProjectGuidShortened ?? "", $"removed syncOperation : {syncOperation.Id}");
                if (syncOperation == CurrentSyncOperation)
                {
                    ClientSyncManager.Instance.AddLog(ot, ProjectSyncManager.ProjectGuidShortened ?? "", $"PSS CurrentSyncOperation : {CurrentSyncOperation?.Id}, syncOperation : {syncOperation.Id}");
                    CurrentSyncOperation = null;
                }
            }
            return result;
        }

        public void RemoveSyncOperations(OperationTracker ot, List<SyncOperation> syncOperations)
        {
            if (syncOperations == null || !syncOperations.Any())
                return;

            foreach (var syncOperation in syncOperations)
            {
                RemoveSyncOperation(ot, syncOperation);
            }
        }

        /// <summary>
        /// Sessions are keyed by ProjectSessionGuid. An unknown session is added only while its
        /// ClosedTime is null; a known one takes heartbeat and closed time from the incoming copy
        /// and, once closed, leaves the active list along with its work.
        /// </summary>
        public void AddOrUpdateProjectSession(OperationTracker ot, ProjectSession projectSession)
        {
            if (projectSession == null)
                return;

            ensureProjectSessionCollection();

            var existingSession = getProjectSessionById(projectSession.ProjectSessionGuid);
            if (existingSession == null)
            {
                if (projectSession.ClosedTime == null)
                {
                    AllActiveProjectSession.Add(projectSession);
                    ClientSyncManager.Instance.AddLog(ot, ProjectSyncManager.ProjectGuidShortened ?? "", "Added session");
                }
                else
                {
                    ClientSyncManager.Instance.AddLog(ot, ProjectSyncManager.ProjectGuidShortened ?? "", "Its a closed session, not adding");
                }
            }
            else
            {
                existingSession.AcquireSyncHeartbeatAndClosedTime(projectSession);
                if (existingSession.ClosedTime != null)
                {
                    AllActiveProjectSession.Remove(existingSession);
                    //close the session.
                    var allSyncIntentOfTheClosedSession = AllSyncIntents.Where(x => x.ProjectSessionGuid == projectSession.ProjectSessionGuid).ToList();
                    // Operations are linked to the closed session through SyncIntentGuid against
                    // its intents, and both sets are copied with ToList before any removal, so the
                    // intents are still there for matching and no collection changes while it is
                    // being enumerated.
                    var allSyncOperationOfTheClosedSession = AllSyncOperations.Where(x => allSyncIntentOfTheClosedSession.Any(y => y?.Id == x?.SyncIntentGuid)).ToList();
                    ClientSyncManager.Instance.AddLog(ot, ProjectSyncManager.ProjectGuidShortened ?? "", $"Removing related sync intents existing syncs: {allSyncIntentOfTheClosedSession?.Count ?? 0}");
                    RemoveSyncIntents(ot.Forward(), allSyncIntentOfTheClosedSession);
                    ClientSyncManager.Instance.AddLog(ot, ProjectSyncManager.ProjectGuidShortened ?? "", $"Removing related sync operations existing syncs: {allSyncOperationOfTheClosedSession?.Count ?? 0}");
                    RemoveSyncOperations(ot.Forward(), allSyncOperationOfTheClosedSession);
                }
                ClientSyncManager.Instance.AddLog(ot, ProjectSyncManager.ProjectGuidShortened ?? "", $"Updated existing syncs {(projectSession.SyncStats)?.Count ?? 0}, ClosedTime: {projectSession.ClosedTimeLocal}");
            }
        }

        /// <summary>
        /// A null ProjectValuesInfo resets the count to null rather than keeping the old value.
        /// </summary>
        public void UpdateOrResetUncompactedSyncCount(OperationTracker ot, MelreNix.Model.ProjectValuesInfo projectValuesInfo)
        {
            UncompactedSyncCount = projectValuesInfo?.UncompactedSyncCount;
            ClientSyncManager.Instance.AddLog(ot, ProjectSyncManager.ProjectGuidShortened ?? "", "UncompactedSyncCount updated");
        }

        /// <summary>
        /// Return the stored instance whose Id equals the argument's, so callers can work with the
        /// listed object instead of a fresh copy.
        /// </summary>
        public SyncIntent GetMatchingIntent(SyncIntent syncIntent)
        {
            return getSyncIntentById(syncIntent?.Id);
        }

        public SyncOperation GetMatchingOperation(SyncOperation syncOperation)
        {
            return getSyncOperationById(syncOperation?.Id);
        }

        /// <summary>
        /// Public wrappers so code outside the class can make sure a collection exists before
        /// touching it.
        /// </summary>
        public void EnsureProjectSessionCollection()
        {
            ensureProjectSessionCollection();
        }

        public void EnsureSyncIntentCollection()
        {
            ensureSyncIntentCollection();
        }

        public void EnsureSyncOperationCollection()
        {
            ensureSyncOperationsCollection();
        }

        /// <summary>
        /// Among intents that have a WhenUtc, ordered earliest first, returns the time of the first
        /// one that is not currentIntentId, is InQueue and has HasSyncTimePassed; null when none
        /// qualifies or the collection is null. Example: A (current, T1), B (InQueue, passed, T2)
        /// and C (InQueue, passed, T3) with T1 &lt; T2 &lt; T3 give T2.
        /// </summary>
        public DateTime? GetNextPendingUsersWhenUTC(string currentIntentId)
        {
            return AllSyncIntents?.Where(x => x.WhenUtc.HasValue)?.OrderBy(x => x.WhenUtc)
                .FirstOrDefault(x => x.Id != currentIntentId && x.StatusEnum == SyncIntentStatus.InQueue && x.HasSyncTimePassed)?.WhenUtc;
        }

        /// <summary>
        /// Setter logic for CurrentSyncOperation. On null, the previous current operation is
        /// removed from AllSyncOperations before the field is cleared.
        /// </summary>
        private void updateCollectionAndSetValue(SyncOperation val)
        {
            ensureSyncOperationsCollection();

            if (val == null)
            {
                if (currentSyncOperation != null)//as intents won't be without operations'
                    RemoveSyncOperation(OperationTracker.NewEntry(), currentSyncOperation);

                currentSyncOperation = val;
                return;
            }
            // A value not yet listed is added and becomes current. A listed one becomes current
            // when none is set or the current one has another Id; a listed copy of the current one
            // has its values copied into the existing current object, so that bindings to that
            // object see the change.
            var existingOp = getSyncOperationById(val.Id);
            // When the listed object is already the current one, neither branch runs and the
            // values carried by val are not copied into it.
            if (existingOp == null)
            {
                AllSyncOperations.Add(val);
                currentSyncOperation = val;
            }
            else if (currentSyncOperation != existingOp)
            {
                //To Update the properties those are connected to the CurrentSyncOperation
                if (currentSyncOperation == null || currentSyncOperation.Id != existingOp.Id)
                    currentSyncOperation = existingOp;
                else
                    currentSyncOperation.AcquireAllValues(val);
            }
        }
        /// <summary>
        /// Public despite its lowercase name; a linear scan returning the first operation with an
        /// ordinally equal Id, or null when none matches or the collection is null.
        /// </summary>
        public SyncOperation getSyncOperationById(string id)
        {
            if (AllSyncOperations == null)
                return null;

            foreach (var existing in AllSyncOperations)
            {
                if (string.Equals(existing.Id, id))
                    return existing;
            }
            return null;
        }
        /// <summary>
        /// Same steps as the SyncOperation setter, for CurrentSyncIntent: null removes the previous
        /// current intent, an unlisted intent is added and made current, a listed one with another
        /// Id becomes current, and a different object with the current Id has its values copied
        /// into the current one.
        /// </summary>
        private void updateCollectionAndSetValue(SyncIntent val)
        {
            ensureSyncIntentCollection();

            if (val == null)
            {
                if (currentSyncIntent != null)
                    RemoveSyncIntent(OperationTracker.NewEntry(), currentSyncIntent);

                currentSyncIntent = val;
                return;
            }
            
            var existing = getSyncIntentById(val.Id);
            if (existing == null)
            {
                AllSyncIntents.Add(val);
                currentSyncIntent = val;
            }
            else if (currentSyncIntent != existing)
            {
                //To Update the properties those are connected to the CurrentSyncIntent
                if (currentSyncIntent == null || currentSyncIntent.Id != existing.Id)
                    currentSyncIntent = existing;
                else
                    currentSyncIntent.AcquireAllValues(val);
            }
        }
        /// <summary>
        /// Ordinal, case-sensitive Id match; with duplicate Ids the first entry wins.
        /// </summary>
        private SyncIntent getSyncIntentById(string id)
        {
            if (AllSyncIntents == null)
                return null;

            foreach (var existing in AllSyncIntents)
            {
                if (string.Equals(existing.Id, id))
                    return existing;
            }
            return null;
        }
        /// <summary>
        /// Searches only the active list, so a session already removed from it is treated as new by
        /// AddOrUpdateProjectSession.
        /// </summary>
        private ProjectSession getProjectSessionById(string id)
        {
            if (AllActiveProjectSession == null)
                return null;

            foreach (var existing in AllActiveProjectSession)
            {
                if (string.Equals(existing.ProjectSessionGuid, id))
                    return existing;
            }
            return null;
        }
        /// <summary>
        /// Each ensure helper replaces a null collection with a new empty one; items dropped by an
        /// earlier Reset are not restored.
        /// </summary>
        private void ensureSyncIntentCollection()
        {
            if (AllSyncIntents == null)
            {
                AllSyncIntents = new ObservableCollection<SyncIntent>();
            }
        }

        private void ensureSyncOperationsCollection()
        {
            if (AllSyncOperations == null)
            {
                AllSyncOperations = new ObservableCollection<SyncOperation>();
            }
        }

        private void ensureProjectSessionCollection()
        {
            if (AllActiveProjectSession == null)
            {
                AllActiveProjectSession = new ObservableCollection<ProjectSession>();
            }
        }

        /// <summary>
        /// Seeds the collections from the snapshot for ProjectGuid; with no snapshot the initial
        /// empty collections remain and projectSessionToEnsure is not added.
        /// </summary>
        private void EnsureProjectSyncState(ProjectSession projectSessionToEnsure, OperationTracker ot)
        {
            var snapshot = MelreNixAppHelper.Instance.GetProjectSyncState(ProjectSyncManager.ProjectGuid) ;
            if (snapshot == null)
                return;

            var projectGuidShortened = ProjectSyncManager?.ProjectGuidShortened ?? "---";
            ClientSyncManager.Instance.AddLog(ot, projectGuidShortened, "EnsureProjectSyncState(); received snapshot:");
            snapshot.EmitState(ot.Forward(), "Snapshot for creating new PSM", projectGuidShortened);

            // Snapshot entries that share an Id with a current object are swapped for the current
            // instance, so the collections built below and the Current properties hold the same
            // objects.
            var existingIntent = snapshot.SyncIntents?.FirstOrDefault(x => string.Equals(CurrentSyncIntent?.Id, x?.Id));
            var existingOperation = snapshot.SyncOperations?.FirstOrDefault(x => string.Equals(CurrentSyncOperation?.Id, x?.Id));
            var existingSession = snapshot.ActiveProjectSessions?.FirstOrDefault(x => string.Equals(CurrentProjectSession?.ProjectSessionGuid, x?.ProjectSessionGuid));

            if (existingIntent != null)
            {
                snapshot.SyncIntents.Remove(existingIntent);
                snapshot.SyncIntents.Add(CurrentSyncIntent);
            }

            if (existingOperation != null)
            {
                snapshot.SyncOperations.Remove(existingOperation);
                snapshot.SyncOperations.Add(CurrentSyncOperation);
            }

            if (existingSession != null)
            {
                snapshot.ActiveProjectSessions.Remove(existingSession);
                snapshot.ActiveProjectSessions.Add(CurrentProjectSession);
            }

            // Each collection is replaced only when the snapshot supplies one; a null list leaves
            // the existing collection, which is why the Add at the end still has a list to use.
            if(snapshot.SyncIntents != null)
                AllSyncIntents = new ObservableCollection<SyncIntent>(snapshot.SyncIntents);

            if (snapshot.SyncOperations != null)
                AllSyncOperations = new ObservableCollection<SyncOperation>(snapshot.SyncOperations);

            if (snapshot.ActiveProjectSessions != null)
                AllActiveProjectSession = new ObservableCollection<ProjectSession>(snapshot.ActiveProjectSessions);

            if (snapshot.UncompactedSyncCount != null)
                UncompactedSyncCount = snapshot.UncompactedSyncCount;

            // Adds the given session unless an entry with both the same CompanyLicenseGuid and the
            // same ProjectSessionGuid is already present.
            if (projectSessionToEnsure != null && AllActiveProjectSession.FirstOrDefault(x => string.Equals(x.CompanyLicenseGuid, projectSessionToEnsure.CompanyLicenseGuid) && string.Equals(x.ProjectSessionGuid, projectSessionToEnsure.ProjectSessionGuid)) == null)
            {
                AllActiveProjectSession.Add(projectSessionToEnsure);
            }
        }
        /// <summary>
        /// A session other than the current one is dead when its TimeTillAliveLocal is earlier than
        /// now minus HEARTBEAT_INTERVAL plus 120000 ms. The returned task is already completed:
        /// true when some sessions were removed, false otherwise.
        /// </summary>
        internal Task<bool> RemoveDeadProjectSessions(OperationTracker ot)
        {
            var timeNowLocal = DateTime.Now;
            // Example: were HEARTBEAT_INTERVAL 60000, the allowance would be 180000 ms, so a
            // session whose alive time lies more than three minutes in the past is removed.
            var lastExpectedBeatPlusMargin = ProjectSession.HEARTBEAT_INTERVAL + 120000d;
            var deadSessions = AllActiveProjectSession?.Where(x => !x.ProjectSessionGuid.Equals(CurrentProjectSession?.ProjectSessionGuid) && x.TimeTillAliveLocal < (timeNowLocal.AddMilliseconds(-lastExpectedBeatPlusMargin)))?.ToList();
            var taskCompSource = new TaskCompletionSource<bool>();
            if (deadSessions?.Any() == true)
            {
                // Removals, each with its intents and operations, are done inside
                // UIUtils.UIDispatcher.Invoke before the task result is set.
                UIUtils.UIDispatcher.Invoke(new Action(() =>
                {
                    deadSessions.ForEach(x =>
                    {
                        ClientSyncManager.Instance.AddLog(ot, ProjectSyncManager?.ProjectGuidShortened ?? "", $"removing: {x.ProjectSessionGuid}, {x.Username}");
                        RemoveProjectSession(x, ot.Forward());
                    });
                }));
                taskCompSource.SetResult(true);
            }
            else
            {
                ClientSyncManager.Instance.AddLog(ot, ProjectSyncManager?.ProjectGuidShortened ?? "", "no dead sessions");
                taskCompSource.SetResult(false);
            }
            return taskCompSource.Task;
        }

        /// <summary>
        /// Returns false for a null or empty id or an unknown session; the result is written only
        /// inside the dispatcher action. Unlike RemoveProjectSession, the session's intents and
        /// operations stay listed.
        /// </summary>
        public bool RemoveProjectSessionById(string projectSessionGuid)
        {
            var result = false;
            if (!String.IsNullOrEmpty(projectSessionGuid))
            {
                var projectSession = AllActiveProjectSession.FirstOrDefault(x => string.Equals(x.ProjectSessionGuid, projectSessionGuid));
                if (projectSession != null)
                {
                    UIUtils.UIDispatcher.Invoke(new Action(() =>
                    {
                        result = AllActiveProjectSession.Remove(projectSession);
                    }));
                }
            }
            return result;
        }

        /// <summary>
        /// Marked obsolete. Shows an information dialog, then queues an action on
        /// ActOnceFreeExternalEvent that unregisters the matching sync command bindings and posts
        /// the built-in Synchronize Now or Synchronize and Modify Settings command, and raises the
        /// event so Revit runs the action.
        /// </summary>
        [Obsolete]
        private void handoverSyncToRevitOnOutage(Autodesk.Revit.DB.Document document, bool isForSyncAndModify)
        {
            MessageDialog.ShowOKDialog("There is an issue connecting to the Guardian Sync Traffic Controller. The system will continue to attempt to reconnect in the background. You may continue with the sync operation.", MessageDialogStyle.Information);
            ActOnceFreeExternalEvent.Options.AddAction(() =>
            {
                Autodesk.Revit.UI.RevitCommandId rvtSyncCommand;
                if (isForSyncAndModify)
                {
                    GuardianCommandIntervention.Instance.UnregisterSyncModifyCommandBindings();
                    rvtSyncCommand = Autodesk.Revit.UI.RevitCommandId.LookupPostableCommandId(Autodesk.Revit.UI.PostableCommand.SynchronizeAndModifySettings);
                }
                else
                {
                    GuardianCommandIntervention.Instance.UnregisterSyncNowCommandBindings();
                    rvtSyncCommand = Autodesk.Revit.UI.RevitCommandId.LookupPostableCommandId(Autodesk.Revit.UI.PostableCommand.SynchronizeNow);
                }
                var uiApp = new Autodesk.Revit.UI.UIDocument(document).Application;
                // The command is posted only when Revit reports that it can be posted.
                if (uiApp.CanPostCommand(rvtSyncCommand))
                    uiApp.PostCommand(rvtSyncCommand);
            });
            SoapApplication.ActOnceFreeExternalEvent.CheckAndRaise();
        }

        /// <summary>
        /// Intents and operations are matched here by their own ProjectSessionGuid, each match set
        /// is copied with ToList before removal, and the session itself is then removed by
        /// reference.
        /// </summary>
        public bool RemoveProjectSession(ProjectSession projectSession, OperationTracker ot)
        {
            if (projectSession == null)
                return false;

            AllSyncIntents.Where(x => string.Equals(x.ProjectSessionGuid, projectSession?.ProjectSessionGuid))?.ToList().ForEach(x => RemoveSyncIntent(ot, x));

            AllSyncOperations.Where(x => string.Equals(x.ProjectSessionGuid, projectSession?.ProjectSessionGuid))?.ToList().ForEach(x => RemoveSyncOperation(ot, x));

            return AllActiveProjectSession.Remove(projectSession);
        }

        /// <summary>
        /// Iterates over ToList copies, so the loops stay valid even if a collection changes during
        /// a refresh; null collections are skipped.
        /// </summary>
        internal void RefreshAllDataProperties()
        {
            if (AllSyncIntents != null)
                AllSyncIntents.ToList().ForEach(x => x.RefreshStatusProperties());
            if (AllSyncOperations != null)
                AllSyncOperations.ToList().ForEach(x => x.RefreshStatusProperties());
            if (AllActiveProjectSession != null)
                AllActiveProjectSession.ToList().ForEach(x => x.RefreshAllProperties());
        }

        /// <summary>
        /// Builds one multi-line dump of the current ids and every session, intent and operation
        /// through their Emit methods, and logs it as a single entry labelled with useCase.
        /// </summary>
        internal void EmitCurrentState(OperationTracker ot, string useCase)
        {
            var projectGuidShortened = ProjectSyncManager?.ProjectGuidShortened;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Empty);
            sb.AppendLine($"PSM: {ProjectSyncManager?.ProjectGuid}, {ProjectSyncManager?.ProjectName}");

            sb.AppendLine(string.Empty);
            sb.AppendLine($"Current: si {CurrentSyncIntent?.ShortId}, so {CurrentSyncOperation?.ShortId}, ps {CurrentProjectSession?.ProjectSessionGuid}");

            sb.AppendLine(string.Empty);
            sb.AppendLine($"ActiveProjectSessions: {AllActiveProjectSession?.Count ?? 0}");
            AllActiveProjectSession?.ToList()?.ForEach(x => sb.AppendLine(x?.Emit()));

            sb.AppendLine(string.Empty);
            sb.AppendLine($"SyncIntents: {AllSyncIntents?.Count ?? 0}");
            AllSyncIntents?.ToList()?.ForEach(x => sb.AppendLine(x?.Emit()));

            sb.AppendLine(string.Empty);
            sb.AppendLine($"SyncOperations: {AllSyncOperations?.Count ?? 0}");
            AllSyncOperations?.ToList()?.ForEach(x => sb.AppendLine(x?.Emit()));

            ClientSyncManager.Instance.AddLog(ot, projectGuidShortened, $"Emitting ProjectSyncState: {useCase} {Environment.NewLine}{sb.ToString()}");
        }
    }
}
