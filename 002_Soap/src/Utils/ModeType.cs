namespace Soap.Utils
{
    /// <summary>
    /// The intervention mode a user event was recorded in, counted as InterventionModeType counts it.
    /// </summary>
    public enum ModeType
    {
        Guide = Soap.Mapping.InterventionModeType.Guide,
        Prevent = Soap.Mapping.InterventionModeType.Prevent,
        Monitor = Soap.Mapping.InterventionModeType.Monitor
    }
}
