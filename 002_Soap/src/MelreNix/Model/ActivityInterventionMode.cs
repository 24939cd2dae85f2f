namespace MelreNix.Model
{
    public enum ActivityInterventionMode
    {
        Disable,
        Warning
    }
}
