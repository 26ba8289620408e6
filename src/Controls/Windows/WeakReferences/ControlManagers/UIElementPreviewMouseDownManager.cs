/*
 * Weak event manager for UIElement.PreviewMouseDown. Listeners added via AddListener see mouse
 * presses in the tunnelling phase and are held only weakly.
 */
using System.Windows;

namespace DYMO.Controls.Windows.WeakReferences.ControlManagers
{
    public sealed class UIElementPreviewMouseDownManager : WeakEventManagerBase<UIElementPreviewMouseDownManager, UIElement>
    {
        protected override void StartListening(UIElement source)
        {
            source.PreviewMouseDown += DeliverEvent;
        }

        protected override void StopListening(UIElement source)
        {
            source.PreviewMouseDown -= DeliverEvent;
        }
    }
}
