namespace Soap.ProjectCentral.Timeline
{
    /// <summary>
    /// How the details in the timeline plot tooltip should be ordered.
    /// </summary>
    public enum ToolTipDetailsOrderBy
    {
        /// <summary>
        /// Value is 0, so tooltip details are ordered by value by default.
        /// </summary>
        Value = 0,
        DateTime = 1
    }
}
