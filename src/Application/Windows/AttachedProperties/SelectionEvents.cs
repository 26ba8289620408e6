/*
 * Defines the bubbling SelectItems routed event with Add and Remove handler methods, the pattern
 * that lets XAML attach handlers to it on any element. Because it bubbles, a handler on an
 * ancestor receives the event raised on any descendant. Objects that are not UIElements are
 * skipped without error.
 */
using System.Windows;

namespace DYMO.Application.Windows.AttachedProperties
{
    public static class SelectionEvents
    {
        //  Select items that intersects with the rect
        public static readonly RoutedEvent SelectItemsEvent = EventManager.RegisterRoutedEvent(
            "SelectItems", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SelectionEvents));

        public static void AddSelectItemsHandler(DependencyObject d, RoutedEventHandler handler)
        {
            UIElement uie = d as UIElement;

            if (uie != null)
            {
                uie.AddHandler(SelectItemsEvent, handler);
            }
        }

        public static void RemoveSelectItemsHandler(DependencyObject d, RoutedEventHandler handler)
        {
            UIElement uie = d as UIElement;

            if (uie != null)
            {
                uie.RemoveHandler(SelectItemsEvent, handler);
            }
        }
    }
}
