/*
 * Reconciles the locally held sync operations with a server snapshot by matching Ids into three
 * sets: local only, snapshot only and in both. Operations that isSignalRMessageForThisSession
 * rejects follow the snapshot, so local-only ones are removed and the others go through
 * replaceSyncOperation. This session's operations, apart from the current one, are marked
 * Succeeded and reported through UserSyncCompleted2Async, or removed when the snapshot lacks them.
 * The current operation is re-applied from its local copy once its status is neither Started nor
 * None.
 */
using Soap.MVVM;
using Soap.Mapping;
using Soap.Models;
using System;
using System.Linq;
using System.Net.Http;
using System.Runtime.Caching;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using static Soap.Properties.Constants;
using System.Security.Cryptography;

namespace Soap.SyncTrafficManager.Managers
{
    public partial class ProjectSyncManager : NotifyPropertyBase, IDisposable
    {
        /// <summary>
        /// ot is passed unchanged as the first argument of each AddLog call.
        /// </summary>
        private void ingestSyncOperation(ProjectSyncStateSnapshot result, string ot)
        {
            // Worked example: local {A,B} and snapshot {B,C} give local only {A}, snapshot only
            // {C} and both {B}. A null result makes every local operation local only, because Any
            // yields null and falls back to false. With no local state this list is null and
            // operationsNotInLocal holds the whole snapshot.
            var operationsInLocalButNotOnServer = ProjectSyncState?.AllSyncOperations?.Where(x =>
            {
                return !(result?.SyncOperations?.Any(y => string.Equals(x.Id, y.Id)) ?? false);
            })?.ToList();
            var operationsNotInLocal = result?.SyncOperations?.Where(x =>
            {
                return !(ProjectSyncState?.AllSyncOperations?.Any(y => string.Equals(x.Id, y.Id)) ?? false);
            })?.ToList();
            var operationsInBoth = result?.SyncOperations?.Where(x =>
            {
                return ProjectSyncState?.AllSyncOperations?.Any(y => string.Equals(x.Id, y.Id)) ?? false;
            })?.ToList();

            if (operationsInLocalButNotOnServer != null)
            {
                // string.Equals compares the Ids ordinally and case-sensitively.
                operationsInLocalButNotOnServer.Where(x => !isSignalRMessageForThisSession(x))?.ToList()?.ForEach(x =>
                {
                    removeSyncOperation(x);
                });
            }

            if (operationsNotInLocal != null)
            {
                operationsNotInLocal.Where(x => !isSignalRMessageForThisSession(x))?.ToList()?.ForEach(x =>
                {
                    replaceSyncOperation(x);
                });
            }

            if (operationsInBoth != null)
            {
                operationsInBoth.Where(x => !isSignalRMessageForThisSession(x))?.ToList()?.ForEach(x =>
                {
                    replaceSyncOperation(x);
                });
            }

            // Presence is checked on the snapshot entry, but the local CurrentSyncOperation object
            // is the one re-applied, with its local status.
            if (CurrentSyncOperation != null && result?.SyncOperations?.FirstOrDefault(x => isSignalRMessageForThisSession(x) && string.Equals(x.Id, CurrentSyncOperation?.Id)) is not null)
            {
                if (CurrentSyncOperation.StatusEnum != SyncOperationStatus.Started && CurrentSyncOperation.StatusEnum != SyncOperationStatus.None)
                {
                    replaceSyncOperation(CurrentSyncOperation);
                }
            }

            // ForEach does not await these async lambdas, so the method can return before the
            // completion calls finish. The status is set on the snapshot's object, and this
            // session's snapshot-only operations never reach replaceSyncOperation.
            operationsNotInLocal?.Where(x => isSignalRMessageForThisSession(x) && !string.Equals(x.Id, CurrentSyncOperation?.Id))?.ToList()?.ForEach(async x =>
            {
                ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", $"ingestSyncOperation> operationsNotInLocal> API UserSyncCompletedAsync(), so {x.Id}, {x.SyncActivity?.Username}");
                x.StatusEnum = SyncOperationStatus.Succeeded;
                await MelreNixAppHelper.Instance.UserSyncCompleted2Async(x)
                .ConfigureAwait(false);
            });

            // The current operation is left out here and in the next block, so ingestion never
            // removes it or reports it complete.
            operationsInLocalButNotOnServer?.Where(x => isSignalRMessageForThisSession(x) && !string.Equals(x.Id, CurrentSyncOperation?.Id))?.ToList()?.ForEach(x =>
            {
                removeSyncOperation(x);
            });

            operationsInBoth?.Where(x => isSignalRMessageForThisSession(x) && !string.Equals(x.Id, CurrentSyncOperation?.Id))?.ToList()?.ForEach(async x =>
            {
                ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", $"ingestSyncOperation> operationsInBoth> API UserSyncCompletedAsync(), so {x.Id}, {x.SyncActivity?.Username}");
                x.StatusEnum = SyncOperationStatus.Succeeded;
                await MelreNixAppHelper.Instance.UserSyncCompleted2Async(x)
                .ConfigureAwait(false);
            });
        }
    }
}
