/*
 * Normal is 0, the default, and High is 10, so comparing values ranks High above Normal.
 */
namespace Soap.Models;

public enum SyncIntentPriority
{
    Normal = 0,
    High = 10
}
