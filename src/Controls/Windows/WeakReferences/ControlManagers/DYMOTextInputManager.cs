/*
 * Weak event manager for DYMOTextInput.PreviewTextChanged. Listeners registered with AddListener
 * are forwarded that event and are held only weakly by the input control.
 */
using DYMO.Controls.Windows.Controls;

namespace DYMO.Controls.Windows.WeakReferences.ControlManagers
{
    public sealed class DYMOTextInputManager : WeakEventManagerBase<DYMOTextInputManager, DYMOTextInput>
    {
        protected override void StartListening(DYMOTextInput source)
        {
            source.PreviewTextChanged += DeliverEvent;
        }

        protected override void StopListening(DYMOTextInput source)
        {
            source.PreviewTextChanged -= DeliverEvent;
        }
    }
}
