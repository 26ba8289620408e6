/*
 * Four weak event managers for the keyboard events of any UIElement. Each one subscribes
 * DeliverEvent to a single event while the source has listeners, and removes it once none remain.
 * Listeners therefore hear key presses without the element keeping them alive. The preview and
 * plain pairs are separate managers, so a listener receives only the routing phase it registered
 * for.
 */
using System.Windows.Controls.Primitives;
using System.Windows;

namespace DYMO.Controls.Windows.WeakReferences.ControlManagers
{
    /// <summary>
    /// Handles the tunnelling PreviewKeyDown, which reaches ancestors before the focused element
    /// sees the key.
    /// </summary>
    public class PreviewKeyDownEventManager : WeakEventManagerBase<PreviewKeyDownEventManager, UIElement>
    {
        protected override void StartListening(UIElement source)
        {
            source.PreviewKeyDown += DeliverEvent;
        }

        protected override void StopListening(UIElement source)
        {
            source.PreviewKeyDown -= DeliverEvent;
        }
    }

    public class PreviewKeyUpEventManager : WeakEventManagerBase<PreviewKeyUpEventManager, UIElement>
    {
        protected override void StartListening(UIElement source)
        {
            source.PreviewKeyUp += DeliverEvent;
        }

        protected override void StopListening(UIElement source)
        {
            source.PreviewKeyUp -= DeliverEvent;
        }
    }

    /// <summary>
    /// Handles the bubbling KeyDown, which arrives only if an earlier handler has not marked the
    /// event handled.
    /// </summary>
    public class KeyDownEventManager : WeakEventManagerBase<KeyDownEventManager, UIElement>
    {
        protected override void StartListening(UIElement source)
        {
            source.KeyDown += DeliverEvent;
        }

        protected override void StopListening(UIElement source)
        {
            source.KeyDown -= DeliverEvent;
        }
    }

    public class KeyUpEventManager : WeakEventManagerBase<KeyUpEventManager, UIElement>
    {
        protected override void StartListening(UIElement source)
        {
            source.KeyUp += DeliverEvent;
        }

        protected override void StopListening(UIElement source)
        {
            source.KeyUp -= DeliverEvent;
        }
    }
}
