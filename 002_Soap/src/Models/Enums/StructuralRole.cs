namespace Soap.Models.Enums
{
    // Indicates the structural role of a member or framing element.
    public enum StructuralRole
    {
        /// <summary>
        /// Beam and Column take 0 and 1 from Unset = -1; Member jumps to 3, so 2 is unused, and
        /// Primary through Panel follow as 4 to 7.
        /// </summary>
        Unset = -1,
        Beam,
        Column,
        Member = 3,
        Primary,
        Floor,
        Wall,
        Panel
    }
}
