/*
 * Timeline kinds pinned to 0 to 4, with TimeToOpen as the default 0.
 */
namespace Soap.ProjectCentral.Timeline
{
    public enum TimelineType
    {
        TimeToOpen = 0,
        TimeToSync = 1,
        Warnings = 2,
        FileSize = 3,
        SessionDuration = 4
    }
}
