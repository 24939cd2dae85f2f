namespace Soap.SyncTrafficManager
{
    /// <summary>
    /// How sync behavior is modified for each project for each user.
    /// </summary>
    public enum SyncInterventionMode
    {
        /// <summary>
        /// None (0) leaves sync behaviour unchanged; higher values are distinct modes, not
        /// increasing strength.
        /// </summary>
        None = 0,
        Reminder = 1,
        SyncWarning = 2,
        QueueUpdate = 3,
        SyncWithRevit = 4,
        ContinueUntilAvailable = 5
    }
}
