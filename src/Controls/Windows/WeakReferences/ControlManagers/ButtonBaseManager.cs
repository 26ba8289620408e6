/*
 * Weak event manager for ButtonBase.Click. Listeners registered through AddListener receive clicks
 * without being held alive by the button.
 */
using System.Windows.Controls.Primitives;
using System.Windows;

namespace DYMO.Controls.Windows.WeakReferences.ControlManagers
{
    public sealed class ButtonBaseManager : WeakEventManagerBase<ButtonBaseManager, ButtonBase>
    {
        protected override void StartListening(ButtonBase source)
        {
            source.Click += DeliverEvent;
        }

        protected override void StopListening(ButtonBase source)
        {
            source.Click -= DeliverEvent;
        }
    }
}
