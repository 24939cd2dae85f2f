namespace MelreNix.SyncTrafficControl
{
    /// <summary>
    /// Timing values shared by the sync traffic control flow. Units are in each name: MINS, MS or
    /// SECONDS.
    /// </summary>
    public static class SyncMagicNumbers
    {
        /// <summary>
        /// If a syncing requestor does not send its keepalive in X mins after PRE_APPROVAL_DONE, we fail the requestor and let other requestors synchronize
        /// </summary>
        public static readonly int PRE_APPROVAL_ELAPSE_AUTO_RESCHEDULE_MINS = 5;

        /// <summary>
        /// Let client timeout a bit before the server waiting for _SYNC_PREAPPROVAL_PERMITTED to return response=0. (So client does not receive error marking denial in backend.)
        /// </summary>
        public static readonly int PRE_APPROVAL_TIMEOUT_CLIENTSIDE_MARGIN_MS = 5 * 1000;

        /// <summary>
        /// If a sync is not started cloud must reply PRE_APPROVAL_CANCELLED released while requesting within 30 seconds after an initial PRE_APPROVAL_DONE response has been sent
        /// </summary>
        public static readonly int PRE_APPROVAL_TIMEOUT = 30 * 1000;

        /// <summary>
        /// Negligible difference to overcome at which client is not asked to confirm as a primary sync requestor 
        /// </summary>
        public static readonly double NEGLIGIBLE_ACTIVE_TIME_DIFFERENCE_MINS = 0.5;

        /// <summary>
        /// Periodically check if the task to be performed before sync has become ready (e.g. compacting model, check if a requestor truly exists etc.)
        /// Note: _SYNC_PREAPPROVAL_PERMITTED, _NOTIFY_REQUESTOR_IS_WAITING_TASK & _NOTIFY_REQUESTOR_ACTIVE_TIME must have same value !!
        /// </summary>
        public static readonly int ACTIVE_TIME_CHECK_INTERVAL_MS = 1 * 1000;

        /// <summary>
        /// Seconds a requestor is asked to wait before re-requesting when the in-memory state manager is not ready yet.
        /// </summary>
        public static readonly int INTENT_POSTPONE_IF_INMEM_STATE_MGR_NOT_READY_SECONDS = 22;

    }
}
