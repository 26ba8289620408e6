using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Input;

namespace DYMO.Controls.Windows.Behaviors
{
    /// <summary>
    /// One click or Space press becomes a single undo step: the transaction opens on the press and
    /// closes on Checked or Unchecked.
    /// </summary>
    public class ToggleButtonUndoBehavior : BaseUndoBehavior<ToggleButton>
    {
        protected override void OnAttached()
        {
            AssociatedObject.PreviewMouseLeftButtonDown += AssociatedObject_PreviewMouseLeftButtonDown;
            AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;
            AssociatedObject.Checked += AssociatedObject_Checked;
            AssociatedObject.Unchecked += AssociatedObject_Unchecked;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseLeftButtonDown -= AssociatedObject_PreviewMouseLeftButtonDown;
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
    }
}
