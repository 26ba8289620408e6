using System.Windows;

namespace DYMO.DCDesktop.Events
{
    /// <summary>
    /// Asks the window to dim itself behind a lightbox.
    /// </summary>
    public class LightBoxRequest
    {
        /// <summary>
        /// content is what the lightbox shows over the dimmed window; null shows nothing.
        /// </summary>
        public LightBoxRequest(object content)
        {
            Content = content;
        }

        public object Content { get; private set; }

        /// <summary>
        /// The element that stays undimmed, so it stands out.
        /// </summary>
        public DependencyObject OpacityControl { get; set; }

        /// <summary>
        /// True when no layer is to be added above the window for the content.
        /// </summary>
        public bool DontAddLayer { get; set; }
    }
}
