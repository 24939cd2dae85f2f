namespace Soap.Models.Enums;

public enum ControlBehaviour
{
    /// <summary>
    /// Not set / unknown.
    /// </summary>
    None = 0,

    /// <summary>
    /// Has length unit behaviour.
    /// </summary>
    Length = 1,

    /// <summary>
    /// Has angle unit behaviour.
    /// </summary>
    Angle = 2,

    /// <summary>
    /// Has plain number behaviour.
    /// </summary>
    Number = 3
}
