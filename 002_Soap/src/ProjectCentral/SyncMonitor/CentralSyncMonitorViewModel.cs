/*
 * Shows the sync queue for the central project open in this panel, as an accordion item. On the
 * first load it asks ClientSyncManager for this project's sync managers and wraps them in an
 * ObservableSyncMonitorRecordCollection, shown through a sorted, filtered collection view. After
 * that, CentralSyncMonitorEvent notifications add a matching project sync manager to the
 * collection, or remove one when sync traffic is off. The constructor subscribes to that event and
 * Dispose unsubscribes. The SyncNext and MoveToFront commands act on the sync manager and intent
 * of the first selected record, and the hyperlink command publishes an activity feed filter.
 */
using Soap.Events.ProjectCentral;
using Soap.Model.Accordion;
using Soap.Models;
using Soap.MVVM;
using Soap.ProjectCentral.ActivityFeed;
using Soap.Revit.Applications;
using Soap.SignalR;
using Soap.SyncTrafficManager;
using Soap.SyncTrafficManager.Managers;
using Soap.Utils;
using FastCloner.Code;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Threading;

namespace Soap.ProjectCentral.SyncMonitor
{
    public class CentralSyncMonitorViewModel : RevitAccordionItem, IDisposable
    {
        #region Ctor
        /// <summary>
        /// False when no license info is loaded. CanExecuteMoveToFront reads the same flag but lets
        /// a missing license pass.
        /// </summary>
        public bool HasAdminPriviledges => Revit.Applications.SoapApplication.LicenseInfo?.HasAdminPriviledges ?? false;

        /// <summary>
        /// Builds the three commands and subscribes to central sync events before any data is
        /// loaded, so an event that arrives before the first load can already create the
        /// collection. Dispose unsubscribes the same handler.
        /// </summary>
        public CentralSyncMonitorViewModel(ProjectInsightViewModel projectInsightViewModel) : base(projectInsightViewModel)

        {
            HyperLinkedCommand = new ActionRelayParameterCommand(HyperLinkHandler);
            SyncNextCommand = new ActionRelayCommand(SyncNext, CanExecuteSyncNext);
            MoveToFrontCommand = new ActionRelayCommand(MoveToFront, CanExecuteMoveToFront);
            Revit.Applications.SoapApplication.EventAggregator.GetEvent<CentralSyncMonitorEvent>().Subscribe(RefreshSyncMonitorForCentral, true);
        }

        protected override async Task InternalLoadDataAsync()
        {
            IsLoading = true;

            // Data is fetched only on the first load; later updates arrive through
            // CentralSyncMonitorEvent. IsLoading is reset on every call.
            if (!IsLoaded)
            {
                // RefreshSyncMonitorData logs and swallows its own exceptions, so the cursor is
                // always restored. IsLoaded also becomes true after a failed fetch, so this method
                // does not retry it. Because of ConfigureAwait(false), the lines after the await
                // may run off the UI thread.
                SetBusyCursor();
                await RefreshSyncMonitorData().ConfigureAwait(false);
                SetNormalCursor();
                IsLoaded = true;
            }
            IsLoading = false;

            await Task.FromResult(true);
        }
        #endregion      

        #region Properties & Commands
        private ActionRelayParameterCommand _hyperLinkedCommand;
        /// <summary>
        /// Hyper linked command
        /// </summary>
        public ActionRelayParameterCommand HyperLinkedCommand
        {
            get => _hyperLinkedCommand;
            set
            {
                // The equality guard stops a change notification from being raised when the same
                // instance is assigned again. The other setters in this class use the same
                // pattern.
                if (Equals(_hyperLinkedCommand, value))
                {
                    return;
                }
                _hyperLinkedCommand = value;
                RefreshProperty(() => HyperLinkedCommand);
            }
        }

