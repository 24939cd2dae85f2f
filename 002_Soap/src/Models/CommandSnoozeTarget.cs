namespace Soap.Models
{
    /// <summary>
    /// Which intervention modes still show their popups: Guide and Prevent, or Prevent alone.
    /// </summary>
    public enum CommandSnoozeTarget
    {
        ShowPopupsWhenPreventOrGuide,
        ShowPopupsWhenPrevent
    }
}
