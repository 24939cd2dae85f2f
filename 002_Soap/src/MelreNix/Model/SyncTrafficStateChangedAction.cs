namespace MelreNix.Model
{
    /// <summary>
    /// What a SyncTrafficSignalRMessage tells its receivers.
    /// </summary>
    public enum SyncTrafficStateChangedAction
    {
        SyncIntent_Added,
        SyncIntent_PreApproved,
        SyncIntent_Approved,
        SyncIntent_Suspended,
        SyncIntent_UserSignedOut,
        SyncIntent_PriorityUpdated,
        SyncIntent_Rescheduled,
        SyncIntent_Cancelled,
        SyncIntent_Removed,
        SyncOperation_Started,
        SyncOperation_Finished,
        SyncOperation_Blocked,
        SyncOperation_Unblocked,
        SyncOperation_IsBeingKilled,
        SyncStateManagerRebuilt,
        SyncHealthCheckSignal
    }
}
