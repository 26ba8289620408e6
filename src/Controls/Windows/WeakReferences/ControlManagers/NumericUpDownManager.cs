/*
 * Weak event manager for NumericUpDown.PreviewValueChanged. Listeners registered with AddListener
 * receive it without being held alive by the control.
 */
using DYMO.Controls.Windows.Controls;

namespace DYMO.Controls.Windows.WeakReferences.ControlManagers
{
    public sealed class NumericUpDownManager : WeakEventManagerBase<NumericUpDownManager, NumericUpDown>
    {
        protected override void StartListening(NumericUpDown source)
        {
            source.PreviewValueChanged += DeliverEvent;
        }

        protected override void StopListening(NumericUpDown source)
        {
            source.PreviewValueChanged -= DeliverEvent;
        }
    }
}
