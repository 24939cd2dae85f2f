/*
 * Declaration order differs from the numbers: PreApproval, listed second, is 7, the highest value,
 * and InQueue (0) is the default.
 */
namespace Soap.Models;

public enum SyncIntentStatus
{
    InQueue = 0,
    PreApproval = 7,
    ApprovedAndAwaiting = 1,
    Cancelled = 2,
    Suspended = 3,
    SyncStarted = 4,
    SyncCompleted = 5,
    SyncHalted = 6,
}
