/*
 * Values are milliseconds: Two_Hours is 2 × 3,600,000 = 7,200,000, and Five_Minutes is 300,000.
 */
namespace Soap.Models;

public enum SyncReminderIntervals
{
    Two_Hours = 7200000,
    One_Hour = 3600000,
    Thirty_Minutes = 1800000,
    Fifteen_Minutes = 900000,
    Five_Minutes = 300000
}
