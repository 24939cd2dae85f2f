namespace Soap.Models.Enums
{
    // Determines the type of data a parameter stores
    public enum ParameterStorageType
    {
        /// <summary>
        /// None is 0, the default, so a parameter whose storage was never set reads as None.
        /// </summary>
        None,
        Integer,
        Double,
        String,
        ElementId,
        Boolean,
        /// <summary>
        /// Special sits last at 6; adding members before it would shift its number.
        /// </summary>
        Special
    }
}
