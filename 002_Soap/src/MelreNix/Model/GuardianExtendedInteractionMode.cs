namespace MelreNix.Model
{
    /// <summary>
    /// The interaction modes plus DoNothing.
    /// </summary>
    public enum GuardianExtendedInteractionMode
    {
        Normal,
        Silent,
        Readonly,
        DoNothing
    }
}
