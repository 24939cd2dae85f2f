/*
 * Record states: ActiveRecord is 0 and CompletedRecord is 1.
 */
namespace Soap.SyncTrafficManager
{
    public enum SyncMonitorRecordType
    {
        ActiveRecord,
        CompletedRecord
    }
}
