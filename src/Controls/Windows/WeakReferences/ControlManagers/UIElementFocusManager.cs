/*
 * Weak event manager for UIElement.GotFocus. Listeners added through AddListener hear focus
 * changes and are held only weakly.
 */
using System.Windows;

namespace DYMO.Controls.Windows.WeakReferences.ControlManagers
{
    public sealed class UIElementFocusManager : WeakEventManagerBase<UIElementFocusManager, UIElement>
    {
        protected override void StartListening(UIElement source)
        {
            source.GotFocus += DeliverEvent;
        }

        protected override void StopListening(UIElement source)
        {
            source.GotFocus -= DeliverEvent;
        }
    }
}
