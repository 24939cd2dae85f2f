namespace MelreNix.ViewPatterns
{
    /// <summary>The target of a fill pattern, by the number a fill pattern's details store.</summary>
    public enum FillPatternType
    {
        Drafting = 0,
        Model = 1,
    }
}
