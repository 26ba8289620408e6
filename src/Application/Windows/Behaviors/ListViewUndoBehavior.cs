/*
 * Groups list interactions into undo transactions. It calls the base StartTransaction when the
 * left mouse button goes down on the ListView and EndTransaction when the button comes up. The
 * down handler uses the tunneling Preview event, so it runs before the ListView or its items
 * handle the click.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DYMO.Application.Windows.Behaviors
{
    public class ListViewUndoBehavior : DYMO.Controls.Windows.Behaviors.BaseUndoBehavior<ListView>
    {
        protected override void OnAttached()
        {
            AssociatedObject.PreviewMouseLeftButtonDown += AssociatedObject_PreviewMouseLeftButtonDown;
            AssociatedObject.MouseLeftButtonUp += AssociatedObject_MouseLeftButtonUp;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseLeftButtonDown -= AssociatedObject_PreviewMouseLeftButtonDown;
            AssociatedObject.MouseLeftButtonUp -= AssociatedObject_MouseLeftButtonUp;
        }

        private void AssociatedObject_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            EndTransaction();
        }

        private void AssociatedObject_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            StartTransaction();
        }
    }
}
