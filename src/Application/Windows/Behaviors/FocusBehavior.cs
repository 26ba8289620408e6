/*
 * Moves keyboard focus to the attached element each time it becomes visible. The handler runs on
 * every visibility change in either direction and acts only when IsVisible is now true; detaching
 * unhooks it.
 */
using System.Windows;
using System.Windows.Interactivity;

namespace DYMO.Application.Windows.Behaviors
{
    /// <summary>
    /// Focuses the attached UI element when the element is shown
    /// </summary>
    public class FocusBehavior : Behavior<UIElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.IsVisibleChanged += AssociatedObject_IsVisibleChanged;
        }

        void AssociatedObject_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (AssociatedObject.IsVisible)
            {
                AssociatedObject.Focus();
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.IsVisibleChanged -= AssociatedObject_IsVisibleChanged;
        }
    }    
}