        private ActionRelayCommand _syncNextCommand;
        /// <summary>
        /// SyncNextCommand
        /// </summary>
        public ActionRelayCommand SyncNextCommand
        {
            get => _syncNextCommand;
            set
            {
                if (Equals(_syncNextCommand, value))
                {
                    return;
                }

                _syncNextCommand = value;

                RefreshProperty(() => SyncNextCommand);
            }
        }

        private ActionRelayCommand _moveToFrontCommand;
        /// <summary>
        /// MoveToFrontCommand
        /// </summary>
        public ActionRelayCommand MoveToFrontCommand
        {
            get => _moveToFrontCommand;
            set
            {
                if (Equals(_moveToFrontCommand, value))
                {
                    return;
                }

                _moveToFrontCommand = value;

                RefreshProperty(() => MoveToFrontCommand);
            }
        }

        private ObservableSyncMonitorRecordCollection _syncMonitorRecords;
        /// <summary>
        /// ObservableSyncMonitorRecordCollection
        /// </summary>
        public ObservableSyncMonitorRecordCollection SyncMonitorRecords
        {
            get => _syncMonitorRecords;
            set
            {
                if (Equals(_syncMonitorRecords, value))
                {
                    return;
                }

                _syncMonitorRecords = value;

                // IsAnyProjectUsersSyncMonitor is computed from this collection, so it is notified
                // together with it.
                RefreshProperty(() => IsAnyProjectUsersSyncMonitor);
                RefreshProperty(() => SyncMonitorRecords);

                if (_syncMonitorRecords != null)
                {
                    // GetDefaultView returns the shared default view for this collection instance.
                    // The Count and null checks keep a duplicate sort or a replaced filter off a
                    // view that already has them.
                    SyncMonitorRecordsCollectionView = CollectionViewSource.GetDefaultView(_syncMonitorRecords);

                    if (SyncMonitorRecordsCollectionView != null)
                    {
                        if (SyncMonitorRecordsCollectionView.SortDescriptions.Count == 0)
                        {
                            // Records are ordered by NextReminderOrStatusOrder, smallest value
                            // first.
                            SyncMonitorRecordsCollectionView.SortDescriptions.Add(new SortDescription(nameof(SyncMonitorRecord.NextReminderOrStatusOrder), ListSortDirection.Ascending));
                        }

                        if (SyncMonitorRecordsCollectionView.Filter == null)
                        {
                            SyncMonitorRecordsCollectionView.Filter = ActiveRecordFilter;
                        }
                    }

                    // Removing the handler before adding it keeps it attached once, even if this
                    // collection had already been wired.
                    _syncMonitorRecords.UpdateProjectCentralSyncMonitor -= SyncMonitorRecords_UpdateProjectCentralSyncMonitor;
                    _syncMonitorRecords.UpdateProjectCentralSyncMonitor += SyncMonitorRecords_UpdateProjectCentralSyncMonitor;
                }
            }
        }

        /// <summary>
        /// Collection view predicate. Only SyncMonitorRecord items whose RecordType is ActiveRecord
        /// are shown. Items of any other type, and records of any other record type, are hidden.
        /// </summary>
        private bool ActiveRecordFilter(object obj)
        {
            bool retBool = false;

            SyncMonitorRecord syncRecord = obj as SyncMonitorRecord;
            if (syncRecord != null)
            {
                if (syncRecord.RecordType == SyncMonitorRecordType.ActiveRecord)
                {
                    retBool = true;
                }
            }

            return retBool;
        }

        /// <summary>
        /// Raised by the collection when its contents change. The refresh is queued on the view's
        /// dispatcher because the collection view belongs to the UI thread. If no
        /// CentralSyncMonitorView is attached, the notification is dropped.
        /// </summary>
        private void SyncMonitorRecords_UpdateProjectCentralSyncMonitor()
        {
            if (AssociatedView is CentralSyncMonitorView ucView)
            {

                ucView.Dispatcher.InvokeAsync(() =>
                {
                    if (SyncMonitorRecordsCollectionView != null)
                    {
                        SyncMonitorRecordsCollectionView.Refresh();
                        // IsAnyProjectUsersSyncMonitor checks the unfiltered collection, so it
                        // stays true even when the filter hides every record.
                        RefreshProperty(nameof(IsAnyProjectUsersSyncMonitor));
                    }
                });
            }
        }

