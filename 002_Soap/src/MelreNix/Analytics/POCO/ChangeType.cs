namespace MelreNix.Analytics.POCO
{
    /// <summary>
    /// Kind of a change record; the numbers are the ChangeType values of the change records.
    /// </summary>
    public enum ChangeType
    {
        Added = 1,
        Deleted = 2,
        Modified = 3
    }
}
