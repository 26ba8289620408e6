namespace DYMO.Application.Windows.Controls
{
    /// <summary>
    /// Vertical tab location
    /// </summary>
    public enum EVerticalTabLocation
    {
        /// <summary>
        /// Left
        /// </summary>
        Left,

        /// <summary>
        /// Right
        /// </summary>
        Right
    }
}