        /// <summary>
        /// SyncMonitorRecordsCollectionView
        /// </summary>
        private ICollectionView _syncMonitorRecordsCollectionView;
        /// <summary>
        /// SyncMonitorRecordsCollectionView
        /// </summary>
        public ICollectionView SyncMonitorRecordsCollectionView
        {
            get => _syncMonitorRecordsCollectionView;
            set
            {
                if (Equals(_syncMonitorRecordsCollectionView, value))
                {
                    return;
                }

                _syncMonitorRecordsCollectionView = value;

                RefreshProperty(() => SyncMonitorRecordsCollectionView);
            }
        }

        /// <summary>
        /// IsAnyProjectUsersSyncMonitor
        /// </summary>
        public bool IsAnyProjectUsersSyncMonitor => SyncMonitorRecords?.Any() ?? false;

        private IList _selectedSyncMonitorRecords;

        public IList SelectedSyncMonitorRecords
        {
            get => _selectedSyncMonitorRecords;
            set
            {
                if (Equals(_selectedSyncMonitorRecords, value))
                {
                    return;
                }

                _selectedSyncMonitorRecords = value;
                RefreshProperty(() => SelectedSyncMonitors);
                RefreshProperty(() => SelectedSyncMonitorRecords);
                
                RefreshProperty(nameof(SelectedSyncMonitorRecords));
            }
        }
        /// <summary>
        /// Rebuilt on each access and null when there is no selection. Cast throws if the selected
        /// list holds anything other than SyncMonitorRecord. The commands use only the first item.
        /// </summary>
        private List<SyncMonitorRecord> SelectedSyncMonitors => SelectedSyncMonitorRecords?.Cast<SyncMonitorRecord>()?.ToList();
        #endregion

        #region Utility

        /// <summary>
        /// Registers sync managers for this panel's project, fetches them by its cookie guid and
        /// replaces SyncMonitorRecords with a new collection. If the guid is blank or no managers
        /// come back, the existing collection is kept, which is null on a first load. Exceptions
        /// are logged and not rethrown.
        /// </summary>
        private async Task RefreshSyncMonitorData()
        {
            // One tracker entry groups the Enter, Exit and progress log lines of this call.
            OperationTracker ot = OperationTracker.NewEntry();
            ClientSyncManager.Instance.AddLog(ot, nameof(CentralSyncMonitorViewModel), $"Enter {nameof(RefreshSyncMonitorData)}()");
            try
            {
                if (!string.IsNullOrWhiteSpace(ProjectInfo?.ProjectCookieGuid))
                {
                    ClientSyncManager.Instance.AddLog(ot, nameof(CentralSyncMonitorViewModel), $"{nameof(RefreshSyncMonitorData)}(), ProjectCookieGuid" + ProjectInfo?.ProjectCookieGuid);
                    ClientSyncManager.Instance.EnsureProjectSyncManagers(ListUtils.New(ProjectInfo));
                    var projectManagers = ClientSyncManager.Instance.GetProjectManagers(ListUtils.New(ProjectInfo.ProjectCookieGuid));
                    ClientSyncManager.Instance.AddLog(ot, nameof(CentralSyncMonitorViewModel), $"{nameof(RefreshSyncMonitorData)}(), projectManagers count: {projectManagers?.Count}");
                    if (projectManagers != null)
                    {
                        ClientSyncManager.Instance.AddLog(ot, nameof(CentralSyncMonitorViewModel), $"{nameof(RefreshSyncMonitorData)}(), Creating ProjectUsersSyncMonitor on Open of central");
                        SyncMonitorRecords = new ObservableSyncMonitorRecordCollection(projectManagers, "PC_RefData");
                    }
                }

                await Task.FromResult(true);
                ClientSyncManager.Instance.AddLog(ot, nameof(CentralSyncMonitorViewModel), $"Exit {nameof(RefreshSyncMonitorData)}()");
            }
            catch (Exception e)
            {
                DiagnosticLogging.Instance.LogException(e);
            }
        }

