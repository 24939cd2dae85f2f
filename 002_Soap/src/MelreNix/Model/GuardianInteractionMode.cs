namespace MelreNix.Model
{
    public enum GuardianInteractionMode
    {
        Normal,
        Silent,
        Readonly,
        Interactive
    }
}
