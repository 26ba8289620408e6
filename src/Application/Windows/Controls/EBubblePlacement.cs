namespace DYMO.Application.Windows.Controls
{
    /// <summary>
    /// Determines placement of bubble relative to its target
    /// </summary>
    public enum EBubblePlacement
    {
        /// <summary>
        /// Default of HelpBehavior.BubblePlacement, meaning no placement has been chosen.
        /// </summary>
        None,

        /// <summary>
        /// Placed below, centered to target
        /// </summary>
        BottomCentered,

        /// <summary>
        /// Placed below, aligned with left edge of target
        /// </summary>
        BottomLeftAligned,

        /// <summary>
        /// Placed to the right, vertically centered to target
        /// </summary>
        RightCentered,

        /// <summary>
        /// Placed above, horizontally centered to target
        /// </summary>
        AboveCentered
    }
}
