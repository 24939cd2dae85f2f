namespace Soap.Model.Common
{
    /// <summary>
    /// Defines the different AutoTooltip modes.
    /// </summary>
    public enum AutoTooltipMode
    {
        /// <summary>
        /// Auto tooltips are disabled.
        /// </summary>
        None,

        /// <summary>
        /// The auto tooltips are always shown.
        /// </summary>
        Always,

        /// <summary>
        /// The auto tooltips are only shown if the text is trimmed.
        /// </summary>
        WhenTrimmed,
    }
}