        /// <summary>
        /// Handler for CentralSyncMonitorEvent. When traffic is off, monitoring for the event's
        /// project is removed. Otherwise each project info matching this panel's project either
        /// creates the collection or is ingested into it. Null arguments skip both branches, but
        /// IsAnyProjectUsersSyncMonitor is still notified. Errors are logged and swallowed.
        /// </summary>
        public void RefreshSyncMonitorForCentral(CentralSyncMonitorEventArgs centralSyncMonitorEventArgs)
        {
            try
            {
                var ot = OperationTracker.NewEntry();
                ClientSyncManager.Instance.AddLog(ot, nameof(CentralSyncMonitorViewModel), $"Enter {nameof(RefreshSyncMonitorForCentral)}()");
                if (centralSyncMonitorEventArgs != null && !centralSyncMonitorEventArgs.IsSyncTrafficOn)
                {
                    ClientSyncManager.Instance.AddLog(ot, nameof(CentralSyncMonitorViewModel), $"{nameof(RefreshSyncMonitorForCentral)}(), IsSyncTrafficOn: {centralSyncMonitorEventArgs.IsSyncTrafficOn}");
                    RemoveSyncMonitoring(centralSyncMonitorEventArgs); //Remove relevant projGuid
                }
                else if (centralSyncMonitorEventArgs != null)
                {
                    ClientSyncManager.Instance.AddLog(ot, nameof(CentralSyncMonitorViewModel), $"{nameof(RefreshSyncMonitorForCentral)}(), IsSyncTrafficOn: {centralSyncMonitorEventArgs.IsSyncTrafficOn}");

                    foreach (ProjectInfo projectInfo in centralSyncMonitorEventArgs.ProjectInfos)
                    {
                        if (!string.IsNullOrWhiteSpace(projectInfo.ProjectCookieGuid))
                        {
                            // Ordinal, case-sensitive match. Two guids that differ only in letter
                            // case are treated as different projects, and the event is ignored.
                            if (string.Equals(projectInfo.ProjectCookieGuid, ProjectInfo?.ProjectCookieGuid))
                            {
                                ClientSyncManager.Instance.EnsureProjectSyncManagers(ListUtils.New(projectInfo));
                                var projectManagers = ClientSyncManager.Instance.GetProjectManagers(ListUtils.New(projectInfo.ProjectCookieGuid));
                                ClientSyncManager.Instance.AddLog(ot, nameof(CentralSyncMonitorViewModel), $"{nameof(RefreshSyncMonitorForCentral)}(), projectManagers count: {projectManagers?.Count}");

                                // Picks the manager whose ProjectGuid equals the event's guid out
                                // of the returned list. If none matches, this project info is
                                // skipped.
                                ProjectSyncManager matchingPSM = projectManagers?.FirstOrDefault(x => x.ProjectGuid == projectInfo.ProjectCookieGuid);
                                if (matchingPSM != null)
                                {
                                    ClientSyncManager.Instance.AddLog(ot, nameof(CentralSyncMonitorViewModel), $"{nameof(RefreshSyncMonitorForCentral)}(), matchingPSM projGuid: " + matchingPSM.ProjectGuid);
                                    if (SyncMonitorRecords == null)
                                    {
                                        ClientSyncManager.Instance.AddLog(ot, nameof(CentralSyncMonitorViewModel), $"{nameof(RefreshSyncMonitorForCentral)}(), ProjectUsersSyncMonitor : null");
                                        // With no collection yet, all returned managers are
                                        // wrapped, as on the first load.
                                        SyncMonitorRecords = new ObservableSyncMonitorRecordCollection(projectManagers, "PC_RefForCntrl");
                                    }
                                    else
                                    {
                                        ClientSyncManager.Instance.AddLog(ot, nameof(CentralSyncMonitorViewModel), $"{nameof(RefreshSyncMonitorForCentral)}(), Ingest");
                                        // Ingest runs on the view's dispatcher so the bound
                                        // collection is changed on the UI thread. Without an
                                        // attached view the update is skipped. ot.Forward()
                                        // carries this operation's tracker into Ingest's logging.
                                        if (AssociatedView is CentralSyncMonitorView ucView)
                                        {
                                            ucView.Dispatcher.InvokeAsync(() =>
                                            {
                                                SyncMonitorRecords.Ingest(matchingPSM, ot.Forward());
                                            });
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Runs on the publisher's thread, after the Ingest has only been queued, so the
                // notified value may not yet include that change.
                RefreshProperty(nameof(IsAnyProjectUsersSyncMonitor));
                ClientSyncManager.Instance.AddLog(ot, nameof(CentralSyncMonitorViewModel), $"Exit {nameof(RefreshSyncMonitorForCentral)}()");
            }
            catch (Exception e)
            {
                DiagnosticLogging.Instance.LogException(e);
            }
        }

        /// <summary>
        /// Uses only the first ProjectInfo in the event. For an event that lists two projects, only
        /// the first one's guid is passed to RemovePSM. Without a collection nothing happens.
        /// </summary>
        private void RemoveSyncMonitoring(CentralSyncMonitorEventArgs centralSyncMonitorEventArgs)
        {
            var projectInfo = centralSyncMonitorEventArgs?.ProjectInfos?.FirstOrDefault();
            SyncMonitorRecords?.RemovePSM(projectInfo?.ProjectCookieGuid);
        }

        #endregion

        /// <summary>
        /// Unsubscribes and detaches the collection handler so the event aggregator and collection
        /// stop calling into a disposed instance. The purge call runs only when ProjectInfo is set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (ProjectInfo != null)
            {
                ClientSyncManager.Instance.PrugeNotInterestedProjectSyncManagers(null, true);
            }
            Revit.Applications.SoapApplication.EventAggregator.GetEvent<CentralSyncMonitorEvent>().Unsubscribe(RefreshSyncMonitorForCentral);
            if (SyncMonitorRecords != null)
            {
                SyncMonitorRecords.UpdateProjectCentralSyncMonitor -= SyncMonitorRecords_UpdateProjectCentralSyncMonitor;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Needs a selected record and an ActivityFeedFilterOption parameter. Otherwise nothing is
        /// published. The event carries this panel's InstanceId. Only the User option fills
        /// Filters, with the first selected record's Username. Other options publish with Filters
        /// left at its initial value.
        /// </summary>
        private void HyperLinkHandler(object param)
        {
            if (SelectedSyncMonitors?.FirstOrDefault() is SyncMonitorRecord currentSyncMonitorRecord && param is ActivityFeedFilterOption filterOption)
            {
                ActivityFeedFilterEventArgs filterEvent = new ActivityFeedFilterEventArgs() { InstanceId = ProjectInsightViewModel.InstanceId };
                if (filterOption == ActivityFeedFilterOption.User)
                {
                    filterEvent.Filters = new Dictionary<ActivityFeedFilterOption, string>() { { ActivityFeedFilterOption.User, currentSyncMonitorRecord.Username } };
                }

                Revit.Applications.SoapApplication.EventAggregator.GetEvent<ActivityFeedApplyFilterEvent>().Publish(filterEvent);
            }
        }

        /// <summary>
        /// Asks the first selected record's sync manager to sync that intent sooner while
        /// respecting policy. Only the manager is null-checked, so a null intent is passed on as
        /// is. The returned task is discarded, so the command returns at once.
        /// </summary>
        private void SyncNext()
        {
            if (SelectedSyncMonitorRecords?.Cast<SyncMonitorRecord>()?.Any() ?? false)
            {
                ProjectSyncManager projectSyncManager = SelectedSyncMonitors?.FirstOrDefault()?.ProjectManager;
                SyncIntent intent = SelectedSyncMonitors?.FirstOrDefault()?.SyncIntent;
                if (projectSyncManager != null)
                {
                    _ = projectSyncManager.SyncSooner(intent, isRespectingPolicy: true).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Disabled when the SignalR library check fails or a same-version DLL conflict is
        /// reported. Otherwise the first selected intent must be InQueue and neither blocking nor
        /// signed out, and a null flag counts as false. Reminder settings only disable the command
        /// when settings exist and EnableSyncReminderSettings is null or false. Example: settings
        /// present with that flag null gives false, so the command is disabled; settings absent
        /// leaves it enabled.
        /// </summary>
        private bool CanExecuteSyncNext()
        {
            if (!RevitUtils.IsLatestSignalrLibraryAvailable(out _) || SignalRConnectionManager.Instance.IsSameVersionDLLConflict())
            {
                return false;
            }

            SyncIntent activeIntent = SelectedSyncMonitors?.FirstOrDefault()?.SyncIntent;
            ProjectSyncManager activePSM = SelectedSyncMonitors?.FirstOrDefault()?.ProjectManager;
            bool enableSyncIntentManagment = true;
            if (activePSM != null)
            {
                if (activePSM.SyncManagementSettings != null)
                {
                    if (!(activePSM.SyncManagementSettings.EnableSyncReminderSettings ?? false))
                    {
                        enableSyncIntentManagment = false;
                    }
                }
            }

            return
                (activeIntent != null && activeIntent.StatusEnum == SyncIntentStatus.InQueue
                && activeIntent.IsInBlockingState != true
                && activeIntent.IsUserSignedOut != true)
                && enableSyncIntentManagment;
        }
        /// <summary>
        /// Same library check as CanExecuteSyncNext. The admin check blocks only an explicit false.
        /// With no license info, ?? true lets the command through. The intent must also have passed
        /// its sync time. Reminder settings are not consulted here, unlike CanExecuteSyncNext.
        /// </summary>
        private bool CanExecuteMoveToFront()
        {
            if (!RevitUtils.IsLatestSignalrLibraryAvailable(out _) || SignalRConnectionManager.Instance.IsSameVersionDLLConflict())
            {
                return false;
            }

            if (!(SoapApplication.LicenseInfo?.HasAdminPriviledges ?? true))
            {
                return false;
            }

            SyncIntent activeIntent = SelectedSyncMonitors?.FirstOrDefault()?.SyncIntent;
            ProjectSyncManager activePSM = SelectedSyncMonitors?.FirstOrDefault()?.ProjectManager;
            if (activeIntent != null
                && activeIntent.HasSyncTimePassed
                && activeIntent.StatusEnum == SyncIntentStatus.InQueue
                && activeIntent.IsInBlockingState != true
                && activeIntent.IsUserSignedOut != true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Needs both a manager and an intent from the first selected record. The MoveToFront task
        /// is discarded, so the command returns before the move completes.
        /// </summary>
        private void MoveToFront()
        {
            if (SelectedSyncMonitorRecords?.Cast<SyncMonitorRecord>()?.Any() ?? false)
            {
                ProjectSyncManager projectSyncManager = SelectedSyncMonitors?.FirstOrDefault()?.ProjectManager;
                SyncIntent intent = SelectedSyncMonitors?.FirstOrDefault()?.SyncIntent;
                if (projectSyncManager != null && intent != null)
                {
                    _ = projectSyncManager.MoveToFront(intent).ConfigureAwait(false);
                }
            }
        }
    }
}
