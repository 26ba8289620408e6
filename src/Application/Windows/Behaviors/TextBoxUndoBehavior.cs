/*
 * Brackets each focus period of a TextBox with the base StartTransaction and EndTransaction calls.
 * The transaction starts when the box gets focus and ends when it loses focus, so edits made in
 * between fall inside one start and end pair.
 */
using System.Windows;
using System.Windows.Controls;

namespace DYMO.Application.Windows.Behaviors
{
    public class TextBoxUndoBehavior : DYMO.Controls.Windows.Behaviors.BaseUndoBehavior<TextBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.GotFocus += AssociatedObject_GotFocus;
            AssociatedObject.LostFocus += AssociatedObject_LostFocus;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.GotFocus -= AssociatedObject_GotFocus;
            AssociatedObject.LostFocus -= AssociatedObject_LostFocus;
        }

        private void AssociatedObject_GotFocus(object sender, RoutedEventArgs e)
        {
            StartTransaction();
        }

        private void AssociatedObject_LostFocus(object sender, RoutedEventArgs e)
        {
            EndTransaction();
        }
    }
}
