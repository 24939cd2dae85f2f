namespace Soap.GuardianPropertyContract
{
    using Soap.GuardianProperties.TaskDialogs;
    using Soap.Models;
    using Soap.Models.Enums;
    using Soap.NewDocLoader.Explorer;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Windows;

    /// <summary>
    /// Sync state and operations for an item matched against a counterpart in another document or
    /// store.
    /// </summary>
    public interface ISyncable
    {
        IEntitySyncBehavior SyncBehavior { get; }

        bool IsSyncable { get; }

        bool IsSyncablePopulated { get; set; }

        bool IsSyncableOperationGoingOn { get; }

        /// <summary>
        /// IsMatchPresent is read-only, while IsDestinationMatchPresent can be set by the sync
        /// process.
        /// </summary>
        bool IsMatchPresent { get; }

        bool IsDestinationMatchPresent { get; set; }

        bool IsLinked { get; }

        bool IsInSync { get; }

        /// <summary>
        /// Not-in-sync is split into a name mismatch and a content mismatch.
        /// </summary>
        bool IsNotInSync_NameMismatch { get; }

        bool IsNotInSync_ContentMismatch { get; }

        string MatchingNames { get; }

        // 1. populated in SDKElement.UPI - returns
        // UniversalPropetyInfo.UniversalChacheInfo.SyncCodeInfo.Guid
        // this property DOES NOT make the next recursive call or initialize the complete
        // UPI hence this is not 'BLOCKING' call
        // Before accessing this property the UniversalPropetyInfo
        // should be aligned to new concept of UPI
        // i.e by calling UPI.AlignWithGuardianSyncCookieGuid() method.
        string SyncCookieGuid { get; set; }

        /// <summary>
        /// The caller is supposed to ensure that GuardianPropertyRepresentation is not already null.
        /// 
        /// Reason is that the main function does a new CloudProperty() initialization if
        /// CP is just not there.
        /// </summary>
        string EnsureSyncCookieGuid(string workspaceGuid);

        /// <summary>
        /// CounterpartSyncableItem is the linked counterpart; CounterpartWithSameName is a match by
        /// name only.
        /// </summary>
        IPropertyItem CounterpartSyncableItem { get; set; }

        IPropertyItem CounterpartWithSameName { get; set; }

        bool IsCounterpartWithSameNameAlsoIdentical { get; set; }

        List<IPropertyItem> DuplicateCounterpartItems { get; set; }

        bool SyncAttemptInProcess { get; set; }

        /// <summary>
        /// Once we know that this is invalid, we should not be able to proceed for sync
        /// </summary>
        bool SyncValidationFailed { get; set; }

        string SyncValidationMessage { get; set; }

        void ProcessValidationIssue(string reason_code);

        /// <summary>
        /// The callback gets the old and the new primary item when a sync replaces the primary.
        /// </summary>
        void SyncProperty(
            PropertyExplorerContext context,
            Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem> userOptions,
            ISyncDataProvider syncDataProvider,
            Window ownerWindow,
            bool startNewTransaction, Func<IPropertyItem, IPropertyItem, bool> primaryItemReplacedCallback);

        Task SyncPropertyAsync(
            PropertyExplorerContext context,
            Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem> userOptions,
            ISyncDataProvider syncDataProvider,
            Window ownerWindow,
            bool startNewTransaction, Func<IPropertyItem, IPropertyItem, bool> primaryItemReplacedCallback);

        /// <summary>
        /// Syncs onto a counterpart that already exists, so no user options are taken.
        /// </summary>
        Task SyncToExistingAsync(
            PropertyExplorerContext context,
            ISyncDataProvider syncDataProvider,
            Window ownerWindow,
            bool startNewTransaction, Func<IPropertyItem, IPropertyItem, bool> primaryItemReplacedCallback);

        /// <summary>
        /// Used to reset ui and internal properties after SyncCommand action
        /// but -before-preparing fresh sync attempt
        /// </summary>
        void ResetSyncItems(bool resetSyncCounterpart = true, bool resetWithoutSyncCounterpart = true);

        void RefreshSyncProperties();

        /// <summary>
        /// This method is needed due to 2 different concurrency models in the app.
        /// In SDKElement class we inherit from SoapDataItemBase and directiy attach
        /// the MarkNotInSync methods to the HistoryItemsFound event. 
        /// 
        /// However this causes the crash as -that- event is getting fired from a concurrent
        /// environment. Hence we have to have this explicit method to set these flags (callable
        /// from sync threads).
        /// </summary>
        void Set_IsInSync(IPropertyItem counterpartItem, bool isNameMatch = false, bool isContentMatch = false, bool isProposedLink = false, bool resetCounterpartItem = true);

        /// <summary>
        /// Raised once a sync attempt ends, with the item that made the attempt.
        /// </summary>
        event SyncAttemptFinishedHandler SyncAttemptFinished;

        event PropagateItemMappingHandler PropagateItemMapping;

        void RaisePropateItemMappingEvent(PropagateItemMappingArgs args);

        /// <summary>
        /// Appends entries to propertyItemSyncInfoList and returns whether the sync can go ahead.
        /// </summary>
        bool PrepareSyncInfo(ISyncDataProvider syncDataProvider, Window ownerWindow, SyncAction? syncAction, List<PropertyItemSyncInfo> propertyItemSyncInfoList);
    }
}
