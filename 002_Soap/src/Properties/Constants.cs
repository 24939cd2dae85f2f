namespace Soap.Properties
{
    /// <summary>
    /// Constants of the add-in (imported with using static by the sync managers).
    /// </summary>
    public static class Constants
    {
    }
}
