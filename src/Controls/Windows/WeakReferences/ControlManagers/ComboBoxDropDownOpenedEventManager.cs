/*
 * Weak event manager for ComboBox.DropDownOpened. Listeners added through AddListener are notified
 * when a drop-down opens, and the ComboBox holds them only weakly.
 */
using System.Windows.Controls;
using System.Windows;

namespace DYMO.Controls.Windows.WeakReferences.ControlManagers
{
    public sealed class ComboBoxDropDownOpenedEventManager : WeakEventManagerBase<ComboBoxDropDownOpenedEventManager, ComboBox>
    {
        protected override void StartListening(ComboBox source)
        {
            source.DropDownOpened += DeliverEvent;
        }

        protected override void StopListening(ComboBox source)
        {
            source.DropDownOpened -= DeliverEvent;
        }
    }
}
