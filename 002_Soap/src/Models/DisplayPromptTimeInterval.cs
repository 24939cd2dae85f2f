/*
 * Values are milliseconds; for example, Two_Minutes is 2 × 60 × 1000 = 120000.
 */
namespace Soap.Models;

public enum DisplayPromptTimeInterval
{
    Five_Minutes = 300000,
    Two_Minutes = 120000,
    One_Minutes  = 60000,
    Thirty_Seconds = 30000,
}
