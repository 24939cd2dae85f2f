namespace Soap.SyncTrafficManager
{
    /// <summary>
    /// The result of the user's interaction with a <see cref="SyncConfirmationDialog"/>.
    /// </summary>
    public enum SyncAndModifyDialogResult
    {
        /// <summary>
        /// None is 0, the result when the dialog closed without a choice.
        /// </summary>
        None = 0,
        Snooze = 1,
        Sync = 2,
        AddToQueue = 3,
        Cancel = 4
    }
}
