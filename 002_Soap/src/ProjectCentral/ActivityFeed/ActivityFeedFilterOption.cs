/*
 * Activity feed filters numbered 1 to 21; no member is 0, so an unset value has no name. The
 * Warning* and Warn* members pair warnings with the kinds listed above them.
 */
namespace Soap.ProjectCentral.ActivityFeed
{
    public enum ActivityFeedFilterOption
    {
        All = 1,
        Monitor = 2,
        Guide = 3,
        Prevent = 4,
        Warning = 5,
        Sync = 6,
        Transaction = 7,
        Added = 8,
        Deleted = 9,
        Modified = 10,
        Cancelled = 11,
        Processed = 12,
        User = 13,
        SearchText = 14,
        ProjectSession = 15,
        DateRange = 16,
        WarningMonitor = 17,
        WarningGuide = 18,
        WarningPrevent = 19,
        WarnProcessed = 20,
        WarnCancelled = 21
    }
}
