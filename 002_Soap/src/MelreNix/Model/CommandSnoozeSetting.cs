namespace MelreNix.Model
{
    /// <summary>
    /// In the order of the snooze options offered for a command override; an unset preference is
    /// Everytime.
    /// </summary>
    public enum CommandSnoozeSetting
    {
        Everytime,
        OncePerSession,
        Every3Days,
        Every7Days,
        Never
    }
}
