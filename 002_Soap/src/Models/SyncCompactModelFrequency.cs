/*
 * Each value equals the count its name spells, from Fifty (50) down to Five (5).
 */
namespace Soap.Models;

public enum SyncCompactModelFrequency
{
    Fifty = 50,
    Thirty = 30,
    Ten = 10,
    Five = 5
}
