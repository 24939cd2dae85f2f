/*
 * Succeeded is 0, so an unset status reads as Succeeded, not None (-2).
 */
namespace Soap.Models;

public enum SyncOperationStatus
{
    None = -2,
    Failed = -1,
    Succeeded = 0,
    Cancelled = 1,
    Started = 2,
    Killed = 3,
}
