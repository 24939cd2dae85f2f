namespace Soap.Models
{
    /// <summary>
    /// The mode numbers a protection setting stores (as InterventionModeType): Guide 0, Prevent 1,
    /// Monitor 2. Warn is the guiding mode, the default of new settings.
    /// </summary>
    public enum ProtectionMode
    {
        Guide = 0,
        Prevent = 1,
        Monitor = 2,
        Warn = Guide,
    }
}
