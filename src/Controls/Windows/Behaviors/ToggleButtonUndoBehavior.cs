using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Input;

namespace DYMO.Controls.Windows.Behaviors
{
    /// <summary>
    /// One click or Space press becomes a single undo step: the transaction opens on the press and
    /// closes on Checked or Unchecked, or on the release when the press toggled nothing.
    /// </summary>
    public class ToggleButtonUndoBehavior : BaseUndoBehavior<ToggleButton>
    {
        protected override void OnAttached()
        {
            AssociatedObject.PreviewMouseLeftButtonDown += AssociatedObject_PreviewMouseLeftButtonDown;
            // The button handles the release itself, so handled events are asked for too; this
            // handler runs after the button has toggled.
            AssociatedObject.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(AssociatedObject_MouseLeftButtonUp), true);
            AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;
            AssociatedObject.Checked += AssociatedObject_Checked;
            AssociatedObject.Unchecked += AssociatedObject_Unchecked;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseLeftButtonDown -= AssociatedObject_PreviewMouseLeftButtonDown;
            AssociatedObject.RemoveHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(AssociatedObject_MouseLeftButtonUp));
            AssociatedObject.PreviewKeyDown -= AssociatedObject_PreviewKeyDown;
            AssociatedObject.Checked -= AssociatedObject_Checked;
            AssociatedObject.Unchecked -= AssociatedObject_Unchecked;
        }

        private void AssociatedObject_Unchecked(object sender, RoutedEventArgs e)
        {
            EndTransaction();
        }

        private void AssociatedObject_Checked(object sender, RoutedEventArgs e)
        {
            EndTransaction();
        }

        /// <summary>
        /// Only Space starts a transaction. Other keys that toggle the button would reach Checked
        /// or Unchecked without a matching start.
        /// </summary>
        private void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                StartTransaction();
            }
        }

        private void AssociatedObject_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            StartTransaction();
        }

        private void AssociatedObject_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            EndTransaction();
        }
    }
}
