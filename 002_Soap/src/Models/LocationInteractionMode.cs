namespace Soap.Models
{
    /// <summary>
    /// How a family loaded from a library location is handled. The first numbers are those of
    /// GuardianExtendedInteractionMode, as the value is read back as one; MandatoryComment asks
    /// the user for a comment.
    /// </summary>
    public enum LocationInteractionMode
    {
        Normal = 0,
        Silent = 1,
        Readonly = 2,
        DoNothing = 3,
        MandatoryComment = 4,
    }
}
