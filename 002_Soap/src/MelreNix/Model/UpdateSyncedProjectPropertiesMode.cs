namespace MelreNix.Model
{
    public enum UpdateSyncedProjectPropertiesMode
    {
        DoNothing,
        Manual,
        Automatic
    }
}
